namespace App
{
	using System;
	using System.Windows.Forms;

	public partial class MainForm : Form
	{
		private void OnSaveClick(object sender, EventArgs e)
		{
			this.SaveSettings();
		}

		private void OnListChanged(object sender, EventArgs e)
		{
			// Saves only when the count is above 4. With a count of 4 or less, the change does
			// nothing here.
			if (ArrayCounter.Count(SessionState.ServerName) > 4)
			{
				Holder147.Invoke(this, false);
				this.SaveSettings(SessionState.ServerName);
			}
		}

		private void OnConfirmClick(object sender, EventArgs e)
		{
			Holder147.Invoke(this, false);
			Logger2.Instance.Write(StringTable.ReadString(27823), LogLevel.DefaultLogCategory);
			// Store details are logged only when a store exists. The same block runs again after
			// the report is built, so the log holds the store state on both sides of it.
			if (StartupChecker.Store != null)
			{
				object[] storeParts = ObjectArrayFactory.CreateArray(4);
				storeParts[0] = StringTable.ReadString(3581);
				storeParts[1] = StartupChecker.Store.ProductName;
				storeParts[2] = StringTable.ReadString(3682);
				storeParts[3] = StartupChecker.Store.Status;
				string storeInfo = MessageSerializer.Concat(storeParts);
				storeInfo = LineFormatter.Format(storeInfo, StringTable.ReadString(3705), StartupChecker.Store.GetRemainingRetries());
				Logger2.Instance.Write(storeInfo, LogLevel.DefaultLogCategory);
			}
			Logger2.Instance.Write(StringTable.ReadString(27864), LogLevel.DefaultLogCategory);
			ErrorReport report = new ErrorReport("", 2, new ProgressSource.Reporter(), SystemProbe.IsVerified);
			Logger2.Instance.Write(StringTable.ReadString(27929), LogLevel.DefaultLogCategory);
			if (StartupChecker.Store != null)
			{
				object[] storeParts = ObjectArrayFactory.CreateArray(4);
				storeParts[0] = StringTable.ReadString(3581);
				storeParts[1] = StartupChecker.Store.ProductName;
				storeParts[2] = StringTable.ReadString(3682);
				storeParts[3] = StartupChecker.Store.Status;
				string storeInfo = MessageSerializer.Concat(storeParts);
				storeInfo = LineFormatter.Format(storeInfo, StringTable.ReadString(3705), StartupChecker.Store.GetRemainingRetries());
				Logger2.Instance.Write(storeInfo, LogLevel.DefaultLogCategory);
			}
			Logger2.Instance.Write(StringTable.ReadString(27823), LogLevel.DefaultLogCategory);
			SingletonHolder066.ShowDialog(report);
		}

		/// <summary>
		/// Writes the current options of the form to the settings file of this machine
		/// </summary>
		public void SaveSettings()
		{
			// Any exception while building the path or writing a value skips the remaining writes.
			// It is shown to the user in a message box instead of reaching the caller.
			try
			{
				string machineName = NodeRail.Convert(SharedHolder05.Get());
				string folder = PathHelper.GetAppDataPath(StringTable.ReadString(25988));
				// The machine name is part of the file name, so each machine keeps its own
				// settings file under the app data folder.
				string settingsPath = NodePrairie.Concat(folder, StringTable.ReadString(12332), machineName, StringTable.ReadString(21260));
				ConfigWriter settings = new ConfigWriter(settingsPath);
				string section = StringTable.ReadString(27988);

				settings.WriteValue(section, StringTable.ReadString(28005), ComboSelectedTextGetter.Get(this.PriorityCombo));
				bool autoSave = InstanceHolder082.Get(this.AutoSaveCheck);
				settings.WriteValue(section, StringTable.ReadString(28012), BoolBoxer.Box(ref autoSave));
				settings.WriteValue(section, StringTable.ReadString(28025), ComboSelectedTextGetter.Get(this.FontBox));
				bool option = InstanceHolder082.Get(this.OptionCheckBox);
				settings.WriteValue(section, StringTable.ReadString(28034), BoolBoxer.Box(ref option));

				// The format choice goes under a different key depending on the runtime type of
				// exportFormat. If it is neither type, the format is not saved.
				if (this.exportFormat is SettingsPage)
				{
					settings.WriteValue(section, StringTable.ReadString(28047), ComboSelectedTextGetter.Get(this.FormatCombo));
				}
				else if (this.exportFormat is ReportFilterPanel)
				{
					settings.WriteValue(section, StringTable.ReadString(28068), ComboSelectedTextGetter.Get(this.FormatCombo));
				}

				settings.WriteValue(section, StringTable.ReadString(28095), ComboSelectedTextGetter.Get(this.ModeCombo));
				settings.WriteValue(section, StringTable.ReadString(28120), ComboSelectedTextGetter.Get(this.LanguageBox));
				settings.WriteValue(section, StringTable.ReadString(28133), ComboSelectedTextGetter.Get(this.PathBox));

				int speed = IndexReader.Get(this.SpeedTrack);
				settings.WriteValue(section, StringTable.ReadString(28150), Holder59.Box(ref speed));
				int brightness = IndexReader.Get(this.BrightnessTrack);
				settings.WriteValue(section, StringTable.ReadString(28171), Holder59.Box(ref brightness));

				// The depth slider follows the same split as the format: its key depends on the
				// exportFormat type, and no depth is written for any other type.
				if (this.exportFormat is SettingsPage)
				{
					int depth = IndexReader.Get(this.DepthTrackBar);
					settings.WriteValue(section, StringTable.ReadString(28188), Holder59.Box(ref depth));
				}
				else if (this.exportFormat is ReportFilterPanel)
				{
					int depth = IndexReader.Get(this.DepthTrackBar);
					settings.WriteValue(section, StringTable.ReadString(28207), Holder59.Box(ref depth));
				}

				bool hidden = InstanceHolder082.Get(this.HiddenCheck);
				settings.WriteValue(section, StringTable.ReadString(27498), BoolBoxer.Box(ref hidden));
				bool showRulers = InstanceHolder082.Get(this.ShowRulersCheck);
				settings.WriteValue(section, StringTable.ReadString(28232), BoolBoxer.Box(ref showRulers));
				bool compactView = InstanceHolder082.Get(this.CompactViewCheck);
				settings.WriteValue(section, StringTable.ReadString(27459), BoolBoxer.Box(ref compactView));
			}
			catch (Exception ex)
			{
				TopmostMessageBox.Show(MessageFormatter.Format(StringTable.ReadString(28255), Holder61.Get(ex)));
			}
		}
	}
}
