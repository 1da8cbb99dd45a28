namespace App
{
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// The licence report: why this start is not licensed (the given text, else the edition's
    /// licence status), the edition's message and the machine code to quote.
    /// </summary>
    internal class ErrorReport : Form
    {
        internal ErrorReport(string text, int context, IProgressReporter reporter, bool hasRecord)
        {
            Text = LicenseSettings.GetProductName(context);
            Label statusLabel = new Label { Location = new Point(10, 10), Size = new Size(400, 60), Text = text == "" ? LicenseSettings.GetLicenseStatus(context) : text };
            Label messageLabel = new Label { Location = new Point(10, 75), Size = new Size(400, 60), Text = StartupChecker.GetMessageText(context) };
            TextBox machineBox = new TextBox { Location = new Point(10, 140), Width = 400, ReadOnly = true, Text = SystemProbe.GetPrimaryMacPrefix() };
            Button closeButton = new Button { Location = new Point(335, 175), Text = "OK", DialogResult = DialogResult.OK };
            closeButton.Click += (s, e) => Close();
            Controls.AddRange(new Control[] { statusLabel, messageLabel, machineBox, closeButton });
            AcceptButton = closeButton;
            ClientSize = new Size(420, 210);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
        }
    }
}
