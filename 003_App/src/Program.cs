namespace App
{
    using System;
    using System.Windows.Forms;

    internal static class Program
    {
        /// <summary>
        /// After the licence gate, the main window; or, with the argument "handoff", the hand-off
        /// helper with its own window, and with "handoff scan" the helper hidden behind the main
        /// window, a scan requested. The exit code is the helper's (2: cancelled).
        /// </summary>
        [STAThread]
        private static int Main(string[] args)
        {
            // When the gate fails it has already shown its message or report.
            if (StartupChecker.ValidateAndLoad(args, 2, ref SystemProbe.IsVerified, new ProgressSource.Reporter()))
            {
                if (args.Length > 0 && args[0] == "handoff")
                {
                    ClipboardCaptureForm.defaultHidden = args.Length < 2 || args[1] != "scan";
                    Application.Run(new ClipboardCaptureForm());
                }
                else
                {
                    Application.Run(new MainForm());
                }
            }
            return ScanState.ExitCode;
        }
    }
}
