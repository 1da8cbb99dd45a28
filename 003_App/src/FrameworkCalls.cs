// The framework calls named by the licence checks and DelegateBinder: each class stands for one call.
namespace App
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Reflection;
    using System.Security.Cryptography;
    using System.Text;
    using System.Windows.Forms;
    using Microsoft.Win32;

    internal static class ArrayCounter { internal static int CallOn(string s) => s.Length; }
    internal static class AssemblyLocator { internal static Assembly Call() => Assembly.GetExecutingAssembly(); }
    internal static class BlockFlusher { internal static void CallOn(CryptoStream stream) => stream.FlushFinalBlock(); }
    internal static class BufferStreamFactory { internal static MemoryStream Call(byte[] buffer) => new MemoryStream(buffer); }
    internal static class BuilderFactory { internal static StringBuilder Call(int capacity) => new StringBuilder(capacity); }
    internal static class BuilderLength { internal static int CallOn(StringBuilder builder) => builder.Length; }
    internal static class ByteArrayFactory { internal static byte[] CreateArray(int length) => new byte[length]; }
    internal static class ByteWriter { internal static void CallOn(Stream stream, byte[] buffer, int offset, int count) => stream.Write(buffer, offset, count); }
    internal static class CharReverser { internal static void Call(char[] chars) => Array.Reverse(chars); }
    internal static class CipherFactory { internal static RijndaelManaged Call() => new RijndaelManaged(); }
    internal static class CollectionFactory { internal static SortedList<string, string> Create() => new SortedList<string, string>(); }
    internal static class DefaultEncoding { internal static Encoding Call() => Encoding.Default; }
    internal static class Holder125 { internal static string CallOn(Assembly assembly) => assembly.Location; }
    internal static class Holder91
    {
        internal static string CallOn(string s) => s.Trim();
        internal static string Normalize(string s) => s.Trim();
    }
    internal static class Holder134 { internal static DateTime Invoke() => DateTime.Now; }
    internal static class DefaultHolder05 { internal static string Call(string name) => CryptoConfig.MapNameToOID(name); }
    internal static class DefaultHolder34 { internal static FileStream Call(string path) => File.OpenRead(path); }
    internal static class DefaultHolder45 { internal static string Call(int value) => value.ToString(); }
    internal static class DictionaryHelper { internal static bool Invoke(Dictionary<string, string> values, string key) => values.ContainsKey(key); }
    internal static class HashProvider { internal static byte[] CallOn(HashAlgorithm hash, byte[] data) => hash.ComputeHash(data); }
    internal static class Holder108 { internal static void CallOn(SymmetricAlgorithm cipher, CipherMode mode) => cipher.Mode = mode; }
    internal static class Holder110 { internal static SHA512 Call() => SHA512.Create(); }
    internal static class Holder115 { internal static SHA512Managed Call() => new SHA512Managed(); }
    internal static class Holder122 { internal static string Call(char[] chars) => new string(chars); }
    internal static class Holder124 { internal static byte[] Call(string path) => File.ReadAllBytes(path); }
    internal static class Holder133 { internal static OperatingSystem Call() => Environment.OSVersion; }
    internal static class Holder136 { internal static string Invoke(Dictionary<string, string> values, string key) => values[key]; }
    internal static class Holder141
    {
        internal static string CallOn(StringBuilder builder) => builder.ToString();
        internal static string Invoke(string value) => value.ToString();
    }
    internal static class Holder15 { internal static long Parse(string text) => long.Parse(text); }
    internal static class Holder17 { internal static byte[] Call(string text) => Convert.FromBase64String(text); }
    internal static class Holder30 { internal static Process Get() => Process.GetCurrentProcess(); }
    internal static class Holder31 { internal static string Call(string path) => File.ReadAllText(path); }
    internal static class Holder33 { internal static void CallOn(SymmetricAlgorithm cipher, PaddingMode padding) => cipher.Padding = padding; }
    internal static class Holder39 { internal static MemoryStream Call() => new MemoryStream(); }
    internal static class Holder59 { internal static string ToText<T>(ref T value) where T : struct => value.ToString(); }
    internal static class Holder61 { internal static string CallOn(Exception ex) => ex.Message; }
    internal static class Holder68 { internal static void CallOn(RSACryptoServiceProvider rsa, bool value) => rsa.PersistKeyInCsp = value; }
    internal static class Holder76 { internal static ICryptoTransform CallOn(SymmetricAlgorithm cipher, byte[] key, byte[] iv) => cipher.CreateEncryptor(key, iv); }
    internal static class Holder79 { internal static Rfc2898DeriveBytes Call(string password, byte[] salt) => new Rfc2898DeriveBytes(password, salt); }
    internal static class Holder83 { internal static void CallOn(IDisposable item) => item.Dispose(); }
    internal static class InstanceHolder012 { internal static int CallOn(Stream stream, byte[] buffer, int offset, int count) => stream.Read(buffer, offset, count); }
    internal static class InstanceHolder05 { internal static object CallOn(Microsoft.Win32.RegistryKey key, string name) => key.GetValue(name); }
    internal static class InstanceHolder07 { internal static string CallOn(Encoding encoding, byte[] bytes) => encoding.GetString(bytes); }
    internal static class InstanceHolder08 { internal static bool CallOn(string text, string value) => text.Contains(value); }
    internal static class InstanceHolder10 { internal static RegistryKey CallOn(RegistryKey key, string name) => key.OpenSubKey(name); }
    internal static class InstanceHolder11 { internal static void CallOn(RegistryKey key) => key.Close(); }
    internal static class InstanceHolder39 { internal static string CallOn(string s, int start, int length) => s.Substring(start, length); }
    internal static class InstanceHolder48 { internal static void Add(SortedList<string, string> list, string key, string value) => list.Add(key, value); }
    internal static class InstanceHolder54 { internal static int GetValue(System.Diagnostics.Process process) => process.SessionId; }
    internal static class IntParser { internal static bool Call(string s, ref int value) => int.TryParse(s, out value); }
    internal static class KeyBytesReader { internal static byte[] CallOn(System.Security.Cryptography.Rfc2898DeriveBytes derive, int count) => derive.GetBytes(count); }
    internal static class KeyImporter { internal static void CallOn(System.Security.Cryptography.RSA rsa, string xml) => rsa.FromXmlString(xml); }
    internal static class LineFormatter { internal static string Format(object a, object b, object c) => string.Concat(a, b, c); }
    internal static class ListAppender { internal static void CallOn(List<string> list, string item) => list.Add(item); }
    internal static class ListCounter { internal static int CallOn(List<string> list) => list.Count; }
    internal static class MessageFormatter
    {
        internal static string Call(string a, string b) => string.Concat(a, b);
        internal static string Format(string a, string b) => string.Concat(a, b);
    }
    internal static class MulticastDelegateHandle { internal static RuntimeTypeHandle GetTypeHandle() => typeof(MulticastDelegate).TypeHandle; }
    internal static class NativeOverlappedResetter { internal static void Reset(ref System.Threading.NativeOverlapped overlapped) => overlapped = default(System.Threading.NativeOverlapped); }
    internal static class NodeCapstone { internal static Version CallOn(OperatingSystem os) => os.Version; }
    internal static class NodeCrag { internal static Type GetType(System.Reflection.Assembly assembly, string name) => assembly.GetType(name); }
    internal static class NodeEddy { internal static unsafe string DecodeText(ref byte first) { fixed (byte* p = &first) return new string((sbyte*)p); } }
    internal static class NodeGorge { internal static System.Security.Cryptography.RSACryptoServiceProvider Call() => new System.Security.Cryptography.RSACryptoServiceProvider(); }
    internal static class NodeGulch { internal static List<string>.Enumerator CallOn(List<string> list) => list.GetEnumerator(); }
    internal static class NodeLedge
    {
        internal static System.Security.Cryptography.CryptoStream Call(Stream stream, System.Security.Cryptography.ICryptoTransform transform, System.Security.Cryptography.CryptoStreamMode mode) => new System.Security.Cryptography.CryptoStream(stream, transform, mode);
    }
    internal static class NodeLintel { internal static Encoding Call() => Encoding.ASCII; }
    internal static class NodeNarrows { internal static string CallOn(string s, char[] chars) => s.TrimEnd(chars); }
    internal static class NodeNimbus { internal static RegistryKey CallOn(RegistryKey key, string name, bool writable) => key.OpenSubKey(name, writable); }
    internal static class NodeNoggin { internal static int CallOn(Version version) => version.Major; }
    internal static class NodePrairie { internal static string Call(string a, string b, string c, string d) => string.Concat(a, b, c, d); }
    internal static class NodeQuadrant { internal static byte[] CallOn(System.Security.Cryptography.HashAlgorithm hash, Stream stream) => hash.ComputeHash(stream); }
    internal static class NodeQuill { internal static List<byte[]> CreateList() => new List<byte[]>(); }
    internal static class NodeQuoin { internal static DateTime FromValue(long value) => DateTime.FromBinary(value); }
    internal static class NodeUnderbrush { internal static System.Security.Cryptography.ICryptoTransform CallOn(System.Security.Cryptography.SymmetricAlgorithm cipher, byte[] key, byte[] iv) => cipher.CreateDecryptor(key, iv); }
    internal static class NodeVoussoir
    {
        internal static object InvokeMember(Type type, string name, System.Reflection.BindingFlags flags, System.Reflection.Binder binder, object target, object[] args) => type.InvokeMember(name, flags, binder, target, args);
    }
    internal static class NodeWainscot { internal static void Call(Array source, int sourceIndex, Array destination, int destinationIndex, int length) => Array.Copy(source, sourceIndex, destination, destinationIndex, length); }
    internal static class NodeWeald { internal static System.Security.Cryptography.SHA1Managed Call() => new System.Security.Cryptography.SHA1Managed(); }
    internal static class NodeZigzag { internal static string CallOn(string s) => s.ToUpper(); }
    internal static class NodeZone { internal static string Call(ref List<string>.Enumerator enumerator) => enumerator.Current; }
    internal static class Normalizer { internal static string Call(string path) => Path.GetDirectoryName(path); }
    internal static class ObjectArrayFactory { internal static object[] CreateArray(int length) => new object[length]; }
    internal static class ObjectTypeHandle { internal static RuntimeTypeHandle GetTypeHandle() => typeof(object).TypeHandle; }
    internal static class RegistryValueWriter { internal static void CallOn(RegistryKey key, string name, object value) => key.SetValue(name, value); }
    internal static class SharedHolder01 { internal static object CreateInstance(Type type) => Activator.CreateInstance(type); }
    internal static class SharedHolder10 { internal static DateTime Invoke(ref DateTime value, int years) => value.AddYears(years); }
    internal static class SharedHolder27 { internal static string Call(byte[] bytes) => Convert.ToBase64String(bytes); }
    internal static class SharedHolder31 { internal static string Invoke(string name) => Environment.GetEnvironmentVariable(name); }
    internal static class SharedHolder32 { internal static void Run(Form form) => Application.Run(form); }
    internal static class SharedHolder35 { internal static bool Matches(string a, string b) => a == b; }
    internal static class SharedHolder41 { internal static bool Call(ref List<string>.Enumerator e) => e.MoveNext(); }
    internal static class SharedHolder46
    {
        internal static string Call(string format, object arg) => string.Format(format, arg);
        internal static string Format(string format, object arg) => string.Format(format, arg);
    }
    internal static class SignatureChecker { internal static bool CallOn(RSACryptoServiceProvider rsa, byte[] data, object hashAlg, byte[] signature) => rsa.VerifyData(data, hashAlg, signature); }
    internal static class SingletonHolder018 { internal static UTF8Encoding Call() => new UTF8Encoding(); }
    internal static class SingletonHolder019 { internal static void Call(Array source, Array target, int length) => Array.Copy(source, target, length); }
    internal static class SingletonHolder025 { internal static string Call(byte[] bytes) => BitConverter.ToString(bytes); }
    internal static class SingletonHolder048 { internal static bool IsEmpty(string value) => string.IsNullOrEmpty(value); }
    internal static class SingletonHolder068 { internal static Assembly LoadAssembly(string name) => Assembly.Load(name); }
    internal static class SingletonHolder072 { internal static StringBuilder Call(string value) => new StringBuilder(value); }
    internal static class SingletonHolder078 { internal static void Call(string path, byte[] bytes) => File.WriteAllBytes(path, bytes); }
    internal static class SingletonHolder079 { internal static char[] CallOn(string text) => text.ToCharArray(); }
    internal static class SingletonHolder107 { internal static byte[] GetItem(List<byte[]> list, int index) => list[index]; }
    internal static class SingletonHolder114 { internal static bool Call(string path) => File.Exists(path); }
    internal static class SingletonHolder117
    {
        internal static int Call(byte[] bytes, int index) => BitConverter.ToInt32(bytes, index);
        internal static int ToInt32(byte[] bytes, int index) => BitConverter.ToInt32(bytes, index);
    }
    internal static class StreamArrayReader { internal static byte[] CallOn(MemoryStream stream) => stream.ToArray(); }
    internal static class StreamCloser { internal static void CallOn(Stream stream) => stream.Close(); }
    internal static class StringEncoding { internal static byte[] CallOn(Encoding encoding, string text) => encoding.GetBytes(text); }
    internal static class StringEquality
    {
        internal static bool AreEqual(string a, string b) => a == b;
        internal static bool CallOn(string a, string b) => a == b;
        internal static bool Invoke(string a, string b) => a == b;
    }
    internal static class StringFormatter { internal static string CallOn(string text, string oldValue, string newValue) => text.Replace(oldValue, newValue); }
    internal static class TextDecoder { internal static string CallOn(Encoding encoding, byte[] bytes, int index, int count) => encoding.GetString(bytes, index, count); }
    internal static class TextSearcher { internal static int CallOn(string text, string value) => text.IndexOf(value); }
    internal static class VersionFormatter { internal static string GetProductVersion(FileVersionInfo info) => info.ProductVersion; }
    internal static class VersionReader { internal static FileVersionInfo GetVersionInfo(string path) => FileVersionInfo.GetVersionInfo(path); }
}
