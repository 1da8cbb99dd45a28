using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Security.Principal;
using FreeImageAPI;

namespace App
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// When IsBusy is set the channels are not probed again. In the other branch nothing runs
        /// unless TryInitializeHandles returns true.
        /// </summary>
        private void HandleStartClick(object sender, EventArgs e)
        {
            if (IsBusy)
            {
                if (OptionCheckBox.Checked)
                    ResetViewState();

                errorProvider.Clear();

                if (ActionButton.Text == StringTable.ReadString(27102))
                {
                    ErrorMessageShower.Show(StringTable.ReadString(27113), StringTable.ReadString(26259));
                    return;
                }
                else if (ActionButton.Text == StringTable.ReadString(27126))
                {
                    InstallProgress.Value = 0;
                    SaveSettings();
                    this.TopMost = IsDebugMode;
                    BuildAndSendReport();
                    return;
                }
            }
            else
            {
                if (TryInitializeHandles())
                {
                    if (OptionCheckBox.Checked)
                        ResetViewState();

                    // The form handle is stored only after the channels have been confirmed or
                    // reopened.
                    formHandle = this.Handle;
                    errorProvider.Clear();

                    if (ActionButton.Text == StringTable.ReadString(27102))
                    {
                        LicenseValidator2.CheckLicense(StringTable.ReadString(27113), StringTable.ReadString(26259));
                        return;
                    }
                    else if (ActionButton.Text == StringTable.ReadString(27126))
                    {
                        InstallProgress.Value = 0;
                        SaveSettings();
                        this.TopMost = IsDebugMode;
                        BuildAndSendReport();
                    }
                }
            }
        }

        /// <summary>
        /// Probes the session channel with a write of buff. On failure it reopens both channels and
        /// probes again. If that also fails, it opens the extended channel. Returns true if any
        /// probe write succeeds.
        /// </summary>
        public bool TryInitializeHandles()
        {
            Logger2.Instance.Write(StringTable.ReadString(27137), LogLevel.DefaultLogCategory, true);

            int num = 0;
            byte[] buff = new byte[0x00];

            if (!NativeMethods.ChannelWrite(SessionState.SessionHandle, buff, buff.Length, out num))
            {
                // The current reader is closed and replaced before the channels are reopened. A
                // null reader is skipped.
                if (InputReader != null)
                {
                    InputReader.Close();
                    InputReader = Holder22.Reader;
                }

                Logger2.Instance.Write(StringTable.ReadString(27176), LogLevel.DefaultLogCategory, true);
                FirstHandle = NativeMethods.ChannelOpen(IntPtr.Zero, Process.GetCurrentProcess().SessionId, StringTable.ReadString(14799));
                SessionState.ServerHandle = FirstHandle;
                SecondHandle = NativeMethods.ChannelOpen(IntPtr.Zero, Process.GetCurrentProcess().SessionId, StringTable.ReadString(24719));
                // SessionHandle must hold the new channel before the second probe below, which
                // writes to it.
                SessionState.SessionHandle = SecondHandle;
                OpenResourceStream();
            }

            Logger2.Instance.Write(StringTable.ReadString(27217), LogLevel.DefaultLogCategory, true);

            if (!NativeMethods.ChannelWrite(SessionState.SessionHandle, buff, buff.Length, out num))
            {
                // If ChannelOpenEx throws, status stays false, which is logged, and the method
                // returns false.
                bool channelOpened = true;
                try
                {
                    Logger2.Instance.Write(StringTable.ReadString(27258), LogLevel.DefaultLogCategory, true);
                    LicenseValidator2.ModuleHandle = NativeMethods.ChannelOpenEx(IntPtr.Zero, Process.GetCurrentProcess().SessionId, StringTable.ReadString(14836));
                    Logger2.Instance.Write(string.Format(StringTable.ReadString(27305), LicenseValidator2.ModuleHandle), LogLevel.DefaultLogCategory, true);
                }
                catch (Exception)
                {
                    channelOpened = false;
                }

                bool status = false;
                if (channelOpened)
                    status = NativeMethods.ChannelWriteEx(LicenseValidator2.ModuleHandle, buff, buff.Length, ref num);

                Logger2.Instance.Write(string.Format(StringTable.ReadString(27372), status), LogLevel.DefaultLogCategory, true);

                if (status) return true;
                else return false;
            }

            return true;
        }
    }
}
