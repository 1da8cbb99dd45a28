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
            // When the file is missing nothing is read. SourceCombo gets the same entry that
            // ResetControls uses, and every other control keeps its designer state.
            if (settingsExist) {
                try {
                    SourceCombo.Text = settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28005));
                    
                    string autoSaveText = settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28012));
                    // Each boolean key follows this pattern. The control or property changes only
                    // when the parse call returns true, so a missing or unreadable value leaves
                    // the current state untouched.
                    bool flag = false;
                    bool parsed = bool.TryParse(autoSaveText, out flag);
                    if (parsed) {
                        AutoSaveCheck.Checked = flag;
                    }
                    
                    string scannerDialogText = settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(27498));
                    flag = false;
                    parsed = bool.TryParse(scannerDialogText, out flag);
                    if (parsed) {
                        ScannerDialogCheck.Checked = flag;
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
                    
                    // Which key fills ResolutionCombo depends on the runtime type of optionPanel. If
                    // it is neither type, ResolutionCombo is not touched.
                    if (optionPanel is SettingsPage) {
                        ResolutionCombo.Text = settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28047));
                    } else if (optionPanel is ReportFilterPanel) {
                        ResolutionCombo.Text = settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28068));
                    }
                    
                    ColorCombo.Text = settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28095));
                    
                    FormatCombo.Text = settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28120));
                    
                    PageSizeCombo.Text = settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28025));
                    
                    string clearRegionText = settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28034));
                    flag = false;
                    parsed = bool.TryParse(clearRegionText, out flag);
                    if (parsed) {
                        ClearRegionCheck.Checked = flag;
                    }
                    
                    PathBox.Text = settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28133));
                    
                    string contrastText = settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28150));
                    int trackValue = 100;
                    bool trackParsed = int.TryParse(contrastText, out trackValue);
                    if (trackParsed) {
                        ContrastTrack.Value = trackValue;
                    }
                    
                    string brightnessText = settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28171));
                    trackValue = 100;
                    trackParsed = int.TryParse(brightnessText, out trackValue);
                    if (trackParsed) {
                        BrightnessTrack.Value = trackValue;
                    }
                    
                    // If optionPanel matches neither type, thresholdValue keeps 128 and ThresholdLabel
                    // below shows that, whatever ThresholdTrack holds.
                    int thresholdValue = 128;
                    if (optionPanel is SettingsPage) {
                        string thresholdText = settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28188));
                        thresholdValue = 128;
                        bool thresholdParsed = int.TryParse(thresholdText, out thresholdValue);
                        if (thresholdParsed) {
                            ThresholdTrack.Value = thresholdValue;
                        }
                    } else if (optionPanel is ReportFilterPanel) {
                        string reportThresholdText = settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28207));
                        // This branch starts from 0, not 128, before parsing.
                        thresholdValue = 0;
                        bool reportThresholdParsed = int.TryParse(reportThresholdText, out thresholdValue);
                        if (reportThresholdParsed) {
                            ThresholdTrack.Value = thresholdValue;
                        }
                    }
                    
                    // These labels read the trackbars back rather than the parsed text, so they
                    // match the trackbar even when parsing failed. They show the offset from 100:
                    // a value of 130 gives 30, 100 gives 0 and 70 gives -30.
                    int contrastOffset = ContrastTrack.Value - 100;
                    ContrastLabel.Text = contrastOffset.ToString();
                    int brightnessOffset = BrightnessTrack.Value - 100;
                    BrightnessLabel.Text = brightnessOffset.ToString();
                    // ThresholdLabel is built from thresholdValue directly, with no offset.
                    ThresholdLabel.Text = thresholdValue.ToString();
                    
                    string creatorText = settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28294));
                    // Creator takes a fixed table entry only when the stored text matches. Any
                    // other value, including an empty one, clears it.
                    if (string.Equals(creatorText, StringTable.ReadString(28317))) {
                        Creator = StringTable.ReadString(27472);
                    } else {
                        Creator = "";
                    }
                    
                    // SourceCombo is set a second time here. If its selected text then reads as
                    // empty, it falls back to a fixed entry.
                    SourceCombo.Text = settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28005));
                    if (string.Equals(SourceCombo.Text, "")) {
                        SourceCombo.Text = StringTable.ReadString(28326);
                    }
                    
                    string formatText = settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28341));
                    // DefaultFormat and DefaultQuality are assigned only when this check passes.
                    // Otherwise they keep their previous values.
                    if (formatText != string.Empty) {
                        DefaultFormat = formatText;
                    }
                    
                    string qualityText = settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28362));
                    if (qualityText != string.Empty) {
                        DefaultQuality = qualityText;
                    }
                    
                    string sourceText = settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28385));
                    // An empty source is replaced by the same table entry used for DefaultPageSize
                    // below.
                    if (string.Equals(sourceText, "")) {
                        DefaultSource = StringTable.ReadString(28414);
                    } else {
                        DefaultSource = sourceText;
                    }
                    
                    string pageSizeText = settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28421));
                    if (string.Equals(pageSizeText, "")) {
                        DefaultPageSize = StringTable.ReadString(28414);
                    } else {
                        DefaultPageSize = pageSizeText;
                    }
                    
                    string colorModeText = settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28450));
                    if (string.Equals(colorModeText, "")) {
                        colorModeText = StringTable.ReadString(28414);
                    } else {
                        DefaultColorMode = colorModeText;
                    }
                    
                    string exitAfterFilingText = settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28493));
                    flag = false;
                    parsed = bool.TryParse(exitAfterFilingText, out flag);
                    if (parsed) {
                        ExitAfterFiling = flag;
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
                    // Show-preview and stay-on-top parse with a starting value of true, unlike the
                    // other flags. They are still assigned only when the parse succeeds.
                    flag = true;
                    parsed = bool.TryParse(showPreviewText, out flag);
                    if (parsed) {
                        ShowPreview = flag;
                    }
                    
                    string stayOnTopText = settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28543));
                    flag = true;
                    parsed = bool.TryParse(stayOnTopText, out flag);
                    if (parsed) {
                        StayOnTop = flag;
                    }
                    
                    string addUserNameText = settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28570));
                    flag = false;
                    parsed = bool.TryParse(addUserNameText, out flag);
                    if (parsed) {
                        AddUserName = flag;
                    }
                    
                    string defaultFormatText = settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28599));
                    string fileNameFormatText = settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28620));
                    bool useDefaultFormat = false;
                    // FileNameFormat has three outcomes. If parsing fails, it is unchanged. If the flag
                    // is true, the fixed table entry is used and the stored format is ignored. If the
                    // flag is false, the stored format is used only when it passes the check against
                    // an empty string.
                    parsed = bool.TryParse(defaultFormatText, out useDefaultFormat);
                    if (parsed) {
                        if (useDefaultFormat) {
                            FileNameFormat = StringTable.ReadString(28641);
                        } else if (fileNameFormatText != "") {
                            FileNameFormat = fileNameFormatText;
                        }
                    }
                } catch (Exception) {
                    ResetControls(); // Load default settings...
                    
                    TopmostMessageBox.Show(StringTable.ReadString(28650), StringTable.ReadString(28753), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            } else {
                SourceCombo.Text = StringTable.ReadString(28792);
            }
        }
        
        /// <summary>
        /// Restores defaults for ColorCombo, SourceCombo, FormatCombo, ResolutionCombo, PageSizeCombo and
        /// ClearRegionCheck only. Trackbars, the other checkboxes and the document properties are
        /// left as they are.
        /// </summary>
        private void ResetControls() {
            ColorCombo.Text = StringTable.ReadString(27761);
            SourceCombo.Text = StringTable.ReadString(28792);
            FormatCombo.Text = StringTable.ReadString(28815);
            ResolutionCombo.Text = StringTable.ReadString(28822);
            PageSizeCombo.Text = StringTable.ReadString(28829);
            ClearRegionCheck.Checked = true;
        }
        
        private void OnExportClick(object sender, EventArgs e) {
            SaveFileDialog saveDialog = new SaveFileDialog();
            // The suggested file name is the file name of SessionState.ReceivedFile.
            saveDialog.FileName = Path.GetFileName(SessionState.ReceivedFile);
            saveDialog.OverwritePrompt = true;
            saveDialog.AddExtension = true;
            
            // This is read before the dialog is shown, so the filter's extension comes from the
            // preset name rather than from the user's choice.
            string extension = Path.GetExtension(saveDialog.FileName);
            saveDialog.Filter = string.Concat(StringTable.ReadString(28834), extension, StringTable.ReadString(28857), extension);
            saveDialog.Title = StringTable.ReadString(28862);
            
            try {
                if (saveDialog.ShowDialog() == DialogResult.OK) {
                    // Copies from SessionState.ReceivedFile to the chosen path, only when the user
                    // confirms with OK. Cancel does nothing.
                    File.Copy(SessionState.ReceivedFile, saveDialog.FileName, true);
                }
            } catch (Exception ex) {
                // Failures from showing the dialog or from the copy are reported to the user here
                // and not rethrown.
                TopmostMessageBox.Show(ex.Message);
            }
        }
        
        private void UpdateMenuState(object sender, EventArgs e) {
            // The file menu is enabled only when the count is at least 3. For example, 2 disables
            // it and 3 enables it. The early return keeps the two states exclusive.
            if (SessionState.ReceivedFile.Length < 3) {
                FileMenuItem.Enabled = false;
                return;
            }
            FileMenuItem.Enabled = true;
        }
    }
}
