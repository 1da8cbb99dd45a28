extern alias app;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using app::App;
using Xunit;

namespace Tests
{
    // The main window's settings file and dialogs (keys and sections are StringTable ids).
    public partial class AppTests
    {
        static string SettingsFile => PathHelper.GetAppDataPath("25988") + "12332" + Environment.MachineName.ToLower() + "21260";
        static string Setting(string key) => new ConfigWriter(SettingsFile).ReadValue("27988", key);
        static T Get<T>(object form, string name) => ChannelTests.Get<T>(form, name);

        static MainForm Window(System.Collections.Generic.List<string> dialogs = null)
        {
            MainForm form = null;
            var seen = AnswerDialogs(() => { form = new MainForm(); form.Show(); Application.DoEvents(); });
            dialogs?.AddRange(seen);
            return form;
        }

        [Fact]
        public void SavedSettingsComeBackInTheNextWindow()
        {
            MainForm form = Window();
            Get<ComboBox>(form, "ResolutionCombo").Text = "300";
            Get<ComboBox>(form, "ColorCombo").Text = "Mono";
            Get<ComboBox>(form, "PathBox").Text = "/scans";
            Get<TrackBar>(form, "ContrastTrack").Value = 120;
            Get<TrackBar>(form, "ThresholdTrack").Value = 200;
            Get<CheckBox>(form, "AutoSaveCheck").Checked = true;
            Get<Button>(form, "SaveSettingsButton").PerformClick();
            form.Close();
            // The engine page (SettingsPage) keeps the resolution and threshold under its own keys.
            Assert.Equal(new[] { "300", "200", "", "" }, new[] { "28047", "28188", "28068", "28207" }.Select(Setting));
            MainForm next = Window();
            Assert.Equal(new[] { "300", "Mono", "/scans" }, new[] { "ResolutionCombo", "ColorCombo", "PathBox" }.Select(n => Get<ComboBox>(next, n).Text));
            Assert.Equal(120, Get<TrackBar>(next, "ContrastTrack").Value);
            Assert.True(Get<CheckBox>(next, "AutoSaveCheck").Checked);
            Assert.Equal(new[] { "20", "0", "200" }, new[] { "ContrastLabel", "BrightnessLabel", "ThresholdLabel" }.Select(n => Get<Label>(next, n).Text));
            next.Close();
        }

        [Fact]
        public void TheReportPanelKeepsResolutionAndThresholdUnderItsKeys()
        {
            MainForm form = Window();
            typeof(MainForm).GetField("optionPanel", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, new ReportFilterPanel());
            Get<ComboBox>(form, "ResolutionCombo").Text = "x";
            Get<TrackBar>(form, "ThresholdTrack").Value = 3;
            form.SaveSettings();
            form.Close();
            Assert.Equal(new[] { "", "", "x", "3" }, new[] { "28047", "28188", "28068", "28207" }.Select(Setting));
        }

        [Fact]
        public void UnreadableValuesLeaveTheControlsAndAnOutOfRangeOneResetsWithAWarning()
        {
            File.WriteAllText(SettingsFile, "[27988]\n28012=yes\n27498=True\n28150=abc\n28171=150\n28493=True\n");
            MainForm form = Window();
            Assert.False(Get<CheckBox>(form, "AutoSaveCheck").Checked);
            Assert.True(Get<CheckBox>(form, "ScannerDialogCheck").Checked);
            Assert.Equal(100, Get<TrackBar>(form, "ContrastTrack").Value);
            Assert.Equal(150, Get<TrackBar>(form, "BrightnessTrack").Value);
            Assert.True(MainForm.ExitAfterFiling);
            form.Close();

            File.WriteAllText(SettingsFile, "[27988]\n28095=Mono\n28150=500\n");
            var dialogs = new System.Collections.Generic.List<string>();
            form = Window(dialogs);
            Assert.Equal(new[] { "28753: 28650" }, dialogs);
            Assert.Equal("27761", Get<ComboBox>(form, "ColorCombo").Text);
            Assert.True(Get<CheckBox>(form, "ClearRegionCheck").Checked);
            form.Close();
        }

        [Fact]
        public void OptionsOkWritesTheFileAndSetsTheWindowsSettingsCancelWritesNothing()
        {
            File.WriteAllText(SettingsFile, "[27988]\n28362=80\n");
            var options = new OptionsForm();
            options.Show();
            Application.DoEvents();
            var addUserName = Get<CheckBox>(options, "addUserNameCheckBox");
            Get<RadioButton>(options, "customTargetRadioButton").Checked = true;
            Assert.True(addUserName.Enabled);
            Get<RadioButton>(options, "defaultTargetRadioButton").Checked = true;
            Assert.False(addUserName.Enabled);
            Get<RadioButton>(options, "customTargetRadioButton").Checked = true;
            var target = Get<ComboBox>(options, "targetComboBox");
            target.SelectedIndex = target.Items.Count - 1;
            string chosen = target.Text;
            Get<CheckBox>(options, "exitAfterFilingCheckBox").Checked = true;
            Get<Button>(options, "okButton").PerformClick();
            Assert.Equal("True", Setting("28493"));
            Assert.Equal("False", Setting("28599"));
            Assert.True(MainForm.ExitAfterFiling);
            Assert.Equal(chosen, MainForm.FileNameFormat);

            string before = File.ReadAllText(SettingsFile);
            options = new OptionsForm();
            options.Show();
            Application.DoEvents();
            Get<CheckBox>(options, "exitAfterFilingCheckBox").Checked = false;
            Get<Button>(options, "cancelButton").PerformClick();
            Assert.Equal(before, File.ReadAllText(SettingsFile));
        }

        [Fact]
        public void MenuOpensOptionsAndAboutWithTheAssemblyVersion()
        {
            File.WriteAllText(SettingsFile, "[27988]\n28362=80\n");
            MainForm form = Window();
            string version = null;
            var dialogs = AnswerDialogs(() =>
            {
                Get<ToolStripMenuItem>(form, "OptionsMenuItem").PerformClick();
                Get<ToolStripMenuItem>(form, "AboutMenuItem").PerformClick();
            }, dialog =>
            {
                if (!(dialog is AboutForm)) return false;
                version = Get<Label>(dialog, "versionLabel").Text;
                Get<Button>(dialog, "okButton").PerformClick();
                return true;
            });
            Assert.Equal(2, dialogs.Count);
            Assert.StartsWith(new OptionsForm().Text + ":", dialogs[0]);
            Assert.Equal(typeof(MainForm).Assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>().InformationalVersion, version);
            form.Close();
        }

        [Fact]
        public void ErrorReportOpensFromTheBanner()
        {
            MainForm form = Window();
            var dialogs = AnswerDialogs(() => typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Get<PictureBox>(form, "BannerBox"), new object[] { EventArgs.Empty }));
            Assert.Equal(new[] { LicenseSettings.GetProductName(2) + ": " }, dialogs);
            form.Close();
        }

        [Fact]
        public void FileMenuFollowsTheCurrentDocument()
        {
            MainForm form = Window();
            var list = Get<ComboBox>(form, "ReceivedFileCombo");
            var file = Get<ToolStripMenuItem>(form, "FileMenuItem");
            SessionState.ReceivedFile = "ab";
            list.Items.Add("ab");
            list.SelectedIndex = 0;
            Assert.False(file.Enabled);
            SessionState.ReceivedFile = "abc";
            list.Items.Add("abc");
            list.SelectedIndex = 1;
            Assert.True(file.Enabled);
            SessionState.ReceivedFile = "";
            form.Close();
        }
    }
}
