extern alias app;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using app::App;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

namespace Tests
{
    // The hand-off helper, created directly as behind the licence gate. Its file names are
    // StringTable ids under the stand-in: the flag "45408" and data "45343" files in the current
    // folder, the remembered folder in "<application data>47596", the scan folder
    // "<application data>47637", saved files "<folder>12332<page><extension id>". The format
    // list holds hidden texts that match the compared ones only on a real build, so the tests
    // pick the compared text (the format's id) directly.
    public class HandOffTests : IDisposable
    {
        readonly string root = Path.Combine(Path.GetTempPath(), "handoff-" + Guid.NewGuid().ToString("N"));
        readonly string cwd = Environment.CurrentDirectory;
        string AppData => Path.Combine(root, "config");
        string Out => Path.Combine(root, "out");

        public HandOffTests()
        {
            Directory.CreateDirectory(AppData);
            Directory.CreateDirectory(Path.Combine(root, "pages"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", AppData);
            Environment.CurrentDirectory = root;
            File.WriteAllText(AppData + "47596", Out);
            ClipboardCaptureForm.defaultHidden = true;
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = cwd;
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", null);
            ScanState.ExitCode = 0;
            ClipboardCaptureForm.defaultHidden = true;
            Directory.Delete(root, true);
        }

        string HandOff(int pages) => HandOff(Enumerable.Range(1, pages).Select(i => "page" + i).ToArray());

        // A zip of page images, each a pixel wider than the one before it, handed off as the
        // Base64 of its path.
        string HandOff(string[] names)
        {
            string zip = Path.Combine(root, "pages", "scan.zip");
            using (var output = new ZipOutputStream(File.Create(zip)))
                for (int i = 0; i < names.Length; i++)
                {
                    output.PutNextEntry(new ZipEntry(names[i] + ".png"));
                    using (var page = new Bitmap(200 + i, 260))
                    {
                        using (Graphics g = Graphics.FromImage(page)) g.Clear(Color.White);
                        var bytes = new MemoryStream();
                        page.Save(bytes, ImageFormat.Png);
                        output.Write(bytes.ToArray(), 0, (int)bytes.Length);
                    }
                }
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(zip));
        }

        static void Set(object form, string field, object value) =>
            form.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, value);

        static object Call(object form, string method, params object[] args) =>
            form.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).Invoke(form, args);

        string[] Saved(string pattern) => Directory.GetFiles(root, "out12332" + pattern);

        [Fact]
        public void FlagFileHandOffIsSavedAsOnePdfAndBothFilesRemoved()
        {
            // On a thread of its own: a form's poll timer runs on the thread that made it, and
            // the helpers of earlier tests keep polling the current folder.
            Exception failure = null;
            var thread = new System.Threading.Thread(() => failure = Record.Exception(() => AppTests.AnswerDialogs(() =>
            {
                var form = new ClipboardCaptureForm();
                form.Show();
                Set(form, "outputFormat", "44426");
                File.WriteAllText("45343", HandOff(2));
                File.WriteAllText("45408", "");
                var clock = System.Diagnostics.Stopwatch.StartNew();
                while (Saved("*31223").Length == 0 && clock.Elapsed.TotalSeconds < 20)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(50);
                }
                form.Close();
            })));
            thread.Start();
            thread.Join();
            Assert.Null(failure);
            string pdf = Assert.Single(Saved("*31223"));
            Assert.Equal(2, PdfSharp.Pdf.IO.PdfReader.Open(pdf, PdfSharp.Pdf.IO.PdfDocumentOpenMode.Import).PageCount);
            Assert.False(File.Exists("45343") || File.Exists("45408"));
            Assert.Empty(Directory.GetFiles(AppData + "47637"));
        }

        // The widths of a PDF's page images, in page order.
        static int[] Widths(string pdf) => PdfSharp.Pdf.IO.PdfReader.Open(pdf, PdfSharp.Pdf.IO.PdfDocumentOpenMode.Import).Pages.Cast<PdfSharp.Pdf.PdfPage>()
            .Select(page => ((PdfSharp.Pdf.PdfDictionary)((PdfSharp.Pdf.Advanced.PdfReference)page.Resources.Elements.GetDictionary("/XObject").Elements.Values.First()).Value).Elements.GetInteger("/Width")).ToArray();

        [Fact]
        public void PdfPagesFollowTheNaturalOrderOrOnceEachTheirNumbers()
        {
            AppTests.AnswerDialogs(() =>
            {
                var form = new ClipboardCaptureForm();
                Set(form, "outputFormat", "44426");
                Call(form, "ProcessScan", HandOff(new[] { "page10", "page2", "page1" }));
                // Numbered names: "<name>38678<number>" (the separator's id under the stand-in).
                ScanOptions.SortByNumber = true;
                try { Call(form, "ProcessScan", HandOff(new[] { "p386782", "p386781" })); }
                finally { ScanOptions.SortByNumber = false; }
                form.Close();
            });
            // Natural order with the last name first: page10, page1, page2.
            Assert.Equal(new[] { 200, 202, 201 }, Widths(Assert.Single(Saved("page*31223"))));
            Assert.Equal(new[] { 201, 200 }, Widths(Assert.Single(Saved("p31223"))));
        }

        [Fact]
        public void AFlagWithoutItsDataShowsOneErrorAtATime()
        {
            var boxes = new HashSet<Form>();
            var clock = System.Diagnostics.Stopwatch.StartNew();
            var thread = new System.Threading.Thread(() => AppTests.AnswerDialogs(() =>
            {
                var form = new ClipboardCaptureForm();
                File.WriteAllText("45408", "");
                while (clock.Elapsed.TotalSeconds < 4)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(50);
                }
                File.Delete("45408");
                form.Close();
            }, box => { lock (boxes) boxes.Add(box); return clock.Elapsed.TotalSeconds < 3.5; }));
            thread.Start();
            thread.Join();
            // The poll timer waits while its error is shown: one box in 3.5 seconds.
            Assert.Single(boxes);
        }

        [Fact]
        public void TiffJpgAndCopiesAndASecondRunAsksBeforeOverwriting()
        {
            var dialogs = AppTests.AnswerDialogs(() =>
            {
                var form = new ClipboardCaptureForm();
                // One page: libgdiplus cannot add TIFF frames (Image.SaveAdd), so several pages
                // make no multi-page TIFF under Mono.
                Set(form, "outputFormat", "46547");
                Call(form, "ProcessScan", HandOff(1));
                foreach (string format in new[] { "46356", "46708" })
                {
                    Set(form, "outputFormat", format);
                    Call(form, "ProcessScan", HandOff(2));
                }
                // One page again: the numbered-name pattern is the hidden "47061" with no place
                // for the number, so a second taken name would be tried forever here.
                Set(form, "outputFormat", "46356");
                Call(form, "ProcessScan", HandOff(1));
                form.Close();
            });
            using (Image tiff = Image.FromFile(Assert.Single(Saved("page146605"))))
                Assert.Equal(ImageFormat.Tiff, tiff.RawFormat);
            Assert.Equal(new[] { "out12332page146410", "out12332page246410" }, Saved("*46410").Select(Path.GetFileName).OrderBy(n => n));
            Assert.Equal(2, Saved("*45740").Length);
            // The second JPG run finds the name taken: it asks, and "No" (the closed box) saves
            // under the next free numbered name (the "47061" pattern, whose file names end in ids,
            // not extensions).
            Assert.Equal(1, dialogs.Count(d => d.StartsWith("46518: ")));
            Assert.True(File.Exists(Path.Combine(root, "47061")));
        }

        [Fact]
        public void WithTheMainWindowATiffCopyGoesUnderApplicationDataAndClosingItCancels()
        {
            ClipboardCaptureForm.defaultHidden = false;
            AppTests.AnswerDialogs(() =>
            {
                var form = new ClipboardCaptureForm();
                Call(form, "ProcessScan", HandOff(1));
                using (Image tiff = Image.FromFile(Path.Combine(AppData, "47016")))
                    Assert.Equal(ImageFormat.Tiff, tiff.RawFormat);
                MainForm.Instance.Close();
                Assert.Equal(2, ScanState.ExitCode);
                Assert.True(form.IsDisposed);
            });
        }

        [Fact]
        public void RememberedFolderIsReadByTheNextStartAndCancelEndsWithTwo()
        {
            AppTests.AnswerDialogs(() =>
            {
                var form = new ClipboardCaptureForm();
                form.Show();
                Assert.Equal(Out, ChannelTests.Get<TextBox>(form, "pathTextBox").Text);
                ChannelTests.Get<TextBox>(form, "pathTextBox").Text = " /elsewhere ";
                ChannelTests.Get<CheckBox>(form, "rememberCheckBox").Checked = true;
                Assert.Equal("/elsewhere", new ClipboardCaptureForm().Controls.OfType<TextBox>().Single(t => t.Name == "47319").Text);
                ChannelTests.Get<Button>(form, "cancelButton").PerformClick();
                Assert.Equal(2, ScanState.ExitCode);
            });
        }

        [Fact]
        public void UniqueNamesZipPathsAndLogicalOrder()
        {
            var form = new ClipboardCaptureForm();
            string taken = Path.Combine(root, "a.jpg");
            Assert.Equal(Path.Combine(root, "x.jpg"), Call(form, "GetUniqueFileName", Path.Combine(root, "x.jpg")));
            File.WriteAllText(taken, "");
            Assert.Equal(Path.Combine(root, "47061.jpg"), Call(form, "GetUniqueFileName", taken));

            string zip = Path.Combine(root, "evil.zip");
            using (var output = new ZipOutputStream(File.Create(zip)))
                foreach (string name in new[] { "../outside.txt", "in/side.txt" })
                {
                    output.PutNextEntry(new ZipEntry(name));
                    output.Write(new byte[] { 1 }, 0, 1);
                }
            string target = Path.Combine(root, "unzipped");
            form.ExtractZipArchive(zip, target);
            Assert.True(File.Exists(Path.Combine(target, "in", "side.txt")));
            Assert.False(File.Exists(Path.Combine(root, "outside.txt")));
            form.Close();

            var names = new[] { "page10", "page2", "page1" };
            Array.Sort(names, LogicalStringComparer.CompareLogical);
            Assert.Equal(new[] { "page1", "page2", "page10" }, names);
        }
    }
}
