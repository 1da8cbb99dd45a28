namespace App
{
    using System;
    using System.IO;
    using System.Text;
    using System.Threading;

    /// <summary>
    /// Sends to the client side over the session's channel: the Remote Desktop channel when it is
    /// open, else the extended (VDP bridge) channel that TryOpenChannels opens.
    /// A message is one length-prefixed UTF-8 string (BinaryWriter), "command" TAB "value".
    /// </summary>
    internal static class ChannelSender
    {
        internal static IntPtr VdpChannel = IntPtr.Zero;

        /// <summary>Whether the VDP bridge library can be loaded.</summary>
        internal static readonly bool IsVdpBridgeAvailable = CanLoadBridge();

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
        internal static bool Send(string command, string value)
        {
            byte[] message = Pack(command, value);
            int written = 0;
            if (SessionState.WriteChannel != IntPtr.Zero && NativeMethods.ChannelWrite(SessionState.WriteChannel, message, message.Length, out written))
            {
                return true;
            }
            return VdpChannel != IntPtr.Zero && NativeMethods.ChannelWriteEx(VdpChannel, message, message.Length, ref written);
        }
    }

    /// <summary>
    /// The channel of a session whose client does not speak the Remote Desktop protocol
    /// (MainForm.UsesSessionChannel): one channel, opened on the current session, carries both
    /// directions, and what arrives goes to the callbacks MainForm registers.
    /// </summary>
    internal static class SessionChannel
    {
        private static IntPtr channel = IntPtr.Zero;

        /// <summary>Opens the channel; false when the client side has none.</summary>
        internal static bool Open()
        {
            try
            {
                channel = WtsVirtualChannelNative.WTSVirtualChannelOpen(IntPtr.Zero, -1, StringTable.ReadString(14836));
                return channel != IntPtr.Zero;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>Starts reading the channel into the handlers.</summary>
        internal static void StartReading(ResponseHandler response, ValueHandler log, ValueHandler file)
        {
            string folder = MainForm.Instance.PagesFolder;
            Thread reader = new Thread(() => Receive(new BinaryReader(new ChannelReadStream(channel, WtsVirtualChannelNative.WTSVirtualChannelRead), Encoding.UTF8), folder, response, log, file));
            reader.IsBackground = true;
            reader.Start();
        }

        internal static void Send(string command, string value)
        {
            byte[] message = ChannelSender.Pack(command, value);
            int written;
            WtsVirtualChannelNative.WTSVirtualChannelWrite(channel, message, message.Length, out written);
        }

        /// <summary>
        /// Reads messages until the channel closes or a message is cut short: "file" TAB name is followed by the file's
        /// length (Int32) and bytes, saved in the folder and handed on by its path;
        /// "log" TAB text goes to the log handler; any other message to the response handler.
        /// </summary>
        internal static void Receive(BinaryReader reader, string folder, ResponseHandler response, ValueHandler log, ValueHandler file)
        {
            while (true)
            {
                string message;
                try
                {
                    message = reader.ReadString();
                }
                catch (Exception e) when (e is IOException || e is ObjectDisposedException)
                {
                    return;
                }
                if (message.StartsWith("file\t"))
                {
                    int length;
                    byte[] bytes;
                    try
                    {
                        length = reader.ReadInt32();
                        bytes = reader.ReadBytes(length);
                    }
                    catch (IOException)
                    {
                        return;
                    }
                    // The channel closed inside the file: nothing is saved.
                    if (bytes.Length < length)
                    {
                        return;
                    }
                    string path = Path.Combine(folder, Path.GetFileName(message.Substring(5)));
                    File.WriteAllBytes(path, bytes);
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

    internal delegate bool ChannelRead(IntPtr channel, int timeout, byte[] buffer, int size, out int read);

    /// <summary>
    /// A channel read chunk by chunk as a stream; a read waits until data comes, the channel
    /// closes (end of stream) or the stream is closed (ObjectDisposedException).
    /// </summary>
    internal class ChannelReadStream : Stream
    {
        private readonly IntPtr channel;
        private readonly ChannelRead read;
        private bool closed;

        internal ChannelReadStream(IntPtr channel, ChannelRead read)
        {
            this.channel = channel;
            this.read = read;
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            byte[] chunk = new byte[count];
            int length = 0;
            while (length == 0)
            {
                if (closed)
                {
                    throw new ObjectDisposedException(nameof(ChannelReadStream));
                }
                if (!read(channel, 1000, chunk, count, out length))
                {
                    return 0;
                }
            }
            Array.Copy(chunk, 0, buffer, offset, length);
            return length;
        }

        protected override void Dispose(bool disposing) => closed = true;

        public override bool CanRead => true;
        public override bool CanSeek => false;
        public override bool CanWrite => false;
        public override long Length => throw new NotSupportedException();
        public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public override void Flush() { }
        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
        public override void SetLength(long value) => throw new NotSupportedException();
        public override void Write(byte[] buffer, int offset, int count) => throw new NotSupportedException();
    }
}
