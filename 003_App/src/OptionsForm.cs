using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace App {
	/// <summary>
	/// Dialog that loads settings from the per-user file into its controls and, on OK, writes them
	/// back to the file and to MainForm's static fields.
	/// </summary>
	public class OptionsForm : Form {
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

		private CheckBox allowPrintingCheckBox;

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

		private CheckBox debugModeCheckBox;

		private CheckBox encryptCheckBox;

		public OptionsForm() {
			this.InitializeComponent();
		}

		/// <summary>
		/// Nothing in this handler catches a failure, so if reading or applying one value throws,
		/// none of the later settings are loaded.
		/// </summary>
		private void OptionsForm_Load(object sender, EventArgs e) {
			this.SetupToolTips();
			string appFolder = NodeRail.Invoke(SharedHolder05.Invoke());
			string dataPath = PathHelper.GetAppDataPath(StringTable.ReadString(25988));
			// The path is built the same way in okButton_Click; both must stay in step, or saved
			// settings will not be found on the next load.
			string configPath = NodePrairie.Invoke(dataPath, StringTable.ReadString(12332), appFolder, StringTable.ReadString(21260));
			ConfigWriter config = new ConfigWriter(configPath);
			string format = config.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28341));
			if (NodeOasis.Invoke(format, string.Empty)) {
				// This default is also an entry in the format list; a drop-down list only selects
				// text that matches an item.
				TextSetter.Call(this.formatComboBox, StringTable.ReadString(38580));
			}
			else {
				TextSetter.Call(this.formatComboBox, format);
			}
			string quality = config.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28362));
			if (NodeOasis.Invoke(quality, string.Empty)) {
				InstanceHolder19.Call(this.qualityScrollBar, Holder29.Invoke(StringTable.ReadString(38585)));
			}
			else {
				InstanceHolder19.Call(this.qualityScrollBar, Holder29.Invoke(quality));
			}
			string source = config.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28385));
			if (NodeOasis.Invoke(source, "")) {
				// One shared string is the default for source and page size, and it is also in the
				// colour mode list.
				TextSetter.Call(this.sourceComboBox, StringTable.ReadString(28414));
			}
			else {
				TextSetter.Call(this.sourceComboBox, source);
			}
			string pageSize = config.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28421));
			if (NodeOasis.Invoke(pageSize, "")) {
				TextSetter.Call(this.pageSizeComboBox, StringTable.ReadString(28414));
			}
			else {
				TextSetter.Call(this.pageSizeComboBox, pageSize);
			}
			string colorMode = config.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28450));
			if (NodeOasis.Invoke(colorMode, "")) {
				TextSetter.Call(this.colorModeComboBox, StringTable.ReadString(38590));
			}
			else {
				TextSetter.Call(this.colorModeComboBox, colorMode);
			}
			string allowPrinting = config.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28493));
			bool value = false;
			// The permission only reaches MainForm and the check box when the stored text parses;
			// otherwise both keep their current state.
			bool parsed = NodeWinch.Invoke(allowPrinting, ref value);
			if (parsed) {
				MainForm.AllowPrinting = value;
				InstanceHolder362.Call(this.allowPrintingCheckBox, value);
			}
			string defaultTarget = config.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28599));
			value = false;
			parsed = NodeWinch.Invoke(defaultTarget, ref value);
			// This goes by value, not parsed, so a missing or unparsable entry selects the custom
			// target.
			if (value) {
				RadioSetter.Call(this.defaultTargetRadioButton, true);
			}
			else {
				RadioSetter.Call(this.customTargetRadioButton, true);
			}
			string encrypt = config.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28570));
			value = false;
			parsed = NodeWinch.Invoke(encrypt, ref value);
			// Only a true value is applied, and MainForm.EncryptDocument is left unchanged on
			// load.
			if (value) {
				InstanceHolder362.Call(this.encryptCheckBox, value);
			}
			string target = config.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28620));
			// Two substitutions turn the stored text into the form shown in the list;
			// okButton_Click reverses only the first, so keep the pairs in step.
			string targetText = StringFormatter.Call(target, StringTable.ReadString(40099), StringTable.ReadString(40108));
			targetText = StringFormatter.Call(targetText, StringTable.ReadString(40125), StringTable.ReadString(40132));
			// The empty test uses the raw stored value, not the converted text.
			if (NodeOasis.Invoke(target, "")) {
				TextSetter.Call(this.targetComboBox, StringTable.ReadString(38615));
			}
			else {
				TextSetter.Call(this.targetComboBox, targetText);
			}
			string allowCopying = config.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28504));
			value = false;
			parsed = NodeWinch.Invoke(allowCopying, ref value);
			if (parsed) {
				MainForm.AllowCopying = value;
				InstanceHolder362.Call(this.allowCopyingCheckBox, value);
			}
			string allowEditing = config.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(27526));
			value = false;
			parsed = NodeWinch.Invoke(allowEditing, ref value);
			if (parsed) {
				MainForm.AllowEditing = value;
				InstanceHolder362.Call(this.allowEditingCheckBox, value);
			}
			string allowAnnotations = config.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28515));
			value = false;
			parsed = NodeWinch.Invoke(allowAnnotations, ref value);
			if (parsed) {
				// No control shows this setting; okButton_Click always writes and applies false.
				MainForm.AllowAnnotations = value;
			}
			string showPreview = config.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28528));
			// The preset true is used only if parsing succeeds; a missing entry leaves the
			// designer's checked state and MainForm untouched.
			value = true;
			parsed = NodeWinch.Invoke(showPreview, ref value);
			if (parsed) {
				MainForm.ShowPreview = value;
				InstanceHolder362.Call(this.showPreviewCheckBox, value);
			}
			string debugMode = config.ReadValue(StringTable.ReadString(27988), StringTable.ReadString(28543));
			value = true;
			parsed = NodeWinch.Invoke(debugMode, ref value);
			if (parsed) {
				MainForm.IsDebugMode = value;
				InstanceHolder362.Call(this.debugModeCheckBox, value);
			}
		}

		private void SetupToolTips() {
			// Each label gets its own ToolTip instance, so the two can carry different titles and
			// text.
			ToolTip formatToolTip = SharedHolder24.Invoke(this.components);
			InstanceHolder28.Call(formatToolTip, StringTable.ReadString(40139));
			TooltipActiveSetter.Call(formatToolTip, true);
			NodeRafter.Call(formatToolTip, true);
			InstanceHolder38.Call(formatToolTip, true);
			ToolTipFadingSetter.Call(formatToolTip, true);
			TooltipDurationSetter.Call(formatToolTip, 5000);
			NodeMesa.Call(formatToolTip, 80);
			SingletonHolder050.Call(formatToolTip, 500);
			TooltipSetter.Call(formatToolTip, this.formatLabel, StringTable.ReadString(40176));
			TooltipIconSetter.Call(formatToolTip, ToolTipIcon.Info);
			ToolTip qualityToolTip = SharedHolder24.Invoke(this.components);
			InstanceHolder28.Call(qualityToolTip, StringTable.ReadString(40336));
			TooltipActiveSetter.Call(qualityToolTip, true);
			NodeRafter.Call(qualityToolTip, true);
			InstanceHolder38.Call(qualityToolTip, true);
			ToolTipFadingSetter.Call(qualityToolTip, true);
			TooltipDurationSetter.Call(qualityToolTip, 5000);
			NodeMesa.Call(qualityToolTip, 80);
			SingletonHolder050.Call(qualityToolTip, 500);
			TooltipSetter.Call(qualityToolTip, this.qualityLabel, StringTable.ReadString(40375));
			TooltipIconSetter.Call(qualityToolTip, ToolTipIcon.Info);
		}

		/// <summary>
		/// Cancel writes nothing and takes the same exit path as closing the form.
		/// </summary>
		private void cancelButton_Click(object sender, EventArgs e) {
			if (MainForm.IsRestarting) {
				NodeDingle.Invoke();
			}
			else {
				Holder65.Invoke(this);
			}
		}

		private void OptionsForm_FormClosed(object sender, FormClosedEventArgs e) {
			if (MainForm.IsRestarting) {
				NodeDingle.Invoke();
			}
			else {
				Holder65.Invoke(this);
			}
		}

		/// <summary>
		/// The file is written first, then MainForm is updated. A failure part way leaves the file
		/// partly written and the session unchanged. The form still exits after the message.
		/// </summary>
		private void okButton_Click(object sender, EventArgs e) {
			try {
				string appFolder = NodeRail.Invoke(SharedHolder05.Invoke());
				string dataPath = PathHelper.GetAppDataPath(StringTable.ReadString(25988));
				string configPath = NodePrairie.Invoke(dataPath, StringTable.ReadString(12332), appFolder, StringTable.ReadString(21260));
				ConfigWriter config = new ConfigWriter(configPath);
				config.WriteValue(StringTable.ReadString(27988), StringTable.ReadString(28341), Holder141.Call(SelectedItemGetter.Call(this.formatComboBox)));
				int quality = ScrollValueGetter.Call(this.qualityScrollBar);
				config.WriteValue(StringTable.ReadString(27988), StringTable.ReadString(28362), Holder59.Invoke(ref quality));
				config.WriteValue(StringTable.ReadString(27988), StringTable.ReadString(28385), ComboSelectedTextGetter.Call(this.sourceComboBox));
				config.WriteValue(StringTable.ReadString(27988), StringTable.ReadString(28421), ComboSelectedTextGetter.Call(this.pageSizeComboBox));
				config.WriteValue(StringTable.ReadString(27988), StringTable.ReadString(28450), ComboSelectedTextGetter.Call(this.colorModeComboBox));
				bool allowPrinting = InstanceHolder082.Call(this.allowPrintingCheckBox);
				config.WriteValue(StringTable.ReadString(27988), StringTable.ReadString(28493), BoolBoxer.Invoke(ref allowPrinting));
				bool allowCopying = InstanceHolder082.Call(this.allowCopyingCheckBox);
				config.WriteValue(StringTable.ReadString(27988), StringTable.ReadString(28504), BoolBoxer.Invoke(ref allowCopying));
				bool allowEditing = InstanceHolder082.Call(this.allowEditingCheckBox);
				config.WriteValue(StringTable.ReadString(27988), StringTable.ReadString(27526), BoolBoxer.Invoke(ref allowEditing));
				bool allowAnnotations = false;
				// Annotations are never offered here, so false is always stored.
				config.WriteValue(StringTable.ReadString(27988), StringTable.ReadString(28515), BoolBoxer.Invoke(ref allowAnnotations));
				bool showPreview = InstanceHolder082.Call(this.showPreviewCheckBox);
				config.WriteValue(StringTable.ReadString(27988), StringTable.ReadString(28528), BoolBoxer.Invoke(ref showPreview));
				bool debugMode = InstanceHolder082.Call(this.debugModeCheckBox);
				config.WriteValue(StringTable.ReadString(27988), StringTable.ReadString(28543), BoolBoxer.Invoke(ref debugMode));
				bool defaultTarget = NodeYardstick.Call(this.defaultTargetRadioButton);
				config.WriteValue(StringTable.ReadString(27988), StringTable.ReadString(28599), BoolBoxer.Invoke(ref defaultTarget));
				bool encrypt = InstanceHolder082.Call(this.encryptCheckBox);
				config.WriteValue(StringTable.ReadString(27988), StringTable.ReadString(28570), BoolBoxer.Invoke(ref encrypt));
				// Only the first of the two load substitutions is undone before storing.
				string target = StringFormatter.Call(ComboSelectedTextGetter.Call(this.targetComboBox), StringTable.ReadString(40108), StringTable.ReadString(40099));
				config.WriteValue(StringTable.ReadString(27988), StringTable.ReadString(28620), target);
				MainForm.DefaultFolder = ComboSelectedTextGetter.Call(this.formatComboBox);
				int fileName = ScrollValueGetter.Call(this.qualityScrollBar);
				MainForm.DefaultFileName = Holder59.Invoke(ref fileName);
				MainForm.Author = ComboSelectedTextGetter.Call(this.sourceComboBox);
				MainForm.DefaultFolder2 = ComboSelectedTextGetter.Call(this.pageSizeComboBox);
				MainForm.ProfileName = ComboSelectedTextGetter.Call(this.colorModeComboBox);
				MainForm.AllowPrinting = InstanceHolder082.Call(this.allowPrintingCheckBox);
				MainForm.AllowCopying = InstanceHolder082.Call(this.allowCopyingCheckBox);
				MainForm.AllowEditing = InstanceHolder082.Call(this.allowEditingCheckBox);
				MainForm.AllowAnnotations = false;
				MainForm.ShowPreview = InstanceHolder082.Call(this.showPreviewCheckBox);
				MainForm.IsDebugMode = InstanceHolder082.Call(this.debugModeCheckBox);
				MainForm.EncryptDocument = InstanceHolder082.Call(this.encryptCheckBox);
				// If neither radio button is checked, UpdateUrl keeps its previous value. The
				// custom value is taken as displayed, without the stored-form substitution.
				if (NodeYardstick.Call(this.defaultTargetRadioButton)) {
					MainForm.UpdateUrl = StringTable.ReadString(28641);
				}
				else if (NodeYardstick.Call(this.customTargetRadioButton)) {
					MainForm.UpdateUrl = ComboSelectedTextGetter.Call(this.targetComboBox);
				}
			}
			catch (Exception exception) {
				TopmostMessageBox.Show(Holder61.Call(exception), StringTable.ReadString(40647), MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
			if (MainForm.IsRestarting) {
				NodeDingle.Invoke();
			}
			else {
				Holder65.Invoke(this);
			}
		}

		private void homepageLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
			// The homepage opens on a separate thread so the dialog does not wait for the process
			// launch.
			Thread thread = SharedHolder34.Invoke(new ThreadStart(this.OpenHomepage));
			InstanceHolder47.Call(thread);
		}

		private void OpenHomepage() {
			// An unhandled exception on a secondary thread ends the process, so any launch failure
			// is swallowed.
			try {
				ProcessLauncher.Invoke(StringTable.ReadString(4500));
			}
			catch (Exception) {
			}
		}

		private void licenseButton_Click(object sender, EventArgs e) {
			// While MainForm is busy, a message is shown instead of starting the licence check.
			if (MainForm.IsBusy) {
				ErrorMessageShower.Show(StringTable.ReadString(40686), StringTable.ReadString(26259));
			}
			else {
				LicenseValidator2.CheckLicense(StringTable.ReadString(40686), StringTable.ReadString(26259));
			}
		}

		private void customTargetRadioButton_CheckedChanged(object sender, EventArgs e) {
			// Encryption can be chosen only for a custom target.
			if (NodeYardstick.Call(this.customTargetRadioButton)) {
				ButtonEnabler.Call(this.encryptCheckBox, true);
			}
			else {
				ButtonEnabler.Call(this.encryptCheckBox, false);
			}
		}

		protected override void Dispose(bool disposing) {
			if (disposing && this.components != null) {
				Holder83.Call(this.components);
			}
			FormBaseDisposer.Invoke(this, disposing);
		}

		/// <summary>
		/// The source, page size and colour mode controls sit inside scannerGroupBox. Custom
		/// target, show preview and debug mode start checked before OptionsForm_Load applies the
		/// file.
		/// </summary>
		private void InitializeComponent() {
			this.components = ContainerFactory.Invoke();
			ComponentResourceManager resources = SingletonHolder076.Invoke(SingletonHolder098.Invoke(TypeHandleHolder07.GetTypeHandle()));
			this.toolTip = SharedHolder24.Invoke(this.components);
			this.formatLabel = SingletonHolder053.Invoke();
			this.okButton = ButtonFactory.Invoke();
			this.qualityScrollBar = SingletonHolder010.Invoke();
			this.qualityLabel = SingletonHolder053.Invoke();
			this.formatComboBox = NodeLoft.Invoke();
			this.cancelButton = ButtonFactory.Invoke();
			this.sourceLabel = SingletonHolder053.Invoke();
			this.colorModeLabel = SingletonHolder053.Invoke();
			this.sourceComboBox = NodeLoft.Invoke();
			this.colorModeComboBox = NodeLoft.Invoke();
			this.pageSizeComboBox = NodeLoft.Invoke();
			this.pageSizeLabel = SingletonHolder053.Invoke();
			this.allowPrintingCheckBox = NodeInterval.Invoke();
			this.allowCopyingCheckBox = NodeInterval.Invoke();
			this.defaultTargetRadioButton = NodeGlade.Invoke();
			this.customTargetRadioButton = NodeGlade.Invoke();
			this.targetLabel = SingletonHolder053.Invoke();
			this.targetComboBox = NodeLoft.Invoke();
			this.qualityMinLabel = SingletonHolder053.Invoke();
			this.qualityMaxLabel = SingletonHolder053.Invoke();
			this.allowEditingCheckBox = NodeInterval.Invoke();
			this.scannerGroupBox = SingletonHolder106.Invoke();
			this.homepageLinkLabel = SharedHolder54.Invoke();
			this.licenseButton = ButtonFactory.Invoke();
			this.showPreviewCheckBox = NodeInterval.Invoke();
			this.debugModeCheckBox = NodeInterval.Invoke();
			this.encryptCheckBox = NodeInterval.Invoke();
			FormInitializer.Call(this.scannerGroupBox);
			FormInitializer.Invoke(this);
			AutoSizeSetter.Call(this.formatLabel, true);
			NodeAnvil.Call(this.formatLabel, new Point(37, 254));
			Holder142.Call(this.formatLabel, StringTable.ReadString(1775));
			InstanceHolder21.Call(this.formatLabel, new Size(66, 13));
			InstanceHolder09.Call(this.formatLabel, 28);
			TextSetter.Call(this.formatLabel, StringTable.ReadString(40721));
			NodeAnvil.Call(this.okButton, new Point(181, 438));
			Holder142.Call(this.okButton, StringTable.ReadString(24354));
			InstanceHolder21.Call(this.okButton, new Size(75, 23));
			InstanceHolder09.Call(this.okButton, 2);
			TextSetter.Call(this.okButton, StringTable.ReadString(40744));
			InstanceHolder412.Call(this.okButton, true);
			SingletonHolder069.Call(this.okButton, new EventHandler(this.okButton_Click));
			NodeAnvil.Call(this.qualityScrollBar, new Point(104, 132));
			Holder85.Call(this.qualityScrollBar, 11);
			Holder142.Call(this.qualityScrollBar, StringTable.ReadString(40753));
			InstanceHolder21.Call(this.qualityScrollBar, new Size(229, 21));
			InstanceHolder09.Call(this.qualityScrollBar, 3);
			InstanceHolder19.Call(this.qualityScrollBar, 60);
			AutoSizeSetter.Call(this.qualityLabel, true);
			NodeAnvil.Call(this.qualityLabel, new Point(41, 137));
			Holder142.Call(this.qualityLabel, StringTable.ReadString(40796));
			InstanceHolder21.Call(this.qualityLabel, new Size(62, 13));
			InstanceHolder09.Call(this.qualityLabel, 33);
			TextSetter.Call(this.qualityLabel, StringTable.ReadString(40829));
			SingletonHolder064.Call(this.formatComboBox, ComboBoxStyle.DropDownList);
			SingletonHolder021.Call(this.formatComboBox, true);
			ComboBox.ObjectCollection items = ComboItemsAccessor.Call(this.formatComboBox);
			object[] formatItems = ObjectArrayFactory.CreateArray(13);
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
			ItemCollectionHelper.Call(items, formatItems);
			NodeAnvil.Call(this.formatComboBox, new Point(104, 250));
			Holder142.Call(this.formatComboBox, StringTable.ReadString(40914));
			InstanceHolder21.Call(this.formatComboBox, new Size(73, 21));
			InstanceHolder09.Call(this.formatComboBox, 29);
			NodeAnvil.Call(this.cancelButton, new Point(262, 438));
			Holder142.Call(this.cancelButton, StringTable.ReadString(36282));
			InstanceHolder21.Call(this.cancelButton, new Size(75, 23));
			InstanceHolder09.Call(this.cancelButton, 3);
			TextSetter.Call(this.cancelButton, StringTable.ReadString(40951));
			InstanceHolder412.Call(this.cancelButton, true);
			SingletonHolder069.Call(this.cancelButton, new EventHandler(this.cancelButton_Click));
			AutoSizeSetter.Call(this.sourceLabel, true);
			NodeAnvil.Call(this.sourceLabel, new Point(35, 19));
			Holder142.Call(this.sourceLabel, StringTable.ReadString(40964));
			InstanceHolder21.Call(this.sourceLabel, new Size(52, 13));
			InstanceHolder09.Call(this.sourceLabel, 28);
			TextSetter.Call(this.sourceLabel, StringTable.ReadString(40977));
			AutoSizeSetter.Call(this.colorModeLabel, true);
			NodeAnvil.Call(this.colorModeLabel, new Point(6, 73));
			Holder142.Call(this.colorModeLabel, StringTable.ReadString(40996));
			InstanceHolder21.Call(this.colorModeLabel, new Size(81, 13));
			InstanceHolder09.Call(this.colorModeLabel, 30);
			TextSetter.Call(this.colorModeLabel, StringTable.ReadString(41009));
			SingletonHolder064.Call(this.sourceComboBox, ComboBoxStyle.DropDownList);
			SingletonHolder021.Call(this.sourceComboBox, true);
			items = ComboItemsAccessor.Call(this.sourceComboBox);
			object[] sourceItems = ObjectArrayFactory.CreateArray(5);
			sourceItems[0] = StringTable.ReadString(41040);
			sourceItems[1] = StringTable.ReadString(28414);
			sourceItems[2] = StringTable.ReadString(41049);
			sourceItems[3] = StringTable.ReadString(41056);
			sourceItems[4] = StringTable.ReadString(41063);
			ItemCollectionHelper.Call(items, sourceItems);
			NodeAnvil.Call(this.sourceComboBox, new Point(91, 15));
			Holder142.Call(this.sourceComboBox, StringTable.ReadString(41072));
			InstanceHolder21.Call(this.sourceComboBox, new Size(101, 21));
			InstanceHolder09.Call(this.sourceComboBox, 29);
			SingletonHolder064.Call(this.colorModeComboBox, ComboBoxStyle.DropDownList);
			SingletonHolder021.Call(this.colorModeComboBox, true);
			items = ComboItemsAccessor.Call(this.colorModeComboBox);
			object[] colorModeItems = ObjectArrayFactory.CreateArray(3);
			colorModeItems[0] = StringTable.ReadString(28414);
			colorModeItems[1] = StringTable.ReadString(38590);
			colorModeItems[2] = StringTable.ReadString(41063);
			ItemCollectionHelper.Call(items, colorModeItems);
			NodeAnvil.Call(this.colorModeComboBox, new Point(91, 69));
			Holder142.Call(this.colorModeComboBox, StringTable.ReadString(41117));
			InstanceHolder21.Call(this.colorModeComboBox, new Size(101, 21));
			InstanceHolder09.Call(this.colorModeComboBox, 31);
			SingletonHolder064.Call(this.pageSizeComboBox, ComboBoxStyle.DropDownList);
			SingletonHolder021.Call(this.pageSizeComboBox, true);
			items = ComboItemsAccessor.Call(this.pageSizeComboBox);
			object[] pageSizeItems = ObjectArrayFactory.CreateArray(5);
			pageSizeItems[0] = StringTable.ReadString(41040);
			pageSizeItems[1] = StringTable.ReadString(28414);
			pageSizeItems[2] = StringTable.ReadString(41049);
			pageSizeItems[3] = StringTable.ReadString(41056);
			pageSizeItems[4] = StringTable.ReadString(41063);
			ItemCollectionHelper.Call(items, pageSizeItems);
			NodeAnvil.Call(this.pageSizeComboBox, new Point(91, 42));
			Holder142.Call(this.pageSizeComboBox, StringTable.ReadString(41176));
			InstanceHolder21.Call(this.pageSizeComboBox, new Size(101, 21));
			InstanceHolder09.Call(this.pageSizeComboBox, 36);
			AutoSizeSetter.Call(this.pageSizeLabel, true);
			NodeAnvil.Call(this.pageSizeLabel, new Point(34, 46));
			Holder142.Call(this.pageSizeLabel, StringTable.ReadString(41221));
			InstanceHolder21.Call(this.pageSizeLabel, new Size(53, 13));
			InstanceHolder09.Call(this.pageSizeLabel, 35);
			TextSetter.Call(this.pageSizeLabel, StringTable.ReadString(41236));
			AutoSizeSetter.Call(this.allowPrintingCheckBox, true);
			NodeAnvil.Call(this.allowPrintingCheckBox, new Point(103, 310));
			Holder142.Call(this.allowPrintingCheckBox, StringTable.ReadString(41257));
			InstanceHolder21.Call(this.allowPrintingCheckBox, new Size(157, 17));
			InstanceHolder09.Call(this.allowPrintingCheckBox, 37);
			TextSetter.Call(this.allowPrintingCheckBox, StringTable.ReadString(41284));
			InstanceHolder412.Call(this.allowPrintingCheckBox, true);
			AutoSizeSetter.Call(this.allowCopyingCheckBox, true);
			NodeAnvil.Call(this.allowCopyingCheckBox, new Point(103, 288));
			Holder142.Call(this.allowCopyingCheckBox, StringTable.ReadString(41331));
			InstanceHolder21.Call(this.allowCopyingCheckBox, new Size(194, 17));
			InstanceHolder09.Call(this.allowCopyingCheckBox, 34);
			TextSetter.Call(this.allowCopyingCheckBox, StringTable.ReadString(41378));
			InstanceHolder412.Call(this.allowCopyingCheckBox, true);
			AutoSizeSetter.Call(this.defaultTargetRadioButton, true);
			NodeAnvil.Call(this.defaultTargetRadioButton, new Point(103, 160));
			Holder142.Call(this.defaultTargetRadioButton, StringTable.ReadString(41447));
			InstanceHolder21.Call(this.defaultTargetRadioButton, new Size(87, 17));
			InstanceHolder09.Call(this.defaultTargetRadioButton, 38);
			TextSetter.Call(this.defaultTargetRadioButton, StringTable.ReadString(41478));
			InstanceHolder412.Call(this.defaultTargetRadioButton, true);
			AutoSizeSetter.Call(this.customTargetRadioButton, true);
			RadioSetter.Call(this.customTargetRadioButton, true);
			NodeAnvil.Call(this.customTargetRadioButton, new Point(103, 184));
			Holder142.Call(this.customTargetRadioButton, StringTable.ReadString(41501));
			InstanceHolder21.Call(this.customTargetRadioButton, new Size(74, 17));
			InstanceHolder09.Call(this.customTargetRadioButton, 39);
			SingletonHolder086.Call(this.customTargetRadioButton, true);
			TextSetter.Call(this.customTargetRadioButton, StringTable.ReadString(41532));
			InstanceHolder412.Call(this.customTargetRadioButton, true);
			InstanceHolder312.Call(this.customTargetRadioButton, new EventHandler(this.customTargetRadioButton_CheckedChanged));
			AutoSizeSetter.Call(this.targetLabel, true);
			NodeAnvil.Call(this.targetLabel, new Point(44, 160));
			Holder142.Call(this.targetLabel, StringTable.ReadString(41551));
			InstanceHolder21.Call(this.targetLabel, new Size(54, 13));
			InstanceHolder09.Call(this.targetLabel, 40);
			TextSetter.Call(this.targetLabel, StringTable.ReadString(41564));
			SingletonHolder064.Call(this.targetComboBox, ComboBoxStyle.DropDownList);
			SingletonHolder021.Call(this.targetComboBox, true);
			items = ComboItemsAccessor.Call(this.targetComboBox);
			object[] targetItems = ObjectArrayFactory.CreateArray(6);
			targetItems[0] = StringTable.ReadString(38615);
			targetItems[1] = StringTable.ReadString(41583);
			targetItems[2] = StringTable.ReadString(41618);
			targetItems[3] = StringTable.ReadString(41653);
			targetItems[4] = StringTable.ReadString(41688);
			targetItems[5] = StringTable.ReadString(41723);
			ItemCollectionHelper.Call(items, targetItems);
			NodeAnvil.Call(this.targetComboBox, new Point(179, 179));
			Holder142.Call(this.targetComboBox, StringTable.ReadString(41758));
			InstanceHolder21.Call(this.targetComboBox, new Size(121, 21));
			InstanceHolder09.Call(this.targetComboBox, 41);
			AutoSizeSetter.Call(this.qualityMinLabel, true);
			NodeAnvil.Call(this.qualityMinLabel, new Point(101, 120));
			Holder142.Call(this.qualityMinLabel, StringTable.ReadString(2478));
			InstanceHolder21.Call(this.qualityMinLabel, new Size(13, 13));
			InstanceHolder09.Call(this.qualityMinLabel, 30);
			TextSetter.Call(this.qualityMinLabel, StringTable.ReadString(86));
			AutoSizeSetter.Call(this.qualityMaxLabel, true);
			NodeAnvil.Call(this.qualityMaxLabel, new Point(312, 119));
			Holder142.Call(this.qualityMaxLabel, StringTable.ReadString(2980));
			InstanceHolder21.Call(this.qualityMaxLabel, new Size(25, 13));
			InstanceHolder09.Call(this.qualityMaxLabel, 32);
			TextSetter.Call(this.qualityMaxLabel, StringTable.ReadString(40872));
			AutoSizeSetter.Call(this.allowEditingCheckBox, true);
			NodeAnvil.Call(this.allowEditingCheckBox, new Point(103, 331));
			Holder142.Call(this.allowEditingCheckBox, StringTable.ReadString(41793));
			InstanceHolder21.Call(this.allowEditingCheckBox, new Size(64, 17));
			InstanceHolder09.Call(this.allowEditingCheckBox, 42);
			TextSetter.Call(this.allowEditingCheckBox, StringTable.ReadString(41824));
			InstanceHolder412.Call(this.allowEditingCheckBox, true);
			SingletonHolder063.Call(NodeXeric.Call(this.scannerGroupBox), this.colorModeLabel);
			SingletonHolder063.Call(NodeXeric.Call(this.scannerGroupBox), this.pageSizeComboBox);
			SingletonHolder063.Call(NodeXeric.Call(this.scannerGroupBox), this.sourceLabel);
			SingletonHolder063.Call(NodeXeric.Call(this.scannerGroupBox), this.colorModeComboBox);
			SingletonHolder063.Call(NodeXeric.Call(this.scannerGroupBox), this.sourceComboBox);
			SingletonHolder063.Call(NodeXeric.Call(this.scannerGroupBox), this.pageSizeLabel);
			NodeAnvil.Call(this.scannerGroupBox, new Point(12, 12));
			Holder142.Call(this.scannerGroupBox, StringTable.ReadString(34856));
			InstanceHolder21.Call(this.scannerGroupBox, new Size(321, 96));
			InstanceHolder09.Call(this.scannerGroupBox, 43);
			SingletonHolder031.Call(this.scannerGroupBox, false);
			TextSetter.Call(this.scannerGroupBox, StringTable.ReadString(41839));
			AutoSizeSetter.Call(this.homepageLinkLabel, true);
			NodeAnvil.Call(this.homepageLinkLabel, new Point(18, 433));
			Holder142.Call(this.homepageLinkLabel, StringTable.ReadString(2696));
			InstanceHolder21.Call(this.homepageLinkLabel, new Size(78, 13));
			InstanceHolder09.Call(this.homepageLinkLabel, 44);
			Holder101.Call(this.homepageLinkLabel, true);
			TextSetter.Call(this.homepageLinkLabel, StringTable.ReadString(106));
			InstanceHolder17.Call(this.homepageLinkLabel, new LinkLabelLinkClickedEventHandler(this.homepageLinkLabel_LinkClicked));
			NodeAnvil.Call(this.licenseButton, new Point(104, 409));
			Holder142.Call(this.licenseButton, StringTable.ReadString(35330));
			InstanceHolder21.Call(this.licenseButton, new Size(92, 23));
			InstanceHolder09.Call(this.licenseButton, 45);
			TextSetter.Call(this.licenseButton, StringTable.ReadString(41862));
			InstanceHolder412.Call(this.licenseButton, true);
			SingletonHolder069.Call(this.licenseButton, new EventHandler(this.licenseButton_Click));
			AutoSizeSetter.Call(this.showPreviewCheckBox, true);
			InstanceHolder362.Call(this.showPreviewCheckBox, true);
			Holder19.Call(this.showPreviewCheckBox, CheckState.Checked);
			NodeAnvil.Call(this.showPreviewCheckBox, new Point(103, 354));
			Holder142.Call(this.showPreviewCheckBox, StringTable.ReadString(41889));
			InstanceHolder21.Call(this.showPreviewCheckBox, new Size(160, 17));
			InstanceHolder09.Call(this.showPreviewCheckBox, 46);
			TextSetter.Call(this.showPreviewCheckBox, StringTable.ReadString(41920));
			InstanceHolder412.Call(this.showPreviewCheckBox, true);
			AutoSizeSetter.Call(this.debugModeCheckBox, true);
			InstanceHolder362.Call(this.debugModeCheckBox, true);
			Holder19.Call(this.debugModeCheckBox, CheckState.Checked);
			NodeAnvil.Call(this.debugModeCheckBox, new Point(103, 377));
			Holder142.Call(this.debugModeCheckBox, StringTable.ReadString(41973));
			InstanceHolder21.Call(this.debugModeCheckBox, new Size(108, 17));
			InstanceHolder09.Call(this.debugModeCheckBox, 48);
			TextSetter.Call(this.debugModeCheckBox, StringTable.ReadString(42016));
			InstanceHolder412.Call(this.debugModeCheckBox, true);
			AutoSizeSetter.Call(this.encryptCheckBox, true);
			NodeAnvil.Call(this.encryptCheckBox, new Point(123, 211));
			Holder142.Call(this.encryptCheckBox, StringTable.ReadString(42049));
			InstanceHolder21.Call(this.encryptCheckBox, new Size(125, 17));
			InstanceHolder09.Call(this.encryptCheckBox, 49);
			TextSetter.Call(this.encryptCheckBox, StringTable.ReadString(42082));
			InstanceHolder412.Call(this.encryptCheckBox, true);
			DefaultHolder23.Invoke(this, new SizeF(6f, 13f));
			NodeTruss.Invoke(this, AutoScaleMode.Font);
			NodeVault.Invoke(this, new Size(372, 483));
			SingletonHolder063.Call(NodeXeric.Invoke(this), this.encryptCheckBox);
			SingletonHolder063.Call(NodeXeric.Invoke(this), this.debugModeCheckBox);
			SingletonHolder063.Call(NodeXeric.Invoke(this), this.showPreviewCheckBox);
			SingletonHolder063.Call(NodeXeric.Invoke(this), this.licenseButton);
			SingletonHolder063.Call(NodeXeric.Invoke(this), this.homepageLinkLabel);
			SingletonHolder063.Call(NodeXeric.Invoke(this), this.scannerGroupBox);
			SingletonHolder063.Call(NodeXeric.Invoke(this), this.allowEditingCheckBox);
			SingletonHolder063.Call(NodeXeric.Invoke(this), this.targetLabel);
			SingletonHolder063.Call(NodeXeric.Invoke(this), this.targetComboBox);
			SingletonHolder063.Call(NodeXeric.Invoke(this), this.customTargetRadioButton);
			SingletonHolder063.Call(NodeXeric.Invoke(this), this.defaultTargetRadioButton);
			SingletonHolder063.Call(NodeXeric.Invoke(this), this.allowCopyingCheckBox);
			SingletonHolder063.Call(NodeXeric.Invoke(this), this.allowPrintingCheckBox);
			SingletonHolder063.Call(NodeXeric.Invoke(this), this.qualityMaxLabel);
			SingletonHolder063.Call(NodeXeric.Invoke(this), this.qualityMinLabel);
			SingletonHolder063.Call(NodeXeric.Invoke(this), this.qualityScrollBar);
			SingletonHolder063.Call(NodeXeric.Invoke(this), this.formatLabel);
			SingletonHolder063.Call(NodeXeric.Invoke(this), this.okButton);
			SingletonHolder063.Call(NodeXeric.Invoke(this), this.cancelButton);
			SingletonHolder063.Call(NodeXeric.Invoke(this), this.qualityLabel);
			SingletonHolder063.Call(NodeXeric.Invoke(this), this.formatComboBox);
			SharedHolder40.Invoke(this, FormBorderStyle.FixedSingle);
			SingletonHolder097.Invoke(this, (Icon)NodeDovetail.Call(resources, StringTable.ReadString(2299)));
			DefaultHolder25.Invoke(this, false);
			Holder142.Invoke(this, StringTable.ReadString(42121));
			FormPositioner.Invoke(this, FormStartPosition.CenterScreen);
			TextSetter.Call(this, StringTable.ReadString(42136));
			Holder147.Invoke(this, true);
			FormClosedBinder.Invoke(this, new FormClosedEventHandler(this.OptionsForm_FormClosed));
			SingletonHolder059.Invoke(this, new EventHandler(this.OptionsForm_Load));
			NodeJunction.Call(this.scannerGroupBox, false);
			ControlShower.Call(this.scannerGroupBox);
			NodeJunction.Invoke(this, false);
			ControlShower.Invoke(this);
		}
	}
}
