using System;
using System.Drawing.Imaging;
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
            string settingsName = NodeRail.Invoke(SharedHolder05.Invoke());
            string settingsFolder = PathHelper.GetAppDataPath(StringTable.ReadString(25988));
            string settingsFile = NodePrairie.Invoke(settingsFolder, StringTable.ReadString(12332), settingsName, StringTable.ReadString(21260));
            ConfigWriter settings = new ConfigWriter(settingsFile);
            
            // Check if the settings file exist...
            bool settingsExist = SingletonHolder114.Invoke(settingsFile);
            // When the file is missing nothing is read. PriorityCombo gets the same entry that
            // ResetControls uses, and every other control keeps its designer state.
            if (settingsExist) {
                try {
                    TextSetter.Invoke(PriorityCombo, settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28005)));
                    
                    string autoSaveText = settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28012));
                    // Each boolean key follows this pattern. The control or property changes only
                    // when the parse call returns true, so a missing or unreadable value leaves
                    // the current state untouched.
                    bool flag = false;
                    bool parsed = NodeWinch.Invoke(autoSaveText, ref flag);
                    if (parsed) {
                        InstanceHolder362.Invoke(AutoSaveCheck, flag);
                    }
                    
                    string hiddenText = settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(27498));
                    flag = false;
                    parsed = NodeWinch.Invoke(hiddenText, ref flag);
                    if (parsed) {
                        InstanceHolder362.Invoke(HiddenCheck, flag);
                    }
                    
                    string compactViewText = settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(27459));
                    flag = false;
                    parsed = NodeWinch.Invoke(compactViewText, ref flag);
                    if (parsed) {
                        InstanceHolder362.Invoke(CompactViewCheck, flag);
                    }
                    
                    string showRulersText = settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28232));
                    flag = false;
                    parsed = NodeWinch.Invoke(showRulersText, ref flag);
                    if (parsed) {
                        InstanceHolder362.Invoke(ShowRulersCheck, flag);
                    }
                    
                    // Which key fills FormatCombo depends on the runtime type of exportFormat. If
                    // it is neither type, FormatCombo is not touched.
                    if (exportFormat is SettingsPage) {
                        TextSetter.Invoke(FormatCombo, settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28047)));
                    } else if (exportFormat is ReportFilterPanel) {
                        TextSetter.Invoke(FormatCombo, settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28068)));
                    }
                    
                    TextSetter.Invoke(ModeCombo, settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28095)));
                    
                    TextSetter.Invoke(LanguageBox, settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28120)));
                    
                    TextSetter.Invoke(FontBox, settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28025)));
                    
                    string optionText = settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28034));
                    flag = false;
                    parsed = NodeWinch.Invoke(optionText, ref flag);
                    if (parsed) {
                        InstanceHolder362.Invoke(OptionCheckBox, flag);
                    }
                    
                    TextSetter.Invoke(PathBox, settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28133)));
                    
                    string speedText = settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28150));
                    int trackValue = 100;
                    bool trackParsed = IntParser.Invoke(speedText, ref trackValue);
                    if (trackParsed) {
                        SingletonHolder024.Invoke(SpeedTrack, trackValue);
                    }
                    
                    string brightnessText = settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28171));
                    trackValue = 100;
                    trackParsed = IntParser.Invoke(brightnessText, ref trackValue);
                    if (trackParsed) {
                        SingletonHolder024.Invoke(BrightnessTrack, trackValue);
                    }
                    
                    // If exportFormat matches neither type, depthValue keeps 128 and ThreadLabel
                    // below shows that, whatever DepthTrackBar holds.
                    int depthValue = 128;
                    if (exportFormat is SettingsPage) {
                        string depthText = settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28188));
                        depthValue = 128;
                        bool depthParsed = IntParser.Invoke(depthText, ref depthValue);
                        if (depthParsed) {
                            SingletonHolder024.Invoke(DepthTrackBar, depthValue);
                        }
                    } else if (exportFormat is ReportFilterPanel) {
                        string reportDepthText = settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28207));
                        // This branch starts from 0, not 128, before parsing.
                        depthValue = 0;
                        bool reportDepthParsed = IntParser.Invoke(reportDepthText, ref depthValue);
                        if (reportDepthParsed) {
                            SingletonHolder024.Invoke(DepthTrackBar, depthValue);
                        }
                    }
                    
                    // These labels read the trackbars back rather than the parsed text, so they
                    // match the trackbar even when parsing failed. They show the offset from 100:
                    // a value of 130 gives 30, 100 gives 0 and 70 gives -30.
                    int speedOffset = IndexReader.Invoke(SpeedTrack) - 100;
                    TextSetter.Invoke(TimeLabel, Holder59.Invoke(ref speedOffset));
                    int brightnessOffset = IndexReader.Invoke(BrightnessTrack) - 100;
                    TextSetter.Invoke(DepthLabel, Holder59.Invoke(ref brightnessOffset));
                    // ThreadLabel is built from depthValue directly, with no offset.
                    TextSetter.Invoke(ThreadLabel, Holder59.Invoke(ref depthValue));
                    
                    string creatorText = settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28294));
                    // Creator takes a fixed table entry only when the stored text matches. Any
                    // other value, including an empty one, clears it.
                    if (NodeOasis.Invoke(creatorText, StringTable.ReadString(28317))) {
                        Creator = StringTable.ReadString(27472);
                    } else {
                        Creator = "";
                    }
                    
                    // PriorityCombo is set a second time here. If its selected text then reads as
                    // empty, it falls back to a fixed entry.
                    TextSetter.Invoke(PriorityCombo, settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28005)));
                    if (NodeOasis.Invoke(ComboSelectedTextGetter.Invoke(PriorityCombo), "")) {
                        TextSetter.Invoke(PriorityCombo, StringTable.ReadString(28326));
                    }
                    
                    string defaultFolderText = settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28341));
                    // DefaultFolder and DefaultFileName are assigned only when this check passes.
                    // Otherwise they keep their previous values.
                    if (SharedHolder35.Invoke(defaultFolderText, string.Empty)) {
                        DefaultFolder = defaultFolderText;
                    }
                    
                    string defaultFileNameText = settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28362));
                    if (SharedHolder35.Invoke(defaultFileNameText, string.Empty)) {
                        DefaultFileName = defaultFileNameText;
                    }
                    
                    string authorText = settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28385));
                    // An empty author is replaced by the same table entry used for DefaultFolder2
                    // below.
                    if (NodeOasis.Invoke(authorText, "")) {
                        Author = StringTable.ReadString(28414);
                    } else {
                        Author = authorText;
                    }
                    
                    string defaultFolder2Text = settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28421));
                    if (NodeOasis.Invoke(defaultFolder2Text, "")) {
                        DefaultFolder2 = StringTable.ReadString(28414);
                    } else {
                        DefaultFolder2 = defaultFolder2Text;
                    }
                    
                    string profileNameText = settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28450));
                    if (NodeOasis.Invoke(profileNameText, "")) {
                        profileNameText = StringTable.ReadString(28414);
                    } else {
                        ProfileName = profileNameText;
                    }
                    
                    string allowPrintingText = settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28493));
                    flag = false;
                    parsed = NodeWinch.Invoke(allowPrintingText, ref flag);
                    if (parsed) {
                        AllowPrinting = flag;
                    }
                    
                    string allowCopyingText = settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28504));
                    flag = false;
                    parsed = NodeWinch.Invoke(allowCopyingText, ref flag);
                    if (parsed) {
                        AllowCopying = flag;
                    }
                    
                    string allowEditingText = settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(27526));
                    flag = false;
                    parsed = NodeWinch.Invoke(allowEditingText, ref flag);
                    if (parsed) {
                        AllowEditing = flag;
                    }
                    
                    string allowAnnotationsText = settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28515));
                    flag = false;
                    parsed = NodeWinch.Invoke(allowAnnotationsText, ref flag);
                    if (parsed) {
                        AllowAnnotations = flag;
                    }
                    
                    string showPreviewText = settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28528));
                    // Show-preview and debug-mode parse with a starting value of true, unlike the
                    // other flags. They are still assigned only when the parse succeeds.
                    flag = true;
                    parsed = NodeWinch.Invoke(showPreviewText, ref flag);
                    if (parsed) {
                        ShowPreview = flag;
                    }
                    
                    string debugModeText = settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28543));
                    flag = true;
                    parsed = NodeWinch.Invoke(debugModeText, ref flag);
                    if (parsed) {
                        IsDebugMode = flag;
                    }
                    
                    string encryptText = settings.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28570));
                    flag = false;
                    parsed = NodeWinch.Invoke(encryptText, ref flag);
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
                    parsed = NodeWinch.Invoke(updateModeText, ref useDefaultUpdateUrl);
                    if (parsed) {
                        if (useDefaultUpdateUrl) {
                            UpdateUrl = StringTable.ReadString(28641);
                        } else if (SharedHolder35.Invoke(updateUrlText, "")) {
                            UpdateUrl = updateUrlText;
                        }
                    }
                } catch (Exception) {
                    ResetControls(); // Load default settings...
                    
                    DialogResult result = TopmostMessageBox.Show(StringTable.ReadString(28650), StringTable.ReadString(28753), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            } else {
                TextSetter.Invoke(PriorityCombo, StringTable.ReadString(28792));
            }
        }
        
        /// <summary>
        /// Restores defaults for ModeCombo, PriorityCombo, LanguageBox, FormatCombo, FontBox and
        /// OptionCheckBox only. Trackbars, the other checkboxes and the document properties are
        /// left as they are.
        /// </summary>
        private void ResetControls() {
            TextSetter.Invoke(ModeCombo, StringTable.ReadString(27761));
            TextSetter.Invoke(PriorityCombo, StringTable.ReadString(28792));
            TextSetter.Invoke(LanguageBox, StringTable.ReadString(28815));
            TextSetter.Invoke(FormatCombo, StringTable.ReadString(28822));
            TextSetter.Invoke(FontBox, StringTable.ReadString(28829));
            InstanceHolder362.Invoke(OptionCheckBox, true);
        }
        
        private void OnExportClick(object sender, EventArgs e) {
            SaveFileDialog saveDialog = SingletonHolder122.Invoke();
            // The suggested file name is derived from SessionState.ServerName, passed through
            // NameTransform twice.
            InstanceHolder33.Invoke(saveDialog, NameTransform.Invoke(NameTransform.Invoke(SessionState.ServerName)));
            DialogFlagSetter.Invoke(saveDialog, true);
            NodeOculus.Invoke(saveDialog, true);
            
            // This is read before the dialog is shown, so the filter's extension comes from the
            // preset name rather than from the user's choice.
            string extension = SingletonHolder143.Invoke(InstanceHolder44.Invoke(saveDialog));
            NodeSpandrel.Invoke(saveDialog, NodePrairie.Invoke(StringTable.ReadString(28834), extension, StringTable.ReadString(28857), extension));
            SingletonHolder014.Invoke(saveDialog, StringTable.ReadString(28862));
            
            try {
                if (DialogRunner.Invoke(saveDialog) == DialogResult.OK) {
                    // Copies from SessionState.ServerName to the chosen path, only when the user
                    // confirms with OK. Cancel does nothing.
                    FileCopier.Invoke(SessionState.ServerName, InstanceHolder44.Invoke(saveDialog), true);
                }
            } catch (Exception ex) {
                // Failures from showing the dialog or from the copy are reported to the user here
                // and not rethrown.
                DialogResult t = TopmostMessageBox.Show(Holder61.Invoke(ex));
            }
        }
        
        private void UpdateMenuState(object sender, EventArgs e) {
            // The file menu is enabled only when the count is at least 3. For example, 2 disables
            // it and 3 enables it. The early return keeps the two states exclusive.
            if (ArrayCounter.Invoke(SessionState.ServerName) < 3) {
                NodeMetope.Invoke(FileMenuItem, false);
                return;
            }
            NodeMetope.Invoke(FileMenuItem, true);
        }
    }
}
