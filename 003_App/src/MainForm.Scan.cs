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
        /// When UsesSessionChannel is set the channels are not probed again. In the other branch nothing
        /// runs unless TryOpenChannels returns true.
        /// </summary>
        private void OnScanClick(object sender, EventArgs e)
        {
            if (UsesSessionChannel)
            {
                if (ClearRegionCheck.Checked)
                    ClearSelection();

                errorProvider.Clear();

                if (ScanButton.Text == StringTable.ReadString(27102))
                {
                    SessionChannel.Send(StringTable.ReadString(27113), StringTable.ReadString(26259));
                    return;
                }
                else if (ScanButton.Text == StringTable.ReadString(27126))
                {
                    ScanProgress.Value = 0;
                    SaveSettings();
                    this.TopMost = StayOnTop;
                    BuildAndSendReport();
                    return;
                }
            }
            else
            {
                if (TryOpenChannels())
                {
                    if (ClearRegionCheck.Checked)
                        ClearSelection();

                    // The form handle is stored only after the channels have been confirmed or
                    // reopened.
                    formHandle = this.Handle;
                    errorProvider.Clear();

                    if (ScanButton.Text == StringTable.ReadString(27102))
                    {
                        ChannelSender.Send(StringTable.ReadString(27113), StringTable.ReadString(26259));
                        return;
                    }
                    else if (ScanButton.Text == StringTable.ReadString(27126))
                    {
                        ScanProgress.Value = 0;
                        SaveSettings();
                        this.TopMost = StayOnTop;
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
        public bool TryOpenChannels()
        {
            Logger2.Instance.Write(StringTable.ReadString(27137), LogLevel.DefaultLogCategory, true);

            int num = 0;
            byte[] buff = new byte[0x00];

            if (!NativeMethods.ChannelWrite(SessionState.WriteChannel, buff, buff.Length, out num))
            {
                // The current reader is closed and replaced before the channels are reopened. A
                // null reader is skipped.
                if (ChannelReader != null)
                {
                    ChannelReader.Close();
                    ChannelReader = Holder22.Reader;
                }

                Logger2.Instance.Write(StringTable.ReadString(27176), LogLevel.DefaultLogCategory, true);
                ReadChannel = NativeMethods.ChannelOpen(IntPtr.Zero, Process.GetCurrentProcess().SessionId, StringTable.ReadString(14799));
                SessionState.ReadChannel = ReadChannel;
                WriteChannel = NativeMethods.ChannelOpen(IntPtr.Zero, Process.GetCurrentProcess().SessionId, StringTable.ReadString(24719));
                // WriteChannel must hold the new channel before the second probe below, which
                // writes to it.
                SessionState.WriteChannel = WriteChannel;
                OpenResourceStream();
            }

            Logger2.Instance.Write(StringTable.ReadString(27217), LogLevel.DefaultLogCategory, true);

            if (!NativeMethods.ChannelWrite(SessionState.WriteChannel, buff, buff.Length, out num))
            {
                // If ChannelOpenEx throws, status stays false, which is logged, and the method
                // returns false.
                bool channelOpened = true;
                try
                {
                    Logger2.Instance.Write(StringTable.ReadString(27258), LogLevel.DefaultLogCategory, true);
                    ChannelSender.VdpChannel = NativeMethods.ChannelOpenEx(IntPtr.Zero, Process.GetCurrentProcess().SessionId, StringTable.ReadString(14836));
                    Logger2.Instance.Write(string.Format(StringTable.ReadString(27305), ChannelSender.VdpChannel), LogLevel.DefaultLogCategory, true);
                }
                catch (Exception)
                {
                    channelOpened = false;
                }

                bool status = false;
                if (channelOpened)
                    status = NativeMethods.ChannelWriteEx(ChannelSender.VdpChannel, buff, buff.Length, ref num);

                Logger2.Instance.Write(string.Format(StringTable.ReadString(27372), status), LogLevel.DefaultLogCategory, true);

                return status;
            }

            return true;
        }
    }
}
