/*
 * Shows a settings dialog. Its Load handler reads each setting from a per-machine config file into
 * the controls and into MainForm's static fields, and its OK handler writes the controls back to
 * the same file and fields. Both handlers build the same path from the app data folder and the
 * lowercased machine name, and they use one section for every key, so a key written by
 * okButton_Click is the one OptionsForm_Load reads next time. Cancel, OK and closing all end the
 * same way: the whole application exits when MainForm.IsRestarting is set, and otherwise only this
 * form is disposed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace App {
	public class OptionsForm : Form {
		/// <summary>
		/// Owns the designer tooltip and the two tooltips created in SetupToolTips, so Dispose
		/// releases them with the form.
		/// </summary>
		private IContainer components;

		private ToolTip toolTip;

		private Label formatLabel;

		private Button okButton;

		private HScrollBar qualityScrollBar;

		private Label qualityLabel;

		private ComboBox formatComboBox;

		private Button cancelButton;

		private ComboBox colorModeComboBox;

		private Label colorModeLabel;

		private ComboBox sourceComboBox;

		private Label sourceLabel;

		private ComboBox pageSizeComboBox;

		private Label pageSizeLabel;

		private CheckBox exitAfterFilingCheckBox;

		private CheckBox allowCopyingCheckBox;

		private ComboBox targetComboBox;

		private Label targetLabel;

		private RadioButton customTargetRadioButton;

		private RadioButton defaultTargetRadioButton;

		private Label qualityMinLabel;

		private Label qualityMaxLabel;

		private CheckBox allowEditingCheckBox;

		private GroupBox scannerGroupBox;

		private LinkLabel homepageLinkLabel;

		private Button licenseButton;

		private CheckBox showPreviewCheckBox;

		private CheckBox stayOnTopCheckBox;

		private CheckBox addUserNameCheckBox;

		public OptionsForm() {
			this.InitializeComponent();
		}

		private void OptionsForm_Load(object sender, EventArgs e) {
			this.SetupToolTips();
			// Lowercasing the machine name gives one file name whatever case the name comes back
			// in, and okButton_Click builds the identical path so both sides use one file.
			string appFolder = Environment.MachineName.ToLower();
			string dataPath = PathHelper.GetAppDataPath(StringTable.ReadString(25988));
			string configPath = string.Concat(dataPath, StringTable.ReadString(12332), appFolder, StringTable.ReadString(21260));
			ConfigWriter config = new ConfigWriter(configPath);
			string format = config.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28341));
			// An empty result falls back to the second entry of formatComboBox's item list, so the
			// DropDownList still shows a listed choice. The source, page size and colour mode
			// boxes below follow the same pattern, each falling back to the second item of its own
			// list.
			if (string.Equals(format, string.Empty)) {
				this.formatComboBox.Text = StringTable.ReadString(38580);
			}
			else {
				this.formatComboBox.Text = format;
			}
			string quality = config.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28362));
			if (string.Equals(quality, string.Empty)) {
				// Both branches go through int.Parse, so a non-numeric stored value throws
				// FormatException. A number outside the scroll bar's range (Minimum 11, default
				// Maximum 100) throws ArgumentOutOfRangeException. Neither exception is caught in
				// this handler.
				this.qualityScrollBar.Value = int.Parse(StringTable.ReadString(38585));
			}
			else {
				this.qualityScrollBar.Value = int.Parse(quality);
			}
			string source = config.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28385));
			if (string.Equals(source, "")) {
				this.sourceComboBox.Text = StringTable.ReadString(28414);
			}
			else {
				this.sourceComboBox.Text = source;
			}
			string pageSize = config.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28421));
			if (string.Equals(pageSize, "")) {
				this.pageSizeComboBox.Text = StringTable.ReadString(28414);
			}
			else {
				this.pageSizeComboBox.Text = pageSize;
			}
			string colorMode = config.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28450));
			if (string.Equals(colorMode, "")) {
				this.colorModeComboBox.Text = StringTable.ReadString(38590);
			}
			else {
				this.colorModeComboBox.Text = colorMode;
			}
			string exitAfterFiling = config.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28493));
			bool value = false;
			// Boolean.TryParse accepts True or False in any case, which matches the
			// Checked.ToString() text that okButton_Click writes. If parsing fails, the checkbox
			// and MainForm.ExitAfterFiling keep their current values.
			bool parsed = bool.TryParse(exitAfterFiling, out value);
			if (parsed) {
				MainForm.ExitAfterFiling = value;
				this.exitAfterFilingCheckBox.Checked = value;
			}
			string defaultTarget = config.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28599));
			value = false;
			parsed = bool.TryParse(defaultTarget, out value);
			// This branch tests value, not parsed. A failed parse leaves value false, so a missing
			// or unreadable entry selects the custom target. Checking the default button unchecks
			// the custom one, and through customTargetRadioButton_CheckedChanged that also
			// disables addUserNameCheckBox.
			if (value) {
				this.defaultTargetRadioButton.Checked = true;
			}
			else {
				this.customTargetRadioButton.Checked = true;
			}
			string addUserName = config.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28570));
			value = false;
			parsed = bool.TryParse(addUserName, out value);
			// Only a true value is applied, and MainForm.AddUserName is left unchanged on
			// load.
			if (value) {
				this.addUserNameCheckBox.Checked = value;
			}
			string target = config.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28620));
			// The stored target is shown with two text substitutions applied, but okButton_Click
			// reverses only the first of them before writing.
			string targetText = target.Replace(StringTable.ReadString(40099), StringTable.ReadString(40108));
			targetText = targetText.Replace(StringTable.ReadString(40125), StringTable.ReadString(40132));
			// Emptiness is tested on the raw stored text, and an empty entry shows the first item
			// of targetComboBox's list.
			if (string.Equals(target, "")) {
				this.targetComboBox.Text = StringTable.ReadString(38615);
			}
			else {
				this.targetComboBox.Text = targetText;
			}
			string allowCopying = config.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28504));
			value = false;
			parsed = bool.TryParse(allowCopying, out value);
			if (parsed) {
				MainForm.AllowCopying = value;
				this.allowCopyingCheckBox.Checked = value;
			}
			string allowEditing = config.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(27526));
			value = false;
			parsed = bool.TryParse(allowEditing, out value);
			if (parsed) {
				MainForm.AllowEditing = value;
				this.allowEditingCheckBox.Checked = value;
			}
			// Annotations have no checkbox here. The stored flag only updates
			// MainForm.AllowAnnotations, and okButton_Click always writes False for it.
			string allowAnnotations = config.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28515));
			value = false;
			parsed = bool.TryParse(allowAnnotations, out value);
			if (parsed) {
				MainForm.AllowAnnotations = value;
			}
			string showPreview = config.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28528));
			value = true;
			// If the entry does not parse, showPreviewCheckBox stays checked as
			// InitializeComponent left it and MainForm.ShowPreview is left untouched. The
			// stay-on-top entry below behaves the same way.
			parsed = bool.TryParse(showPreview, out value);
			if (parsed) {
				MainForm.ShowPreview = value;
				this.showPreviewCheckBox.Checked = value;
			}
			string stayOnTop = config.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28543));
			value = true;
			parsed = bool.TryParse(stayOnTop, out value);
			if (parsed) {
				MainForm.StayOnTop = value;
				this.stayOnTopCheckBox.Checked = value;
			}
		}

		private void SetupToolTips() {
			// Each ToolTip is added to components so it is disposed with the form. Delays are in
			// milliseconds: a tip appears after 80, hides after 5000, and reappears after 500 when
			// the pointer moves between tools. ShowAlways lets it appear even when the form is
			// inactive.
			ToolTip formatToolTip = new ToolTip(this.components);
			formatToolTip.ToolTipTitle = StringTable.ReadString(40139);
			formatToolTip.Active = true;
			formatToolTip.ShowAlways = true;
			formatToolTip.UseAnimation = true;
			formatToolTip.UseFading = true;
			formatToolTip.AutoPopDelay = 5000;
			formatToolTip.InitialDelay = 80;
			formatToolTip.ReshowDelay = 500;
			formatToolTip.SetToolTip(this.formatLabel, StringTable.ReadString(40176));
			formatToolTip.ToolTipIcon = ToolTipIcon.Info;
			ToolTip qualityToolTip = new ToolTip(this.components);
			qualityToolTip.ToolTipTitle = StringTable.ReadString(40336);
			qualityToolTip.Active = true;
			qualityToolTip.ShowAlways = true;
			qualityToolTip.UseAnimation = true;
			qualityToolTip.UseFading = true;
			qualityToolTip.AutoPopDelay = 5000;
			qualityToolTip.InitialDelay = 80;
			qualityToolTip.ReshowDelay = 500;
			qualityToolTip.SetToolTip(this.qualityLabel, StringTable.ReadString(40375));
			qualityToolTip.ToolTipIcon = ToolTipIcon.Info;
		}

		private void cancelButton_Click(object sender, EventArgs e) {
			if (MainForm.IsRestarting) {
				Application.Exit();
			}
			else {
				this.Dispose();
			}
		}

		private void OptionsForm_FormClosed(object sender, FormClosedEventArgs e) {
			if (MainForm.IsRestarting) {
				Application.Exit();
			}
			else {
				this.Dispose();
			}
		}

		/// <summary>
		/// Every key is written to the config file first, and MainForm's static fields are updated
		/// only afterwards. An exception part-way therefore leaves the earlier keys written but no
		/// static field changed.
		/// </summary>
		private void okButton_Click(object sender, EventArgs e) {
			try {
				string appFolder = Environment.MachineName.ToLower();
				string dataPath = PathHelper.GetAppDataPath(StringTable.ReadString(25988));
				string configPath = string.Concat(dataPath, StringTable.ReadString(12332), appFolder, StringTable.ReadString(21260));
				ConfigWriter config = new ConfigWriter(configPath);
				// SelectedItem is null when the DropDownList has no selection. ToString then
				// throws NullReferenceException, which the catch below reports before any key is
				// written.
				config.WriteValue(StringTable.ReadString(27988), StringTable.ReadString(28341), this.formatComboBox.SelectedItem.ToString());
				// Quality is stored as its decimal string, which OptionsForm_Load reads back with
				// int.Parse.
				config.WriteValue(StringTable.ReadString(27988), StringTable.ReadString(28362), this.qualityScrollBar.Value.ToString());
				config.WriteValue(StringTable.ReadString(27988), StringTable.ReadString(28385), this.sourceComboBox.Text);
				config.WriteValue(StringTable.ReadString(27988), StringTable.ReadString(28421), this.pageSizeComboBox.Text);
				config.WriteValue(StringTable.ReadString(27988), StringTable.ReadString(28450), this.colorModeComboBox.Text);
				config.WriteValue(StringTable.ReadString(27988), StringTable.ReadString(28493), this.exitAfterFilingCheckBox.Checked.ToString());
				config.WriteValue(StringTable.ReadString(27988), StringTable.ReadString(28504), this.allowCopyingCheckBox.Checked.ToString());
				config.WriteValue(StringTable.ReadString(27988), StringTable.ReadString(27526), this.allowEditingCheckBox.Checked.ToString());
				bool allowAnnotations = false;
				config.WriteValue(StringTable.ReadString(27988), StringTable.ReadString(28515), allowAnnotations.ToString());
				config.WriteValue(StringTable.ReadString(27988), StringTable.ReadString(28528), this.showPreviewCheckBox.Checked.ToString());
				config.WriteValue(StringTable.ReadString(27988), StringTable.ReadString(28543), this.stayOnTopCheckBox.Checked.ToString());
				config.WriteValue(StringTable.ReadString(27988), StringTable.ReadString(28599), this.defaultTargetRadioButton.Checked.ToString());
				config.WriteValue(StringTable.ReadString(27988), StringTable.ReadString(28570), this.addUserNameCheckBox.Checked.ToString());
				// Puts the first display substitution back into its stored form before the target
				// is written.
				string target = this.targetComboBox.Text.Replace(StringTable.ReadString(40108), StringTable.ReadString(40099));
				config.WriteValue(StringTable.ReadString(27988), StringTable.ReadString(28620), target);
				MainForm.DefaultFormat = this.formatComboBox.Text;
				MainForm.DefaultQuality = this.qualityScrollBar.Value.ToString();
				MainForm.DefaultSource = this.sourceComboBox.Text;
				MainForm.DefaultPageSize = this.pageSizeComboBox.Text;
				MainForm.DefaultColorMode = this.colorModeComboBox.Text;
				MainForm.ExitAfterFiling = this.exitAfterFilingCheckBox.Checked;
				MainForm.AllowCopying = this.allowCopyingCheckBox.Checked;
				MainForm.AllowEditing = this.allowEditingCheckBox.Checked;
				MainForm.AllowAnnotations = false;
				MainForm.ShowPreview = this.showPreviewCheckBox.Checked;
				MainForm.StayOnTop = this.stayOnTopCheckBox.Checked;
				MainForm.AddUserName = this.addUserNameCheckBox.Checked;
				// If neither radio button is checked, FileNameFormat keeps its previous value. The
				// custom value is taken as displayed, without the stored-form substitution.
				if (this.defaultTargetRadioButton.Checked) {
					// The default target takes a fixed table entry rather than the combo box text.
					MainForm.FileNameFormat = StringTable.ReadString(28641);
				}
				else if (this.customTargetRadioButton.Checked) {
					MainForm.FileNameFormat = this.targetComboBox.Text;
				}
			}
			catch (Exception exception) {
				// After the message, control still falls through to the closing step below, so the
				// dialog is not left open for a retry.
				TopmostMessageBox.Show(exception.Message, StringTable.ReadString(40647), MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
			if (MainForm.IsRestarting) {
				Application.Exit();
			}
			else {
				this.Dispose();
			}
		}

		private void homepageLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
			// Process.Start runs on a new thread so launching it does not block the UI thread.
			// OpenHomepage swallows any failure, so nothing is reported to the user.
			Thread thread = new Thread(new ThreadStart(this.OpenHomepage));
			thread.Start();
		}

		private void OpenHomepage() {
			try {
				System.Diagnostics.Process.Start(StringTable.ReadString(4500));
			}
			catch (Exception) {
			}
		}

		private void licenseButton_Click(object sender, EventArgs e) {
			// The request goes over the session channel when MainForm uses it, else through ChannelSender.
			if (MainForm.UsesSessionChannel) {
				SessionChannel.Send(StringTable.ReadString(40686), StringTable.ReadString(26259));
			}
			else {
				ChannelSender.Send(StringTable.ReadString(40686), StringTable.ReadString(26259));
			}
		}

		/// <summary>
		/// Radio buttons on the same parent uncheck each other, so this handler also runs when
		/// defaultTargetRadioButton is chosen. It is attached after InitializeComponent sets
		/// Checked, so the initial state does not fire it and addUserNameCheckBox starts enabled.
		/// </summary>
		private void customTargetRadioButton_CheckedChanged(object sender, EventArgs e) {
			// The user name can be added only for a custom target.
			if (this.customTargetRadioButton.Checked) {
				this.addUserNameCheckBox.Enabled = true;
			}
			else {
				this.addUserNameCheckBox.Enabled = false;
			}
		}

		protected override void Dispose(bool disposing) {
			// components holds the designer tooltip and the two from SetupToolTips, so disposing
			// it releases all three. When disposing is false, only the base class runs.
			if (disposing && this.components != null) {
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The source, page size and colour mode controls sit inside scannerGroupBox. Custom
		/// target, show preview and stay on top start checked before OptionsForm_Load applies the
		/// file.
		/// </summary>
		private void InitializeComponent() {
			this.components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(OptionsForm));
			this.toolTip = new ToolTip(this.components);
			this.formatLabel = new Label();
			this.okButton = new Button();
			this.qualityScrollBar = new HScrollBar();
			this.qualityLabel = new Label();
			this.formatComboBox = new ComboBox();
			this.cancelButton = new Button();
			this.sourceLabel = new Label();
			this.colorModeLabel = new Label();
			this.sourceComboBox = new ComboBox();
			this.colorModeComboBox = new ComboBox();
			this.pageSizeComboBox = new ComboBox();
			this.pageSizeLabel = new Label();
			this.exitAfterFilingCheckBox = new CheckBox();
			this.allowCopyingCheckBox = new CheckBox();
			this.defaultTargetRadioButton = new RadioButton();
			this.customTargetRadioButton = new RadioButton();
			this.targetLabel = new Label();
			this.targetComboBox = new ComboBox();
			this.qualityMinLabel = new Label();
			this.qualityMaxLabel = new Label();
			this.allowEditingCheckBox = new CheckBox();
			this.scannerGroupBox = new GroupBox();
			this.homepageLinkLabel = new LinkLabel();
			this.licenseButton = new Button();
			this.showPreviewCheckBox = new CheckBox();
			this.stayOnTopCheckBox = new CheckBox();
			this.addUserNameCheckBox = new CheckBox();
			this.scannerGroupBox.SuspendLayout();
			this.SuspendLayout();
			this.formatLabel.AutoSize = true;
			this.formatLabel.Location = new Point(37, 254);
			this.formatLabel.Name = StringTable.ReadString(1775);
			this.formatLabel.Size = new Size(66, 13);
			this.formatLabel.TabIndex = 28;
			this.formatLabel.Text = StringTable.ReadString(40721);
			this.okButton.Location = new Point(181, 438);
			this.okButton.Name = StringTable.ReadString(24354);
			this.okButton.Size = new Size(75, 23);
			this.okButton.TabIndex = 2;
			this.okButton.Text = StringTable.ReadString(40744);
			this.okButton.UseVisualStyleBackColor = true;
			this.okButton.Click += new EventHandler(this.okButton_Click);
			this.qualityScrollBar.Location = new Point(104, 132);
			this.qualityScrollBar.Minimum = 11;
			this.qualityScrollBar.Name = StringTable.ReadString(40753);
			this.qualityScrollBar.Size = new Size(229, 21);
			this.qualityScrollBar.TabIndex = 3;
			this.qualityScrollBar.Value = 60;
			this.qualityLabel.AutoSize = true;
			this.qualityLabel.Location = new Point(41, 137);
			this.qualityLabel.Name = StringTable.ReadString(40796);
			this.qualityLabel.Size = new Size(62, 13);
			this.qualityLabel.TabIndex = 33;
			this.qualityLabel.Text = StringTable.ReadString(40829);
			this.formatComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			this.formatComboBox.FormattingEnabled = true;
			object[] formatItems = new object[13];
			formatItems[0] = StringTable.ReadString(40852);
			formatItems[1] = StringTable.ReadString(38580);
			formatItems[2] = StringTable.ReadString(38585);
			formatItems[3] = StringTable.ReadString(40857);
			formatItems[4] = StringTable.ReadString(40862);
			formatItems[5] = StringTable.ReadString(40867);
			formatItems[6] = StringTable.ReadString(40872);
			formatItems[7] = StringTable.ReadString(40879);
			formatItems[8] = StringTable.ReadString(40886);
			formatItems[9] = StringTable.ReadString(40893);
			formatItems[10] = StringTable.ReadString(40900);
			formatItems[11] = StringTable.ReadString(40907);
			formatItems[12] = StringTable.ReadString(28822);
			this.formatComboBox.Items.AddRange(formatItems);
			this.formatComboBox.Location = new Point(104, 250);
			this.formatComboBox.Name = StringTable.ReadString(40914);
			this.formatComboBox.Size = new Size(73, 21);
			this.formatComboBox.TabIndex = 29;
			this.cancelButton.Location = new Point(262, 438);
			this.cancelButton.Name = StringTable.ReadString(36282);
			this.cancelButton.Size = new Size(75, 23);
			this.cancelButton.TabIndex = 3;
			this.cancelButton.Text = StringTable.ReadString(40951);
			this.cancelButton.UseVisualStyleBackColor = true;
			this.cancelButton.Click += new EventHandler(this.cancelButton_Click);
			this.sourceLabel.AutoSize = true;
			this.sourceLabel.Location = new Point(35, 19);
			this.sourceLabel.Name = StringTable.ReadString(40964);
			this.sourceLabel.Size = new Size(52, 13);
			this.sourceLabel.TabIndex = 28;
			this.sourceLabel.Text = StringTable.ReadString(40977);
			this.colorModeLabel.AutoSize = true;
			this.colorModeLabel.Location = new Point(6, 73);
			this.colorModeLabel.Name = StringTable.ReadString(40996);
			this.colorModeLabel.Size = new Size(81, 13);
			this.colorModeLabel.TabIndex = 30;
			this.colorModeLabel.Text = StringTable.ReadString(41009);
			this.sourceComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			this.sourceComboBox.FormattingEnabled = true;
			object[] sourceItems = new object[5];
			sourceItems[0] = StringTable.ReadString(41040);
			sourceItems[1] = StringTable.ReadString(28414);
			sourceItems[2] = StringTable.ReadString(41049);
			sourceItems[3] = StringTable.ReadString(41056);
			sourceItems[4] = StringTable.ReadString(41063);
			this.sourceComboBox.Items.AddRange(sourceItems);
			this.sourceComboBox.Location = new Point(91, 15);
			this.sourceComboBox.Name = StringTable.ReadString(41072);
			this.sourceComboBox.Size = new Size(101, 21);
			this.sourceComboBox.TabIndex = 29;
			this.colorModeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			this.colorModeComboBox.FormattingEnabled = true;
			object[] colorModeItems = new object[3];
			colorModeItems[0] = StringTable.ReadString(28414);
			colorModeItems[1] = StringTable.ReadString(38590);
			colorModeItems[2] = StringTable.ReadString(41063);
			this.colorModeComboBox.Items.AddRange(colorModeItems);
			this.colorModeComboBox.Location = new Point(91, 69);
			this.colorModeComboBox.Name = StringTable.ReadString(41117);
			this.colorModeComboBox.Size = new Size(101, 21);
			this.colorModeComboBox.TabIndex = 31;
			this.pageSizeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			this.pageSizeComboBox.FormattingEnabled = true;
			object[] pageSizeItems = new object[5];
			pageSizeItems[0] = StringTable.ReadString(41040);
			pageSizeItems[1] = StringTable.ReadString(28414);
			pageSizeItems[2] = StringTable.ReadString(41049);
			pageSizeItems[3] = StringTable.ReadString(41056);
			pageSizeItems[4] = StringTable.ReadString(41063);
			this.pageSizeComboBox.Items.AddRange(pageSizeItems);
			this.pageSizeComboBox.Location = new Point(91, 42);
			this.pageSizeComboBox.Name = StringTable.ReadString(41176);
			this.pageSizeComboBox.Size = new Size(101, 21);
			this.pageSizeComboBox.TabIndex = 36;
			this.pageSizeLabel.AutoSize = true;
			this.pageSizeLabel.Location = new Point(34, 46);
			this.pageSizeLabel.Name = StringTable.ReadString(41221);
			this.pageSizeLabel.Size = new Size(53, 13);
			this.pageSizeLabel.TabIndex = 35;
			this.pageSizeLabel.Text = StringTable.ReadString(41236);
			this.exitAfterFilingCheckBox.AutoSize = true;
			this.exitAfterFilingCheckBox.Location = new Point(103, 310);
			this.exitAfterFilingCheckBox.Name = StringTable.ReadString(41257);
			this.exitAfterFilingCheckBox.Size = new Size(157, 17);
			this.exitAfterFilingCheckBox.TabIndex = 37;
			this.exitAfterFilingCheckBox.Text = StringTable.ReadString(41284);
			this.exitAfterFilingCheckBox.UseVisualStyleBackColor = true;
			this.allowCopyingCheckBox.AutoSize = true;
			this.allowCopyingCheckBox.Location = new Point(103, 288);
			this.allowCopyingCheckBox.Name = StringTable.ReadString(41331);
			this.allowCopyingCheckBox.Size = new Size(194, 17);
			this.allowCopyingCheckBox.TabIndex = 34;
			this.allowCopyingCheckBox.Text = StringTable.ReadString(41378);
			this.allowCopyingCheckBox.UseVisualStyleBackColor = true;
			this.defaultTargetRadioButton.AutoSize = true;
			this.defaultTargetRadioButton.Location = new Point(103, 160);
			this.defaultTargetRadioButton.Name = StringTable.ReadString(41447);
			this.defaultTargetRadioButton.Size = new Size(87, 17);
			this.defaultTargetRadioButton.TabIndex = 38;
			this.defaultTargetRadioButton.Text = StringTable.ReadString(41478);
			this.defaultTargetRadioButton.UseVisualStyleBackColor = true;
			this.customTargetRadioButton.AutoSize = true;
			this.customTargetRadioButton.Checked = true;
			this.customTargetRadioButton.Location = new Point(103, 184);
			this.customTargetRadioButton.Name = StringTable.ReadString(41501);
			this.customTargetRadioButton.Size = new Size(74, 17);
			this.customTargetRadioButton.TabIndex = 39;
			this.customTargetRadioButton.Checked = true;
			this.customTargetRadioButton.Text = StringTable.ReadString(41532);
			this.customTargetRadioButton.UseVisualStyleBackColor = true;
			this.customTargetRadioButton.CheckedChanged += new EventHandler(this.customTargetRadioButton_CheckedChanged);
			this.targetLabel.AutoSize = true;
			this.targetLabel.Location = new Point(44, 160);
			this.targetLabel.Name = StringTable.ReadString(41551);
			this.targetLabel.Size = new Size(54, 13);
			this.targetLabel.TabIndex = 40;
			this.targetLabel.Text = StringTable.ReadString(41564);
			this.targetComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			this.targetComboBox.FormattingEnabled = true;
			object[] targetItems = new object[6];
			targetItems[0] = StringTable.ReadString(38615);
			targetItems[1] = StringTable.ReadString(41583);
			targetItems[2] = StringTable.ReadString(41618);
			targetItems[3] = StringTable.ReadString(41653);
			targetItems[4] = StringTable.ReadString(41688);
			targetItems[5] = StringTable.ReadString(41723);
			this.targetComboBox.Items.AddRange(targetItems);
			this.targetComboBox.Location = new Point(179, 179);
			this.targetComboBox.Name = StringTable.ReadString(41758);
			this.targetComboBox.Size = new Size(121, 21);
			this.targetComboBox.TabIndex = 41;
			this.qualityMinLabel.AutoSize = true;
			this.qualityMinLabel.Location = new Point(101, 120);
			this.qualityMinLabel.Name = StringTable.ReadString(2478);
			this.qualityMinLabel.Size = new Size(13, 13);
			this.qualityMinLabel.TabIndex = 30;
			this.qualityMinLabel.Text = StringTable.ReadString(86);
			this.qualityMaxLabel.AutoSize = true;
			this.qualityMaxLabel.Location = new Point(312, 119);
			this.qualityMaxLabel.Name = StringTable.ReadString(2980);
			this.qualityMaxLabel.Size = new Size(25, 13);
			this.qualityMaxLabel.TabIndex = 32;
			this.qualityMaxLabel.Text = StringTable.ReadString(40872);
			this.allowEditingCheckBox.AutoSize = true;
			this.allowEditingCheckBox.Location = new Point(103, 331);
			this.allowEditingCheckBox.Name = StringTable.ReadString(41793);
			this.allowEditingCheckBox.Size = new Size(64, 17);
			this.allowEditingCheckBox.TabIndex = 42;
			this.allowEditingCheckBox.Text = StringTable.ReadString(41824);
			this.allowEditingCheckBox.UseVisualStyleBackColor = true;
			this.scannerGroupBox.Controls.Add(this.colorModeLabel);
			this.scannerGroupBox.Controls.Add(this.pageSizeComboBox);
			this.scannerGroupBox.Controls.Add(this.sourceLabel);
			this.scannerGroupBox.Controls.Add(this.colorModeComboBox);
			this.scannerGroupBox.Controls.Add(this.sourceComboBox);
			this.scannerGroupBox.Controls.Add(this.pageSizeLabel);
			this.scannerGroupBox.Location = new Point(12, 12);
			this.scannerGroupBox.Name = StringTable.ReadString(34856);
			this.scannerGroupBox.Size = new Size(321, 96);
			this.scannerGroupBox.TabIndex = 43;
			this.scannerGroupBox.TabStop = false;
			this.scannerGroupBox.Text = StringTable.ReadString(41839);
			this.homepageLinkLabel.AutoSize = true;
			this.homepageLinkLabel.Location = new Point(18, 433);
			this.homepageLinkLabel.Name = StringTable.ReadString(2696);
			this.homepageLinkLabel.Size = new Size(78, 13);
			this.homepageLinkLabel.TabIndex = 44;
			this.homepageLinkLabel.TabStop = true;
			this.homepageLinkLabel.Text = StringTable.ReadString(106);
			this.homepageLinkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(this.homepageLinkLabel_LinkClicked);
			this.licenseButton.Location = new Point(104, 409);
			this.licenseButton.Name = StringTable.ReadString(35330);
			this.licenseButton.Size = new Size(92, 23);
			this.licenseButton.TabIndex = 45;
			this.licenseButton.Text = StringTable.ReadString(41862);
			this.licenseButton.UseVisualStyleBackColor = true;
			this.licenseButton.Click += new EventHandler(this.licenseButton_Click);
			this.showPreviewCheckBox.AutoSize = true;
			this.showPreviewCheckBox.Checked = true;
			this.showPreviewCheckBox.CheckState = CheckState.Checked;
			this.showPreviewCheckBox.Location = new Point(103, 354);
			this.showPreviewCheckBox.Name = StringTable.ReadString(41889);
			this.showPreviewCheckBox.Size = new Size(160, 17);
			this.showPreviewCheckBox.TabIndex = 46;
			this.showPreviewCheckBox.Text = StringTable.ReadString(41920);
			this.showPreviewCheckBox.UseVisualStyleBackColor = true;
			this.stayOnTopCheckBox.AutoSize = true;
			this.stayOnTopCheckBox.Checked = true;
			this.stayOnTopCheckBox.CheckState = CheckState.Checked;
			this.stayOnTopCheckBox.Location = new Point(103, 377);
			this.stayOnTopCheckBox.Name = StringTable.ReadString(41973);
			this.stayOnTopCheckBox.Size = new Size(108, 17);
			this.stayOnTopCheckBox.TabIndex = 48;
			this.stayOnTopCheckBox.Text = StringTable.ReadString(42016);
			this.stayOnTopCheckBox.UseVisualStyleBackColor = true;
			this.addUserNameCheckBox.AutoSize = true;
			this.addUserNameCheckBox.Location = new Point(123, 211);
			this.addUserNameCheckBox.Name = StringTable.ReadString(42049);
			this.addUserNameCheckBox.Size = new Size(125, 17);
			this.addUserNameCheckBox.TabIndex = 49;
			this.addUserNameCheckBox.Text = StringTable.ReadString(42082);
			this.addUserNameCheckBox.UseVisualStyleBackColor = true;
			this.AutoScaleDimensions = new SizeF(6f, 13f);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(372, 483);
			this.Controls.Add(this.addUserNameCheckBox);
			this.Controls.Add(this.stayOnTopCheckBox);
			this.Controls.Add(this.showPreviewCheckBox);
			this.Controls.Add(this.licenseButton);
			this.Controls.Add(this.homepageLinkLabel);
			this.Controls.Add(this.scannerGroupBox);
			this.Controls.Add(this.allowEditingCheckBox);
			this.Controls.Add(this.targetLabel);
			this.Controls.Add(this.targetComboBox);
			this.Controls.Add(this.customTargetRadioButton);
			this.Controls.Add(this.defaultTargetRadioButton);
			this.Controls.Add(this.allowCopyingCheckBox);
			this.Controls.Add(this.exitAfterFilingCheckBox);
			this.Controls.Add(this.qualityMaxLabel);
			this.Controls.Add(this.qualityMinLabel);
			this.Controls.Add(this.qualityScrollBar);
			this.Controls.Add(this.formatLabel);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.qualityLabel);
			this.Controls.Add(this.formatComboBox);
			this.FormBorderStyle = FormBorderStyle.FixedSingle;
			this.Icon = (Icon)resources.GetObject(StringTable.ReadString(2299));
			this.MaximizeBox = false;
			this.Name = StringTable.ReadString(42121);
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = StringTable.ReadString(42136);
			this.TopMost = true;
			this.FormClosed += new FormClosedEventHandler(this.OptionsForm_FormClosed);
			this.Load += new EventHandler(this.OptionsForm_Load);
			this.scannerGroupBox.ResumeLayout(false);
			this.scannerGroupBox.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
