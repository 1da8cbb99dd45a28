using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using BitMiracle.LibTiff.Classic;
using Ini;
using PdfSharp.Pdf.IO;
using TSScanEngine3;
using Vintasoft.Twain;
using Vintasoft.Twain.ImageEncoders;
using Xunit;

namespace Tests
{
    // 002's engine runs as its own process with HOME, the temp folder and the stand-in scanners
    // (TWAIN_SCANNERS) in a fresh folder; options that never ask keep its message boxes away.
    public class EngineTests : IDisposable
    {
        readonly string root = Path.Combine(Path.GetTempPath(), "engine-" + Guid.NewGuid().ToString("N"));
        string Home => Path.Combine(root, "home");
        string Scanners => Path.Combine(root, "scanners");

        public EngineTests()
        {
            Directory.CreateDirectory(Path.Combine(Home, ".config", "TSScan"));
            Directory.CreateDirectory(Path.Combine(root, "tmp"));
            // For the classes used here in the test process: the profile folder and the scanners.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Home, ".config"));
            Environment.SetEnvironmentVariable("TWAIN_SCANNERS", Scanners);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", null);
            Environment.SetEnvironmentVariable("TWAIN_SCANNERS", null);
            Directory.Delete(root, true);
        }

        IniFile Ini(string name) { return new IniFile(Path.Combine(Home, ".config", "TSScan", name)); }

        // A page of w x h pixels (96 dpi as libgdiplus stores it), white, with a black bar unless blank.
        void Page(string scanner, string name, int w = 794, int h = 1123, bool blank = false)
        {
            Directory.CreateDirectory(Path.Combine(Scanners, scanner));
            using (var page = new Bitmap(w, h))
            {
                using (Graphics g = Graphics.FromImage(page))
                {
                    g.Clear(Color.White);
                    if (!blank)
                        g.FillRectangle(Brushes.Black, 40, 40, w - 80, h / 4);
                }
                page.Save(Path.Combine(Scanners, scanner, name), ImageFormat.Png);
            }
        }

        void Options(string options)
        {
            File.WriteAllText(Path.Combine(Home, ".config", "TSScan", "ScanOptions.ini"), "[scanoptions]\n" + options.Replace(';', '\n') + "\n");
        }

        void Run(string job)
        {
            var info = new ProcessStartInfo("mono", "\"" + typeof(DeviceSettings).Assembly.Location + "\" " + job) { UseShellExecute = false, RedirectStandardError = true };
            info.EnvironmentVariables.Remove("XDG_CONFIG_HOME");
            info.EnvironmentVariables["HOME"] = Home;
            info.EnvironmentVariables["TMPDIR"] = Path.Combine(root, "tmp");
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (Process p = Process.Start(info))
            {
                string errors = p.StandardError.ReadToEnd();
                p.WaitForExit();
                Assert.True(p.ExitCode == 0, errors);
            }
        }

        string Status(string key) { return Ini("ScanStatus.ini").IniReadValue("status", key); }

        string Scanned() { return Status("filename").Replace('\\', '/'); }

        [Fact]
        public void SaveScannersListsEveryScannerAndKeepsLast()
        {
            Page("Alpha", "p.png");
            Page("Beta", "p.png");
            Ini("Scanners.ini").IniWriteValue("Scanners", "Last", "Beta");
            Run("savescanners");
            IniFile s = Ini("Scanners.ini");
            Assert.Equal(new[] { "Alpha", "Beta", "2", "Beta" }, new[] { "Scanner0", "Scanner1", "Count", "Last" }.Select(k => s.IniReadValue("Scanners", k)));
            Assert.Equal("0", Status("info"));
        }

        [Fact]
        public void SaveScannersFallsBackToFirstScannerThenToEmpty()
        {
            Page("Alpha", "p.png");
            Ini("Scanners.ini").IniWriteValue("Scanners", "Last", "Gone");
            Run("savescanners");
            Assert.Equal("Alpha", Ini("Scanners.ini").IniReadValue("Scanners", "Last"));
            Directory.Delete(Scanners, true);
            Run("savescanners");
            Assert.Equal("", Ini("Scanners.ini").IniReadValue("Scanners", "Last"));
            Assert.Equal("0", Ini("Scanners.ini").IniReadValue("Scanners", "Count"));
        }

        [Fact]
        public void PageSizesOfTheSelectedScannerPutTheCurrentSizeFirst()
        {
            Page("Scan®Pro", "p.png");
            Ini("Scanners.ini").IniWriteValue("SelectedScanner", "scanner", "Scan?Pro");
            Run("pagesizes");
            string[] sizes = Ini("Scanners.ini").IniReadValue("SelectedScanner", "pagesizes").Split('!');
            Assert.Equal(new[] { "A4", "" }, new[] { sizes.First(), sizes.Last() });
            Assert.Single(sizes, "A4");
            Assert.Contains("USLETTER", sizes);
            Assert.Equal("0", Status("info"));
        }

        [Fact]
        public void ScanFeedsEveryPageIntoOnePdfOrNumberedJpegsSkippingBlanksAfterTheFirst()
        {
            Page("Feeder", "1.png", blank: true);
            Page("Feeder", "2.png");
            Page("Feeder", "3.png", blank: true);
            Options("scanner=Feeder;adf=Feeder;format=pdf;color=Color;resolution=50;skipifblank=skip;PDFCompression=JPG");
            Run("scan");
            Assert.Equal(new[] { "1", "0" }, new[] { Status("info"), Status("copies") });
            Assert.EndsWith("/Image00.pdf", Scanned());
            Assert.Equal(2, PdfReader.Open(Scanned(), PdfDocumentOpenMode.Import).PageCount);
            Assert.Equal("Feeder", Ini("Scanners.ini").IniReadValue("Scanners", "Last"));
            // A skipped JPEG page takes no number: two pages saved, the last one reported.
            Options("scanner=Feeder;adf=Feeder;format=jpg;color=Color;resolution=50;skipifblank=skip");
            Run("scan");
            Assert.Equal("2", Status("copies"));
            Assert.Equal(new[] { "Image00.jpg", "Image01.jpg" }, Directory.GetFiles(Path.GetDirectoryName(Scanned())).Select(Path.GetFileName).OrderBy(n => n));
            Assert.EndsWith("/Image01.jpg", Scanned());
        }

        [Fact]
        public void AutoFormatIsCcitt4TiffForBlackAndWhiteAndNumberedJpegsForJpg()
        {
            Page("Feeder", "1.png");
            Page("Feeder", "2.png");
            Options("scanner=Feeder;adf=Feeder;color=Black/White;resolution=50");
            Run("scan");
            using (Tiff tiff = Tiff.Open(Scanned(), "r"))
            {
                Assert.Equal(2, tiff.NumberOfDirectories());
                Assert.Equal(Compression.CCITTFAX4, (Compression)tiff.GetField(TiffTag.COMPRESSION)[0].ToInt());
            }
            Options("scanner=Feeder;adf=Feeder;color=Color;resolution=50;DataSourceCompression=JPG");
            Run("scan");
            Assert.EndsWith("/Image01.jpg", Scanned());
            Assert.True(File.Exists(Scanned().Replace("Image01", "Image00")));
            Assert.Equal("2", Status("copies"));
        }

        [Fact]
        public void ScanOptionsParseTheIniAndItsRegion()
        {
            Options("brightness=150;contrast=80;resolution=abc;size=A4;color=Mono;left=12.3456;right=108");
            var so = new TwainConsoleDemo.ScanOptions();
            Assert.Equal(new[] { 50, 500, -20, 300, 60 }, new[] { so.Brightness, so.EZBrightness, so.Contrast, so.Resolution, so.Quality });
            Assert.Equal(new[] { true, true, false, true }, new[] { so.brightnesssetup, so.contrastsetup, so.resolutionsetup, so.papersizesetup });
            Assert.Equal(PageSize.A4, so.PSize);
            Assert.Equal(PixelType.Gray8, so.Color);
            Assert.Equal(12.34f, so.GetIniScanRegion("left"));
            Assert.Equal(0f, so.GetIniScanRegion("top"));
            Assert.Throws<FormatException>(() => so.GetScanregionDriver());
            Options("size=Auto Crop;left=21.6;top=27.9;right=108;bottom=139.5");
            so = new TwainConsoleDemo.ScanOptions();
            Assert.True(so.AutoCrop && !so.papersizesetup);
            RectangleF region = so.GetScanRegion(new RectangleF(0, 0, 850, 1100));
            Assert.Equal(new[] { 85f, 110f, 340f, 440f }, new[] { region.X, region.Y, region.Width, region.Height }.Select(v => (float)Math.Round(v, 3)));
            // The EZ page-size codes of the sizes that share no code with another.
            Assert.Equal(new[] { 11, 22, 23 }, new[] { "A3", "A7", "A8" }.Select(size => { Options("size=" + size); return new TwainConsoleDemo.ScanOptions().EZPageSize; }));
        }

        [Fact]
        public void DeviceSettingsSnapTheResolutionAndSetTheRegionBothWays()
        {
            Page("Alpha", "p.png", 816, 1056);
            var manager = new DeviceManager();
            manager.Open();
            Device device = manager.Devices.Find("Alpha");
            device.Open();
            var settings = new DeviceSettings { Resolution = 250, ResolutionSetup = true, RegionSetup = true, regionLeft = 21.6f, regionTop = 27.9f, regionRight = 108, regionBottom = 139.5f };
            settings.InitializeDeviceSettings(ref device);
            Assert.Equal(300f, device.Resolution.Horizontal);
            RectangleF layout = device.ImageLayout.Get();
            Assert.Equal(new[] { 0.85f, 1.1f, 3.4f, 4.4f }, new[] { layout.X, layout.Y, layout.Width, layout.Height }.Select(v => (float)Math.Round(v, 3)));
            settings = new DeviceSettings { Resolution = 5000, ResolutionSetup = true, RegionSetup = true, RegionSetupDriver = true, regionLeft = 1, regionTop = 1, regionRight = 3, regionBottom = 2 };
            settings.InitializeDeviceSettings(ref device);
            Assert.Equal(300f, device.Resolution.Horizontal);
            Assert.Equal(RectangleF.FromLTRB(1, 1, 3, 2), device.ImageLayout.Get());
        }

        [Theory]
        [InlineData("CCITT4FAX", TiffCompression.CcittGroup4, PdfImageCompression.CcittGroup4)]
        [InlineData("JPG(in TIFF)", TiffCompression.Jpeg, PdfImageCompression.Jpeg)]
        [InlineData("ZIP", TiffCompression.Flate, PdfImageCompression.Flate)]
        [InlineData("other", TiffCompression.Auto, PdfImageCompression.Auto)]
        public void IniCompressionNamesMapToTiffAndPdfCompressions(string name, TiffCompression tiff, PdfImageCompression pdf)
        {
            var settings = new DeviceSettings { Compression = name, PDFCompression = name };
            Assert.Equal(tiff, settings.GetTiffCompression());
            Assert.Equal(pdf, settings.GetPdfImageCompression());
        }
    }
}
