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
        public static bool UsesSessionChannel;
        public static bool IsRestarting;
        public static bool StartMinimized;
        public static bool ExitAfterFiling;
        public static bool AllowCopying;
        public static bool AllowEditing;
        public static bool AllowAnnotations;
        public static bool ShowPreview = true;
        public static bool StayOnTop;
        public static bool IsDebugMode2;
        public static bool AddUserName;
        public static bool isFirstRun = true;
        public static string FileNameFormat = "";
        public static string DefaultFormat = "";
        public static string DefaultQuality = "";
        public static string DefaultPageSize = "";
        public static string DefaultSource = "";
        public static string DefaultColorMode = "";
        public static string Creator = "";

        private IntPtr ReadChannel = IntPtr.Zero;
        private IntPtr WriteChannel = IntPtr.Zero;
        private IntPtr formHandle = IntPtr.Zero;
        private BinaryReader ChannelReader;
        private Thread ReaderThread;
        private Thread VdpReaderThread;
        private HostBase optionPanel;
        private SelectionOverlay selectionOverlay;
        private StatusPanel statusPanel;
        private readonly string appDataPath = PathHelper.GetAppDataPath(StringTable.ReadString(0x6584));
        private readonly bool isWindowsVersionAtLeast = Environment.OSVersion.Version.Major >= 6;

        private MenuStrip menuStrip;
        private ToolStripMenuItem FileMenuItem, OptionsMenuItem, AboutMenuItem, ExitMenuItem;
        internal ComboBox ScannerCombo, SourceCombo, PageSizeCombo, ResolutionCombo, ColorCombo, FormatCombo, PathBox, ReceivedFileCombo;
        internal CheckBox ClearRegionCheck, AutoSaveCheck, ScannerDialogCheck, ShowRulersCheck, CompactViewCheck;
        internal TrackBar ContrastTrack, BrightnessTrack, ThresholdTrack;
        internal Label ContrastLabel, BrightnessLabel, ThresholdLabel, CountLabel, DescriptionLabel, StatusLabel, InfoLabel, DetailLabel;
        private Button ScanButton, BackButton, SkipButton, ExportButton, BrowseButton, SaveSettingsButton;
        internal PictureBox PreviewBox, BannerBox;
        private ProgressBar ScanProgress;
        private LinkLabel HomeLinkLabel;
        private ErrorProvider errorProvider;

        public MainForm()
        {
            InitializeComponent();
            Instance = this;
            selectionOverlay = new SelectionOverlay(this);
            statusPanel = StatusPanel.Instance;
            // The panel fills the option lists, then LoadSettings reads the saved choices into them.
            // Only the name of the ReportFilterPanel source picks that panel; the channel work
            // passes the client's source name here.
            optionPanel = HostFactory.GetHost("");
            optionPanel.Attach(this, LoadSettings);
            optionPanel.Start();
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
            ScannerCombo = AddCombo(10, 30);
            // The scanners arrive from the client side; until then the list holds one empty
            // entry, which OnFormLoad selects.
            ScannerCombo.Items.Add("");
            SourceCombo = AddCombo(10, 60);
            PageSizeCombo = AddCombo(10, 90);
            ResolutionCombo = AddCombo(10, 120);
            ColorCombo = AddCombo(10, 150);
            FormatCombo = AddCombo(10, 180);
            PathBox = AddCombo(10, 210);
            ReceivedFileCombo = AddCombo(10, 240);
            BrowseButton = Add(new Button(), 10, 270, 90);
            SaveSettingsButton = Add(new Button(), 110, 270, 90);
            CountLabel = Add(new Label(), 10, 300, 190);
            DescriptionLabel = Add(new Label(), 10, 325, 190);

            ContrastTrack = AddTrack(220, 30, 0, 200, 100);
            ContrastLabel = Add(new Label(), 380, 30, 50);
            BrightnessTrack = AddTrack(220, 80, 0, 200, 100);
            BrightnessLabel = Add(new Label(), 380, 80, 50);
            ThresholdTrack = AddTrack(220, 130, 0, 255, 128);
            ThresholdLabel = Add(new Label(), 380, 130, 50);
            ClearRegionCheck = Add(new CheckBox(), 220, 180, 200);
            AutoSaveCheck = Add(new CheckBox(), 220, 205, 200);
            ScannerDialogCheck = Add(new CheckBox(), 220, 230, 200);
            ShowRulersCheck = Add(new CheckBox(), 220, 255, 200);
            CompactViewCheck = Add(new CheckBox(), 220, 280, 200);
            HomeLinkLabel = Add(new LinkLabel(), 220, 305, 200);

            PreviewBox = Add(new PictureBox(), 440, 30, 300);
            PreviewBox.Height = 300;
            PreviewBox.SizeMode = PictureBoxSizeMode.Zoom;
            PreviewBox.BorderStyle = BorderStyle.FixedSingle;
            BannerBox = Add(new PictureBox(), 750, 30, 32);

            ScanProgress = Add(new ProgressBar(), 10, 350, 730);
            StatusLabel = Add(new Label(), 10, 380, 730);
            InfoLabel = Add(new Label(), 10, 405, 730);
            DetailLabel = Add(new Label(), 10, 430, 730);
            ScanButton = Add(new Button(), 10, 460, 100);
            ScanButton.Text = StringTable.ReadString(27126);
            BackButton = Add(new Button(), 120, 460, 100);
            SkipButton = Add(new Button(), 230, 460, 100);
            ExportButton = Add(new Button(), 340, 460, 100);

            Controls.Add(menuStrip);
            MainMenuStrip = menuStrip;
            ClientSize = new Size(800, 500);

            Load += OnFormLoad;
            ScanButton.Click += OnScanClick;
            SaveSettingsButton.Click += OnSaveClick;
            ExportButton.Click += OnExportClick;
            FileMenuItem.Click += (s, e) => SaveDocumentAs();
            OptionsMenuItem.Click += (s, e) => new OptionsForm().ShowDialog(this);
            AboutMenuItem.Click += (s, e) => new AboutForm().ShowDialog(this);
            // A click on the banner shows the licence report.
            BannerBox.Click += OnBannerClick;
            ExitMenuItem.Click += (s, e) => Close();
            ScannerCombo.SelectedIndexChanged += OnScannerChanged;
            ReceivedFileCombo.SelectedIndexChanged += OnReceivedFileChanged;
            ReceivedFileCombo.SelectedIndexChanged += UpdateMenuState;
            PreviewBox.Paint += (s, e) => selectionOverlay.Draw(e.Graphics);
            PreviewBox.MouseMove += (s, e) => { selectionOverlay.HandleMouseMove(e); PreviewBox.Invalidate(); };
            PreviewBox.MouseDown += (s, e) => { selectionOverlay.HandleMouseDown(e); PreviewBox.Invalidate(); };
            PreviewBox.MouseUp += (s, e) => { selectionOverlay.HandleMouseUp(e); PreviewBox.Invalidate(); };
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

        private static string[] FindFiles(string folder)
        {
            // Pages are merged in natural name order (page2 before page10).
            string[] files = Directory.GetFiles(folder);
            Array.Sort(files, LogicalStringComparer.CompareLogical);
            return files;
        }

        /// <summary>
        /// Called when a received file's path is in SessionState.ReceivedFile: shows and files it.
        /// </summary>
        public void ProcessReceivedFile(string fileName)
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
        private void ReadRdpChannel()
        {
            ChannelReader = new BinaryReader(new ChannelReadStream(ReadChannel, WtsVirtualChannelNative.WTSVirtualChannelRead), Encoding.UTF8);
            Receive();
        }

        /// <summary>The same channel through its file handle.</summary>
        private void ReadRdpChannelFile()
        {
            ChannelReader = new BinaryReader(WtsVirtualChannelNative.OpenChannelStream(ReadChannel), Encoding.UTF8);
            Receive();
        }

        /// <summary>The extended (VDP bridge) channel through its file handle.</summary>
        private void ReadVdpChannel()
        {
            ChannelReader = new BinaryReader(VdpVirtualChannelNative.OpenChannelStream(ChannelSender.VdpChannel), Encoding.UTF8);
            Receive();
        }

        private void Receive()
        {
            SessionState.IsConnected = true;
            SessionChannel.Receive(ChannelReader, PagesFolder, ProcessResponse, LogValue, OnFileReceived);
            SessionState.IsConnected = false;
        }

        /// <summary>Reads the reopened channel on a new thread.</summary>
        private void OpenResourceStream()
        {
            if (ReadChannel != IntPtr.Zero)
            {
                ReaderThread = new Thread(new ThreadStart(this.ReadRdpChannel));
                ReaderThread.Start();
            }
        }

        /// <summary>
        /// Sends the scan request: the client engine's ScanOptions.ini built from the window's
        /// controls, with the region drawn on the preview in millimetres of a letter page.
        /// </summary>
        private void BuildAndSendReport()
        {
            string ini = "[scanoptions]\nscanner=" + ScannerCombo.Text + "\nadf=" + SourceCombo.Text + "\ncolor=" + ColorCombo.Text
                + "\nresolution=" + ResolutionCombo.Text + "\nsize=" + PageSizeCombo.Text + "\nformat=" + FormatCombo.Text
                + "\nbrightness=" + BrightnessTrack.Value + "\ncontrast=" + ContrastTrack.Value + "\nthreshold=" + ThresholdTrack.Value + "\n";
            if (ScannerDialogCheck.Checked)
            {
                ini += "localdialog=UIShow\n";
            }
            Rectangle region = selectionOverlay.SelectionBounds;
            if (region.Width > 0 && region.Height > 0)
            {
                float x = 216f / PreviewBox.Width, y = 279f / PreviewBox.Height;
                ini += string.Format(CultureInfo.InvariantCulture, "region=true\nleft={0:0.00}\ntop={1:0.00}\nright={2:0.00}\nbottom={3:0.00}\n",
                    region.Left * x, region.Top * y, region.Width * x, region.Height * y);
            }
            if (UsesSessionChannel)
            {
                SessionChannel.Send("scan", ini);
            }
            else
            {
                ChannelSender.Send("scan", ini);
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
                case "scanners": LoadScanners(value); break;
                case "sizes": LoadPageSizes(value); break;
                case "status": SetStatusText(value); break;
                case "detail": SetDetailText(value); break;
                case "info": SetInfoText(value); break;
                case "progress" when int.TryParse(value, out progress): UpdateProgressValue(progress); break;
                case "scanning": SessionState.IsRunning = true; UpdateScanButtons(false); EnableScanButton(true); break;
                case "ready": SessionState.IsRunning = false; UpdateScanButtons(true); break;
                default: LogValue("unknown message: " + response); break;
            }
        }

        private void LogValue(string value)
        {
            Logger2.Instance.Write(value, LogLevel.DefaultLogCategory, true);
        }

        /// <summary>A received file: listed alone in the file list, whose change shows and files it.</summary>
        private void OnFileReceived(string path)
        {
            SessionState.ReceivedFile = path;
            ClearReceivedFiles(null);
            AddReceivedFile(path);
        }
    }
}
