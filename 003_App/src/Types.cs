namespace App
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using Microsoft.Win32;

    /// <summary>Logger2's settings, read from the TShareConfig section of its settings file.</summary>
    internal class LoggerSettings
    {
        public string AllowedCategories;
        public string ExcludedCategories;
        public string LogFileName = "";
        public string LogDirectory = "";
        public int FileCount = 1;
        public int MaxFileSize = 2000;
        public bool IncludeThreadInfo;
        public bool EchoToConsole;
        public bool Enabled;
        public bool PlainText;
        public bool RenameFailedFiles;
        public LogLevel MinimumLevel = LogLevel.DefaultLogCategory;
        public string KeyFilePath = "";
    }

    /// <summary>The registry value that names Logger2's settings file.</summary>
    internal class ConfigSource
    {
        public RegistryHive Hive;
        public string KeyPath;
        public string ValueName;
    }

    /// <summary>An INI settings file, through 002's profile-string wrapper.</summary>
    internal class ConfigWriter : Ini.IniFile
    {
        public ConfigWriter(string path) : base(path)
        {
        }

        public string ReadValue(string section, string key) => IniReadValue(section, key);

        /// <summary>An absent or empty value gives the default.</summary>
        public string ReadValue(string section, string key, string defaultValue)
        {
            string value = IniReadValue(section, key);
            return value == "" ? defaultValue : value;
        }

        public void WriteValue(string section, string key, string value) => IniWriteValue(section, key, value);
    }

    internal class ConfigLoader : ConfigWriter
    {
        public ConfigLoader(string path) : base(path)
        {
        }
    }

    internal static class PathHelper
    {
        /// <summary>The folder of that name under the user's application data.</summary>
        internal static string GetAppDataPath(string name) => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), name);
    }

    internal static class Globals
    {
        internal static Hashtable g_InstallOptions = new Hashtable();
    }

    internal sealed class EntryHolder
    {
        internal static ClientSettings Entry;
    }

    internal sealed class LicenseHolder
    {
        internal static LicenseInfo Value;
    }

    internal sealed class TypeHolder
    {
        internal static Type Value;
    }

    internal sealed class PreviewPlaceholder
    {
        internal static Image Picture;
    }

    internal static class ArgumentList
    {
        internal static readonly object[] Empty = new object[0];
    }

    internal static class ConfigRegistry
    {
        internal static void Call(string path) => File.SetAttributes(path, FileAttributes.Normal);
    }

    /// <summary>The hand-off helper's result, returned by the program.</summary>
    internal static class ScanState
    {
        internal static int ExitCode;
    }

    internal static class ScanOptions
    {
        /// <summary>Pages are saved in the order of the number in their names.</summary>
        internal static bool SortByNumber;
    }

    internal delegate void UiCallback(object value);
    internal delegate void ResponseHandler(string response);
    internal delegate void ValueHandler(string value);

    /// <summary>The virtual-channel query class: the file handle of the channel.</summary>
    internal enum VirtualChannelClass
    {
        FileHandle = 1
    }

    /// <summary>A licence service's list of the sessions it counts.</summary>
    internal class SessionSettings
    {
        public int ServiceState;
        public List<string> Entries = new List<string>();
    }
}
