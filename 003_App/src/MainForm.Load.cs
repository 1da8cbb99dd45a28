/*
 * Runs the main form's startup and shutdown, plus two small helpers. OnFormLoad sets
 * UsesSessionChannel first, and that flag decides the rest: with it, replies come through
 * SessionChannel callbacks; without it, the form opens its own virtual channels and starts one
 * reader thread that fills ChannelReader and feeds ProcessResponse, LogValue and OnFileReceived.
 * Along the way it prepares the application data folder and an emptied pages folder, and sends two
 * startup messages unless IsDebugMode2 is set. OnApplicationExit, hooked during load, closes
 * ChannelReader and stops those reader threads.
 */
namespace App
{
    using System;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Threading;
    using System.Windows.Forms;
    using FreeImageAPI;

    public partial class MainForm : Form
    {
        /// <summary>
        /// Wired to Load in InitializeComponent. The steps depend on order: UsesSessionChannel must
        /// be final before the first branch that reads it, and the channels must be opened before
        /// the reader-thread choice near the end reads ReadChannel.
        /// </summary>
        private void OnFormLoad(object sender, EventArgs e)
        {
            Logger2.Instance.Write(StringTable.ReadString(0x6524), LogLevel.DefaultLogCategory, true);
            // Hooked before any reader thread exists, so that OnApplicationExit can close
            // ChannelReader and abort whichever reader thread this method starts later.
            Application.ApplicationExit += new EventHandler(this.OnApplicationExit);
            // UsesSessionChannel is assigned only when CheckSession fails; otherwise it keeps whatever
            // value it already had. Every later branch depends on it.
            if (!NativeMethods.CheckSession(Process.GetCurrentProcess().SessionId))
            {
                UsesSessionChannel = SessionChannel.Open();
            }
            // With the session channel, callbacks go to SessionChannel, no other channels are opened,
            // and messages go out through SessionChannel instead of ChannelSender.
            if (UsesSessionChannel)
            {
                Logger2.Instance.Write(StringTable.ReadString(0x655B), LogLevel.DefaultLogCategory, true);
                // These are the same three callbacks that Receive passes to SessionChannel.Receive
                // on the own-channel path, so both transports reach the form through the same
                // handlers.
                SessionChannel.StartReading(new ResponseHandler(ProcessResponse), new ValueHandler(LogValue), new ValueHandler(OnFileReceived));
            }
            // The thread is started on every load and is not kept in a field, so OnApplicationExit
            // has no handle to stop it.
            Thread progressThread = new Thread(new ThreadStart(IProgressReporter.Run));
            progressThread.Start();
            this.TopMost = StayOnTop;
            try
            {
                // The appDataPath field is built from this same GetAppDataPath call. The pages
                // folder below is created under it, so it must exist first. A failure is logged
                // and shown, but loading goes on.
                if (!Directory.Exists(PathHelper.GetAppDataPath(StringTable.ReadString(0x6584))))
                {
                    Directory.CreateDirectory(PathHelper.GetAppDataPath(StringTable.ReadString(0x6584)));
                }
            }
            catch (Exception folderError)
            {
                Logger2.Instance.Write(string.Concat(StringTable.ReadString(0x658D), folderError.Message), LogLevel.DefaultLogCategory, true);
                TopmostMessageBox.Show(folderError.Message, StringTable.ReadString(0x65A4));
            }
            try
            {
                // The recursive delete empties the pages folder that PagesFolder and Receive use,
                // dropping files left from a previous run. Directory.Delete throws when the folder
                // does not exist, for example on a first run, so that case is only logged.
                Directory.Delete(string.Concat(this.appDataPath, StringTable.ReadString(0x65C9)), true);
            }
            catch (Exception deleteError)
            {
                Logger2.Instance.Write(string.Concat(StringTable.ReadString(0x658D), deleteError.Message), LogLevel.DefaultLogCategory, true);
            }
            try
            {
                // The folder is recreated empty so that received files land in a fresh folder. If
                // this fails, the error is logged and nothing else changes.
                Directory.CreateDirectory(string.Concat(this.appDataPath, StringTable.ReadString(0x65C9)));
            }
            catch (Exception createError)
            {
                Logger2.Instance.Write(string.Concat(StringTable.ReadString(0x658D), createError.Message), LogLevel.DefaultLogCategory, true);
            }
            this.PreviewBox.Image = PreviewPlaceholder.Picture;
            if (!UsesSessionChannel)
            {
                // A zero handle means the open failed. The handle is mirrored into SessionState,
                // which keeps a copy for other code.
                this.WriteChannel = NativeMethods.VirtualChannelOpen(IntPtr.Zero, Process.GetCurrentProcess().SessionId, StringTable.ReadString(0x608F));
                SessionState.WriteChannel = this.WriteChannel;
                // On newer Windows, ReadChannel is opened only when WriteChannel is not zero. On older
                // Windows it is always opened. Otherwise ReadChannel keeps its prior value.
                if (this.isWindowsVersionAtLeast)
                {
                    if (this.WriteChannel != IntPtr.Zero)
                    {
                        this.ReadChannel = NativeMethods.VirtualChannelOpen(IntPtr.Zero, Process.GetCurrentProcess().SessionId, StringTable.ReadString(0x39CF));
                        SessionState.ReadChannel = this.ReadChannel;
                    }
                }
                else
                {
                    this.ReadChannel = NativeMethods.VirtualChannelOpen(IntPtr.Zero, Process.GetCurrentProcess().SessionId, StringTable.ReadString(0x39CF));
                    SessionState.ReadChannel = this.ReadChannel;
                }
                // TryOpenChannels is evaluated before the version test, so it runs on every
                // Windows version.
                if (!TryOpenChannels() && this.isWindowsVersionAtLeast)
                {
                    // The status message appears only when all three hold: TryOpenChannels
                    // returned false, the OS major version is 6 or more, and WriteChannel is zero.
                    // HomeLinkLabel is enabled so the user has a next step. The detail text is
                    // cleared so no stale detail sits under the new status.
                    if (this.WriteChannel == IntPtr.Zero)
                    {
                        this.StatusLabel.Text = StringTable.ReadString(0x65DE);
                        this.HomeLinkLabel.Enabled = true;
                        this.statusPanel.SetStatusText(StringTable.ReadString(0x65DE));
                        this.statusPanel.SetDetailText("");
                    }
                }
            }
            // Runs on both channel paths and in debug mode alike.
            ConfigureToolTip();
            // With IsDebugMode2 set, Enter does not trigger a scan and no startup messages go to
            // the client.
            if (!IsDebugMode2)
            {
                // Pressing Enter anywhere on the form clicks ScanButton.
                this.AcceptButton = this.ScanButton;
                InitializeTooltips();
                Logger2.Instance.Write(StringTable.ReadString(0x664B), LogLevel.DefaultLogCategory, true);
                if (!UsesSessionChannel)
                {
                    // Both messages share the same second argument. The combo is set to index 0
                    // between them, and that order is kept.
                    ChannelSender.Send(StringTable.ReadString(0x667C), StringTable.ReadString(0x6693));
                }
                else
                {
                    SessionChannel.Send(StringTable.ReadString(0x667C), StringTable.ReadString(0x6693));
                }
                // This selects the single empty entry that InitializeComponent added. Because the
                // index changes from -1 to 0, SelectedIndexChanged fires and OnScannerChanged runs
                // between the two messages.
                this.ScannerCombo.SelectedIndex = 0;
                if (!UsesSessionChannel)
                {
                    ChannelSender.Send(StringTable.ReadString(0x66AE), StringTable.ReadString(0x6693));
                }
                else
                {
                    SessionChannel.Send(StringTable.ReadString(0x66AE), StringTable.ReadString(0x6693));
                }
                Logger2.Instance.Write(StringTable.ReadString(0x66C5), LogLevel.DefaultLogCategory, true);
            }
            if (!UsesSessionChannel)
            {
                // At most one of the three branches below runs. Note that this reads
                // Instance.ReadChannel rather than this.ReadChannel.
                if (Instance.ReadChannel != IntPtr.Zero && (SystemInformation.TerminalServerSession || NativeMethods.CheckSession(Process.GetCurrentProcess().SessionId)))
                {
                    // CheckSession picks the loop: ReadRdpChannel when it succeeds, ReadRdpChannelFile
                    // otherwise. Both are stored in ReaderThread.
                    if (NativeMethods.CheckSession(Process.GetCurrentProcess().SessionId))
                    {
                        Logger2.Instance.Write(StringTable.ReadString(0x66F2), LogLevel.DefaultLogCategory, true);
                        ReaderThread = new Thread(new ThreadStart(this.ReadRdpChannel));
                    }
                    else
                    {
                        Logger2.Instance.Write(StringTable.ReadString(0x6723), LogLevel.DefaultLogCategory, true);
                        ReaderThread = new Thread(new ThreadStart(this.ReadRdpChannelFile));
                    }
                    // Receive sets SessionState.IsConnected to true for as long as
                    // SessionChannel.Receive runs on this thread, and sets it back to false when
                    // that call returns.
                    ReaderThread.Start();
                }
                else if (ChannelSender.IsVdpBridgeAvailable)
                {
                    // When the bridge is available but VdpChannel is zero, no reader starts and no
                    // warning is shown.
                    if (ChannelSender.VdpChannel != IntPtr.Zero)
                    {
                        Logger2.Instance.Write(StringTable.ReadString(0x6756), LogLevel.DefaultLogCategory, true);
                        this.VdpReaderThread = new Thread(new ThreadStart(this.ReadVdpChannel));
                        this.VdpReaderThread.Start();
                    }
                }
                else if (!SystemInformation.TerminalServerSession)
                {
                    // The missing-component warning appears only when IsClientComponentMissing
                    // returns true. The same test is repeated in the session-channel branch below.
                    if (IsClientComponentMissing())
                    {
                        // The result of the box is not used; loading continues after it is closed.
                        TopmostMessageBox.Show(StringTable.ReadString(0x6789), StringTable.ReadString(0x6861), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                }
            }
            else if (!SystemInformation.TerminalServerSession)
            {
                if (IsClientComponentMissing())
                {
                    TopmostMessageBox.Show(StringTable.ReadString(0x6789), StringTable.ReadString(0x6861), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
            // Reached on every path that throws nothing, because each folder error above is
            // caught.
            Logger2.Instance.Write(StringTable.ReadString(0x689C), LogLevel.DefaultLogCategory, true);
        }

        /// <summary>
        /// Returns false when the file under the combined path exists; otherwise returns true.
        /// </summary>
        private static bool IsClientComponentMissing()
        {
            // The environment variable, when set, supplies the base folder; otherwise Program
            // Files is used. The same suffix and file name are then appended in both cases, so
            // with base B the path checked is B + suffix + file name.
            string installPath = Environment.GetEnvironmentVariable(StringTable.ReadString(0x3A58));
            if (installPath == null)
            {
                installPath = string.Concat(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), StringTable.ReadString(0x68BF));
            }
            else
            {
                installPath = string.Concat(installPath, StringTable.ReadString(0x68BF));
            }
            // File.Exists returns false rather than throwing for a bad path or a denied folder, so
            // those cases also count as missing.
            if (File.Exists(string.Concat(installPath, StringTable.ReadString(0x68FA))))
            {
                return false;
            }
            return true;
        }

        private void OnApplicationExit(object sender, EventArgs e)
        {
            // Nothing is shut down with the session channel, because no threads or channels were started here.
            if (!UsesSessionChannel)
            {
                Logger2.Instance.Write(StringTable.ReadString(0x6921), LogLevel.DefaultLogCategory, true);
                // ChannelReader is set only at the start of a reader thread, by ReadRdpChannel,
                // ReadRdpChannelFile or ReadVdpChannel. Closing the BinaryReader also closes the
                // channel stream it wraps.
                if (ChannelReader != null)
                {
                    ChannelReader.Close();
                    // The threads are handled only when ChannelReader is set, and each one only while
                    // it is alive.
                    if (this.ReaderThread != null)
                    {
                        if (this.ReaderThread.IsAlive)
                        {
                            this.ReaderThread.Abort();
                        }
                    }
                    if (this.VdpReaderThread != null)
                    {
                        if (this.VdpReaderThread.IsAlive)
                        {
                            this.VdpReaderThread.Abort();
                        }
                    }
                }
                Logger2.Instance.Write(StringTable.ReadString(0x6952), LogLevel.DefaultLogCategory, true);
            }
        }

        /// <summary>
        /// Records the physical size and the resolution of one image from the ApplicationData
        /// folder. The image is loaded with GDI+ first, and FreeImage is used when GDI+ throws.
        /// </summary>
        private void WriteIconSettings()
        {
            string dataFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            // The writer is opened before the image is read, so the target file is created, or
            // truncated if it exists, before the image load is tried.
            StreamWriter writer = new StreamWriter(string.Concat(dataFolder, StringTable.ReadString(0x697F)));
            Bitmap bitmap;
            FreeImageAPI.FIBITMAP freeImage;
            try
            {
                bitmap = new Bitmap(string.Concat(dataFolder, StringTable.ReadString(0x69AC)));
            }
            catch (Exception)
            {
                freeImage = FreeImage.LoadEx(string.Concat(dataFolder, StringTable.ReadString(0x69AC)));
                // GetBitmap turns the FreeImage bitmap into a System.Drawing bitmap, which is what
                // the reads below use.
                bitmap = FreeImage.GetBitmap(freeImage);
                // The FreeImage bitmap is unloaded only after it has been
                // converted.
                FreeImage.UnloadEx(ref freeImage);
            }
            // All four values are read before the bitmap is disposed; it is not used after
            // that call.
            float firstValue = bitmap.PhysicalDimension.Width;
            float secondValue = bitmap.PhysicalDimension.Height;
            float thirdValue = bitmap.HorizontalResolution;
            float fourthValue = bitmap.VerticalResolution;
            bitmap.Dispose();
            // Each line holds two numbers joined by the same separator. For a 1000×500 pixel
            // bitmap at 96 dpi, the lines are 1000, separator, 500 and then 96, separator, 96.
            // float.ToString uses the current culture, so a fractional value may be written with a
            // comma.
            writer.WriteLine(string.Concat(firstValue.ToString(), StringTable.ReadString(0x69DB), secondValue.ToString()));
            writer.WriteLine(string.Concat(thirdValue.ToString(), StringTable.ReadString(0x69DB), fourthValue.ToString()));
            writer.Close();
        }

        /// <summary>
        /// Toggles nine controls together. ScanButton, OptionsMenuItem and every combo except
        /// FormatCombo and PathBox are left as they are.
        /// </summary>
        private void SetControlsEnabled(bool enabled)
        {
            this.BrowseButton.Enabled = enabled;
            this.FormatCombo.Enabled = enabled;
            this.CountLabel.Enabled = enabled;
            this.DescriptionLabel.Enabled = enabled;
            this.SaveSettingsButton.Enabled = enabled;
            this.PathBox.Enabled = enabled;
            this.AboutMenuItem.Enabled = enabled;
            this.ExitMenuItem.Enabled = enabled;
            this.FileMenuItem.Enabled = enabled;
        }
    }
}
