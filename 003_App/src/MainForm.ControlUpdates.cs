/*
 * Marshals UI updates onto the form's thread. Each method that takes an object value follows one
 * pattern: when the control reports InvokeRequired, it calls itself again through Control.Invoke
 * with a UiCallback and the same argument, and that nested call takes the else branch and changes
 * the control. Values arrive boxed and are cast to bool, string or int, so callers must pass the
 * matching type. List loaders take one string whose entries are separated by '!'. ConfigureToolTip
 * is the one method without this pattern.
 */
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
	/// Value must be a boxed bool; it sets the enabled state of the scan, back and skip buttons and
	/// picks the scan button's text.
	/// </summary>
	private void UpdateScanButtons(object value)
	{
		// When the check is true, the call is routed back through Control.Invoke with the same argument
		// instead of touching the buttons here.
		if (this.ScanButton.InvokeRequired) {
			this.ScanButton.Invoke(new UiCallback(this.UpdateScanButtons), new object[] {
				value
			});
			this.BackButton.Invoke(new UiCallback(this.UpdateScanButtons), new object[] {
				value
			});
		} else {
			this.ScanButton.Enabled = (bool)value;
			// True shows string-table entry 27126 and false shows 27102.
			if ((bool)value) {
				this.ScanButton.Text = StringTable.ReadString(27126);
			} else {
				this.ScanButton.Text = StringTable.ReadString(27102);
			}
			this.BackButton.Enabled = (bool)value;
			this.SkipButton.Enabled = (bool)value;
		}
	}
	/// <summary>
	/// Changes only ScanButton.Enabled and leaves the back and skip buttons as they are.
	/// </summary>
	private void EnableScanButton(object value)
	{
		if (this.SkipButton.InvokeRequired) {
			this.ScanButton.Invoke(new UiCallback(this.EnableScanButton), new object[] {
				value
			});
			this.BackButton.Invoke(new UiCallback(this.EnableScanButton), new object[] {
				value
			});
		} else {
			this.ScanButton.Enabled = (bool)value;
		}
	}
	private void SetStatusText(object value)
	{
		if (this.StatusLabel.InvokeRequired) {
			this.StatusLabel.Invoke(new UiCallback(this.SetStatusText), new object[] {
				value
			});
		} else {
			this.StatusLabel.Text = (string)value;
		}
	}
	private void SetDetailText(object value)
	{
		// Any exception from Invoke or from setting the text, such as a failed cast when value is
		// not a string, is swallowed and the label keeps its old text.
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
			if (this.InvokeRequired) {
				this.Invoke(new UiCallback(this.RefreshWindowHandle), new object[] {
					value
				});
			} else {
				// Reading Handle on the UI thread creates the window handle if it does not exist
				// yet, and then stores it in formHandle; exceptions are swallowed.
				this.formHandle = this.Handle;
			}
		} catch (Exception ) {
		}
	}
	private void ClickExportButton(object value)
	{
		if (this.ExportButton.InvokeRequired) {
			this.ExportButton.Invoke(new UiCallback(this.ClickExportButton), new object[] {
				value
			});
		} else {
			// PerformClick runs the export button's Click handling on the UI thread, as a user
			// click would.
			this.ExportButton.PerformClick();
		}
	}
	private void RefreshPreview(object value)
	{
		if (this.PreviewBox.InvokeRequired) {
			this.PreviewBox.Invoke(new UiCallback(this.RefreshPreview), new object[] {
				value
			});
		} else {
			// Invalidate only marks the box for repainting; Paint runs later from the message
			// loop.
			this.PreviewBox.Invalidate();
		}
	}
	private void ShowStatusPanel(object value)
	{
		if (this.StatusLabel.InvokeRequired) {
			this.StatusLabel.Invoke(new UiCallback(this.ShowStatusPanel), new object[] {
				value
			});
		} else {
			// ShowDialog is modal and Invoke waits for its delegate, so a background caller stays
			// blocked until the dialog closes.
			this.statusPanel.ShowDialog();
		}
	}
	private void UpdateProgressWhenLoaded(object value)
	{
		// isFirstRun is read on the calling thread before any marshaling; when it is false the
		// update is skipped.
		if (isFirstRun) {
			try {
				if (this.ScanProgress.InvokeRequired) {
					this.ScanProgress.Invoke(new UiCallback(this.UpdateProgressWhenLoaded), new object[] {
						value
					});
				} else {
					// A value outside the bar's Minimum..Maximum throws
					// ArgumentOutOfRangeException, which the catch above swallows.
					this.ScanProgress.Value = (int)value;
				}
			} catch (Exception ) {
			}
		}
	}
	private void UpdateProgressValue(object value)
	{
		if (this.ScanProgress.InvokeRequired) {
			this.ScanProgress.Invoke(new UiCallback(this.UpdateProgressValue), new object[] {
				value
			});
		} else {
			// Here an out-of-range value is not caught and reaches the caller through Invoke.
			this.ScanProgress.Value = (int)value;
		}
	}
	private void AddReceivedFile(object value)
	{
		if (this.ReceivedFileCombo.InvokeRequired) {
			this.ReceivedFileCombo.Invoke(new UiCallback(this.AddReceivedFile), new object[] {
				value
			});
		} else {
			this.ReceivedFileCombo.Items.Add((string)value);
			// Resetting to index 0 after each add keeps the first item selected, not the one just
			// added.
			this.ReceivedFileCombo.SelectedIndex = 0;
		}
	}
	private void LoadScanners(object value)
	{
		if (this.ScannerCombo.InvokeRequired) {
			this.ScannerCombo.Invoke(new UiCallback(this.LoadScanners), new object[] {
				value
			});
		} else {
			this.ScannerCombo.Items.Clear();
			// Text "A!B!C" splits into "A", "B" and "C"; each entry is added only if it is not
			// empty.
			foreach (string text in ((string)value).Split('!')) {
				if (text != "") {
					this.ScannerCombo.Items.Add(text);
				}
			}
			// At least one non-empty entry is required; with none, selecting index 0 throws
			// ArgumentOutOfRangeException.
			this.ScannerCombo.SelectedIndex = 0;
		}
	}
	private void ConfigureToolTip()
	{
		// The tooltip is attached only to BannerBox and is not kept in a field. It shows for 10
		// seconds, after half-second delays.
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
	private void ClearReceivedFiles(object value)
	{
		if (this.ReceivedFileCombo.InvokeRequired) {
			this.ReceivedFileCombo.Invoke(new UiCallback(this.ClearReceivedFiles), new object[] {
				value
			});
		} else {
			this.ReceivedFileCombo.Items.Clear();
		}
	}
	private void LoadPageSizes(object value)
	{
		if (this.PageSizeCombo.InvokeRequired) {
			this.PageSizeCombo.Invoke(new UiCallback(this.LoadPageSizes), new object[] {
				value
			});
		} else {
			// Flag records whether the list holds string-table entry 28829. For "X!Y!" where Y
			// matches, Y becomes the selection; otherwise the first item is chosen.
			bool flag = false;
			this.PageSizeCombo.Items.Clear();
			foreach (string a in ((string)value).Split('!')) {
				// string.Equals compares ordinally, so a difference in case does not match.
				if (string.Equals(a, StringTable.ReadString(28829))) {
					flag = true;
				}
				if (a != "") {
					this.PageSizeCombo.Items.Add(a);
				}
			}
			if (flag) {
				this.PageSizeCombo.Text = StringTable.ReadString(28829);
			} else {
				this.PageSizeCombo.SelectedIndex = 0;
			}
		}
	}
	private void LoadResolutions(object value)
	{
		if (this.ResolutionCombo.InvokeRequired) {
			this.ResolutionCombo.Invoke(new UiCallback(this.LoadResolutions), new object[] {
				value
			});
		} else {
			// Works like LoadPageSizes but has no preferred entry and always selects the first
			// item.
			this.ResolutionCombo.Items.Clear();
			foreach (string text in ((string)value).Split('!')) {
				if (text != "") {
					this.ResolutionCombo.Items.Add(text);
				}
			}
			this.ResolutionCombo.SelectedIndex = 0;
		}
	}
}
}
