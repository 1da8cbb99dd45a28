// Small helpers of App (part 2): each stands for one framework call named by the obfuscated call sites.
namespace App
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Drawing;
	using System.IO;
	using System.Reflection;
	using System.Security.Cryptography;
	using System.Text;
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
	internal static class SharedHolder38 { internal static ToolTip Query() => new ToolTip(); }
	internal static class SharedHolder40 { internal static void Invoke(Form form, FormBorderStyle style) => form.FormBorderStyle = style; }
	internal static class SharedHolder41 { internal static bool Call(ref List<string>.Enumerator e) => e.MoveNext(); }
	internal static class SharedHolder46
	{
		internal static string Call(string format, object arg) => string.Format(format, arg);
		internal static string Format(string format, object arg) => string.Format(format, arg);
		internal static string Invoke(string format, object arg) => string.Format(format, arg);
	}
	internal static class SharedHolder54 { internal static LinkLabel Invoke() => new LinkLabel(); }
	internal static class SignatureChecker { internal static bool CallOn(RSACryptoServiceProvider rsa, byte[] data, object hashAlg, byte[] signature) => rsa.VerifyData(data, hashAlg, signature); }
	internal static class SingletonHolder003 { internal static Assembly GetAssembly() => Assembly.GetExecutingAssembly(); }
	internal static class SingletonHolder006 { internal static void Invoke(TextWriter writer) => writer.Flush(); }
	internal static class SingletonHolder007
	{
		internal static void Call(TextWriter writer, string line) => writer.WriteLine(line);
		internal static void Invoke(TextWriter writer, string line) => writer.WriteLine(line);
	}
	internal static class SingletonHolder010 { internal static HScrollBar Invoke() => new HScrollBar(); }
	internal static class SingletonHolder014
	{
		internal static void Invoke(FileDialog dialog, string title) => dialog.Title = title;
		internal static void Run(FileDialog dialog, string title) => dialog.Title = title;
	}
	internal static class SingletonHolder018 { internal static UTF8Encoding Call() => new UTF8Encoding(); }
	internal static class SingletonHolder019 { internal static void Call(Array source, Array target, int length) => Array.Copy(source, target, length); }
	internal static class SingletonHolder021 { internal static void Call(ListControl control, bool value) => control.FormattingEnabled = value; }
	internal static class SingletonHolder024 { internal static void Invoke(TrackBar bar, int value) => bar.Value = value; }
	internal static class SingletonHolder025 { internal static string Call(byte[] bytes) => BitConverter.ToString(bytes); }
	internal static class SingletonHolder030 { internal static string Invoke(string a, string b, string c) => string.Concat(a, b, c); }
	internal static class SingletonHolder031 { internal static void Call(Control control, bool value) => control.TabStop = value; }
	internal static class SingletonHolder033 { internal static string Invoke(FileInfo file) => file.FullName; }
	internal static class SingletonHolder040 { internal static bool Invoke(Hashtable table, object key) => table.ContainsKey(key); }
	internal static class SingletonHolder042 { internal static void Apply(Button button) => button.PerformClick(); }
	internal static class SingletonHolder044 { internal static long Run(Stream stream) => stream.Length; }
	internal static class SingletonHolder048 { internal static bool IsEmpty(string value) => string.IsNullOrEmpty(value); }
	internal static class SingletonHolder049 { internal static void Apply(ProgressBar bar, int value) => bar.Value = value; }
	internal static class SingletonHolder050
	{
		internal static void Apply(ToolTip tip, int delay) => tip.ReshowDelay = delay;
		internal static void Call(ToolTip tip, int delay) => tip.ReshowDelay = delay;
	}
	internal static class SingletonHolder053 { internal static Label Invoke() => new Label(); }
	internal static class SingletonHolder059 { internal static void Invoke(Form form, EventHandler handler) => form.Load += handler; }
	internal static class SingletonHolder063 { internal static void Call(Control.ControlCollection controls, Control control) => controls.Add(control); }
	internal static class SingletonHolder064 { internal static void Call(ComboBox box, ComboBoxStyle style) => box.DropDownStyle = style; }
	internal static class SingletonHolder066
	{
		internal static DialogResult Apply(Form form) => form.ShowDialog();
		internal static DialogResult ShowDialog(Form form) => form.ShowDialog();
	}
	internal static class SingletonHolder067 { internal static int Run(Random random, int min, int max) => random.Next(min, max); }
	internal static class SingletonHolder068 { internal static Assembly LoadAssembly(string name) => Assembly.Load(name); }
	internal static class SingletonHolder069 { internal static void Call(Control control, EventHandler handler) => control.Click += handler; }
	internal static class SingletonHolder070 { internal static bool Invoke() => SystemInformation.TerminalServerSession; }
	internal static class SingletonHolder072 { internal static StringBuilder Call(string value) => new StringBuilder(value); }
	internal static class SingletonHolder076 { internal static ComponentResourceManager Invoke(Type type) => new ComponentResourceManager(type); }
	internal static class SingletonHolder078 { internal static void Call(string path, byte[] bytes) => File.WriteAllBytes(path, bytes); }
	internal static class SingletonHolder079 { internal static char[] CallOn(string text) => text.ToCharArray(); }
	internal static class SingletonHolder081 { internal static int Invoke(ref DateTime value) => value.Millisecond; }
	internal static class SingletonHolder086 { internal static void Call(RadioButton button, bool value) => button.Checked = value; }
	internal static class SingletonHolder097 { internal static void Invoke(Form form, Icon icon) => form.Icon = icon; }
	internal static class SingletonHolder098 { internal static Type Invoke(RuntimeTypeHandle handle) => Type.GetTypeFromHandle(handle); }
	internal static class SingletonHolder106 { internal static GroupBox Invoke() => new GroupBox(); }
	internal static class SingletonHolder107 { internal static byte[] GetItem(List<byte[]> list, int index) => list[index]; }
	internal static class SingletonHolder114
	{
		internal static bool Call(string path) => File.Exists(path);
		internal static bool Exists(string path) => File.Exists(path);
		internal static bool Invoke(string path) => File.Exists(path);
	}
	internal static class SingletonHolder117
	{
		internal static int Call(byte[] bytes, int index) => BitConverter.ToInt32(bytes, index);
		internal static int ToInt32(byte[] bytes, int index) => BitConverter.ToInt32(bytes, index);
	}
	internal static class SingletonHolder122 { internal static SaveFileDialog Invoke() => new SaveFileDialog(); }
	internal static class SingletonHolder124 { internal static bool Invoke(FileInfo file) => file.Exists; }
	internal static class SingletonHolder126 { internal static int Invoke(ref DateTime value) => value.Day; }
	internal static class SingletonHolder130 { internal static void Call(Thread thread) => thread.Abort(); }
	internal static class SingletonHolder135 { internal static string Run(Exception ex) => ex.StackTrace; }
	internal static class SingletonHolder143 { internal static string Invoke(string path) => Path.GetExtension(path); }
	internal static class SingletonHolder145 { internal static string Query() => Environment.NewLine; }
	internal static class StreamArrayReader { internal static byte[] CallOn(MemoryStream stream) => stream.ToArray(); }
	internal static class StreamCloser { internal static void CallOn(Stream stream) => stream.Close(); }
	internal static class StringArrayFactory { internal static string[] CreateArray(int length) => new string[length]; }
	internal static class StringEncoding { internal static byte[] CallOn(Encoding encoding, string text) => encoding.GetBytes(text); }
	internal static class StringEquality
	{
		internal static bool AreEqual(string a, string b) => a == b;
		internal static bool CallOn(string a, string b) => a == b;
		internal static bool Invoke(string a, string b) => a == b;
	}
	internal static class StringFormatter
	{
		internal static string Call(string text, string oldValue, string newValue) => text.Replace(oldValue, newValue);
		internal static string CallOn(string text, string oldValue, string newValue) => text.Replace(oldValue, newValue);
		internal static string Run(string text, string oldValue, string newValue) => text.Replace(oldValue, newValue);
	}
	internal static class StringJoiner
	{
		internal static string Invoke(string[] parts) => string.Concat(parts);
		internal static string Query(string[] parts) => string.Concat(parts);
	}
	internal static class TableEntryWriter { internal static void Invoke(Hashtable table, object key, object value) => table.Add(key, value); }
	internal static class TableValueReader { internal static object Invoke(Hashtable table, object key) => table[key]; }
	internal static class TextAlignmentSetter { internal static void Invoke(TrackBar bar, int value) => bar.Minimum = value; }
	internal static class TextDecoder { internal static string CallOn(Encoding encoding, byte[] bytes, int index, int count) => encoding.GetString(bytes, index, count); }
	internal static class TextSearcher { internal static int CallOn(string text, string value) => text.IndexOf(value); }
	internal static class TextSetter
	{
		internal static void Apply(Control control, string text) => control.Text = text;
		internal static void Call(Control control, string text) => control.Text = text;
		internal static void Invoke(Control control, string text) => control.Text = text;
	}
	internal static class TooltipActiveSetter
	{
		internal static void Apply(ToolTip tip, bool value) => tip.Active = value;
		internal static void Call(ToolTip tip, bool value) => tip.Active = value;
	}
	internal static class TooltipDurationSetter
	{
		internal static void Apply(ToolTip tip, int delay) => tip.AutoPopDelay = delay;
		internal static void Call(ToolTip tip, int delay) => tip.AutoPopDelay = delay;
	}
	internal static class ToolTipFadingSetter
	{
		internal static void Apply(ToolTip tip, bool value) => tip.UseFading = value;
		internal static void Call(ToolTip tip, bool value) => tip.UseFading = value;
	}
	internal static class TooltipIconSetter
	{
		internal static void Apply(ToolTip tip, ToolTipIcon icon) => tip.ToolTipIcon = icon;
		internal static void Call(ToolTip tip, ToolTipIcon icon) => tip.ToolTipIcon = icon;
	}
	internal static class TooltipSetter
	{
		internal static void Apply(ToolTip tip, Control control, string text) => tip.SetToolTip(control, text);
		internal static void Call(ToolTip tip, Control control, string text) => tip.SetToolTip(control, text);
	}
	internal static class TypeHandleHolder07 { internal static RuntimeTypeHandle GetTypeHandle() => typeof(OptionsForm).TypeHandle; }
	internal static class UserNameFormatter { internal static string Run(string name) => name.Trim(); }
	internal static class VersionFormatter { internal static string GetProductVersion(FileVersionInfo info) => info.ProductVersion; }
	internal static class VersionReader { internal static FileVersionInfo GetVersionInfo(string path) => FileVersionInfo.GetVersionInfo(path); }
	internal static class WindowHandleGetter { internal static IntPtr Query(Control control) => control.Handle; }
	internal static class WriterCloser
	{
		internal static void Call(TextWriter writer) => writer.Close();
		internal static void Invoke(TextWriter writer) => writer.Close();
	}
}
