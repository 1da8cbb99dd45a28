/*
 * Starts the Windows Script Host on a script in the install folder, passing it a DLL path from the
 * same folder, and prints any start failure. Paths prefer the 32-bit Program Files folder when one
 * exists.
 */
using System;
using System.Diagnostics;
namespace addreg
{
    class Program
    {
        static void Main(string[] args)
        {
            try
            {
                Process command = new Process();
                // Each path is quoted so spaces in Program Files stay within one argument.
                command.StartInfo.Arguments = "\"" + installdir("addreg.vbs") + "\" \"" + installdir("TSScan.dll") + "\"";
                command.StartInfo.FileName = Environment.SystemDirectory + @"\wscript.exe";
                command.Start();
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        public static string installdir(string file)
        {
            string x86 = Environment.GetEnvironmentVariable("ProgramFiles(x86)");
            // Null means no separate 32-bit Program Files folder exists, so the plain one is used.
            if (x86 == null)
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + @"\TerminalWorks\TSScan\" + file;
            }
            else
            {
                return x86 + @"\TerminalWorks\TSScan\" + file;
            }
        }
    }
}
