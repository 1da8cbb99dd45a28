extern alias app;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using app::App;
using Xunit;

namespace Tests
{
    // 003's main window, created directly as behind the licence gate, talks over the C stand-in's
    // channel to the stand-in client (stubs/ChannelHost), which runs 002's engine on the stand-in
    // scanner "Flatbed" (its pages are image files in a fresh folder).
    public class ChannelTests : IDisposable
    {
        readonly string root = Path.Combine(Path.GetTempPath(), "channel-" + Guid.NewGuid().ToString("N"));
        string Socket => Path.Combine(root, "channel");
        string Profile => Path.Combine(root, "home", ".config", "TSScan");
        Process host;
        static readonly System.Text.StringBuilder hostLog = new System.Text.StringBuilder();
        MainForm form;

        public ChannelTests()
        {
            foreach (string dir in new[] { "config", "tmp", "out", "home/.config/TSScan", "scanners/Flatbed" })
                Directory.CreateDirectory(Path.Combine(root, dir));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(root, "config"));
            Environment.SetEnvironmentVariable("SCAN_CHANNEL", Socket);
        }

        public void Dispose()
        {
            form?.Close();
            if (host != null && !host.HasExited) host.Kill();
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", null);
            Environment.SetEnvironmentVariable("SCAN_CHANNEL", null);
            Directory.Delete(root, true);
        }

        void Pages(int count)
        {
            for (int i = 1; i <= count; i++)
                using (var page = new Bitmap(425, 550))
                {
                    using (Graphics g = Graphics.FromImage(page)) { g.Clear(Color.White); g.FillRectangle(Brushes.Black, 40, 40 * i % 500, 300, 30); }
                    page.Save(Path.Combine(root, "scanners", "Flatbed", "page" + i + ".png"), ImageFormat.Png);
                }
        }

        void StartHost()
        {
            string exe = Path.Combine(Path.GetDirectoryName(typeof(ChannelTests).Assembly.Location), "ChannelHost.exe");
            string engine = Path.Combine(Path.GetDirectoryName(typeof(ChannelTests).Assembly.Location), "TSScanEngine3.exe");
            var info = new ProcessStartInfo("mono", "\"" + exe + "\" \"" + engine + "\"") { UseShellExecute = false };
            info.EnvironmentVariables.Remove("XDG_CONFIG_HOME");
            info.EnvironmentVariables["HOME"] = Path.Combine(root, "home");
            info.EnvironmentVariables["TMPDIR"] = Path.Combine(root, "tmp");
            info.EnvironmentVariables["TWAIN_SCANNERS"] = Path.Combine(root, "scanners");
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            info.RedirectStandardOutput = true;
            host = Process.Start(info);
            host.OutputDataReceived += (s, e) => { lock (hostLog) hostLog.AppendLine(e.Data); };
            host.BeginOutputReadLine();
            Until(() => File.Exists(Socket), "host listening");
        }

        static void Until(Func<bool> done, string what, int seconds = 60, Func<string> state = null)
        {
            var clock = Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(clock.Elapsed.TotalSeconds < seconds, "waited for " + what + " " + state?.Invoke() + "\n" + hostLog);
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        internal static T Get<T>(object form, string name) =>
            (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);

        ComboBox Combo(string name) => Get<ComboBox>(form, name);

        void Open()
        {
            form = new MainForm();
            form.Show();
            Combo("PathBox").Text = Path.Combine(root, "out");
            Until(() => Combo("ScannerCombo").Items.Contains("Flatbed") && Combo("PageSizeCombo").Items.Count > 0, "the lists");
        }

        [Fact]
        public void ScanArrivesPreviewedAndSavedWithProgress()
        {
            Pages(2);
            StartHost();
            var dialogs = AppTests.AnswerDialogs(() =>
            {
                Open();
                Combo("FormatCombo").Text = "tif";
                Combo("SourceCombo").Text = "Feeder";
                var progress = Get<ProgressBar>(form, "ScanProgress");
                var seen = new System.Collections.Generic.HashSet<int>();
                Get<Button>(form, "ScanButton").PerformClick();
                // The window saves the file as <folder><separator><date part><extension>: with the
                // StringTable stand-in the separator is "12332" and the date pattern matches none.
                // (A PDF is previewed only where the hidden ".pdf" is a real text.)
                string saved = Path.Combine(root, "out") + "12332.tif";
                Until(() => { seen.Add(progress.Value); return File.Exists(saved) && Status.StartsWith("scanned"); }, "the saved file");
                Assert.Contains(100, seen);
                try { Until(() => Get<PictureBox>(form, "PreviewBox").Image != null, "the preview", 5); } catch (Exception) { }
            });
            Assert.True(dialogs.Count == 0, string.Join("|", dialogs));
            Assert.NotNull(Get<PictureBox>(form, "PreviewBox").Image);
            using (Image saved = Image.FromFile(Path.Combine(root, "out") + "12332.tif"))
                Assert.Equal(2, saved.GetFrameCount(FrameDimension.Page));
            string options = File.ReadAllText(Path.Combine(Profile, "ScanOptions.ini"));
            Assert.Contains("scanner=Flatbed", options);
            Assert.Contains("format=tif", options);
            Assert.Contains("adf=Feeder", options);
        }
    
        Button Action => Get<Button>(form, "ScanButton");
        string Status => Get<Label>(form, "StatusLabel").Text;

        void Mouse(string what, int x, int y)
        {
            var box = Get<PictureBox>(form, "PreviewBox");
            typeof(Control).GetMethod("OnMouse" + what, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(box, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });
            Application.DoEvents();
        }

        [Fact]
        public void RegionDrawnOnThePreviewGoesIntoTheRequest()
        {
            Pages(1);
            StartHost();
            AppTests.AnswerDialogs(() =>
            {
                Open();
                // Drawn from its bottom-right corner, past it and back across the press point.
                Mouse("Down", 180, 210);
                Mouse("Move", 250, 250);
                Mouse("Move", 30, 60);
                Mouse("Up", 30, 60);
                Until(() => Get<SelectionOverlay>(form, "selectionOverlay").SelectionBounds.Width > 0, "the selection");
                Action.PerformClick();
                Until(() => Status.StartsWith("scanned"), "the scan", 60, () => Status + "|" + Action.Text);
            });
            // 150 of the preview's 300 pixels are half of a letter page's 216 by 279 mm.
            string options = File.ReadAllText(Path.Combine(Profile, "ScanOptions.ini"));
            Assert.Contains("region=true\nleft=21.60\ntop=55.80\nright=108.00\nbottom=139.50", options);
        }

        [Fact]
        public void SecondPressWhileScanningCancels()
        {
            Pages(40);
            StartHost();
            AppTests.AnswerDialogs(() =>
            {
                Open();
                Combo("SourceCombo").Text = "Feeder";
                Action.PerformClick();
                // While the client scans, the button's caption is the cancel text.
                Until(() => Action.Text == "27102" && Action.Enabled, "the scan to start");
                Action.PerformClick();
                Until(() => Status == "cancelled", "the cancel", 60, () => Status + "|" + Action.Text);
                Assert.Equal("27126", Action.Text);
            });
            Assert.Empty(Directory.GetFiles(root, "out12332*"));
        }

        [Fact]
        public void FailedScanShowsTheEnginesError()
        {
            Pages(1);
            StartHost();
            AppTests.AnswerDialogs(() =>
            {
                Open();
                File.Delete(Path.Combine(root, "scanners", "Flatbed", "page1.png"));
                Action.PerformClick();
                Until(() => Status.StartsWith("scan failed"), "the failure");
                Until(() => Action.Text == "27126", "the button");
            });
        }
    }

    public class ChannelMessageTests
    {
        [Fact]
        public void ReceiveStopsAtAMessageCutShort()
        {
            string folder = Path.Combine(Path.GetTempPath(), "receive-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            writer.Write("status\tone");
            writer.Write("log\ttwo");
            writer.Write("file\tpage.tif");
            writer.Write(100);
            writer.Write(new byte[10]);
            stream.Position = 0;
            var got = new System.Collections.Generic.List<string>();
            SessionChannel.Receive(new BinaryReader(stream), folder, r => got.Add("response " + r), v => got.Add("log " + v), f => got.Add("file " + f));
            Assert.Equal(new[] { "response status\tone", "log two" }, got);
            Assert.Empty(Directory.GetFiles(folder));
            Directory.Delete(folder);
        }

        [Fact]
        public void UnknownOrMalformedMessagesChangeNothing()
        {
            AppTests.AnswerDialogs(() =>
            {
                var form = new MainForm();
                form.Show();
                MethodInfo process = typeof(MainForm).GetMethod("ProcessResponse", BindingFlags.NonPublic | BindingFlags.Instance);
                foreach (string message in new[] { "bogus\tx", "progress\tmany", "status" })
                    process.Invoke(form, new object[] { message });
                Assert.Equal(0, ChannelTests.Get<ProgressBar>(form, "ScanProgress").Value);
                Assert.Equal("", ChannelTests.Get<Label>(form, "StatusLabel").Text);
                form.Close();
            });
        }
    }
}
