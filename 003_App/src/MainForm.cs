namespace App
{
    using System;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Text;
    using System.Threading;
    using System.Windows.Forms;

    // Main part of MainForm: fields, controls, constructor and the members the other parts call.
    public partial class MainForm : Form
    {
        internal static MainForm Instance;

        // Options shared with OptionsForm and read by the other parts.
        public static bool IsBusy;
        public static bool IsRestarting;
        public static bool StartMinimized;
        public static bool AllowPrinting;
        public static bool AllowCopying;
        public static bool AllowEditing;
        public static bool AllowAnnotations;
        public static bool ShowPreview = true;
        public static bool IsDebugMode;
        public static bool IsDebugMode2;
        public static bool EncryptDocument;
        public static bool isFirstRun = true;
        public static string UpdateUrl = "";
        public static string DefaultFolder = "";
        public static string DefaultFileName = "";
        public static string DefaultFolder2 = "";
        public static string Author = "";
        public static string ProfileName = "";
        public static string Creator = "";

        private IntPtr FirstHandle = IntPtr.Zero;
        private IntPtr SecondHandle = IntPtr.Zero;
        private IntPtr formHandle = IntPtr.Zero;
        private BinaryReader InputReader;
        private Thread LoaderThread;
        private Thread WatchThread;
        private HostBase exportFormat;
        private SelectionOverlay formWatcher;
        private StatusPanel confirmPrompt;
        private Image placeholderImage;
        private readonly string appDataPath = PathHelper.GetAppDataPath(StringTable.ReadString(0x6584));
        private readonly bool isWindowsVersionAtLeast = Environment.OSVersion.Version.Major >= 6;

        private MenuStrip menuStrip;
        private ToolStripMenuItem FileMenuItem, OptionsMenuItem, AboutMenuItem, ExitMenuItem;
        private ComboBox EncodingCombo, PriorityCombo, FontBox, FormatCombo, ModeCombo, LanguageBox, PathBox, FilterComboBox;
        private CheckBox OptionCheckBox, AutoSaveCheck, HiddenCheck, ShowRulersCheck, CompactViewCheck;
        private TrackBar SpeedTrack, BrightnessTrack, DepthTrackBar;
        private Label TimeLabel, DepthLabel, ThreadLabel, CountLabel, DescriptionLabel, StatusLabel2, InfoLabel, DetailLabel;
        private Button ActionButton, BackButton, SkipButton, HelpButton2, BrowseButton, StartButton;
        private PictureBox IconPictureBox, BannerBox;
        private ProgressBar InstallProgress;
        private LinkLabel HomeLinkLabel;
        private ErrorProvider errorProvider;

        public MainForm()
        {
            InitializeComponent();
            Instance = this;
            formWatcher = new SelectionOverlay(this);
            confirmPrompt = StatusPanel.Instance;
            // The panel fills the option lists, then LoadSettings reads the saved choices into them.
            // Only the name of the ReportFilterPanel source picks that panel; the channel work
            // passes the client's source name here.
            exportFormat = HostFactory.GetHost("");
            exportFormat.Attach(this, LoadSettings);
            exportFormat.Start();
        }

        private void InitializeComponent()
        {
            menuStrip = new MenuStrip();
            FileMenuItem = new ToolStripMenuItem("FileMenuItem");
            OptionsMenuItem = new ToolStripMenuItem("OptionsMenuItem");
            AboutMenuItem = new ToolStripMenuItem("AboutMenuItem");
            ExitMenuItem = new ToolStripMenuItem("ExitMenuItem");
            menuStrip.Items.AddRange(new ToolStripItem[] { FileMenuItem, OptionsMenuItem, AboutMenuItem, ExitMenuItem });
            errorProvider = new ErrorProvider();

            // Column 1: scanner and option lists; column 2: sliders and check boxes; column 3: preview.
            EncodingCombo = AddCombo(10, 30);
            // The scanners arrive from the client side; until then the list holds one empty
            // entry, which OnFormLoad selects.
            EncodingCombo.Items.Add("");
            PriorityCombo = AddCombo(10, 60);
            FontBox = AddCombo(10, 90);
            FormatCombo = AddCombo(10, 120);
            ModeCombo = AddCombo(10, 150);
            LanguageBox = AddCombo(10, 180);
            PathBox = AddCombo(10, 210);
            FilterComboBox = AddCombo(10, 240);
            BrowseButton = Add(new Button(), 10, 270, 90);
            StartButton = Add(new Button(), 110, 270, 90);
            CountLabel = Add(new Label(), 10, 300, 190);
            DescriptionLabel = Add(new Label(), 10, 325, 190);

            SpeedTrack = AddTrack(220, 30, 0, 200, 100);
            TimeLabel = Add(new Label(), 380, 30, 50);
            BrightnessTrack = AddTrack(220, 80, 0, 200, 100);
            DepthLabel = Add(new Label(), 380, 80, 50);
            DepthTrackBar = AddTrack(220, 130, 0, 255, 128);
            ThreadLabel = Add(new Label(), 380, 130, 50);
            OptionCheckBox = Add(new CheckBox(), 220, 180, 200);
            AutoSaveCheck = Add(new CheckBox(), 220, 205, 200);
            HiddenCheck = Add(new CheckBox(), 220, 230, 200);
            ShowRulersCheck = Add(new CheckBox(), 220, 255, 200);
            CompactViewCheck = Add(new CheckBox(), 220, 280, 200);
            HomeLinkLabel = Add(new LinkLabel(), 220, 305, 200);

            IconPictureBox = Add(new PictureBox(), 440, 30, 300);
            IconPictureBox.Height = 300;
            IconPictureBox.SizeMode = PictureBoxSizeMode.Zoom;
            IconPictureBox.BorderStyle = BorderStyle.FixedSingle;
            BannerBox = Add(new PictureBox(), 750, 30, 32);

            InstallProgress = Add(new ProgressBar(), 10, 350, 730);
            StatusLabel2 = Add(new Label(), 10, 380, 730);
            InfoLabel = Add(new Label(), 10, 405, 730);
            DetailLabel = Add(new Label(), 10, 430, 730);
            ActionButton = Add(new Button(), 10, 460, 100);
            ActionButton.Text = StringTable.ReadString(27126);
            BackButton = Add(new Button(), 120, 460, 100);
            SkipButton = Add(new Button(), 230, 460, 100);
            HelpButton2 = Add(new Button(), 340, 460, 100);

            Controls.Add(menuStrip);
            MainMenuStrip = menuStrip;
            ClientSize = new Size(800, 500);

            Load += OnFormLoad;
            ActionButton.Click += HandleStartClick;
            StartButton.Click += OnSaveClick;
            HelpButton2.Click += OnExportClick;
            FileMenuItem.Click += (s, e) => SaveDocumentAs();
            OptionsMenuItem.Click += (s, e) => new OptionsForm().ShowDialog(this);
            AboutMenuItem.Click += (s, e) => new AboutForm().ShowDialog(this);
            // A click on the banner shows the licence report.
            BannerBox.Click += OnConfirmClick;
            ExitMenuItem.Click += (s, e) => Close();
            EncodingCombo.SelectedIndexChanged += OnResizeImage;
            FilterComboBox.SelectedIndexChanged += OnListChanged;
            FilterComboBox.SelectedIndexChanged += UpdateMenuState;
            IconPictureBox.Paint += (s, e) => formWatcher.Draw(e.Graphics);
            IconPictureBox.MouseMove += (s, e) => { formWatcher.HandleMouseMove(e); IconPictureBox.Invalidate(); };
            IconPictureBox.MouseDown += (s, e) => { formWatcher.HandleMouseDown(e); IconPictureBox.Invalidate(); };
            IconPictureBox.MouseUp += (s, e) => { formWatcher.HandleMouseUp(e); IconPictureBox.Invalidate(); };
        }

        private T Add<T>(T control, int x, int y, int width) where T : Control
        {
            control.Location = new Point(x, y);
            control.Width = width;
            Controls.Add(control);
            return control;
        }

        private ComboBox AddCombo(int x, int y)
        {
            return Add(new ComboBox(), x, y, 190);
        }

        private TrackBar AddTrack(int x, int y, int min, int max, int value)
        {
            TrackBar track = Add(new TrackBar(), x, y, 150);
            track.Minimum = min;
            track.Maximum = max;
            track.Value = value;
            track.TickStyle = TickStyle.None;
            return track;
        }

        // The option panels (HostBase) reach the form's own controls under these names.
        internal ComboBox FirstComboBox => ModeCombo;
        internal ComboBox SecondComboBox => FormatCombo;
        internal ComboBox ThirdComboBox => FontBox;
        internal TrackBar ValueControl => DepthTrackBar;
        internal Label ValueLabel => ThreadLabel;
        internal CheckBox FilterCheckBox => HiddenCheck;
        internal Control PreviewControl => IconPictureBox;
        internal Control OptionControl1 => PriorityCombo;
        internal Control OptionControl2 => LanguageBox;
        internal Control OptionControl3 => SpeedTrack;
        internal Control OptionControl4 => BrightnessTrack;
        internal Control OptionControl5 => TimeLabel;
        internal Control OptionControl6 => DepthLabel;
        internal Control OptionControl7 => ShowRulersCheck;
        internal Control OptionControl8 => CompactViewCheck;
        internal Control OptionControl9 => AutoSaveCheck;
        internal Control OptionControl10 => OptionCheckBox;

        private static string[] FindFiles(string folder)
        {
            // Pages are merged in natural name order (page2 before page10).
            string[] files = Directory.GetFiles(folder);
            Array.Sort(files, LogicalStringComparer.CompareLogical);
            return files;
        }

        /// <summary>
        /// Called when a received file's path is in SessionState.ServerName: shows and files it.
        /// </summary>
        public void SaveSettings(string fileName)
        {
            LoadDocument(fileName);
        }

        private void InitializeTooltips()
        {
            // The form's only tooltip (on BannerBox) is set up by ConfigureToolTip.
        }

        /// <summary>The pages folder under the application data; received files land here.</summary>
        internal string PagesFolder => string.Concat(this.appDataPath, StringTable.ReadString(0x65C9));

        /// <summary>Reads the client's messages from the Remote Desktop channel, chunk by chunk.</summary>
        private void ReadStreamLoop()
        {
            InputReader = new BinaryReader(new ChannelReadStream(FirstHandle, WtsVirtualChannelNative.WTSVirtualChannelRead), Encoding.UTF8);
            Receive();
        }

        /// <summary>The same channel through its file handle.</summary>
        private void DownloadLoop()
        {
            InputReader = new BinaryReader(WtsVirtualChannelNative.OpenChannelStream(FirstHandle), Encoding.UTF8);
            Receive();
        }

        /// <summary>The extended (VDP bridge) channel through its file handle.</summary>
        private void ReceivePackets()
        {
            InputReader = new BinaryReader(VdpVirtualChannelNative.OpenChannelStream(LicenseValidator2.ModuleHandle), Encoding.UTF8);
            Receive();
        }

        private void Receive()
        {
            SessionState.IsConnected = true;
            ErrorMessageShower.Receive(InputReader, PagesFolder, ProcessResponse, LogValue, ReplayValue);
            SessionState.IsConnected = false;
        }

        /// <summary>Reads the reopened channel on a new thread.</summary>
        private void OpenResourceStream()
        {
            if (FirstHandle != IntPtr.Zero)
            {
                LoaderThread = new Thread(new ThreadStart(this.ReadStreamLoop));
                LoaderThread.Start();
            }
        }

        /// <summary>
        /// Sends the scan request: the client engine's ScanOptions.ini built from the window's
        /// controls, with the region drawn on the preview in millimetres of a letter page.
        /// </summary>
        private void BuildAndSendReport()
        {
            string ini = "[scanoptions]\nscanner=" + EncodingCombo.Text + "\nadf=" + PriorityCombo.Text + "\ncolor=" + ModeCombo.Text
                + "\nresolution=" + FormatCombo.Text + "\nsize=" + FontBox.Text + "\nformat=" + LanguageBox.Text
                + "\nbrightness=" + BrightnessTrack.Value + "\ncontrast=" + SpeedTrack.Value + "\nthreshold=" + DepthTrackBar.Value + "\n";
            if (FilterCheckBox.Checked)
            {
                ini += "localdialog=UIShow\n";
            }
            Rectangle region = formWatcher.SelectionBounds;
            if (region.Width > 0 && region.Height > 0)
            {
                float x = 216f / IconPictureBox.Width, y = 279f / IconPictureBox.Height;
                ini += string.Format(CultureInfo.InvariantCulture, "region=true\nleft={0:0.00}\ntop={1:0.00}\nright={2:0.00}\nbottom={3:0.00}\n",
                    region.Left * x, region.Top * y, region.Width * x, region.Height * y);
            }
            if (IsBusy)
            {
                ErrorMessageShower.Show("scan", ini);
            }
            else
            {
                LicenseValidator2.CheckLicense("scan", ini);
            }
        }

        /// <summary>
        /// A message from the client side, kind TAB value: the scanners and the chosen one's page
        /// sizes ('!'-separated lists), status, detail and info texts, progress (0 to 100), and
        /// the scan state: while scanning only the action button, then captioned cancel, stays
        /// enabled; ready enables them all. Anything else is logged and ignored.
        /// </summary>
        private void ProcessResponse(string response)
        {
            int tab = response.IndexOf('\t');
            string kind = tab < 0 ? response : response.Substring(0, tab);
            string value = tab < 0 ? "" : response.Substring(tab + 1);
            int progress;
            switch (kind)
            {
                case "scanners": ReloadLanguageItems(value); break;
                case "sizes": ReloadProfileItems(value); break;
                case "status": SetStatusText(value); break;
                case "detail": SetDetailText(value); break;
                case "info": SetInfoText(value); break;
                case "progress" when int.TryParse(value, out progress): UpdateProgressValue(progress); break;
                case "scanning": SessionState.IsRunning = true; UpdateRunButton(false); UpdateInstallButton(true); break;
                case "ready": SessionState.IsRunning = false; UpdateRunButton(true); break;
                default: LogValue("unknown message: " + response); break;
            }
        }

        private void LogValue(string value)
        {
            Logger2.Instance.Write(value, LogLevel.DefaultLogCategory, true);
        }

        /// <summary>A received file: listed alone in the file list, whose change shows and files it.</summary>
        private void ReplayValue(string path)
        {
            SessionState.ServerName = path;
            ReadPathItems(null);
            ReloadPathItems(path);
        }
    }

    /// <summary>Gives an option panel the controls of the main window it is attached to.</summary>
    internal static class ControlAccessor
    {
        internal static MainForm Get(HostBase host) => host.FormMain;
    }
}
