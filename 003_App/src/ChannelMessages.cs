namespace App
{
    using System;
    using System.IO;
    using System.Text;
    using System.Threading;

    /// <summary>
    /// Sends to the client side over the session's channel: the Remote Desktop channel when it is
    /// open, else the extended (VDP bridge) channel that TryInitializeHandles opens.
    /// A message is one length-prefixed UTF-8 string (BinaryWriter), "command" TAB "value".
    /// </summary>
    internal static class LicenseValidator2
    {
        internal static IntPtr ModuleHandle = IntPtr.Zero;

        /// <summary>Whether the VDP bridge library can be loaded.</summary>
        internal static readonly bool IsNativeAvailable = CanLoadBridge();

        private static bool CanLoadBridge()
        {
            try
            {
                VdpVirtualChannelNative.VDP_FreeMemory(IntPtr.Zero);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        internal static byte[] Pack(string command, string value)
        {
            MemoryStream stream = new MemoryStream();
            new BinaryWriter(stream, Encoding.UTF8).Write(command + "\t" + value);
            return stream.ToArray();
        }

        /// <summary>Sends the command and its value; false when no channel takes it.</summary>
        internal static bool CheckLicense(string command, string value)
        {
            byte[] message = Pack(command, value);
            int written = 0;
            if (SessionState.SessionHandle != IntPtr.Zero && NativeMethods.ChannelWrite(SessionState.SessionHandle, message, message.Length, out written))
            {
                return true;
            }
            return ModuleHandle != IntPtr.Zero && NativeMethods.ChannelWriteEx(ModuleHandle, message, message.Length, ref written);
        }
    }

    /// <summary>
    /// The channel of a session whose client does not speak the Remote Desktop protocol ("busy"
    /// mode): one channel, opened on the current session, carries both directions, and what
    /// arrives goes to the callbacks MainForm registers.
    /// </summary>
    internal static class ErrorMessageShower
    {
        private static IntPtr channel = IntPtr.Zero;
        private static Stream stream;
        private static ResponseHandler onResponse;
        private static ValueHandler onLog;
        private static ValueHandler onFile;

        /// <summary>Opens the channel; false when the client side has none.</summary>
        internal static bool Initialize()
        {
            try
            {
                channel = WtsVirtualChannelNative.WTSVirtualChannelOpen(IntPtr.Zero, -1, StringTable.ReadString(14836));
                if (channel == IntPtr.Zero)
                {
                    return false;
                }
                stream = WtsVirtualChannelNative.OpenChannelStream(channel);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>Stores the handlers and starts reading the channel.</summary>
        internal static void RegisterCallbacks(ResponseHandler response, ValueHandler log, ValueHandler file)
        {
            onResponse = response;
            onLog = log;
            onFile = file;
            Thread reader = new Thread(() => Receive(new BinaryReader(stream, Encoding.UTF8), onResponse, onLog, onFile));
            reader.IsBackground = true;
            reader.Start();
        }

        internal static void Show(string command, string value) => Send(command, value);

        internal static void ValidateLicense(string command, string value) => Send(command, value);

        private static void Send(string command, string value)
        {
            byte[] message = LicenseValidator2.Pack(command, value);
            int written;
            WtsVirtualChannelNative.WTSVirtualChannelWrite(channel, message, message.Length, out written);
        }

        /// <summary>
        /// Reads messages until the channel closes: "file" TAB name is followed by the file's
        /// length (Int32) and bytes, saved under the temporary folder and handed on by its path;
        /// "log" TAB text goes to the log handler; any other message to the response handler.
        /// </summary>
        internal static void Receive(BinaryReader reader, ResponseHandler response, ValueHandler log, ValueHandler file)
        {
            while (true)
            {
                string message;
                try
                {
                    message = reader.ReadString();
                }
                catch (IOException)
                {
                    return;
                }
                if (message.StartsWith("file\t"))
                {
                    string path = Path.Combine(Path.GetTempPath(), Path.GetFileName(message.Substring(5)));
                    File.WriteAllBytes(path, reader.ReadBytes(reader.ReadInt32()));
                    file(path);
                }
                else if (message.StartsWith("log\t"))
                {
                    log(message.Substring(4));
                }
                else
                {
                    response(message);
                }
            }
        }
    }
}
