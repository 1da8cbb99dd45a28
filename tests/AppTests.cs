extern alias app;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using app::App;
using Xunit;

namespace Tests
{
    // 003 in this process: the licence files' base folder (the environment variable the code
    // reads, named "12319" under the StringTable stand-in) and the application data folder are
    // fresh folders.
    public partial class AppTests : IDisposable
    {
        readonly string root = Path.Combine(Path.GetTempPath(), "app-" + Guid.NewGuid().ToString("N"));

        public AppTests()
        {
            Directory.CreateDirectory(Path.Combine(root, "config"));
            Environment.SetEnvironmentVariable("12319", root);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(root, "config"));
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("12319", null);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", null);
            // The options the windows share, which the settings file and Options set.
            MainForm.ExitAfterFiling = false;
            MainForm.FileNameFormat = "";
            Directory.Delete(root, true);
        }

        // Runs the action while another thread answers each modal dialog (message boxes and
        // reports): by the answer when it takes the dialog, else by closing it; returns the
        // dialogs' captions and texts.
        internal static List<string> AnswerDialogs(Action action, Func<Form, bool> answer = null)
        {
            var seen = new List<string>();
            bool done = false;
            var watcher = new Thread(() =>
            {
                while (!Volatile.Read(ref done))
                {
                    Thread.Sleep(200);
                    foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
                    {
                        if (!form.Modal || !form.IsHandleCreated) continue;
                        // A dialog that closes meanwhile is left alone.
                        try { form.Invoke((Action)(() =>
                        {
                            seen.Add(form.Text + ": " + form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(form));
                            if (answer == null || !answer(form)) form.Close();
                        })); } catch (Exception e) when (e is ObjectDisposedException || e is InvalidOperationException) { }
                    }
                }
            });
            watcher.Start();
            try { action(); }
            finally { Volatile.Write(ref done, true); watcher.Join(); }
            return seen;
        }

        internal static IEnumerable<Control> All(Control parent) =>
            parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

        [Fact]
        public void StartEndsAtTheLicenceGateWithoutALicenceFile()
        {
            MethodInfo main = typeof(MainForm).Assembly.GetType("App.Program").GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
            MainForm before = MainForm.Instance;
            var dialogs = AnswerDialogs(() => main.Invoke(null, new object[] { new string[0] }));
            // No licence file in the folder: code 16, the message with the log file's path.
            Assert.Equal(new[] { "9197: " + LicenseSettings.GetLogFile(2) + "9170" + "16" }, dialogs);
            Assert.Same(before, MainForm.Instance);
            Assert.Equal(new[] { Path.Combine(root, "config") }, Directory.GetFileSystemEntries(root));
        }

        [Fact]
        public void AFailedFileIsReleasedAFailedMoveKeepsTheSettingAndThePromptOpensFromAnyThread()
        {
            string bad = Path.Combine(root, "bad.tif");
            File.WriteAllText(bad, "no image");
            string before = null, status = null;
            var dialogs = AnswerDialogs(() =>
            {
                var form = new MainForm();
                form.Show();
                SessionState.ReceivedFile = bad;
                form.ProcessReceivedFile(bad);
                File.Open(bad, FileMode.Open).Dispose();
                // Connected, and set to end after filing: the move into a missing folder fails.
                MainForm.ExitAfterFiling = true;
                SessionState.IsConnected = true;
                try
                {
                    ChannelTests.Get<ComboBox>(form, "PathBox").Text = Path.Combine(root, "missing", "x");
                    form.ProcessReceivedFile(bad);
                }
                finally { SessionState.IsConnected = false; }
                Assert.True(MainForm.ExitAfterFiling);
                before = ChannelTests.Get<Label>(form, "StatusLabel").Text;
                var prompt = new Thread(() => typeof(MainForm).GetMethod("ShowStatusPanel", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { "x" }));
                prompt.Start();
                while (prompt.IsAlive) { Application.DoEvents(); Thread.Sleep(20); }
                status = ChannelTests.Get<Label>(form, "StatusLabel").Text;
                form.Close();
                SessionState.ReceivedFile = "";
            });
            Assert.Equal(before, status);
            Assert.Equal(new[] { "31346", "31572", "" }, dialogs.Select(d => d.Substring(0, d.IndexOf(':'))));
        }

        [Fact]
        public void FormsOpenWithTheirControls()
        {
            // The options' settings file (section and keys are StringTable ids) gives the quality
            // slider a value in its range: the hidden default parses to the id, out of range.
            File.WriteAllText(PathHelper.GetAppDataPath("25988") + "12332" + Environment.MachineName.ToLower() + "21260", "[27988]\n28362=80\n");
            var forms = new Func<Form>[] { () => new MainForm(), () => new OptionsForm(), () => new AboutForm(), () => new ClipboardCaptureForm(), () => new InputForm("a", "b", 1) };
            AnswerDialogs(() =>
            {
                foreach (var create in forms)
                {
                    Form form = create();
                    form.Show();
                    Application.DoEvents();
                    Assert.True(form.Controls.Count > 0, form.GetType().Name);
                    Assert.All(All(form).Where(c => c.Parent == form), c => Assert.True(c.IsHandleCreated));
                    form.Close();
                }
            });
        }
    }
}
