/*
 * Holds MainForm's handlers for the save button, received-file changes and banner clicks, plus the
 * method that saves the form's options. OnSaveClick only calls SaveSettings, which builds a
 * settings path for this machine and writes each control's value to one section through
 * ConfigWriter. OnReceivedFileChanged passes SessionState.ReceivedFile to ProcessReceivedFile, and
 * OnBannerClick logs store details around building an ErrorReport and then shows it. Both of those
 * handlers clear TopMost before they do further work.
 */
namespace App
{
	using System;
	using System.IO;
	using System.Windows.Forms;

	public partial class MainForm : Form
	{
		private void OnSaveClick(object sender, EventArgs e)
		{
			this.SaveSettings();
		}

		private void OnReceivedFileChanged(object sender, EventArgs e)
		{
			// A file is processed only when its length is above four, so a length from zero to
			// four does nothing.
			if (SessionState.ReceivedFile.Length > 4)
			{
				// TopMost is cleared first, so the form stops staying above other windows while
				// the file is processed.
				this.TopMost = false;
				this.ProcessReceivedFile(SessionState.ReceivedFile);
			}
		}

		private void OnBannerClick(object sender, EventArgs e)
		{
			this.TopMost = false;
			Logger2.Instance.Write(StringTable.ReadString(27823), LogLevel.DefaultLogCategory);
			// Store details are logged only when StartupChecker.Store exists. The message joins
			// four parts, then adds a separator and the remaining retry count.
			if (StartupChecker.Store != null)
			{
				object[] storeParts = new object[4];
				storeParts[0] = StringTable.ReadString(3581);
				storeParts[1] = StartupChecker.Store.ProductName;
				storeParts[2] = StringTable.ReadString(3682);
				storeParts[3] = StartupChecker.Store.Status;
				string storeInfo = string.Concat(storeParts);
				storeInfo = string.Concat(storeInfo, StringTable.ReadString(3705), StartupChecker.Store.GetRemainingRetries());
				Logger2.Instance.Write(storeInfo, LogLevel.DefaultLogCategory);
			}
			Logger2.Instance.Write(StringTable.ReadString(27864), LogLevel.DefaultLogCategory);
			ErrorReport report = new ErrorReport("", 2, new ProgressSource.Reporter(), SystemProbe.IsVerified);
			Logger2.Instance.Write(StringTable.ReadString(27929), LogLevel.DefaultLogCategory);
			// This block repeats the earlier one, so the store's state is logged both before and
			// after the ErrorReport is built.
			if (StartupChecker.Store != null)
			{
				object[] storeParts = new object[4];
				storeParts[0] = StringTable.ReadString(3581);
				storeParts[1] = StartupChecker.Store.ProductName;
				storeParts[2] = StringTable.ReadString(3682);
				storeParts[3] = StartupChecker.Store.Status;
				string storeInfo = string.Concat(storeParts);
				storeInfo = string.Concat(storeInfo, StringTable.ReadString(3705), StartupChecker.Store.GetRemainingRetries());
				Logger2.Instance.Write(storeInfo, LogLevel.DefaultLogCategory);
			}
			Logger2.Instance.Write(StringTable.ReadString(27823), LogLevel.DefaultLogCategory);
			// ShowDialog blocks until the report is closed, so all logging happens before it is
			// shown.
			report.ShowDialog();
		}

		/// <summary>
		/// Writes the current options of the form to the settings file of this machine
		/// </summary>
		public void SaveSettings()
		{
			try
			{
				// The machine name is lowercased so that names differing only in case, such as
				// "PC01" and "pc01", map to the same file.
				string machineName = Environment.MachineName.ToLower();
				string folder = PathHelper.GetAppDataPath(StringTable.ReadString(25988));
				// The path joins the folder, a separator string, the machine name and a suffix,
				// giving each machine its own file.
				string settingsPath = string.Concat(folder, StringTable.ReadString(12332), machineName, StringTable.ReadString(21260));
				ConfigWriter settings = new ConfigWriter(settingsPath);
				// Every value below goes into this single section.
				string section = StringTable.ReadString(27988);

				settings.WriteValue(section, StringTable.ReadString(28005), this.SourceCombo.Text);
				// Boolean options are stored as the text of bool.ToString, "True" or "False".
				settings.WriteValue(section, StringTable.ReadString(28012), this.AutoSaveCheck.Checked.ToString());
				settings.WriteValue(section, StringTable.ReadString(28025), this.PageSizeCombo.Text);
				settings.WriteValue(section, StringTable.ReadString(28034), this.ClearRegionCheck.Checked.ToString());

				// The resolution goes under a different key depending on the runtime type of
				// optionPanel. If it is neither type, the resolution is not saved.
				if (this.optionPanel is SettingsPage)
				{
					settings.WriteValue(section, StringTable.ReadString(28047), this.ResolutionCombo.Text);
				}
				else if (this.optionPanel is ReportFilterPanel)
				{
					settings.WriteValue(section, StringTable.ReadString(28068), this.ResolutionCombo.Text);
				}

				settings.WriteValue(section, StringTable.ReadString(28095), this.ColorCombo.Text);
				settings.WriteValue(section, StringTable.ReadString(28120), this.FormatCombo.Text);
				settings.WriteValue(section, StringTable.ReadString(28133), this.PathBox.Text);

				// Slider positions are stored as integer text.
				settings.WriteValue(section, StringTable.ReadString(28150), this.ContrastTrack.Value.ToString());
				settings.WriteValue(section, StringTable.ReadString(28171), this.BrightnessTrack.Value.ToString());

				// The threshold slider follows the same split as the resolution: its key depends on
				// the optionPanel type, and no threshold is written for any other type.
				if (this.optionPanel is SettingsPage)
				{
					settings.WriteValue(section, StringTable.ReadString(28188), this.ThresholdTrack.Value.ToString());
				}
				else if (this.optionPanel is ReportFilterPanel)
				{
					settings.WriteValue(section, StringTable.ReadString(28207), this.ThresholdTrack.Value.ToString());
				}

				settings.WriteValue(section, StringTable.ReadString(27498), this.ScannerDialogCheck.Checked.ToString());
				settings.WriteValue(section, StringTable.ReadString(28232), this.ShowRulersCheck.Checked.ToString());
				settings.WriteValue(section, StringTable.ReadString(27459), this.CompactViewCheck.Checked.ToString());
			}
			catch (Exception ex)
			{
				// Any exception from building the path or writing a value ends up here. The
				// message text is shown and the method returns without rethrowing.
				TopmostMessageBox.Show(string.Concat(StringTable.ReadString(28255), ex.Message));
			}
		}
	}
}
