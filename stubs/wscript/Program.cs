// Stand-in for Windows Script Host (wscript.exe), which this machine lacks: it runs no script;
// it prints the script and the argument it was given, each quoted.
using System;

namespace WScriptStandIn
{
    static class Program
    {
        static void Main(string[] args)
        {
            Console.WriteLine("script: \"" + (args.Length > 0 ? args[0] : "") + "\"");
            Console.WriteLine("argument: \"" + (args.Length > 1 ? args[1] : "") + "\"");
        }
    }
}
