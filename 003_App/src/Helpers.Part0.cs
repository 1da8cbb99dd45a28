// Small helpers of 003_App (part 0, ArrayCounter..InstanceHolder08): each stands for one framework call its callers name.
namespace App
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Diagnostics;
    using System.IO;
    using System.Reflection;
    using System.Reflection.Emit;
    using System.Runtime.InteropServices;
    using System.Security.Cryptography;
    using System.Text;
    using System.Windows.Forms;
    using Microsoft.Win32.SafeHandles;

    internal static class ArrayCounter { internal static int CallOn(string s) => s.Length; internal static int Count(string s) => s.Length; internal static int Invoke(string s) => s.Length; }
    internal static class AssemblyLocator { internal static Assembly Call() => Assembly.GetExecutingAssembly(); }
    internal static class AutoSizeSetter { internal static void Call(Control control, bool value) => control.AutoSize = value; }
    internal static class BitmapMetricReader { internal static float Call(Bitmap bitmap) => bitmap.HorizontalResolution; }
    internal static class BlockFlusher { internal static void CallOn(CryptoStream stream) => stream.FlushFinalBlock(); }
    internal static class BoolBoxer { internal static string Box(ref bool value) => value.ToString(); internal static string Invoke(ref bool value) => value.ToString(); }
    internal static class BoolParser { internal static bool Invoke(string text) => bool.Parse(text); internal static bool Parse(string text) => bool.Parse(text); }
    internal static class BufferStreamFactory { internal static MemoryStream Call(byte[] buffer) => new MemoryStream(buffer); }
    internal static class BuilderFactory { internal static StringBuilder Call(int capacity) => new StringBuilder(capacity); }
    internal static class BuilderLength { internal static int CallOn(StringBuilder builder) => builder.Length; }
    internal static class ButtonEnabledReader { internal static bool Apply(Control control) => control.Enabled; internal static bool Call(Control control) => control.Enabled; }
    internal static class ButtonEnabler { internal static void Apply(Control control, bool value) => control.Enabled = value; internal static void Call(Control control, bool value) => control.Enabled = value; }
    internal static class ButtonFactory { internal static Button Invoke() => new Button(); }
    internal static class ByteArrayFactory { internal static byte[] CreateArray(int length) => new byte[length]; }
    internal static class ByteWriter { internal static void CallOn(Stream stream, byte[] buffer, int offset, int count) => stream.Write(buffer, offset, count); }
    internal static class ChannelErrorFactory { internal static Win32Exception Invoke() => new Win32Exception(); }
    internal static class CharArrayFactory { internal static char[] CreateArray(int length) => new char[length]; }
    internal static class CharReverser { internal static void Call(char[] chars) => Array.Reverse(chars); }
    internal static class CipherFactory { internal static RijndaelManaged Call() => new RijndaelManaged(); }
    internal static class CollectionFactory { internal static SortedList<string, string> Create() => new SortedList<string, string>(); }
    internal static class ComboItemsAccessor { internal static ComboBox.ObjectCollection Apply(ComboBox combo) => combo.Items; internal static ComboBox.ObjectCollection Call(ComboBox combo) => combo.Items; }
    internal static class ComboSelectedTextGetter
    {
        internal static string Call(Control control) => control.Text; internal static string Get(Control control) => control.Text;
        internal static string Invoke(Control control) => control.Text; internal static string Run(Control control) => control.Text;
    }
    internal static class ContainerFactory { internal static Container Invoke() => new Container(); }
    internal static class ControlShower { internal static void Call(Control control) => control.PerformLayout(); internal static void Invoke(Control control) => control.PerformLayout(); }
    internal static class ControlStateChecker { internal static bool Apply(Control control) => control.InvokeRequired; internal static bool Query(Control control) => control.InvokeRequired; }
    internal static class ControlStateSetter { internal static void Call(Control control, bool value) => control.Enabled = value; }
    internal static class DatePartFormatter { internal static int Invoke(ref DateTime value) => value.Year; }
    internal static class DefaultEncoding { internal static Encoding Call() => Encoding.Default; }
    internal static class Holder123 { internal static object Apply(Control control, Delegate method, object[] args) => control.Invoke(method, args); internal static object Query(Control control, Delegate method, object[] args) => control.Invoke(method, args); }
    internal static class Holder125 { internal static string CallOn(Assembly assembly) => assembly.Location; }
    internal static class Holder91 { internal static string CallOn(string s) => s.Trim(); internal static string Invoke(string s) => s.Trim(); internal static string Normalize(string s) => s.Trim(); }
    internal static class Holder97 { internal static int Invoke(ref DateTime value) => value.Month; }
    internal static class Holder134 { internal static DateTime Invoke() => DateTime.Now; }
    internal static class Holder145 { internal static bool Run(string a, string b) => string.Equals(a, b); }
    internal static class DefaultHolder05 { internal static string Call(string name) => CryptoConfig.MapNameToOID(name); }
    internal static class DefaultHolder23 { internal static void Invoke(ContainerControl control, SizeF value) => control.AutoScaleDimensions = value; }
    internal static class DefaultHolder25 { internal static void Invoke(Form form, bool value) => form.MaximizeBox = value; }
    internal static class DefaultHolder26 { internal static Bitmap Invoke(FreeImageAPI.FIBITMAP dib) => FreeImageAPI.FreeImage.GetBitmap(dib); }
    internal static class DefaultHolder30 { internal static O2S.Components.PDFRender4NET.PDFFile Invoke(Stream stream) => O2S.Components.PDFRender4NET.PDFFile.Open(stream); }
    internal static class DefaultHolder33 { internal static void Invoke(EventHandler handler) => Application.ApplicationExit += handler; }
    internal static class DefaultHolder34 { internal static FileStream Call(string path) => File.OpenRead(path); }
    internal static class DefaultHolder42 { internal static Bitmap Invoke(string path) => new Bitmap(path); }
    internal static class DefaultHolder45 { internal static string Call(int value) => value.ToString(); internal static string ToText(bool value) => value.ToString(); }
    internal static class DialogFlagSetter { internal static void Invoke(SaveFileDialog dialog, bool value) => dialog.OverwritePrompt = value; }
    internal static class DialogRunner { internal static DialogResult Invoke(CommonDialog dialog) => dialog.ShowDialog(); }
    internal static class DialogShower { internal static DialogResult Run(CommonDialog dialog) => dialog.ShowDialog(); }
    internal static class DictionaryHelper { internal static bool Invoke(Dictionary<string, string> values, string key) => values.ContainsKey(key); }
    internal static class DirectoryCreator { internal static DirectoryInfo Invoke(string path) => Directory.CreateDirectory(path); }
    internal static class DirectoryDeleter { internal static void Invoke(string path, bool recursive) => Directory.Delete(path, recursive); }
    internal static class EnumeratorAdvancer { internal static bool Invoke(IEnumerator enumerator) => enumerator.MoveNext(); }
    internal static class FileCopier { internal static void Invoke(string source, string target, bool overwrite) => File.Copy(source, target, overwrite); }
    internal static class FileInfoFactory { internal static FileInfo Invoke(string path) => new FileInfo(path); }
    internal static class FileMover { internal static void Invoke(string source, string target) => File.Move(source, target); }
    internal static class FileOpener { internal static FileStream Invoke(string path, FileMode mode) => File.Open(path, mode); }
    internal static class FileStreamFactory { internal static FileStream Invoke(SafeFileHandle handle, FileAccess access, int bufferSize, bool isAsync) => new FileStream(handle, access, bufferSize, isAsync); }
    internal static class FolderLocator { internal static string Invoke(Environment.SpecialFolder folder) => Environment.GetFolderPath(folder); }
    // base.Dispose(disposing) of the caller's Dispose override: a non-virtual call of Form.Dispose(bool) (a virtual one would recurse).
    internal static class FormBaseDisposer
    {
        static readonly Action<Form, bool> BaseDispose = Build();
        static Action<Form, bool> Build() { var m = new DynamicMethod("BaseDispose", null, new[] { typeof(Form), typeof(bool) }, typeof(Form), true); var il = m.GetILGenerator(); il.Emit(OpCodes.Ldarg_0); il.Emit(OpCodes.Ldarg_1); il.Emit(OpCodes.Call, typeof(Form).GetMethod("Dispose", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(bool) }, null)); il.Emit(OpCodes.Ret); return (Action<Form, bool>)m.CreateDelegate(typeof(Action<Form, bool>)); }
        internal static void Invoke(Form form, bool disposing) => BaseDispose(form, disposing);
    }
    internal static class FormClosedBinder { internal static void Invoke(Form form, FormClosedEventHandler handler) => form.FormClosed += handler; }
    internal static class FormInitializer { internal static void Call(Control control) => control.SuspendLayout(); internal static void Invoke(Control control) => control.SuspendLayout(); }
    internal static class FormPositioner { internal static void Invoke(Form form, FormStartPosition position) => form.StartPosition = position; }
    internal static class HashProvider { internal static byte[] CallOn(HashAlgorithm hash, byte[] data) => hash.ComputeHash(data); }
    internal static class HashtableFactory { internal static Hashtable Invoke() => new Hashtable(); }
    internal static class Holder07 { internal static FreeImageAPI.FIBITMAP Invoke(Stream stream) => FreeImageAPI.FreeImage.LoadFromStream(stream); }
    internal static class Holder101 { internal static void Call(Control control, bool value) => control.TabStop = value; }
    internal static class Holder102 { internal static void Call(Image image) => image.Dispose(); }
    internal static class Holder108 { internal static void CallOn(SymmetricAlgorithm cipher, CipherMode mode) => cipher.Mode = mode; }
    internal static class Holder109 { internal static Random Invoke() => new Random(); }
    internal static class Holder110 { internal static SHA512 Call() => SHA512.Create(); }
    internal static class Holder111 { internal static object Invoke(IEnumerator enumerator) => enumerator.Current; }
    internal static class Holder115 { internal static SHA512Managed Call() => new SHA512Managed(); }
    internal static class Holder120 { internal static StreamReader Invoke(string path) => new StreamReader(path); internal static StreamReader Invoke(Stream stream) => new StreamReader(stream); }
    internal static class Holder122 { internal static string Call(char[] chars) => new string(chars); }
    internal static class Holder124 { internal static byte[] Call(string path) => File.ReadAllBytes(path); }
    internal static class Holder133 { internal static OperatingSystem Call() => Environment.OSVersion; }
    internal static class Holder136 { internal static string Invoke(Dictionary<string, string> values, string key) => values[key]; }
    internal static class Holder139 { internal static bool Invoke(IntPtr a, IntPtr b) => a == b; }
    internal static class Holder141 { internal static string Call(object value) => value.ToString(); internal static string CallOn(StringBuilder builder) => builder.ToString(); internal static string Invoke(string value) => value.ToString(); }
    internal static class Holder142 { internal static void Call(Control control, string name) => control.Name = name; internal static void Invoke(Control control, string name) => control.Name = name; }
    internal static class Holder147 { internal static void Invoke(Form form, bool value) => form.TopMost = value; }
    internal static class Holder15 { internal static long Parse(string text) => long.Parse(text); }
    internal static class Holder17 { internal static byte[] Call(string text) => Convert.FromBase64String(text); }
    internal static class Holder19 { internal static void Call(CheckBox box, CheckState state) => box.CheckState = state; }
    internal static class Holder24 { internal static void Invoke(HostBase.CompletedHandler handler) => handler(); }
    internal static class Holder29 { internal static int Invoke(string text) => int.Parse(text); }
    internal static class Holder30 { internal static Process Get() => Process.GetCurrentProcess(); internal static Process Invoke() => Process.GetCurrentProcess(); }
    internal static class Holder31 { internal static string Call(string path) => File.ReadAllText(path); }
    internal static class Holder33 { internal static void CallOn(SymmetricAlgorithm cipher, PaddingMode padding) => cipher.Padding = padding; }
    internal static class Holder36 { internal static StreamWriter Invoke(string path) => new StreamWriter(path); internal static StreamWriter Invoke(Stream stream) => new StreamWriter(stream); }
    internal static class Holder39 { internal static MemoryStream Call() => new MemoryStream(); }
    internal static class Holder54 { internal static IntPtr Invoke(IntPtr buffer) => Marshal.ReadIntPtr(buffer); }
    internal static class Holder59
    {
        internal static string Box<T>(ref T value) where T : struct => value.ToString(); internal static string Invoke<T>(ref T value) where T : struct => value.ToString();
        internal static string ToText<T>(ref T value) where T : struct => value.ToString();
    }
    internal static class Holder61
    {
        internal static string Call(Exception ex) => ex.Message; internal static string CallOn(Exception ex) => ex.Message; internal static string Get(Exception ex) => ex.Message;
        internal static string GetMessage(Exception ex) => ex.Message; internal static string Invoke(Exception ex) => ex.Message; internal static string Run(Exception ex) => ex.Message;
    }
    internal static class Holder65 { internal static void Invoke(Form form) => form.Dispose(); }
    internal static class Holder68 { internal static void CallOn(RSACryptoServiceProvider rsa, bool value) => rsa.PersistKeyInCsp = value; }
    internal static class Holder72 { internal static bool Invoke(string path) => Directory.Exists(path); }
    internal static class Holder73 { internal static FreeImageAPI.FIBITMAP Invoke(string path) => FreeImageAPI.FreeImage.LoadEx(path); }
    internal static class Holder76 { internal static ICryptoTransform CallOn(SymmetricAlgorithm cipher, byte[] key, byte[] iv) => cipher.CreateEncryptor(key, iv); }
    internal static class Holder79 { internal static Rfc2898DeriveBytes Call(string password, byte[] salt) => new Rfc2898DeriveBytes(password, salt); }
    internal static class Holder80 { internal static string GetCodeBase(Assembly assembly) => assembly.CodeBase; }
    internal static class Holder83 { internal static void Call(IDisposable item) => item.Dispose(); internal static void CallOn(IDisposable item) => item.Dispose(); internal static void Invoke(IDisposable item) => item.Dispose(); }
    internal static class Holder85 { internal static void Call(ScrollBar bar, int value) => bar.Minimum = value; }
    internal static class Holder86 { internal static IEnumerator Invoke(IEnumerable items) => items.GetEnumerator(); }
    internal static class ImageAssigner { internal static void Call(PictureBox box, Image image) => box.Image = image; internal static void Run(PictureBox box, Image image) => box.Image = image; }
    internal static class IndexReader { internal static int Get(TrackBar bar) => bar.Value; internal static int Invoke(TrackBar bar) => bar.Value; }
    internal static class InstanceHolder012 { internal static int CallOn(Stream stream, byte[] buffer, int offset, int count) => stream.Read(buffer, offset, count); }
    internal static class InstanceHolder042 { internal static void Apply(ComboBox box, int index) => box.SelectedIndex = index; internal static void Call(ComboBox box, int index) => box.SelectedIndex = index; }
    internal static class InstanceHolder05 { internal static object CallOn(Microsoft.Win32.RegistryKey key, string name) => key.GetValue(name); }
    internal static class InstanceHolder07 { internal static string CallOn(Encoding encoding, byte[] bytes) => encoding.GetString(bytes); }
    internal static class InstanceHolder08 { internal static bool CallOn(string text, string value) => text.Contains(value); internal static bool Invoke(string text, string value) => text.Contains(value); }
}
