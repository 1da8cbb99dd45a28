using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Tests
{
    public class AddregTests
    {
        static string Run(string programFilesX86)
        {
            string exe = Type.GetType("addreg.Program, addreg").Assembly.Location;
            var info = new ProcessStartInfo("mono", "\"" + exe + "\"") { UseShellExecute = false, RedirectStandardOutput = true };
            info.EnvironmentVariables["ProgramFiles(x86)"] = programFilesX86;
            using (Process p = Process.Start(info))
            {
                // The script host inherits the output, so this reads until it has ended too.
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                Assert.Equal(0, p.ExitCode);
                return output;
            }
        }

        [Fact]
        public void StartsScriptHostWithBothQuotedPathsAndPrintsTheErrorWithoutIt()
        {
            // Under Mono the code's \wscript.exe is looked up as /wscript.exe (CI runs as root).
            const string host = "/wscript.exe";
            string folder = Path.Combine(Path.GetTempPath(), "pf x86");
            File.Copy(Type.GetType("WScriptStandIn.Program, wscript").Assembly.Location, host, true);
            try
            {
                string output = Run(folder);
                Assert.Contains("script: \"" + folder + "\\TerminalWorks\\TSScan\\addreg.vbs\"", output);
                Assert.Contains("argument: \"" + folder + "\\TerminalWorks\\TSScan\\TSScan.dll\"", output);
            }
            finally
            {
                File.Delete(host);
            }
            Assert.Contains("Cannot find", Run(folder));
        }
    }
}
