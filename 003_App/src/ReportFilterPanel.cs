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
            ControlAccessor.Get(this).SecondComboBox.Items.Clear();
            ControlAccessor.Get(this).SecondComboBox.Items.AddRange(new object[] { StringTable.ReadString(0xad54), StringTable.ReadString(0xad61), StringTable.ReadString(0xad6e), StringTable.ReadString(0xad77) });
            // The default is the second listed choice, not the first.
            ControlAccessor.Get(this).SecondComboBox.Text = StringTable.ReadString(0xad61);
        }

        protected override void OnShow()
        {
            ControlAccessor.Get(this).FirstComboBox.Items.Clear();
            ControlAccessor.Get(this).FirstComboBox.Items.AddRange(new object[] { StringTable.ReadString(0x7cad), StringTable.ReadString(0xad8a) });
            ControlAccessor.Get(this).FirstComboBox.Text = StringTable.ReadString(0x7cad);
        }

        protected override void OnHide()
        {
            ControlAccessor.Get(this).ThirdComboBox.Items.Clear();
            ControlAccessor.Get(this).ThirdComboBox.Items.AddRange(new object[] { StringTable.ReadString(0xad91), StringTable.ReadString(0x709d), StringTable.ReadString(0xa983), StringTable.ReadString(0xa9d0), StringTable.ReadString(0xada4), StringTable.ReadString(0xada9), StringTable.ReadString(0xadae), StringTable.ReadString(0xadbf), StringTable.ReadString(0xadd8), StringTable.ReadString(0xade5) });
            // The default is the second of the ten choices.
            ControlAccessor.Get(this).ThirdComboBox.Text = StringTable.ReadString(0x709d);
        }

        /// <summary>
        /// Fills the three lists, then sets up ValueControl and its label, then applies the enable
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
            // A checked FilterCheckBox disables the four controls below; the other enable states
            // are fixed whatever the check box holds.
            bool enabled = !ControlAccessor.Get(this).FilterCheckBox.Checked;
            ControlAccessor.Get(this).OptionControl1.Enabled = enabled;
            ControlAccessor.Get(this).SecondComboBox.Enabled = enabled;
            ControlAccessor.Get(this).ValueControl.Enabled = enabled;
            ControlAccessor.Get(this).ThirdComboBox.Enabled = enabled;
            ControlAccessor.Get(this).OptionControl2.Enabled = true;
            ControlAccessor.Get(this).OptionControl3.Enabled = false;
            ControlAccessor.Get(this).FilterCheckBox.Enabled = true;
            ControlAccessor.Get(this).OptionControl4.Enabled = false;
            ControlAccessor.Get(this).OptionControl5.Enabled = false;
            ControlAccessor.Get(this).OptionControl6.Enabled = false;
            ControlAccessor.Get(this).OptionControl7.Enabled = false;
            ControlAccessor.Get(this).OptionControl8.Enabled = true;
            ControlAccessor.Get(this).OptionControl9.Enabled = true;
            ControlAccessor.Get(this).OptionControl10.Enabled = true;
            // Redraws the preview so it reflects the new enable states.
            ControlAccessor.Get(this).PreviewControl.Refresh();
        }

        protected override void OnClose()
        {
            ControlAccessor.Get(this).ValueControl.Minimum = -5;
            ControlAccessor.Get(this).ValueControl.Maximum = 5;
            ControlAccessor.Get(this).ValueControl.Value = 0;
            Label valueLabel = ControlAccessor.Get(this).ValueLabel;
            // Read only after the three calls above, so the label shows the value they leave in
            // the control.
            int value = ControlAccessor.Get(this).ValueControl.Value;
            valueLabel.Text = value.ToString();
        }
    }
}
