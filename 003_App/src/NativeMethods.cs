namespace App
{
    using System;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Threading;

    /// <summary>
    /// The channel calls: the Remote Desktop channel through WtsVirtualChannelNative, the
    /// extended (VDP bridge) channel through VdpVirtualChannelNative; and the file calls of the
    /// licence counters.
    /// </summary>
    internal static class NativeMethods
    {
        private const ushort RdpProtocol = 2;

        [DllImport("kernel32", SetLastError = true, CharSet = CharSet.Auto)]
        internal static extern IntPtr CreateFile(string fileName, int access, uint share, IntPtr security, uint creation, uint flags, IntPtr template);

        [DllImport("kernel32", SetLastError = true)]
        internal static extern bool ReadFile(IntPtr file, StringBuilder buffer, int toRead, out int read, int overlapped);

        [DllImport("kernel32", SetLastError = true)]
        internal static extern bool WriteFile(IntPtr file, StringBuilder buffer, uint toWrite, out uint written, ref NativeOverlapped overlapped);

        [DllImport("kernel32", SetLastError = true)]
        internal static extern bool CloseHandle(IntPtr handle);

        internal static IntPtr VirtualChannelOpen(IntPtr server, int sessionId, string name) => WtsVirtualChannelNative.WTSVirtualChannelOpen(server, sessionId, name);

        internal static IntPtr ChannelOpen(IntPtr server, int sessionId, string name) => WtsVirtualChannelNative.WTSVirtualChannelOpen(server, sessionId, name);

        internal static bool ChannelWrite(IntPtr channel, byte[] buffer, int length, out int written) => WtsVirtualChannelNative.WTSVirtualChannelWrite(channel, buffer, length, out written);

        internal static IntPtr ChannelOpenEx(IntPtr server, int sessionId, string name) => VdpVirtualChannelNative.VDP_VirtualChannelOpen(server, sessionId, name);

        internal static bool ChannelWriteEx(IntPtr channel, byte[] buffer, int length, ref int written) => VdpVirtualChannelNative.VDP_VirtualChannelWrite(channel, buffer, length, out written);

        /// <summary>True when the session's client connects over the Remote Desktop protocol.</summary>
        internal static bool CheckSession(int sessionId)
        {
            IntPtr buffer;
            uint bytes;
            if (!TerminalServices.WTSQuerySessionInformation(IntPtr.Zero, sessionId, (TerminalServices.ConnectState)SessionInterop.SessionInfoClass.ClientProtocolType, out buffer, out bytes))
            {
                return false;
            }
            ushort protocol = (ushort)Marshal.ReadInt16(buffer);
            WtsVirtualChannelNative.WTSFreeMemory(buffer);
            return protocol == RdpProtocol;
        }
    }
}
