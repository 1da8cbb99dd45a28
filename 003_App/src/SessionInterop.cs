using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace App
{
	/// <summary>
	/// Terminal Server 相关功能
	/// </summary>
	internal class SessionInterop
	{
		[DllImport("wtsapi32.dll")]
		private static extern IntPtr WTSOpenServer([MarshalAs(UnmanagedType.LPStr)] String pServerName);
		[DllImport("wtsapi32.dll")]
		private static extern void WTSCloseServer(IntPtr hServer);
		/// <summary>
		/// Reserved must be 0 and Version 1; a non-zero return means success.
		/// </summary>
		[DllImport("wtsapi32.dll")]
		private static extern Int32 WTSEnumerateSessions(IntPtr hServer,
			[MarshalAs(UnmanagedType.U4)]Int32 Reserved,
			[MarshalAs(UnmanagedType.U4)]Int32 Version,
			ref IntPtr ppSessionInfo,
			[MarshalAs(UnmanagedType.U4)] ref Int32 pCount);
		[DllImport("wtsapi32.dll")]
		private static extern void WTSFreeMemory(IntPtr pMemory);
		/// <summary>
		/// No CharSet is given, so the ANSI form is bound and string results are read as ANSI
		/// below.
		/// </summary>
		[DllImport("Wtsapi32.dll")]
		private static extern bool WTSQuerySessionInformation(System.IntPtr hServer,
			int sessionId, SessionInfoClass wtsInfoClass, out System.IntPtr ppBuffer,
			out uint pBytesReturned);
		/// <summary>
		/// 连接成服务器
		/// </summary>
		/// <param name="ServerName"></param>
		/// <returns></returns>
		public static System.IntPtr OpenServer(string ServerName)
		{
			IntPtr hSever=WTSOpenServer(ServerName);
			return hSever;
		}
		/// <summary>
		/// 关闭服务器连接
		/// </summary>
		/// <param name="hPeer"></param>
		public static void CloseServer(System.IntPtr hPeer)
		{
			WTSCloseServer(hPeer);
		}

		/// <summary>
		/// 判断当前会话的客户端是否符合要求
		/// </summary>
		/// <returns></returns>
		public static bool HasActiveUserSession()
		{
			// Returns false without querying any session whenever CheckSession(-1) is true.
			if (NativeMethods.CheckSession(-1))
			{
				return false;
			}
			IntPtr hServer = IntPtr.Zero;
			hServer = OpenServer("");
			// Any managed exception from the queries or reads below makes the result false.
			try
			{
				IntPtr pSessionInfo = IntPtr.Zero;
				IntPtr pUserName = IntPtr.Zero;
				IntPtr pDomainName = IntPtr.Zero;
				IntPtr pBuildNumber = IntPtr.Zero;
				IntPtr pClientDirectory = IntPtr.Zero;
				Int32 count = 0;
				Int32 retval = WTSEnumerateSessions(hServer, 0, 1, ref pSessionInfo, ref count);
				Int64 current = pSessionInfo.ToInt64();
				uint bytes = 0;
				if (retval != 0)
				{
					// Client details are queried for this process's session id, not for an
					// enumerated entry.
					int sessionId = Process.GetCurrentProcess().SessionId;
					Marshal.PtrToStructure(new IntPtr(current), typeof(SessionInfo));
					WTSQuerySessionInformation(hServer, sessionId, SessionInfoClass.ClientBuildNumber, out pBuildNumber, out bytes);
					WTSQuerySessionInformation(hServer, sessionId, SessionInfoClass.ClientDirectory, out pClientDirectory, out bytes);
					// The client build number is read as a 4-byte value from the start of the
					// returned buffer.
					int buildNumber = Marshal.ReadInt32(pBuildNumber);
					string clientDirectory = Marshal.PtrToStringAnsi(pClientDirectory);
					WTSFreeMemory(pBuildNumber);
					WTSFreeMemory(pClientDirectory);
					CloseServer(hServer);
					WTSFreeMemory(pSessionInfo);
					// True only inside a terminal server session. The client must report build 0
					// with an empty directory, or a trimmed directory equal to table string 44758.
					// A null directory throws at Trim and ends in the catch as false.
					if (buildNumber == 0)
					{
						if (string.Equals(clientDirectory, ""))
						{
							if (SystemInformation.TerminalServerSession)
							{
								return true;
							}
						}
					}
					if (clientDirectory.Trim() == StringTable.ReadString(44758))
					{
						if (SystemInformation.TerminalServerSession)
						{
							return true;
						}
					}
					return false;
				}
				return false;
			}
			catch (Exception)
			{
				return false;
			}
		}

		// 会话信息状态类型
		public enum SessionInfoClass 
		{
			/// <summary>
			/// 启动当前会话的程序的名字。
			/// </summary>
			InitialProgram,
			ApplicationName,
			/// <summary>
			/// Working目录会话Client应用程序.
			/// </summary>
			WorkingDirectory,	
			OemId,
			/// <summary>
			/// 用于连接到一个会话的Session ID.
			/// </summary>
			SessionId,
			/// <summary>
			/// Windows 终端服务会话用户名
			/// </summary>
			UserName,	
			WinStationName,
			/// <summary>
			/// Windows NT domain name for the user.
			/// </summary>
			DomainName,	
			/// <summary>
			/// 终端服务会话的连接状态
			/// </summary>
			ConnectState,
			/// <summary>
			/// Members are passed by ordinal position, so this order must stay; inserting one
			/// shifts every later query.
			/// </summary>
			ClientBuildNumber,
			/// <summary>
			/// 该客户端注册的名字
			/// </summary>
			ClientName,
			/// <summary>
			/// 用来注册的客户端目录
			/// </summary>
			ClientDirectory,
			/// <summary>
			/// The client-specific product ID.
			/// </summary>
			ClientProductId,
			/// <summary>
			/// 该会话上客户端的硬件ID
			/// </summary>
			ClientHardwareId,
			ClientAddress,
			/// <summary>
			/// 该客户端要求的显示设备状态
			/// </summary>
			ClientDisplay,
			/// <summary>
			/// 该客户端的协议类别
			/// </summary>
			ClientProtocolType
		} ;

		// 会话状态
		public enum WtsConnectState 
		{
			/// <summary>
			/// 活动的 当前正在被用户使用
			/// </summary>
			Active,
			/// <summary>
			/// 连接的 客户端连接到回话工作站
			/// </summary>
			Connected,
			/// <summary>
			/// 正在连接中 创建过程中会话处于此状态
			/// </summary>
			ConnectQuery,
			/// <summary>
			/// 用于连接的Shadow 用于影子连接
			/// </summary>
			Shadow,
			/// <summary>
			/// 断开连接的 非活动但是回话依然存在
			/// </summary>
			Disconnected,
			/// <summary>
			/// 空闲的
			/// </summary>
			Idle,
			/// <summary>
			/// 监听中 等待客户端连接
			/// </summary>
			Listen,
			/// <summary>
			/// 重置 会话正在被删除
			/// </summary>
			Reset,
			/// <summary>
			/// 已下线
			/// </summary>
			Down,
			/// <summary>
			/// 初始化中 会话初始化时出于此状态
			/// </summary>
			Init
		} ;

        /// <summary>
        /// 会话信息结构
        /// </summary>
		private struct SessionInfo 
		{
            /// <summary>
            /// Session id
            /// </summary>
            public Int32 SessionId;
            /// <summary>
            /// 连接名
            /// </summary>
            [MarshalAs(UnmanagedType.LPStr)]
            public String WinStationName;
            /// <summary>
            /// 会话状态
            /// </summary>
            public WtsConnectState State;
        }

    }

}
