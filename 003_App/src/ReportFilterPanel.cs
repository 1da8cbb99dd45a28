namespace App
{
    using System.Windows.Forms;

    internal class ReportFilterPanel : HostBase
    {
        public ReportFilterPanel()
        {
        }

        protected override void OnInit()
        {
            // Clearing first keeps repeated calls from adding the choices twice.
            FormMain.ResolutionCombo.Items.Clear();
            FormMain.ResolutionCombo.Items.AddRange(new object[] { StringTable.ReadString(0xad54), StringTable.ReadString(0xad61), StringTable.ReadString(0xad6e), StringTable.ReadString(0xad77) });
            // The default is the second listed choice, not the first.
            FormMain.ResolutionCombo.Text = StringTable.ReadString(0xad61);
        }

        protected override void OnShow()
        {
            FormMain.ColorCombo.Items.Clear();
            FormMain.ColorCombo.Items.AddRange(new object[] { StringTable.ReadString(0x7cad), StringTable.ReadString(0xad8a) });
            FormMain.ColorCombo.Text = StringTable.ReadString(0x7cad);
        }

        protected override void OnHide()
        {
            FormMain.PageSizeCombo.Items.Clear();
            FormMain.PageSizeCombo.Items.AddRange(new object[] { StringTable.ReadString(0xad91), StringTable.ReadString(0x709d), StringTable.ReadString(0xa983), StringTable.ReadString(0xa9d0), StringTable.ReadString(0xada4), StringTable.ReadString(0xada9), StringTable.ReadString(0xadae), StringTable.ReadString(0xadbf), StringTable.ReadString(0xadd8), StringTable.ReadString(0xade5) });
            // The default is the second of the ten choices.
            FormMain.PageSizeCombo.Text = StringTable.ReadString(0x709d);
        }

        /// <summary>
        /// Fills the three lists, then sets up ThresholdTrack and its label, then applies the enable
        /// rules. Stop comes last so the check-box rule sees fully populated controls.
        /// </summary>
        public override void Start()
        {
            this.OnShow();
            this.OnInit();
            this.OnHide();
            this.OnClose();
            this.OnCompleted();
            this.Stop();
        }

        public override void Stop()
        {
            // A checked ScannerDialogCheck disables the four controls below; the other enable states
            // are fixed whatever the check box holds.
            bool enabled = !FormMain.ScannerDialogCheck.Checked;
            FormMain.SourceCombo.Enabled = enabled;
            FormMain.ResolutionCombo.Enabled = enabled;
            FormMain.ThresholdTrack.Enabled = enabled;
            FormMain.PageSizeCombo.Enabled = enabled;
            FormMain.FormatCombo.Enabled = true;
            FormMain.ContrastTrack.Enabled = false;
            FormMain.ScannerDialogCheck.Enabled = true;
            FormMain.BrightnessTrack.Enabled = false;
            FormMain.ContrastLabel.Enabled = false;
            FormMain.BrightnessLabel.Enabled = false;
            FormMain.ShowRulersCheck.Enabled = false;
            FormMain.CompactViewCheck.Enabled = true;
            FormMain.AutoSaveCheck.Enabled = true;
            FormMain.ClearRegionCheck.Enabled = true;
            // Redraws the preview so it reflects the new enable states.
            FormMain.PreviewBox.Refresh();
        }

        protected override void OnClose()
        {
            FormMain.ThresholdTrack.Minimum = -5;
            FormMain.ThresholdTrack.Maximum = 5;
            FormMain.ThresholdTrack.Value = 0;
            Label valueLabel = FormMain.ThresholdLabel;
            // Read only after the three calls above, so the label shows the value they leave in
            // the control.
            int value = FormMain.ThresholdTrack.Value;
            valueLabel.Text = value.ToString();
        }
    }
}
