extern alias app;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using app::App;
using BitMiracle.LibTiff.Classic;
using Xunit;

namespace Tests
{
    // 003's remaining parts: list windows, option panels, logger, update flag, server config,
    // session checks, multi-page images, the record cipher.
    public partial class AppTests
    {
        static string AppDir => Path.GetDirectoryName(typeof(MainForm).Assembly.Location);

        [Fact]
        public void InputFormShowsBothCommandsAndItsListThePagesLines()
        {
            PageSource.GetPage(41).Lines.AddRange(new[] { "first line", "second line" });
            var input = new InputForm("one", "two", 41);
            input.Show();
            Assert.Equal(new[] { "one", "two" }, input.Controls.OfType<TextBox>().Select(t => t.Text).OrderBy(t => t));
            input.Controls.OfType<Button>().Single().PerformClick();
            var results = Application.OpenForms.OfType<ResultsForm>().Single();
            Assert.Equal(new[] { "first line", "second line" }, results.Controls.OfType<ListBox>().Single().Items.Cast<string>());
            results.Close();
            input.Close();
        }

        [Fact]
        public void OnlyTheReportSourcePicksTheReportPanelWithItsListsAndEnableRules()
        {
            Assert.IsType<SettingsPage>(HostFactory.GetHost("TWAIN"));
            HostBase panel = HostFactory.GetHost("44355");
            Assert.IsType<ReportFilterPanel>(panel);
            MainForm form = Window();
            bool completed = false;
            form.ScannerDialogCheck.Checked = true;
            panel.Attach(form, () => completed = true);
            panel.Start();
            Assert.True(completed);
            Assert.Equal(4, form.ResolutionCombo.Items.Count);
            Assert.Equal("44385", form.ResolutionCombo.Text);
            Assert.Equal(new[] { -5, 5, 0 }, new[] { form.ThresholdTrack.Minimum, form.ThresholdTrack.Maximum, form.ThresholdTrack.Value });
            Assert.False(form.SourceCombo.Enabled || form.ResolutionCombo.Enabled || form.ThresholdTrack.Enabled || form.PageSizeCombo.Enabled);
            form.ScannerDialogCheck.Checked = false;
            panel.Stop();
            Assert.True(form.SourceCombo.Enabled && form.PageSizeCombo.Enabled);
            form.Close();
        }

        [Fact]
        public void LoggerFiltersLevelsAndCategoriesAndRotatesItsFiles()
        {
            // Under Mono the system directory is "", which every path contains, so the logger
            // creates no folder: this one is made here.
            string logs = Directory.CreateDirectory(Path.Combine(root, "logs")).FullName;
            File.WriteAllText(Path.Combine(AppDir, "TSScan.ini"), "[TShareConfig]\nUseTrueScanDriver=true\nCustomerSaveName=" + logs +
                "\nWrittenNum=2\nWrittenSize=1\nPrinterAllow=keep,drop\nPrinterLimit=drop\nLogOrBlock=Block\n");
            try
            {
                Logger2.Instance.Initialize();
                string name = System.Security.Principal.WindowsIdentity.GetCurrent().Name.Replace("\\", "_");
                string first = Path.Combine(logs, name + "_0.TS"), second = Path.Combine(logs, name + "_1.TS");
                Logger2.Instance.Write("kept", "keep", LogLevel.Block, true);
                Logger2.Instance.Write("excluded", "drop", LogLevel.Block, true);
                Logger2.Instance.Write("not allowed", "other", LogLevel.BlockWithScan, true);
                Logger2.Instance.Write("below the level", "keep", LogLevel.DefaultLogCategory, true);
                Logger2.Instance.Write("encrypted", "keep", LogLevel.Block, false);
                string text = File.ReadAllText(first);
                Assert.Contains("kept", text);
                Assert.DoesNotContain("excluded", text);
                Assert.DoesNotContain("not allowed", text);
                Assert.DoesNotContain("below the level", text);
                // The line key in the code is a placeholder, so encrypted lines are dropped.
                Assert.DoesNotContain("encrypted", File.ReadAllText(Path.ChangeExtension(first, ".TScanStep")));
                // A full file (1 MB) moves writing to the next. (With all full, the oldest is
                // looked up by a hidden name pattern, which finds nothing under the stand-in.)
                File.AppendAllText(first, new string('x', 1024 * 1024));
                Logger2.Instance.Write("second file", "keep", LogLevel.Block, true);
                Assert.Contains("second file", File.ReadAllText(second));
            }
            finally
            {
                File.Delete(Path.Combine(AppDir, "TSScan.ini"));
                Logger2.Instance.Settings.Enabled = false;
            }
        }

        [Fact]
        public void LoggerLevelNamesAndDiagnostics()
        {
            MethodInfo parse = typeof(Logger2).GetMethod("ParseLevel", BindingFlags.NonPublic | BindingFlags.Instance);
            Assert.Equal(new[] { LogLevel.DefaultLogCategory, LogLevel.Block, LogLevel.BlockWithScan, LogLevel.None },
                new[] { "LogOnly", "Block", "BlockWithScan", "block" }.Select(n => (LogLevel)parse.Invoke(Logger2.Instance, new object[] { n })).ToArray());
            Assert.Contains("20027" + Environment.MachineName, Logger2.CollectDiagnostics());
        }

        [Fact]
        public void ReadyFlagComesFromTheFileBesideTheAssembly()
        {
            string flag = AppDir + "44144";
            Assert.False(new UpdateChecker().IsReady);
            File.WriteAllText(flag, "[44230]\n44261=True\n");
            try
            {
                Assert.True(new UpdateChecker().IsReady);
            }
            finally
            {
                File.Delete(flag);
            }
        }

        [Fact]
        public void ServerConfigCollapsesRepeatedKeysKeepingTheLastNonEmptyValue()
        {
            // Lines count only with the hidden separator text ("38650") in them.
            string config = PathHelper.GetAppDataPath("25988") + "43832";
            File.WriteAllLines(config, new[] { "a=138650", "a=238650", "b=x38650", "b=", "23507a=ignored38650" });
            new ServerConfig();
            Assert.Equal(new[] { "38653", "a38650238650", "b38650x38650" }, File.ReadAllLines(config).OrderBy(l => l));
        }

        [Fact]
        public void SessionsComeFromTheTerminalServicesStandIn()
        {
            Assert.Equal(1, TerminalServices.CountActiveSessions(""));
            Assert.False(SessionInterop.HasActiveUserSession());
            Environment.SetEnvironmentVariable("SCAN_CHANNEL", Path.Combine(root, "none"));
            try
            {
                Assert.True(NativeMethods.CheckSession(-1));
                Assert.False(SessionInterop.HasActiveUserSession());
            }
            finally
            {
                Environment.SetEnvironmentVariable("SCAN_CHANNEL", null);
            }
        }

        [Fact]
        public void MultiPageImageCountsAndSplitsItsPages()
        {
            string path = Path.Combine(root, "two.tif");
            using (Tiff tiff = Tiff.Open(path, "w"))
                for (short page = 0; page < 2; page++)
                {
                    tiff.SetField(TiffTag.IMAGEWIDTH, 8);
                    tiff.SetField(TiffTag.IMAGELENGTH, 8);
                    tiff.SetField(TiffTag.BITSPERSAMPLE, 8);
                    tiff.SetField(TiffTag.SAMPLESPERPIXEL, 1);
                    tiff.SetField(TiffTag.PHOTOMETRIC, Photometric.MINISBLACK);
                    tiff.SetField(TiffTag.SUBFILETYPE, FileType.PAGE);
                    tiff.SetField(TiffTag.PAGENUMBER, page, (short)2);
                    for (int row = 0; row < 8; row++) tiff.WriteScanline(new byte[8], row);
                    tiff.WriteDirectory();
                }
            string cwd = Environment.CurrentDirectory;
            Environment.CurrentDirectory = root;
            try
            {
                using (var image = new MultiPageImage(path))
                {
                    Assert.Equal(2, image.PageCount);
                    // One file a page, named by the hidden "44855" pattern (the same name here).
                    Assert.Equal(2, image.CreateFrameFiles(root, EncoderValue.CompressionLZW).Count);
                    Assert.True(File.Exists(Path.Combine(root, "44855")));
                }
            }
            finally
            {
                Environment.CurrentDirectory = cwd;
            }
        }

        [Fact]
        public void RecordCipherRoundTripsThroughAesHelper()
        {
            foreach (string text in new[] { "", "sixteen chars ok", "a record line\r\nwith 2 lines" })
                Assert.Equal(text, LicenseCipher.Decrypt(LicenseCipher.Encrypt(text, 2), 2));
            Assert.NotEqual(LicenseCipher.Encrypt("same", 1), LicenseCipher.Encrypt("same", 2));
        }
    }
}
