using System; 
using System.Runtime.InteropServices; 

namespace App
{
    internal class TerminalServices 
    {
        [DllImport("wtsapi32.dll")]
        private static extern IntPtr WTSOpenServer([MarshalAs(UnmanagedType.LPStr)] String pServerName);

        [DllImport("wtsapi32.dll")]
        private static extern void WTSCloseServer(IntPtr hServer);

        [DllImport("wtsapi32.dll")]
        private static extern Int32 WTSEnumerateSessions(
            IntPtr hServer,
            [MarshalAs(UnmanagedType.U4)] Int32 Reserved,
            [MarshalAs(UnmanagedType.U4)] Int32 Version,
            ref IntPtr ppSessionInfo,
            [MarshalAs(UnmanagedType.U4)] ref Int32 pCount);

        [DllImport("Wtsapi32.dll")]
        public static extern bool WTSQuerySessionInformation(System.IntPtr hServer, int sessionId, ConnectState wtsInfoClass, out IntPtr ppBuffer, out uint pBytesReturned); 

        [DllImport("wtsapi32.dll")]
        private static extern void WTSFreeMemory(IntPtr pMemory);

        [StructLayout(LayoutKind.Sequential)]
        private struct SessionInfo
        {
            public Int32 SessionId;

            /// <summary>
            /// LPStr matches the ANSI entry points, which DllImport picks by default.
            /// </summary>
            [MarshalAs(UnmanagedType.LPStr)]
            public String WinStationName;

            public ConnectState State;
        }

        public enum ConnectState
        {
            Active = 0,
            Connected = 1,
            ConnectQuery = 2,
            Shadow = 3,
            Disconnected = 4,
            Idle = 5,
            Listen = 6,
            Reset = 7,
            Down = 8,
            Initializing = 9
        } 

        public static IntPtr OpenServer(string serverName) 
        {
            IntPtr ret = WTSOpenServer(serverName);
            return ret; 
        } 

        public static void CloseServer(IntPtr server) 
        {
            WTSCloseServer(server);
        } 

        /// <summary>
        /// Counts sessions in the Active state on the named server and returns 0 when enumeration
        /// fails.
        /// </summary>
        public static int CountActiveSessions(string serverName) 
        {
            IntPtr server = IntPtr.Zero; 

            server = OpenServer(serverName); 
            int count = 0;
            IntPtr sessionEnumeration = IntPtr.Zero;
            int sessionCount = 0;
            // The WTS API requires Reserved to be 0 and Version to be 1.
            int retEnum = WTSEnumerateSessions(
                server,
                0,
                1,
                ref sessionEnumeration,
                ref sessionCount);
            // The entries are contiguous, so the stride is the marshalled size: 24 bytes in a
            // 64-bit process (4 + 4 padding + 8 + 4 + 4 padding) and 12 in a 32-bit one.
            int dataSize = Marshal.SizeOf(typeof(SessionInfo));
            Int64 current = sessionEnumeration.ToInt64();
            // A nonzero return means success; only then is there a buffer to walk and free.
            if (retEnum != 0)
            {
                for (int i = 0; i < sessionCount; i++)
                {
                    // Each session adds 100 ms, so five sessions take at least 500 ms.
                    System.Threading.Thread.Sleep(100);
                    SessionInfo session_info = (SessionInfo)Marshal.PtrToStructure(new System.IntPtr(current), typeof(SessionInfo));
                    current += dataSize;
                    if (session_info.State == ConnectState.Active)
                        count += 1;
                }
                WTSFreeMemory(sessionEnumeration);
            }
            // The server handle is closed whether or not enumeration succeeded.
            CloseServer(server);
            return count;
        } 
    } 
} 
