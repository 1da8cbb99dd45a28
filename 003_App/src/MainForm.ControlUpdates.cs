using System;
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.ServiceProcess;
using System.Timers;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Xml.Serialization;
using O2S.Components.PDFRender4NET;
using ICSharpCode.SharpZipLib;
namespace App
{
public partial class MainForm : System.Windows.Forms.Form
{
	/// <summary>
	/// Unboxes value as bool, so a null or non-bool argument throws InvalidCastException. Action,
	/// Back and Skip buttons all follow the same flag.
	/// </summary>
	private void UpdateRunButton(object value)
	{
		// When the check is true, the call is routed back through Control.Invoke with the same argument
		// instead of touching the buttons here.
		if (this.ActionButton.InvokeRequired) {
			this.ActionButton.Invoke(new UiCallback(this.UpdateRunButton), new object[] {
				value
			});
			this.BackButton.Invoke(new UiCallback(this.UpdateRunButton), new object[] {
				value
			});
		} else {
			this.ActionButton.Enabled = (bool)value;
			// The action button's caption depends on the flag: string 27126 when enabled, 27102
			// when disabled.
			if ((bool)value) {
				this.ActionButton.Text = StringTable.ReadString(27126);
			} else {
				this.ActionButton.Text = StringTable.ReadString(27102);
			}
			this.BackButton.Enabled = (bool)value;
			this.SkipButton.Enabled = (bool)value;
		}
	}
	private void UpdateInstallButton(object value)
	{
		if (this.SkipButton.InvokeRequired) {
			this.ActionButton.Invoke(new UiCallback(this.UpdateInstallButton), new object[] {
				value
			});
			this.BackButton.Invoke(new UiCallback(this.UpdateInstallButton), new object[] {
				value
			});
		} else {
			// Only the action button changes here; Back and Skip keep their state.
			this.ActionButton.Enabled = (bool)value;
		}
	}
	private void SetStatusText(object value)
	{
		if (this.StatusLabel2.InvokeRequired) {
			this.StatusLabel2.Invoke(new UiCallback(this.SetStatusText), new object[] {
				value
			});
		} else {
			this.StatusLabel2.Text = (string)value;
		}
	}
	private void SetDetailText(object value)
	{
		// Any exception from the update is discarded, so the caller gets no failure signal.
		try {
			if (this.DetailLabel.InvokeRequired) {
				this.DetailLabel.Invoke(new UiCallback(this.SetDetailText), new object[] {
					value
				});
			} else {
				this.DetailLabel.Text = (string)value;
			}
		} catch (Exception ) {
		}
	}
	private void SetInfoText(object value)
	{
		if (this.InfoLabel.InvokeRequired) {
			this.InfoLabel.Invoke(new UiCallback(this.SetInfoText), new object[] {
				value
			});
		} else {
			this.InfoLabel.Text = (string)value;
		}
	}
	private void RefreshWindowHandle(object value)
	{
		try {
			// Checks the form itself rather than a child control. If an exception occurs,
			// formHandle keeps its previous value.
			if (this.InvokeRequired) {
				this.Invoke(new UiCallback(this.RefreshWindowHandle), new object[] {
					value
				});
			} else {
				this.formHandle = this.Handle;
			}
		} catch (Exception ) {
		}
	}
	private void UpdateHelpButton(object value)
	{
		if (this.HelpButton2.InvokeRequired) {
			this.HelpButton2.Invoke(new UiCallback(this.UpdateHelpButton), new object[] {
				value
			});
		} else {
			this.HelpButton2.PerformClick();
		}
	}
	private void UpdateBanner(object value)
	{
		if (this.IconPictureBox.InvokeRequired) {
			this.IconPictureBox.Invoke(new UiCallback(this.UpdateBanner), new object[] {
				value
			});
		} else {
			this.IconPictureBox.Invalidate();
		}
	}
	private void RunConfirmPrompt(object value)
	{
		if (this.StatusLabel2.InvokeRequired) {
			this.StatusLabel2.Invoke(new UiCallback(this.RunConfirmPrompt), new object[] {
				value
			});
		} else {
			this.confirmPrompt.ShowDialog();
		}
	}
	private void UpdateProgressWhenLoaded(object value)
	{
		// When isFirstRun is false the value is ignored and nothing is marshalled.
		if (isFirstRun) {
			try {
				if (this.InstallProgress.InvokeRequired) {
					this.InstallProgress.Invoke(new UiCallback(this.UpdateProgressWhenLoaded), new object[] {
						value
					});
				} else {
					// The value must be a boxed int; any other boxed type fails to unbox and the
					// exception is swallowed.
					this.InstallProgress.Value = (int)value;
				}
			} catch (Exception ) {
			}
		}
	}
	private void UpdateProgressValue(object value)
	{
		if (this.InstallProgress.InvokeRequired) {
			this.InstallProgress.Invoke(new UiCallback(this.UpdateProgressValue), new object[] {
				value
			});
		} else {
			this.InstallProgress.Value = (int)value;
		}
	}
	private void ReloadPathItems(object value)
	{
		if (this.FilterComboBox.InvokeRequired) {
			this.FilterComboBox.Invoke(new UiCallback(this.ReloadPathItems), new object[] {
				value
			});
		} else {
			this.FilterComboBox.Items.Add((string)value);
			this.FilterComboBox.SelectedIndex = 0;
		}
	}
	private void ReloadLanguageItems(object value)
	{
		if (this.EncodingCombo.InvokeRequired) {
			this.EncodingCombo.Invoke(new UiCallback(this.ReloadLanguageItems), new object[] {
				value
			});
		} else {
			// Items are reset before the split entries are added, so a repeated call does not
			// append to the old list.
			this.EncodingCombo.Items.Clear();
			string text2 = (string)value;
			// Text "A!B!C" splits into "A", "B" and "C"; each entry is added only if it is not
			// empty.
			char[] separator = new char[1];
			separator[0] = '!';
			string[] array = text2.Split(separator);
			string[] array2 = array;
			foreach (string text in array2) {
				if (text != "") {
					this.EncodingCombo.Items.Add(text);
				}
			}
			// Index 0 is applied after filling, whatever the list holds.
			this.EncodingCombo.SelectedIndex = 0;
		}
	}
	private void ConfigureToolTip()
	{
		ToolTip toolTip = new ToolTip();
		toolTip.ToolTipTitle = StringTable.ReadString(28921);
		toolTip.Active = true;
		toolTip.ShowAlways = true;
		toolTip.UseAnimation = true;
		toolTip.UseFading = true;
		toolTip.AutoPopDelay = 10000;
		toolTip.InitialDelay = 500;
		toolTip.ReshowDelay = 500;
		// Four string-table parts joined with Environment.NewLine between them, giving
		// three separators.
		toolTip.SetToolTip(this.BannerBox, string.Concat(new string[] {
			StringTable.ReadString(28968),
			Environment.NewLine,
			StringTable.ReadString(29146),
			Environment.NewLine,
			StringTable.ReadString(29334),
			Environment.NewLine,
			StringTable.ReadString(29478)
		}));
		toolTip.ToolTipIcon = ToolTipIcon.Info;
	}
	private void ReadPathItems(object value)
	{
		if (this.FilterComboBox.InvokeRequired) {
			this.FilterComboBox.Invoke(new UiCallback(this.ReadPathItems), new object[] {
				value
			});
		} else {
			this.FilterComboBox.Items.Clear();
		}
	}
	private void ReloadProfileItems(object value)
	{
		if (this.FontBox.InvokeRequired) {
			this.FontBox.Invoke(new UiCallback(this.ReloadProfileItems), new object[] {
				value
			});
		} else {
			// Records whether any entry equals string 28829. This test runs before the add filter,
			// so a matching entry sets the flag even if it is not added.
			bool flag = false;
			this.FontBox.Items.Clear();
			string text2 = (string)value;
			char[] separator = new char[1];
			separator[0] = '!';
			string[] array = text2.Split(separator);
			string[] array2 = array;
			foreach (string a in array2) {
				if (string.Equals(a, StringTable.ReadString(28829))) {
					flag = true;
				}
				if (a != "") {
					this.FontBox.Items.Add(a);
				}
			}
			// A match puts that text in the box; otherwise index 0 is applied.
			if (flag) {
				this.FontBox.Text = StringTable.ReadString(28829);
			} else {
				this.FontBox.SelectedIndex = 0;
			}
		}
	}
	private void ReloadServerItems(object value)
	{
		if (this.FormatCombo.InvokeRequired) {
			this.FormatCombo.Invoke(new UiCallback(this.ReloadServerItems), new object[] {
				value
			});
		} else {
			this.FormatCombo.Items.Clear();
			string text2 = (string)value;
			char[] separator = new char[1];
			separator[0] = '!';
			string[] array = text2.Split(separator);
			string[] array2 = array;
			foreach (string text in array2) {
				if (text != "") {
					this.FormatCombo.Items.Add(text);
				}
			}
			this.FormatCombo.SelectedIndex = 0;
		}
	}
}
}
