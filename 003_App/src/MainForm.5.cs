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
		// When the check is true, the call is routed back through Holder123 with the same argument
		// instead of touching the buttons here.
		if (ControlStateChecker.Apply (this.ActionButton)) {
			Holder123.Apply (this.ActionButton, new UiCallback(this.UpdateRunButton), new object[] {
				value
			});
			Holder123.Apply (this.BackButton, new UiCallback(this.UpdateRunButton), new object[] {
				value
			});
		} else {
			ButtonEnabler.Apply (this.ActionButton, (bool)value);
			// The action button's caption depends on the flag: string 27126 when enabled, 27102
			// when disabled.
			if ((bool)value) {
				TextSetter.Apply (this.ActionButton, StringTable.ReadString(27126));
			} else {
				TextSetter.Apply (this.ActionButton, StringTable.ReadString(27102));
			}
			ButtonEnabler.Apply (this.BackButton, (bool)value);
			ButtonEnabler.Apply (this.SkipButton, (bool)value);
			ButtonEnabledReader.Apply (this.ActionButton);
		}
	}
	private void UpdateInstallButton(object value)
	{
		if (ControlStateChecker.Apply (this.SkipButton)) {
			Holder123.Apply (this.ActionButton, new UiCallback(this.UpdateInstallButton), new object[] {
				value
			});
			Holder123.Apply (this.BackButton, new UiCallback(this.UpdateInstallButton), new object[] {
				value
			});
		} else {
			// Only the action button changes here; Back and Skip keep their state.
			ButtonEnabler.Apply (this.ActionButton, (bool)value);
			ButtonEnabledReader.Apply (this.ActionButton);
		}
	}
	private void SetStatusText(object value)
	{
		if (ControlStateChecker.Apply (this.StatusLabel2)) {
			Holder123.Apply (this.StatusLabel2, new UiCallback(this.SetStatusText), new object[] {
				value
			});
		} else {
			TextSetter.Apply (this.StatusLabel2, (string)value);
		}
	}
	private void SetDetailText(object value)
	{
		// Any exception from the update is discarded, so the caller gets no failure signal.
		try {
			if (ControlStateChecker.Apply (this.DetailLabel)) {
				Holder123.Apply (this.DetailLabel, new UiCallback(this.SetDetailText), new object[] {
					value
				});
			} else {
				TextSetter.Apply (this.DetailLabel, (string)value);
			}
		} catch (Exception ) {
		}
	}
	private void SetInfoText(object value)
	{
		if (ControlStateChecker.Apply (this.InfoLabel)) {
			Holder123.Apply (this.InfoLabel, new UiCallback(this.SetInfoText), new object[] {
				value
			});
		} else {
			TextSetter.Apply (this.InfoLabel, (string)value);
		}
	}
	private void RefreshWindowHandle(object value)
	{
		try {
			// Checks the form itself rather than a child control. If an exception occurs,
			// formHandle keeps its previous value.
			if (ControlStateChecker.Query (this)) {
				Holder123.Query (this, new UiCallback(this.RefreshWindowHandle), new object[] {
					value
				});
			} else {
				this.formHandle = WindowHandleGetter.Query (this);
			}
		} catch (Exception ) {
		}
	}
	private void UpdateHelpButton(object value)
	{
		if (ControlStateChecker.Apply (this.HelpButton2)) {
			Holder123.Apply (this.HelpButton2, new UiCallback(this.UpdateHelpButton), new object[] {
				value
			});
		} else {
			SingletonHolder042.Apply (this.HelpButton2);
		}
	}
	private void UpdateBanner(object value)
	{
		if (ControlStateChecker.Apply (this.IconPictureBox)) {
			Holder123.Apply (this.IconPictureBox, new UiCallback(this.UpdateBanner), new object[] {
				value
			});
		} else {
			InstanceHolder12.Apply (this.IconPictureBox);
		}
	}
	private void RunConfirmPrompt(object value)
	{
		if (ControlStateChecker.Apply (this.StatusLabel2)) {
			Holder123.Apply (this.StatusLabel2, new UiCallback(this.RunConfirmPrompt), new object[] {
				value
			});
		} else {
			SingletonHolder066.Apply (this.confirmPrompt);
		}
	}
	private void UpdateProgressWhenLoaded(object value)
	{
		// When isFirstRun is false the value is ignored and nothing is marshalled.
		if (isFirstRun) {
			try {
				if (ControlStateChecker.Apply (this.InstallProgress)) {
					Holder123.Apply (this.InstallProgress, new UiCallback(this.UpdateProgressWhenLoaded), new object[] {
						value
					});
				} else {
					// The value must be a boxed int; any other boxed type fails to unbox and the
					// exception is swallowed.
					NodePeak.Apply (this.InstallProgress, (int)value);
				}
			} catch (Exception ) {
			}
		}
	}
	private void UpdateProgressValue(object value)
	{
		if (ControlStateChecker.Apply (this.InstallProgress)) {
			Holder123.Apply (this.InstallProgress, new UiCallback(this.UpdateProgressValue), new object[] {
				value
			});
		} else {
			SingletonHolder049.Apply (this.InstallProgress, (int)value);
		}
	}
	private void ReloadPathItems(object value)
	{
		if (ControlStateChecker.Apply (this.FilterComboBox)) {
			Holder123.Apply (this.FilterComboBox, new UiCallback(this.ReloadPathItems), new object[] {
				value
			});
		} else {
			ListItemAdder.Apply (ComboItemsAccessor.Apply (this.FilterComboBox), (string)value);
			InstanceHolder042.Apply (this.FilterComboBox, 0);
		}
	}
	private void ReloadLanguageItems(object value)
	{
		if (ControlStateChecker.Apply (this.EncodingCombo)) {
			Holder123.Apply (this.EncodingCombo, new UiCallback(this.ReloadLanguageItems), new object[] {
				value
			});
		} else {
			// Items are reset before the split entries are added, so a repeated call does not
			// append to the old list.
			InstanceHolder51.Apply (ComboItemsAccessor.Apply (this.EncodingCombo));
			string text2 = (string)value;
			// Text "A!B!C" splits into "A", "B" and "C"; each entry is added only if it passes the
			// SharedHolder35 check.
			char[] separator = CharArrayFactory.CreateArray(1);
			separator[0] = '!';
			string[] array = InstanceHolder26.Apply (text2, separator);
			string[] array2 = array;
			foreach (string text in array2) {
				if (SharedHolder35.Query (text, "")) {
					ListItemAdder.Apply (ComboItemsAccessor.Apply (this.EncodingCombo), text);
				}
			}
			// Index 0 is applied after filling, whatever the list holds.
			InstanceHolder042.Apply (this.EncodingCombo, 0);
		}
	}
	private void ConfigureToolTip()
	{
		ToolTip toolTip = SharedHolder38.Query();
		InstanceHolder28.Apply (toolTip, StringTable.ReadString(28921));
		TooltipActiveSetter.Apply (toolTip, true);
		NodeRafter.Apply (toolTip, true);
		InstanceHolder38.Apply (toolTip, true);
		ToolTipFadingSetter.Apply (toolTip, true);
		TooltipDurationSetter.Apply (toolTip, 10000);
		NodeMesa.Apply (toolTip, 500);
		SingletonHolder050.Apply (toolTip, 500);
		// Four string-table parts joined with the SingletonHolder145 value between them, giving
		// three separators.
		TooltipSetter.Apply (toolTip, this.BannerBox, StringJoiner.Query(new string[] {
			StringTable.ReadString(28968),
			SingletonHolder145.Query(),
			StringTable.ReadString(29146),
			SingletonHolder145.Query(),
			StringTable.ReadString(29334),
			SingletonHolder145.Query(),
			StringTable.ReadString(29478)
		}));
		TooltipIconSetter.Apply (toolTip, ToolTipIcon.Info);
	}
	private void ReadPathItems(object value)
	{
		if (ControlStateChecker.Apply (this.FilterComboBox)) {
			Holder123.Apply (this.FilterComboBox, new UiCallback(this.ReadPathItems), new object[] {
				value
			});
		} else {
			InstanceHolder51.Apply (ComboItemsAccessor.Apply (this.FilterComboBox));
		}
	}
	private void ReloadProfileItems(object value)
	{
		if (ControlStateChecker.Apply (this.FontBox)) {
			Holder123.Apply (this.FontBox, new UiCallback(this.ReloadProfileItems), new object[] {
				value
			});
		} else {
			// Records whether any entry equals string 28829. This test runs before the add filter,
			// so a matching entry sets the flag even if it is not added.
			bool flag = false;
			InstanceHolder51.Apply (ComboItemsAccessor.Apply (this.FontBox));
			string text2 = (string)value;
			char[] separator = CharArrayFactory.CreateArray(1);
			separator[0] = '!';
			string[] array = InstanceHolder26.Apply (text2, separator);
			string[] array2 = array;
			foreach (string a in array2) {
				if (NodeOasis.Query(a, StringTable.ReadString(28829))) {
					flag = true;
				}
				if (SharedHolder35.Query(a, "")) {
					ListItemAdder.Apply (ComboItemsAccessor.Apply (this.FontBox), a);
				}
			}
			// A match puts that text in the box; otherwise index 0 is applied.
			if (flag) {
				TextSetter.Apply (this.FontBox, StringTable.ReadString(28829));
			} else {
				InstanceHolder042.Apply (this.FontBox, 0);
			}
		}
	}
	private void ReloadServerItems(object value)
	{
		if (ControlStateChecker.Apply (this.FormatCombo)) {
			Holder123.Apply (this.FormatCombo, new UiCallback(this.ReloadServerItems), new object[] {
				value
			});
		} else {
			InstanceHolder51.Apply (ComboItemsAccessor.Apply (this.FormatCombo));
			string text2 = (string)value;
			char[] separator = CharArrayFactory.CreateArray(1);
			separator[0] = '!';
			string[] array = InstanceHolder26.Apply (text2, separator);
			string[] array2 = array;
			foreach (string text in array2) {
				if (SharedHolder35.Query (text, "")) {
					ListItemAdder.Apply (ComboItemsAccessor.Apply (this.FormatCombo), text);
				}
			}
			InstanceHolder042.Apply (this.FormatCombo, 0);
		}
	}
}
}
