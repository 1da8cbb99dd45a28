/*
 * Process-wide static fields shared across the app: file names, a domain name, two channel
 * handles, and connection and running flags.
 */
using System;

namespace App
{
	/// <summary>
	/// 相关静态变量
	/// </summary>
	internal class SessionState
	{
		public static string ReceivedFile="";
		public static string FiledFile="";
		public static string DomainName = "";
		public static IntPtr ReadChannel = new IntPtr(0);
		public static IntPtr WriteChannel = new IntPtr(0);
		
		public static bool IsConnected = false;
		public static bool IsRunning = false;
	}
}
