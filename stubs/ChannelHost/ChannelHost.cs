// Stand-in for the client-side plug-in at the far end of 003_App's virtual channels (the channel's
// host, not in this repository). It listens on the local socket named by SCAN_CHANNEL, where the
// C stand-in's channel calls connect (each connection first sends the channel's name and a
// newline), and answers 003_App by running the real engine (002): `savescanners` when a channel
// opens, `pagesizes` when 003_App picks a scanner, and for a scan request ScanOptions.ini written
// from it, then `scan`, the pages the engine reports as progress, then ScanStatus.ini's outcome and
// the file; the INI files are read and written through 002's Ini.IniFile. A message is a
// BinaryWriter string, kind TAB value; a file's message is followed by its length and bytes.
// Usage: ChannelHost.exe <path of TSScanEngine3.exe>
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace ChannelHost
{
    /// <summary>A local (AF_UNIX) socket address.</summary>
    class UnixEndPoint : EndPoint
    {
        readonly string path;

        public UnixEndPoint(string path) { this.path = path; }

        public override AddressFamily AddressFamily => AddressFamily.Unix;

        public override SocketAddress Serialize()
        {
            byte[] bytes = Encoding.UTF8.GetBytes(path);
            var address = new SocketAddress(AddressFamily.Unix, 2 + bytes.Length + 1);
            for (int i = 0; i < bytes.Length; i++) address[2 + i] = bytes[i];
            return address;
        }

        public override EndPoint Create(SocketAddress address) => this;
    }

    static class Program
    {
        // 003_App's texts (StringTable ids under the stand-in): the channel it writes its requests
        // on, a scanner chosen (followed by its name) and cancel.
        const string RequestChannel = "24719", SelectScanner = "31196", Cancel = "27113";
        static string engine, profile;
        static readonly Dictionary<BinaryWriter, string> channels = new Dictionary<BinaryWriter, string>();
        static Process scan;
        static bool cancelled;

        static void Main(string[] args)
        {
            engine = Path.GetFullPath(args[0]);
            profile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "TSScan");
            Directory.CreateDirectory(profile);
            string path = Environment.GetEnvironmentVariable("SCAN_CHANNEL");
            File.Delete(path);
            var listener = new Socket(AddressFamily.Unix, SocketType.Stream, ProtocolType.Unspecified);
            listener.Bind(new UnixEndPoint(path));
            listener.Listen(8);
            Console.WriteLine("listening on " + path);
            while (true)
            {
                Socket socket = listener.Accept();
                new Thread(() => Serve(socket)) { IsBackground = true }.Start();
            }
        }

        static void Serve(Socket socket)
        {
            var stream = new NetworkStream(socket, true);
            var name = new StringBuilder();
            for (int b = stream.ReadByte(); b > 0 && b != '\n'; b = stream.ReadByte()) name.Append((char)b);
            var writer = new BinaryWriter(stream, Encoding.UTF8);
            Console.WriteLine("channel " + name);
            if (name.ToString() != RequestChannel)
            {
                lock (channels) channels[writer] = name.ToString();
                Send("scanners", RunForList("savescanners", "Scanners.ini"));
            }
            var reader = new BinaryReader(stream, Encoding.UTF8);
            try
            {
                while (true) Handle(reader.ReadString());
            }
            catch (IOException) { }
            finally
            {
                lock (channels) channels.Remove(writer);
                stream.Close();
            }
        }

        static void Handle(string message)
        {
            int tab = message.IndexOf('\t');
            string command = tab < 0 ? message : message.Substring(0, tab), value = tab < 0 ? "" : message.Substring(tab + 1);
            Console.WriteLine("request " + command);
            if (command == "scan")
            {
                new Thread(() => Scan(value)).Start();
            }
            else if (command.StartsWith(SelectScanner) && command.Length > SelectScanner.Length)
            {
                new Ini.IniFile(Path.Combine(profile, "Scanners.ini")).IniWriteValue("SelectedScanner", "scanner", command.Substring(SelectScanner.Length));
                Send("sizes", RunForList("pagesizes", "Scanners.ini"));
            }
            else if (command == Cancel && scan != null)
            {
                cancelled = true;
                try { scan.Kill(); } catch (InvalidOperationException) { }
            }
        }

        /// <summary>Runs the engine's list job; the scanners, or the chosen one's page sizes, '!'-separated.</summary>
        static string RunForList(string job, string ini)
        {
            Run(job).WaitForExit();
            if (job == "pagesizes") return IniGet(ini, "SelectedScanner", "pagesizes");
            var names = new List<string>();
            int.TryParse(IniGet(ini, "Scanners", "Count"), out int count);
            for (int i = 0; i < count; i++) names.Add(IniGet(ini, "Scanners", "Scanner" + i));
            return string.Join("!", names);
        }

        static void Scan(string options)
        {
            File.WriteAllText(Path.Combine(profile, "ScanOptions.ini"), options);
            string status = Path.Combine(profile, "ScanStatus.ini");
            File.Delete(status);
            cancelled = false;
            scan = Run("scan");
            Send("scanning", "");
            Send("progress", "0");
            DateTime seen = DateTime.MinValue;
            int pages = 0;
            while (!scan.WaitForExit(100))
            {
                DateTime changed = File.GetLastWriteTimeUtc(status);
                if (changed != seen && File.Exists(status) && IniGet("ScanStatus.ini", "status", "info") == "0")
                {
                    seen = changed;
                    pages++;
                    Send("progress", Math.Min(90, pages * 10).ToString());
                    Send("detail", pages + " page(s)");
                }
            }
            string info = IniGet("ScanStatus.ini", "status", "info"), file = IniGet("ScanStatus.ini", "status", "filename");
            if (info == "1" && File.Exists(file))
            {
                SendFile(file);
                Send("progress", "100");
                Send("status", "scanned " + Path.GetFileName(file));
            }
            else if (cancelled || info == "2")
            {
                Send("status", "cancelled");
            }
            else
            {
                Send("status", "scan failed: " + IniGet("ScanStatus.ini", "status", "error"));
            }
            Send("ready", "");
        }

        static Process Run(string job)
        {
            var start = new ProcessStartInfo("mono", "\"" + engine + "\" " + job) { UseShellExecute = false };
            return Process.Start(start);
        }

        static void Send(string kind, string value) => Write(w => w.Write(kind + "\t" + value));

        static void SendFile(string path)
        {
            byte[] bytes = File.ReadAllBytes(path);
            Write(w => { w.Write("file\t" + Path.GetFileName(path)); w.Write(bytes.Length); w.Write(bytes); });
        }

        static void Write(Action<BinaryWriter> write)
        {
            lock (channels)
            {
                foreach (BinaryWriter writer in channels.Keys)
                {
                    try { write(writer); writer.Flush(); } catch (IOException) { }
                }
            }
        }

        static string IniGet(string file, string section, string key) => new Ini.IniFile(Path.Combine(profile, file)).IniReadValue(section, key);
    }
}
