// Small helpers of 003_App (part 1, InstanceHolder082..ResponseReader): each stands for one framework call its callers name.
namespace App
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Drawing;
	using System.IO;
	using System.Text;
	using System.Windows.Forms;
	using Microsoft.Win32;
	using FileDialog = System.Windows.Forms.FileDialog;
	using O2S.Components.PDFRender4NET;

	internal static class InstanceHolder082 { internal static bool Call(CheckBox box) => box.Checked; internal static bool Get(CheckBox box) => box.Checked; }
	internal static class InstanceHolder09 { internal static void Call(Control control, int index) => control.TabIndex = index; }
	internal static class InstanceHolder10 { internal static RegistryKey CallOn(RegistryKey key, string name) => key.OpenSubKey(name); }
	internal static class InstanceHolder11 { internal static void CallOn(RegistryKey key) => key.Close(); }
	internal static class InstanceHolder12 { internal static void Apply(Control control) => control.Invalidate(); }
	internal static class InstanceHolder15 { internal static bool Run(string a, string b) => string.Equals(a, b); }
	internal static class InstanceHolder17 { internal static void Call(LinkLabel label, LinkLabelLinkClickedEventHandler handler) => label.LinkClicked += handler; }
	internal static class InstanceHolder172 { internal static int Run(PDFFile file) => file.PageCount; }
	internal static class InstanceHolder18 { internal static string Invoke(string s, int start) => s.Substring(start); }
	internal static class InstanceHolder19 { internal static void Call(ScrollBar bar, int value) => bar.Value = value; }
	internal static class InstanceHolder21 { internal static void Call(Control control, Size size) => control.Size = size; }
	internal static class InstanceHolder22 { internal static int Invoke(string s, char c) => s.IndexOf(c); }
	internal static class InstanceHolder222 { internal static void Call(BinaryReader reader) => reader.Close(); }
	internal static class InstanceHolder26 { internal static string[] Apply(string s, char[] separators) => s.Split(separators); internal static string[] Invoke(string s, char[] separators) => s.Split(separators); }
	internal static class InstanceHolder28 { internal static void Apply(ToolTip tip, string title) => tip.ToolTipTitle = title; internal static void Call(ToolTip tip, string title) => tip.ToolTipTitle = title; }
	internal static class InstanceHolder29 { internal static void Invoke(Hashtable table, object key) => table.Remove(key); }
	internal static class InstanceHolder312 { internal static void Call(RadioButton button, EventHandler handler) => button.CheckedChanged += handler; }
	internal static class InstanceHolder33 { internal static void Invoke(FileDialog dialog, string name) => dialog.FileName = name; }
	internal static class InstanceHolder35 { internal static bool Call(System.Threading.Thread thread) => thread.IsAlive; }
	internal static class InstanceHolder362 { internal static void Call(CheckBox box, bool value) => box.Checked = value; internal static void Invoke(CheckBox box, bool value) => box.Checked = value; }
	internal static class InstanceHolder38 { internal static void Apply(ToolTip tip, bool value) => tip.UseAnimation = value; internal static void Call(ToolTip tip, bool value) => tip.UseAnimation = value; }
	internal static class InstanceHolder39
	{
		internal static string CallOn(string s, int start, int length) => s.Substring(start, length);
		internal static string Invoke(string s, int start, int length) => s.Substring(start, length);
	}
	internal static class InstanceHolder412 { internal static void Call(ButtonBase button, bool value) => button.UseVisualStyleBackColor = value; }
	internal static class InstanceHolder44 { internal static string Invoke(FileDialog dialog) => dialog.FileName; internal static string Run(FileDialog dialog) => dialog.FileName; }
	internal static class InstanceHolder47 { internal static void Call(System.Threading.Thread thread) => thread.Start(); }
	internal static class InstanceHolder48 { internal static void Add(SortedList<string, string> list, string key, string value) => list.Add(key, value); }
	internal static class InstanceHolder51 { internal static void Apply(ComboBox.ObjectCollection items) => items.Clear(); }
	internal static class InstanceHolder52 { internal static float Call(Bitmap bitmap) => bitmap.PhysicalDimension.Width; }
	internal static class InstanceHolder54
	{
		internal static int Call(System.Diagnostics.Process process) => process.SessionId;
		internal static int GetValue(System.Diagnostics.Process process) => process.SessionId;
		internal static int Invoke(System.Diagnostics.Process process) => process.SessionId;
	}
	internal static class IntParser { internal static bool Call(string s, ref int value) => int.TryParse(s, out value); internal static bool Invoke(string s, ref int value) => int.TryParse(s, out value); }
	internal static class ItemCollectionHelper { internal static void Call(ComboBox.ObjectCollection items, object[] values) => items.AddRange(values); }
	internal static class KeyBytesReader { internal static byte[] CallOn(System.Security.Cryptography.Rfc2898DeriveBytes derive, int count) => derive.GetBytes(count); }
	internal static class KeyCollectionProvider { internal static ICollection Invoke(Hashtable table) => table.Keys; }
	internal static class KeyImporter { internal static void CallOn(System.Security.Cryptography.RSA rsa, string xml) => rsa.FromXmlString(xml); }
	internal static class LineFormatter { internal static string Format(object a, object b, object c) => string.Concat(a, b, c); internal static string Invoke(object a, object b, object c) => string.Concat(a, b, c); }
	internal static class ListAppender { internal static void CallOn(List<string> list, string item) => list.Add(item); }
	internal static class ListCounter { internal static int CallOn(List<string> list) => list.Count; }
	internal static class ListItemAdder { internal static void Apply(ComboBox.ObjectCollection items, object item) => items.Add(item); }
	internal static class MessageFormatter
	{
		internal static string Call(string a, string b) => string.Concat(a, b); internal static string Concat(string a, string b) => string.Concat(a, b);
		internal static string Format(string a, string b) => string.Concat(a, b); internal static string Invoke(string a, string b) => string.Concat(a, b);
	}
	internal static class MessageSerializer { internal static string Concat(object[] parts) => string.Concat(parts); internal static string Invoke(object[] parts) => string.Concat(parts); }
	internal static class MulticastDelegateHandle { internal static RuntimeTypeHandle GetTypeHandle() => typeof(MulticastDelegate).TypeHandle; }
	internal static class NameTransform { internal static string Invoke(string path) => Path.GetFileName(path); }
	internal static class NativeOverlappedResetter { internal static void Reset(ref System.Threading.NativeOverlapped overlapped) => overlapped = default(System.Threading.NativeOverlapped); }
	internal static class NodeAnvil { internal static void Call(Control control, Point location) => control.Location = location; }
	internal static class NodeCanyon { internal static int Invoke(ref DateTime value) => value.Hour; }
	internal static class NodeCapstone { internal static Version CallOn(OperatingSystem os) => os.Version; }
	internal static class NodeCrag { internal static Type GetType(System.Reflection.Assembly assembly, string name) => assembly.GetType(name); }
	internal static class NodeDingle { internal static void Invoke() => Application.Exit(); }
	internal static class NodeDovetail { internal static object Call(System.Resources.ResourceManager resources, string name) => resources.GetObject(name); }
	internal static class NodeEddy { internal static unsafe string DecodeText(ref byte first) { fixed (byte* p = &first) return new string((sbyte*)p); } }
	internal static class NodeFjord { internal static string Invoke(TextReader reader) => reader.ReadLine(); }
	internal static class NodeGlade { internal static RadioButton Invoke() => new RadioButton(); }
	internal static class NodeGorge { internal static System.Security.Cryptography.RSACryptoServiceProvider Call() => new System.Security.Cryptography.RSACryptoServiceProvider(); }
	internal static class NodeGulch { internal static List<string>.Enumerator CallOn(List<string> list) => list.GetEnumerator(); }
	internal static class NodeInterval { internal static CheckBox Invoke() => new CheckBox(); }
	internal static class NodeJunction { internal static void Call(Control control, bool performLayout) => control.ResumeLayout(performLayout); internal static void Invoke(Control control, bool performLayout) => control.ResumeLayout(performLayout); }
	internal static class NodeKnoll { internal static void Run(PDFFile file, string serial) => file.SerialNumber = serial; }
	internal static class NodeLattice { internal static void Run(Stream stream) => stream.Close(); }
	internal static class NodeLedge
	{
		internal static System.Security.Cryptography.CryptoStream Call(Stream stream, System.Security.Cryptography.ICryptoTransform transform, System.Security.Cryptography.CryptoStreamMode mode) => new System.Security.Cryptography.CryptoStream(stream, transform, mode);
	}
	internal static class NodeLintel { internal static Encoding Call() => Encoding.ASCII; }
	internal static class NodeLoch { internal static void Invoke(TrackBar bar, int value) => bar.Maximum = value; }
	internal static class NodeLoft { internal static ComboBox Invoke() => new ComboBox(); }
	internal static class NodeMesa { internal static void Apply(ToolTip tip, int delay) => tip.InitialDelay = delay; internal static void Call(ToolTip tip, int delay) => tip.InitialDelay = delay; }
	internal static class NodeMetope { internal static void Call(ToolStripItem item, bool value) => item.Enabled = value; internal static void Invoke(ToolStripItem item, bool value) => item.Enabled = value; }
	internal static class NodeMoor { internal static float Call(Bitmap bitmap) => bitmap.PhysicalDimension.Height; }
	internal static class NodeNarrows { internal static string CallOn(string s, char[] chars) => s.TrimEnd(chars); }
	internal static class NodeNimbus { internal static RegistryKey CallOn(RegistryKey key, string name, bool writable) => key.OpenSubKey(name, writable); }
	internal static class NodeNoggin { internal static int CallOn(Version version) => version.Major; }
	internal static class NodeOasis { internal static bool Invoke(string a, string b) => string.Equals(a, b); internal static bool Query(string a, string b) => string.Equals(a, b); }
	internal static class NodeOculus { internal static void Invoke(FileDialog dialog, bool value) => dialog.AddExtension = value; }
	internal static class NodePeak { internal static void Apply(ProgressBar bar, int value) => bar.Value = value; }
	internal static class NodePrairie
	{
		internal static string Call(string a, string b, string c, string d) => string.Concat(a, b, c, d); internal static string Concat(string a, string b, string c, string d) => string.Concat(a, b, c, d);
		internal static string Invoke(string a, string b, string c, string d) => string.Concat(a, b, c, d);
	}
	internal static class NodeQuadrant { internal static byte[] CallOn(System.Security.Cryptography.HashAlgorithm hash, Stream stream) => hash.ComputeHash(stream); }
	internal static class NodeQuill { internal static List<byte[]> CreateList() => new List<byte[]>(); }
	internal static class NodeQuoin { internal static DateTime FromValue(long value) => DateTime.FromBinary(value); }
	internal static class NodeRafter { internal static void Apply(ToolTip tip, bool value) => tip.ShowAlways = value; internal static void Call(ToolTip tip, bool value) => tip.ShowAlways = value; }
	internal static class NodeRail { internal static string Convert(string s) => s.ToLower(); internal static string Invoke(string s) => s.ToLower(); }
	internal static class NodeRampart { internal static void Invoke(Form form, IButtonControl button) => form.AcceptButton = button; }
	internal static class NodeReef { internal static float Call(Bitmap bitmap) => bitmap.VerticalResolution; }
	internal static class NodeSpandrel { internal static void Invoke(FileDialog dialog, string filter) => dialog.Filter = filter; internal static void Run(FileDialog dialog, string filter) => dialog.Filter = filter; }
	internal static class NodeTerrace { internal static bool Invoke(IntPtr a, IntPtr b) => a != b; }
	internal static class NodeTrail { internal static string Invoke() => Environment.UserName; }
	internal static class NodeTransom { internal static void Assign(HostBase host, MainForm form) => host.FormMain = form; }
	internal static class NodeTruss { internal static void Invoke(ContainerControl control, AutoScaleMode mode) => control.AutoScaleMode = mode; }
	internal static class NodeTundra { internal static Microsoft.Win32.SafeHandles.SafeFileHandle Invoke(IntPtr handle, bool ownsHandle) => new Microsoft.Win32.SafeHandles.SafeFileHandle(handle, ownsHandle); }
	internal static class NodeUnderbrush { internal static System.Security.Cryptography.ICryptoTransform CallOn(System.Security.Cryptography.SymmetricAlgorithm cipher, byte[] key, byte[] iv) => cipher.CreateDecryptor(key, iv); }
	internal static class NodeUnderstory { internal static void Invoke(int milliseconds) => System.Threading.Thread.Sleep(milliseconds); }
	internal static class NodeVault { internal static void Invoke(Control control, Size size) => control.ClientSize = size; }
	internal static class NodeVoussoir
	{
		internal static object InvokeMember(Type type, string name, System.Reflection.BindingFlags flags, System.Reflection.Binder binder, object target, object[] args) => type.InvokeMember(name, flags, binder, target, args);
	}
	internal static class NodeWainscot { internal static void Call(Array source, int sourceIndex, Array destination, int destinationIndex, int length) => Array.Copy(source, sourceIndex, destination, destinationIndex, length); }
	internal static class NodeWeald { internal static System.Security.Cryptography.SHA1Managed Call() => new System.Security.Cryptography.SHA1Managed(); }
	internal static class NodeWinch { internal static bool Invoke(string s, ref bool value) => bool.TryParse(s, out value); }
	internal static class NodeXeric { internal static Control.ControlCollection Call(Control control) => control.Controls; internal static Control.ControlCollection Invoke(Control control) => control.Controls; }
	internal static class NodeYardstick { internal static bool Call(RadioButton button) => button.Checked; }
	internal static class NodeYew { internal static string GetPath(UriBuilder builder) => builder.Path; }
	internal static class NodeZigzag { internal static string CallOn(string s) => s.ToUpper(); }
	internal static class NodeZone { internal static string Call(ref List<string>.Enumerator enumerator) => enumerator.Current; }
	internal static class Normalizer { internal static string Call(string path) => Path.GetDirectoryName(path); internal static string GetDirectory(string path) => Path.GetDirectoryName(path); }
	internal static class ObjectArrayFactory { internal static object[] CreateArray(int length) => new object[length]; }
	internal static class ObjectTypeHandle { internal static RuntimeTypeHandle GetTypeHandle() => typeof(object).TypeHandle; }
	internal static class PageRenderer { internal static Bitmap Run(PDFFile file, int pageIndex, float dpi) => file.GetPageImage(pageIndex, dpi); }
	internal static class PdfDisposer { internal static void Run(PDFFile file) => file.Dispose(); }
	internal static class ProcessLauncher { internal static System.Diagnostics.Process Invoke(string fileName) => System.Diagnostics.Process.Start(fileName); }
	internal static class RadioSetter { internal static void Call(RadioButton button, bool value) => button.Checked = value; }
	internal static class ReaderCloser { internal static void Invoke(TextReader reader) => reader.Close(); }
	internal static class RegistryValueWriter { internal static void CallOn(RegistryKey key, string name, object value) => key.SetValue(name, value); }
	internal static class ResponseReader { internal static string Unescape(string text) => Uri.UnescapeDataString(text); }
}
