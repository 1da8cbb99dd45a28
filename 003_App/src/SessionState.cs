using System;

namespace App
{
	/// <summary>
	/// 相关静态变量
	/// </summary>
	internal class SessionState
	{
		/// <summary>
		/// Shared process-wide by every caller; both handles start as IntPtr.Zero.
		/// </summary>
		public static string ServerName="";
		public static string UserName="";
		public static string DomainName = "";
		public static IntPtr ServerHandle = new IntPtr(0);
		public static IntPtr SessionHandle = new IntPtr(0);
		
		public static bool IsConnected = false;
		public static bool IsRunning = false;
	}
}
