using System.Windows.Forms;
using System.Drawing;

namespace TSScan_Server
{
    /// <summary>
    /// Shows a MessageBox above all other windows by parenting it to a temporary topmost form.
    /// </summary>
    public class TopMostMessageBox
    {
        /// <summary>
        /// The shorter overloads default to no title and a single OK button.
        /// </summary>
        public static DialogResult Show(string message)
        {
            return Show(message, string.Empty, MessageBoxButtons.OK);
        }

        public static DialogResult Show(string message, string title)
        {
            return Show(message, title, MessageBoxButtons.OK);
        }

        public static DialogResult Show(string message, string title, MessageBoxButtons buttons)
        {
            // The 1x1 form exists only to own the dialog. It is shown and made topmost before
            // MessageBox.Show so the dialog comes up above other windows, and it is disposed once
            // the dialog closes.
            Form topmostForm = new Form();

            // Make it be on top of all other windows.
            topmostForm.Size = new Size(1, 1);
            topmostForm.StartPosition = FormStartPosition.Manual;
            Rectangle rect = SystemInformation.VirtualScreen;
            topmostForm.Location = new Point(rect.Bottom + 10, rect.Right + 10);
            topmostForm.Show();
            //// Give it focus.
            topmostForm.Focus();
            //// Bring this form to the top of all the z-orders (even though it's behindthe 
            //// top most form already).
            ////	Namely this will bring attention to itself and the top mostform behind it.
            topmostForm.BringToFront();
            //// Then make it top most.
            topmostForm.TopMost = true;
            //// Display the MessageBox as a dialog parented against the top most form.
            DialogResult result = MessageBox.Show(topmostForm, message, title, buttons);
            //// Dispose of the top most form.
            topmostForm.Dispose();
            //// Return result we got from MessageBox.
            return result;
        }
    }
}
