namespace App
{
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>The window that repeats the main window's status and detail texts.</summary>
    internal class StatusPanel : Form
    {
        private static StatusPanel instance;
        private readonly Label statusLabel = new Label { Location = new Point(10, 10), Size = new Size(360, 40) };
        private readonly Label detailLabel = new Label { Location = new Point(10, 55), Size = new Size(360, 40) };

        internal static StatusPanel Instance => instance ?? (instance = new StatusPanel());

        private StatusPanel()
        {
            Button okButton = new Button { Location = new Point(295, 100), Text = "OK", DialogResult = DialogResult.OK };
            Controls.AddRange(new Control[] { statusLabel, detailLabel, okButton });
            AcceptButton = okButton;
            ClientSize = new Size(380, 130);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
        }

        internal void SetStatusText(string text) => statusLabel.Text = text;

        internal void SetDetailText(string text) => detailLabel.Text = text;
    }
}
