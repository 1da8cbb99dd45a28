namespace App
{
    using System;
    using System.Windows.Forms;

    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            // The licence gate comes first; when it fails it has already shown its message or
            // report, and the program ends.
            if (!StartupChecker.ValidateAndLoad(args, 2, ref SystemProbe.IsVerified, new ProgressSource.Reporter()))
            {
                return;
            }
            Application.Run(new MainForm());
        }
    }
}
