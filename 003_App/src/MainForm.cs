namespace App
{
    using System;
    using System.Drawing;
    using System.IO;
    using System.Threading;
    using System.Windows.Forms;

    public partial class MainForm : Form
    {
        private void OnFormLoad(object sender, EventArgs e)
        {
            // The log write comes first, so the start of loading is recorded even if a later step
            // throws.
            Logger2.Instance.Write(StringTable.ReadString(0x6524), LogLevel.DefaultLogCategory, true);
            DefaultHolder33.Invoke(new EventHandler(this.OnFormClosing));
            // IsBusy is assigned only when CheckSession fails; otherwise it keeps whatever value
            // it already had. Every later branch depends on it.
            if (!NativeMethods.CheckSession(InstanceHolder54.Call(Holder30.Invoke())))
            {
                IsBusy = ErrorMessageShower.Initialize();
            }
            // In busy mode, callbacks go to ErrorMessageShower, no channels are opened, and
            // licensing runs through ErrorMessageShower instead of LicenseValidator2.
            if (IsBusy)
            {
                Logger2.Instance.Write(StringTable.ReadString(0x655B), LogLevel.DefaultLogCategory, true);
                ErrorMessageShower.RegisterCallbacks(new ResponseHandler(ProcessResponse), new ValueHandler(LogValue), new ValueHandler(ReplayValue));
            }
            Thread progressThread = SharedHolder34.Invoke(new ThreadStart(IProgressReporter.Run));
            InstanceHolder47.Call(progressThread);
            Holder147.Invoke(this, IsDebugMode);
            try
            {
                // A failure here is shown to the user in a message box, but loading still
                // continues.
                if (!Holder72.Invoke(PathHelper.GetAppDataPath(StringTable.ReadString(0x6584))))
                {
                    DirectoryCreator.Invoke(PathHelper.GetAppDataPath(StringTable.ReadString(0x6584)));
                }
            }
            catch (Exception folderError)
            {
                Logger2.Instance.Write(MessageFormatter.Invoke(StringTable.ReadString(0x658D), Holder61.Call(folderError)), LogLevel.DefaultLogCategory, true);
                TopmostMessageBox.Show(Holder61.Call(folderError), StringTable.ReadString(0x65A4));
            }
            try
            {
                // The subfolder is deleted and then recreated, so each run starts it empty. A
                // failed delete, for example when the folder is absent, is only logged and does
                // not stop the create step.
                DirectoryDeleter.Invoke(MessageFormatter.Invoke(this.appDataPath, StringTable.ReadString(0x65C9)), true);
            }
            catch (Exception deleteError)
            {
                Logger2.Instance.Write(MessageFormatter.Invoke(StringTable.ReadString(0x658D), Holder61.Call(deleteError)), LogLevel.DefaultLogCategory, true);
            }
            try
            {
                DirectoryCreator.Invoke(MessageFormatter.Invoke(this.appDataPath, StringTable.ReadString(0x65C9)));
            }
            catch (Exception createError)
            {
                Logger2.Instance.Write(MessageFormatter.Invoke(StringTable.ReadString(0x658D), Holder61.Call(createError)), LogLevel.DefaultLogCategory, true);
            }
            ImageAssigner.Call(this.IconPictureBox, this.placeholderImage);
            if (!IsBusy)
            {
                // The handle is kept both on the form and in SessionState, and the two must stay
                // equal.
                this.SecondHandle = NativeMethods.VirtualChannelOpen(IntPtr.Zero, InstanceHolder54.Call(Holder30.Invoke()), StringTable.ReadString(0x608F));
                SessionState.SessionHandle = this.SecondHandle;
                // On newer Windows, FirstHandle is opened only when Holder139 returns false for
                // SecondHandle. On older Windows it is always opened. Otherwise FirstHandle keeps
                // its prior value.
                if (this.isWindowsVersionAtLeast)
                {
                    if (!Holder139.Invoke(this.SecondHandle, IntPtr.Zero))
                    {
                        this.FirstHandle = NativeMethods.VirtualChannelOpen(IntPtr.Zero, InstanceHolder54.Call(Holder30.Invoke()), StringTable.ReadString(0x39CF));
                        SessionState.ServerHandle = this.FirstHandle;
                    }
                }
                else
                {
                    this.FirstHandle = NativeMethods.VirtualChannelOpen(IntPtr.Zero, InstanceHolder54.Call(Holder30.Invoke()), StringTable.ReadString(0x39CF));
                    SessionState.ServerHandle = this.FirstHandle;
                }
                // TryInitializeHandles is evaluated before the version test, so it runs on every
                // Windows version.
                if (!TryInitializeHandles() && this.isWindowsVersionAtLeast)
                {
                    if (Holder139.Invoke(this.SecondHandle, IntPtr.Zero))
                    {
                        TextSetter.Call(this.StatusLabel2, StringTable.ReadString(0x65DE));
                        ControlStateSetter.Call(this.HomeLinkLabel, true);
                        // The prompt mirrors the status label, and its detail text is cleared.
                        this.confirmPrompt.SetStatusText(StringTable.ReadString(0x65DE));
                        this.confirmPrompt.SetDetailText("");
                    }
                }
            }
            ConfigureToolTip();
            if (!IsDebugMode2)
            {
                // The returned value is discarded.
                ButtonEnabledReader.Call(this.ActionButton);
                NodeRampart.Invoke(this, this.ActionButton);
                InitializeTooltips();
                Logger2.Instance.Write(StringTable.ReadString(0x664B), LogLevel.DefaultLogCategory, true);
                if (!IsBusy)
                {
                    // Both checks share the same second argument. The combo is set to index 0
                    // between them, and that order is kept.
                    LicenseValidator2.CheckLicense(StringTable.ReadString(0x667C), StringTable.ReadString(0x6693));
                }
                else
                {
                    ErrorMessageShower.ValidateLicense(StringTable.ReadString(0x667C), StringTable.ReadString(0x6693));
                }
                InstanceHolder042.Call(this.EncodingCombo, 0);
                if (!IsBusy)
                {
                    LicenseValidator2.CheckLicense(StringTable.ReadString(0x66AE), StringTable.ReadString(0x6693));
                }
                else
                {
                    ErrorMessageShower.ValidateLicense(StringTable.ReadString(0x66AE), StringTable.ReadString(0x6693));
                }
                Logger2.Instance.Write(StringTable.ReadString(0x66C5), LogLevel.DefaultLogCategory, true);
            }
            if (!IsBusy)
            {
                // At most one of the three branches below runs. Note that this reads
                // Instance.FirstHandle rather than this.FirstHandle.
                if (NodeTerrace.Invoke(Instance.FirstHandle, IntPtr.Zero) && (SingletonHolder070.Invoke() || NativeMethods.CheckSession(InstanceHolder54.Call(Holder30.Invoke()))))
                {
                    // CheckSession picks the loop: ReadStreamLoop when it succeeds, DownloadLoop
                    // otherwise. Both are stored in LoaderThread.
                    if (NativeMethods.CheckSession(InstanceHolder54.Call(Holder30.Invoke())))
                    {
                        Logger2.Instance.Write(StringTable.ReadString(0x66F2), LogLevel.DefaultLogCategory, true);
                        LoaderThread = SharedHolder34.Invoke(new ThreadStart(this.ReadStreamLoop));
                    }
                    else
                    {
                        Logger2.Instance.Write(StringTable.ReadString(0x6723), LogLevel.DefaultLogCategory, true);
                        LoaderThread = SharedHolder34.Invoke(new ThreadStart(this.DownloadLoop));
                    }
                    InstanceHolder47.Call(LoaderThread);
                }
                else if (LicenseValidator2.IsNativeAvailable)
                {
                    if (NodeTerrace.Invoke(LicenseValidator2.ModuleHandle, IntPtr.Zero))
                    {
                        Logger2.Instance.Write(StringTable.ReadString(0x6756), LogLevel.DefaultLogCategory, true);
                        this.WatchThread = SharedHolder34.Invoke(new ThreadStart(this.ReceivePackets));
                        InstanceHolder47.Call(this.WatchThread);
                    }
                }
                else if (!SingletonHolder070.Invoke())
                {
                    // The missing-component warning appears only when CanProceedWithInstall
                    // returns true. The same test is repeated in the busy branch below.
                    if (CanProceedWithInstall())
                    {
                        TopmostMessageBox.Show(StringTable.ReadString(0x6789), StringTable.ReadString(0x6861), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                }
            }
            else if (!SingletonHolder070.Invoke())
            {
                if (CanProceedWithInstall())
                {
                    TopmostMessageBox.Show(StringTable.ReadString(0x6789), StringTable.ReadString(0x6861), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
            Logger2.Instance.Write(StringTable.ReadString(0x689C), LogLevel.DefaultLogCategory, true);
        }

        /// <summary>
        /// Returns false as soon as SingletonHolder114 accepts the combined path; otherwise returns
        /// true.
        /// </summary>
        private static bool CanProceedWithInstall()
        {
            string installPath = SharedHolder31.Invoke(StringTable.ReadString(0x3A58));
            // A null lookup falls back to the Program Files folder. Both paths get the same suffix
            // appended.
            if (installPath == null)
            {
                installPath = MessageFormatter.Invoke(Holder141.Call(FolderLocator.Invoke(Environment.SpecialFolder.ProgramFiles)), StringTable.ReadString(0x68BF));
            }
            else
            {
                installPath = MessageFormatter.Invoke(installPath, StringTable.ReadString(0x68BF));
            }
            if (SingletonHolder114.Invoke(MessageFormatter.Invoke(installPath, StringTable.ReadString(0x68FA))))
            {
                return false;
            }
            return true;
        }

        private void OnFormClosing(object sender, EventArgs e)
        {
            // Nothing is shut down in busy mode, because no threads or channels were started here.
            if (!IsBusy)
            {
                Logger2.Instance.Write(StringTable.ReadString(0x6921), LogLevel.DefaultLogCategory, true);
                if (InputReader != null)
                {
                    InstanceHolder222.Call(InputReader);
                    // The threads are handled only when InputReader is set, and each one only when
                    // InstanceHolder35 reports true for it.
                    if (this.LoaderThread != null)
                    {
                        if (InstanceHolder35.Call(this.LoaderThread))
                        {
                            SingletonHolder130.Call(this.LoaderThread);
                        }
                    }
                    if (this.WatchThread != null)
                    {
                        if (InstanceHolder35.Call(this.WatchThread))
                        {
                            SingletonHolder130.Call(this.WatchThread);
                        }
                    }
                }
                Logger2.Instance.Write(StringTable.ReadString(0x6952), LogLevel.DefaultLogCategory, true);
            }
        }

        /// <summary>
        /// Writes two lines to a file in the roaming application-data folder. Each line holds two
        /// of the bitmap's four float values joined by the same separator.
        /// </summary>
        private void WriteIconSettings()
        {
            string dataFolder = Holder141.Call(FolderLocator.Invoke(Environment.SpecialFolder.ApplicationData));
            StreamWriter writer = Holder36.Invoke(MessageFormatter.Invoke(dataFolder, StringTable.ReadString(0x697F)));
            Bitmap bitmap;
            FreeImageAPI.FIBITMAP freeImage;
            try
            {
                bitmap = DefaultHolder42.Invoke(MessageFormatter.Invoke(dataFolder, StringTable.ReadString(0x69AC)));
            }
            catch (Exception)
            {
                freeImage = Holder73.Invoke(MessageFormatter.Invoke(dataFolder, StringTable.ReadString(0x69AC)));
                bitmap = DefaultHolder26.Invoke(freeImage);
                // The FreeImage bitmap is passed by ref to SharedHolder03 only after it has been
                // converted.
                SharedHolder03.Invoke(ref freeImage);
            }
            // All four values are read before Holder102 receives the bitmap; it is not used after
            // that call.
            float firstValue = InstanceHolder52.Call(bitmap);
            float secondValue = NodeMoor.Call(bitmap);
            float thirdValue = BitmapMetricReader.Call(bitmap);
            float fourthValue = NodeReef.Call(bitmap);
            Holder102.Call(bitmap);
            SingletonHolder007.Call(writer, SingletonHolder030.Invoke(SharedHolder13.Invoke(ref firstValue), StringTable.ReadString(0x69DB), SharedHolder13.Invoke(ref secondValue)));
            SingletonHolder007.Call(writer, SingletonHolder030.Invoke(SharedHolder13.Invoke(ref thirdValue), StringTable.ReadString(0x69DB), SharedHolder13.Invoke(ref fourthValue)));
            WriterCloser.Call(writer);
        }

        /// <summary>
        /// Six controls and three menu items are always switched together, so they never disagree.
        /// </summary>
        private void SetControlsEnabled(bool enabled)
        {
            ControlStateSetter.Call(this.BrowseButton, enabled);
            ControlStateSetter.Call(this.LanguageBox, enabled);
            ControlStateSetter.Call(this.CountLabel, enabled);
            ControlStateSetter.Call(this.DescriptionLabel, enabled);
            ControlStateSetter.Call(this.StartButton, enabled);
            ControlStateSetter.Call(this.PathBox, enabled);
            NodeMetope.Call(this.AboutMenuItem, enabled);
            NodeMetope.Call(this.ExitMenuItem, enabled);
            NodeMetope.Call(this.FileMenuItem, enabled);
        }
    }
}
