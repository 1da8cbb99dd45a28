/*
 * Declares P/Invoke entry points into vdp_rdpvcbridge.dll for opening, querying, reading, writing
 * and closing a virtual channel, and turns an open channel handle into a Stream. A caller first
 * gets a channel handle from VDP_VirtualChannelOpen. OpenChannelStream then asks the bridge for
 * the channel's underlying file handle, copies it out of the returned buffer, frees that buffer
 * and wraps the handle in an asynchronous FileStream. Closing the channel stays with the caller
 * through VDP_VirtualChannelClose.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.IO;
using Microsoft.Win32.SafeHandles;
using System.Runtime.ConstrainedExecution;
using System.Security;

namespace App
{
    class VdpVirtualChannelNative
    {

        /// <summary>
        /// SetLastError lets the parameterless Win32Exception in OpenChannelStream read the error
        /// code this call set.
        /// </summary>
        [DllImport("vdp_rdpvcbridge.dll", EntryPoint = "VDP_VirtualChannelQuery", SetLastError = true)]
        public static extern bool VDP_VirtualChannelQuery(IntPtr channelHandle, VirtualChannelClass virtualClass, out IntPtr buffer, out int bytesReturned);

        [DllImport("vdp_rdpvcbridge.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "VDP_FreeMemory")]
        public static extern void VDP_FreeMemory(IntPtr memory);

        [DllImport("vdp_rdpvcbridge.dll", EntryPoint = "VDP_VirtualChannelOpen", SetLastError = true)]
        public static extern IntPtr VDP_VirtualChannelOpen(IntPtr server, int sessionId, [MarshalAs(UnmanagedType.LPStr)] string virtualName);

        [DllImport("vdp_rdpvcbridge.dll", EntryPoint = "VDP_VirtualChannelWrite", SetLastError = true)]
        internal static extern bool VDP_VirtualChannelWrite(IntPtr channelHandle, byte[] buffer, int length, out int bytesWritten);

        [DllImport("vdp_rdpvcbridge.dll", EntryPoint = "VDP_VirtualChannelRead", SetLastError = true)]
        public static extern bool VDP_VirtualChannelRead(IntPtr channelHandle, int timeout, byte[] buffer, int bufferSize, out int bytesRead);

        [DllImport("vdp_rdpvcbridge.dll", EntryPoint = "VDP_VirtualChannelClose")]
        public static extern bool VDP_VirtualChannelClose(IntPtr channelHandle);

        /// <summary>
        /// Byte count from the most recent query, stored whether or not the query succeeded.
        /// </summary>
        private static Int32 lastQuerySize;

        public static Stream OpenChannelStream(IntPtr channelHandle)
        {
            Int32 bytesReturned;
            IntPtr buffer;
            Boolean success = VDP_VirtualChannelQuery(channelHandle, VirtualChannelClass.FileHandle, out buffer, out bytesReturned);
            VdpVirtualChannelNative.lastQuerySize = bytesReturned;

            if (!success)
            {
                throw new Win32Exception();
            }

            // Reads the handle out of the query buffer, so it has to come before VDP_FreeMemory.
            // The channel owns the handle, so the stream leaves it for the channel's close.
            SafeFileHandle fileHandle = new SafeFileHandle(Marshal.ReadIntPtr(buffer), false);
            VdpVirtualChannelNative.VDP_FreeMemory(buffer);
            // isAsync is true, so I/O on the stream uses overlapped calls, and the 16-byte buffer
            // keeps buffering minimal.
            return new FileStream(fileHandle, FileAccess.ReadWrite, 16, true);
        }
    }
}
