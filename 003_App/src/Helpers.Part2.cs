// Small helpers of App (part 2): each stands for one framework call named by the obfuscated call sites.
namespace App
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.IO;
	using System.Threading;
	using System.Windows.Forms;
	using FreeImageAPI;

	internal static class ScrollValueGetter { internal static int Call(ScrollBar bar) => bar.Value; }
	internal static class SelectedItemGetter { internal static object Call(ComboBox box) => box.SelectedItem; }
	internal static class SharedHolder01 { internal static object CreateInstance(Type type) => Activator.CreateInstance(type); }
	internal static class SharedHolder03 { internal static void Invoke(ref FIBITMAP dib) => FreeImage.UnloadEx(ref dib); }
	internal static class SharedHolder05
	{
		internal static string Get() => Environment.MachineName;
		internal static string Invoke() => Environment.MachineName;
	}
	internal static class SharedHolder10 { internal static DateTime Invoke(ref DateTime value, int years) => value.AddYears(years); }
	internal static class SharedHolder11 { internal static UriBuilder CreateUriBuilder(string uri) => new UriBuilder(uri); }
	internal static class SharedHolder13 { internal static string Invoke(ref float value) => value.ToString(); }
	internal static class SharedHolder24 { internal static ToolTip Invoke(IContainer container) => new ToolTip(container); }
	internal static class SharedHolder27 { internal static string Call(byte[] bytes) => Convert.ToBase64String(bytes); }
	internal static class SharedHolder31 { internal static string Invoke(string name) => Environment.GetEnvironmentVariable(name); }
	internal static class SharedHolder32 { internal static void Run(Form form) => Application.Run(form); }
	internal static class SharedHolder34 { internal static Thread Invoke(ThreadStart start) => new Thread(start); }
	internal static class SharedHolder35
	{
		internal static bool Invoke(string a, string b) => a != b;
		internal static bool Matches(string a, string b) => a == b;
		internal static bool Query(string a, string b) => a != b;
	}
	internal static class SharedHolder36 { internal static Image Invoke(Stream stream) => Image.FromStream(stream); }
	internal static class SharedHolder38
	{
		internal static ToolTip Invoke() => new ToolTip();
		internal static ToolTip Query() => new ToolTip();
	}
}
