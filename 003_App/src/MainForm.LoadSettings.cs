using System;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using FreeImageAPI;
using FreeImageAPI.Plugins;
using O2S.Components.PDFRender4NET;

namespace App {
    public partial class MainForm : Form {
        
        private void LoadSettings() {
            
            // The settings path is built from the per-user app-data folder plus a name derived at
            // runtime. ConfigWriter is created before the existence check, so it is constructed
            // even when the file is absent.
            string settingsName = Environment.MachineName.ToLower();
            string settingsFolder = PathHelper.GetAppDataPath(StringTable.ReadString(25988));
            string settingsFile = string.Concat(settingsFolder, StringTable.ReadString(12332), settingsName, StringTable.ReadString(21260));
            ConfigWriter settings = new ConfigWriter(settingsFile);
            
            // Check if the settings file exist...
            bool settingsExist = File.Exists(settingsFile);
            // When the file is missing nothing is read. PriorityCombo gets the same entry that
            // ResetControls uses, and every other control keeps its designer state.
            if (settingsExist) {
                try {
                    PriorityCombo.Text = settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28005));
                    
                    string autoSaveText = settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28012));
                    // Each boolean key follows this pattern. The control or property changes only
                    // when the parse call returns true, so a missing or unreadable value leaves
                    // the current state untouched.
                    bool flag = false;
                    bool parsed = bool.TryParse(autoSaveText, out flag);
                    if (parsed) {
                        AutoSaveCheck.Checked = flag;
                    }
                    
                    string hiddenText = settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(27498));
                    flag = false;
                    parsed = bool.TryParse(hiddenText, out flag);
                    if (parsed) {
                        HiddenCheck.Checked = flag;
                    }
                    
                    string compactViewText = settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(27459));
                    flag = false;
                    parsed = bool.TryParse(compactViewText, out flag);
                    if (parsed) {
                        CompactViewCheck.Checked = flag;
                    }
                    
                    string showRulersText = settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28232));
                    flag = false;
                    parsed = bool.TryParse(showRulersText, out flag);
                    if (parsed) {
                        ShowRulersCheck.Checked = flag;
                    }
                    
                    // Which key fills FormatCombo depends on the runtime type of exportFormat. If
                    // it is neither type, FormatCombo is not touched.
                    if (exportFormat is SettingsPage) {
                        FormatCombo.Text = settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28047));
                    } else if (exportFormat is ReportFilterPanel) {
                        FormatCombo.Text = settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28068));
                    }
                    
                    ModeCombo.Text = settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28095));
                    
                    LanguageBox.Text = settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28120));
                    
                    FontBox.Text = settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28025));
                    
                    string optionText = settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28034));
                    flag = false;
                    parsed = bool.TryParse(optionText, out flag);
                    if (parsed) {
                        OptionCheckBox.Checked = flag;
                    }
                    
                    PathBox.Text = settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28133));
                    
                    string speedText = settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28150));
                    int trackValue = 100;
                    bool trackParsed = int.TryParse(speedText, out trackValue);
                    if (trackParsed) {
                        SpeedTrack.Value = trackValue;
                    }
                    
                    string brightnessText = settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28171));
                    trackValue = 100;
                    trackParsed = int.TryParse(brightnessText, out trackValue);
                    if (trackParsed) {
                        BrightnessTrack.Value = trackValue;
                    }
                    
                    // If exportFormat matches neither type, depthValue keeps 128 and ThreadLabel
                    // below shows that, whatever DepthTrackBar holds.
                    int depthValue = 128;
                    if (exportFormat is SettingsPage) {
                        string depthText = settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28188));
                        depthValue = 128;
                        bool depthParsed = int.TryParse(depthText, out depthValue);
                        if (depthParsed) {
                            DepthTrackBar.Value = depthValue;
                        }
                    } else if (exportFormat is ReportFilterPanel) {
                        string reportDepthText = settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28207));
                        // This branch starts from 0, not 128, before parsing.
                        depthValue = 0;
                        bool reportDepthParsed = int.TryParse(reportDepthText, out depthValue);
                        if (reportDepthParsed) {
                            DepthTrackBar.Value = depthValue;
                        }
                    }
                    
                    // These labels read the trackbars back rather than the parsed text, so they
                    // match the trackbar even when parsing failed. They show the offset from 100:
                    // a value of 130 gives 30, 100 gives 0 and 70 gives -30.
                    int speedOffset = SpeedTrack.Value - 100;
                    TimeLabel.Text = speedOffset.ToString();
                    int brightnessOffset = BrightnessTrack.Value - 100;
                    DepthLabel.Text = brightnessOffset.ToString();
                    // ThreadLabel is built from depthValue directly, with no offset.
                    ThreadLabel.Text = depthValue.ToString();
                    
                    string creatorText = settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28294));
                    // Creator takes a fixed table entry only when the stored text matches. Any
                    // other value, including an empty one, clears it.
                    if (string.Equals(creatorText, StringTable.ReadString(28317))) {
                        Creator = StringTable.ReadString(27472);
                    } else {
                        Creator = "";
                    }
                    
                    // PriorityCombo is set a second time here. If its selected text then reads as
                    // empty, it falls back to a fixed entry.
                    PriorityCombo.Text = settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28005));
                    if (string.Equals(PriorityCombo.Text, "")) {
                        PriorityCombo.Text = StringTable.ReadString(28326);
                    }
                    
                    string defaultFolderText = settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28341));
                    // DefaultFolder and DefaultFileName are assigned only when this check passes.
                    // Otherwise they keep their previous values.
                    if (defaultFolderText != string.Empty) {
                        DefaultFolder = defaultFolderText;
                    }
                    
                    string defaultFileNameText = settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28362));
                    if (defaultFileNameText != string.Empty) {
                        DefaultFileName = defaultFileNameText;
                    }
                    
                    string authorText = settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28385));
                    // An empty author is replaced by the same table entry used for DefaultFolder2
                    // below.
                    if (string.Equals(authorText, "")) {
                        Author = StringTable.ReadString(28414);
                    } else {
                        Author = authorText;
                    }
                    
                    string defaultFolder2Text = settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28421));
                    if (string.Equals(defaultFolder2Text, "")) {
                        DefaultFolder2 = StringTable.ReadString(28414);
                    } else {
                        DefaultFolder2 = defaultFolder2Text;
                    }
                    
                    string profileNameText = settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28450));
                    if (string.Equals(profileNameText, "")) {
                        profileNameText = StringTable.ReadString(28414);
                    } else {
                        ProfileName = profileNameText;
                    }
                    
                    string allowPrintingText = settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28493));
                    flag = false;
                    parsed = bool.TryParse(allowPrintingText, out flag);
                    if (parsed) {
                        AllowPrinting = flag;
                    }
                    
                    string allowCopyingText = settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28504));
                    flag = false;
                    parsed = bool.TryParse(allowCopyingText, out flag);
                    if (parsed) {
                        AllowCopying = flag;
                    }
                    
                    string allowEditingText = settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(27526));
                    flag = false;
                    parsed = bool.TryParse(allowEditingText, out flag);
                    if (parsed) {
                        AllowEditing = flag;
                    }
                    
                    string allowAnnotationsText = settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28515));
                    flag = false;
                    parsed = bool.TryParse(allowAnnotationsText, out flag);
                    if (parsed) {
                        AllowAnnotations = flag;
                    }
                    
                    string showPreviewText = settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28528));
                    // Show-preview and debug-mode parse with a starting value of true, unlike the
                    // other flags. They are still assigned only when the parse succeeds.
                    flag = true;
                    parsed = bool.TryParse(showPreviewText, out flag);
                    if (parsed) {
                        ShowPreview = flag;
                    }
                    
                    string debugModeText = settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28543));
                    flag = true;
                    parsed = bool.TryParse(debugModeText, out flag);
                    if (parsed) {
                        IsDebugMode = flag;
                    }
                    
                    string encryptText = settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28570));
                    flag = false;
                    parsed = bool.TryParse(encryptText, out flag);
                    if (parsed) {
                        EncryptDocument = flag;
                    }
                    
                    string updateModeText = settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28599));
                    string updateUrlText = settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28620));
                    bool useDefaultUpdateUrl = false;
                    // UpdateUrl has three outcomes. If parsing fails, it is unchanged. If the flag
                    // is true, the fixed table entry is used and the stored URL is ignored. If the
                    // flag is false, the stored URL is used only when it passes the check against
                    // an empty string.
                    parsed = bool.TryParse(updateModeText, out useDefaultUpdateUrl);
                    if (parsed) {
                        if (useDefaultUpdateUrl) {
                            UpdateUrl = StringTable.ReadString(28641);
                        } else if (updateUrlText != "") {
                            UpdateUrl = updateUrlText;
                        }
                    }
                } catch (Exception) {
                    ResetControls(); // Load default settings...
                    
                    DialogResult result = TopmostMessageBox.Show(StringTable.ReadString(28650), StringTable.ReadString(28753), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            } else {
                PriorityCombo.Text = StringTable.ReadString(28792);
            }
        }
        
        /// <summary>
        /// Restores defaults for ModeCombo, PriorityCombo, LanguageBox, FormatCombo, FontBox and
        /// OptionCheckBox only. Trackbars, the other checkboxes and the document properties are
        /// left as they are.
        /// </summary>
        private void ResetControls() {
            ModeCombo.Text = StringTable.ReadString(27761);
            PriorityCombo.Text = StringTable.ReadString(28792);
            LanguageBox.Text = StringTable.ReadString(28815);
            FormatCombo.Text = StringTable.ReadString(28822);
            FontBox.Text = StringTable.ReadString(28829);
            OptionCheckBox.Checked = true;
        }
        
        private void OnExportClick(object sender, EventArgs e) {
            SaveFileDialog saveDialog = new SaveFileDialog();
            // The suggested file name is the file name of SessionState.ServerName.
            saveDialog.FileName = Path.GetFileName(SessionState.ServerName);
            saveDialog.OverwritePrompt = true;
            saveDialog.AddExtension = true;
            
            // This is read before the dialog is shown, so the filter's extension comes from the
            // preset name rather than from the user's choice.
            string extension = Path.GetExtension(saveDialog.FileName);
            saveDialog.Filter = string.Concat(StringTable.ReadString(28834), extension, StringTable.ReadString(28857), extension);
            saveDialog.Title = StringTable.ReadString(28862);
            
            try {
                if (saveDialog.ShowDialog() == DialogResult.OK) {
                    // Copies from SessionState.ServerName to the chosen path, only when the user
                    // confirms with OK. Cancel does nothing.
                    File.Copy(SessionState.ServerName, saveDialog.FileName, true);
                }
            } catch (Exception ex) {
                // Failures from showing the dialog or from the copy are reported to the user here
                // and not rethrown.
                DialogResult t = TopmostMessageBox.Show(ex.Message);
            }
        }
        
        private void UpdateMenuState(object sender, EventArgs e) {
            // The file menu is enabled only when the count is at least 3. For example, 2 disables
            // it and 3 enables it. The early return keeps the two states exclusive.
            if (SessionState.ServerName.Length < 3) {
                FileMenuItem.Enabled = false;
                return;
            }
            FileMenuItem.Enabled = true;
        }
    }
}
