/*
 * Binds the Remote Desktop Services virtual channel calls in Wtsapi32.dll and turns an open
 * channel handle into a Stream. The handle comes from WTSVirtualChannelOpen. OpenChannelStream
 * queries it for its file handle, copies that handle out of the buffer Wtsapi32 allocated,
 * releases the buffer with WTSFreeMemory and wraps the handle in an asynchronous FileStream. The
 * caller still closes the channel with WTSVirtualChannelClose once the stream is no longer used.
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
    class WtsVirtualChannelNative
    {
        [DllImport("Wtsapi32.dll", EntryPoint = "WTSVirtualChannelQuery", SetLastError = true)]
        public static extern bool WTSVirtualChannelQuery(IntPtr channelHandle, VirtualChannelClass virtualClass, out IntPtr buffer, out int bytesReturned);

        [DllImport("Wtsapi32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "WTSFreeMemory")]
        public static extern void WTSFreeMemory(IntPtr memory);

        [DllImport("Wtsapi32.dll", EntryPoint = "WTSVirtualChannelOpen", SetLastError = true)]
        public static extern IntPtr WTSVirtualChannelOpen(IntPtr server, int sessionId, [MarshalAs(UnmanagedType.LPStr)] string virtualName);

        [DllImport("Wtsapi32.dll", EntryPoint = "WTSVirtualChannelWrite", SetLastError = true)]
        public static extern bool WTSVirtualChannelWrite(IntPtr channelHandle, byte[] buffer, int length, out int bytesWritten);

        [DllImport("Wtsapi32.dll", EntryPoint = "WTSVirtualChannelRead", SetLastError = true)]
        public static extern bool WTSVirtualChannelRead(IntPtr channelHandle, int timeout, byte[] buffer, int bufferSize, out int bytesRead);

        [DllImport("Wtsapi32.dll", EntryPoint = "WTSVirtualChannelClose")]
        public static extern bool WTSVirtualChannelClose(IntPtr channelHandle);

        /// <summary>
        /// Keeps the size the last query reported, written before the success check so a failed
        /// query still updates it.
        /// </summary>
        private static Int32 lastQuerySize;

        public static Stream OpenChannelStream(IntPtr channelHandle)
        {
            Int32 bytesReturned;
            IntPtr buffer;
            Boolean success = WTSVirtualChannelQuery(channelHandle, VirtualChannelClass.FileHandle, out buffer, out bytesReturned);
            WtsVirtualChannelNative.lastQuerySize = bytesReturned;

            if (!success)
            {
                // Win32Exception with no arguments takes its code from Marshal.GetLastWin32Error,
                // which holds the query's error because the import sets SetLastError.
                throw new Win32Exception();
            }

            // Must run before the free below, because it reads from the query buffer. The channel
            // owns the handle, so the stream leaves it for the channel's close.
            SafeFileHandle fileHandle = new SafeFileHandle(Marshal.ReadIntPtr(buffer), false);
            WtsVirtualChannelNative.WTSFreeMemory(buffer);
            // With a 16-byte buffer and isAsync set to true, reads and writes on the stream go
            // almost straight to the channel's own file handle.
            return new FileStream(fileHandle, FileAccess.ReadWrite, 16, true);
        }

    }
}
