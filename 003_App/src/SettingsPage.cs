namespace App
{
    using System.Windows.Forms;

    /// <summary>
    /// The option panel for the client's scan engine: its colour modes, resolutions, page
    /// sources and file formats, the threshold slider, and the enable rules. The page sizes come from the client.
    /// </summary>
    internal class SettingsPage : HostBase
    {
        protected override void OnShow()
        {
            ComboBox colour = FormMain.ColorCombo;
            colour.Items.Clear();
            colour.Items.AddRange(new object[] { "Black/White", "Mono", "Color" });
            colour.Text = "Color";
        }

        protected override void OnInit()
        {
            ComboBox resolution = FormMain.ResolutionCombo;
            resolution.Items.Clear();
            resolution.Items.AddRange(new object[] { "100", "150", "200", "300", "600" });
            resolution.Text = "200";
        }

        protected override void OnHide()
        {
            ComboBox source = FormMain.SourceCombo;
            source.Items.Clear();
            source.Items.AddRange(new object[] { "Flatbed", "Feeder" });
            source.Text = "Flatbed";
            ComboBox format = FormMain.FormatCombo;
            format.Items.Clear();
            format.Items.AddRange(new object[] { "Auto", "pdf", "jpg", "tif" });
            format.Text = "pdf";
        }

        protected override void OnClose()
        {
            TrackBar threshold = FormMain.ThresholdTrack;
            threshold.Minimum = 0;
            threshold.Maximum = 255;
            threshold.Value = 128;
            FormMain.ThresholdLabel.Text = threshold.Value.ToString();
        }

        /// <summary>Fills the lists and the slider, reports completion, then applies the enable rules.</summary>
        public override void Start()
        {
            this.OnShow();
            this.OnInit();
            this.OnHide();
            this.OnClose();
            this.OnCompleted();
            this.Stop();
        }

        /// <summary>The threshold applies to black and white only; a checked ScannerDialogCheck keeps the scanner's own settings.</summary>
        public override void Stop()
        {
            MainForm form = FormMain;
            bool own = form.ScannerDialogCheck.Checked;
            form.ColorCombo.Enabled = !own;
            form.ResolutionCombo.Enabled = !own;
            form.ThresholdTrack.Enabled = !own && form.ColorCombo.Text == "Black/White";
            form.PreviewBox.Refresh();
        }
    }
}
