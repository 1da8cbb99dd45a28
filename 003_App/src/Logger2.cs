/*
 * A process-wide logger whose settings come from an INI-style file, located through the executable
 * path, the assembly directory or a registry value. Each accepted message becomes one formatted
 * line appended to a rotating set of log files. Write filters a message by enabled flag, minimum
 * level and category lists, then picks a file with GetLogFilePath, builds the line, and optionally
 * RSA-encrypts it before appending. Settings are read at construction and again whenever Source is
 * assigned. All writes share one static lock. CollectDiagnostics gathers environment facts that
 * WriteDiagnostics logs between a header and a footer line.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.Win32;

namespace App
{

    /// <summary>
    /// Single logger reached through Instance; the constructor is private, so Instance is the only
    /// way to obtain one.
    /// </summary>
    internal class Logger2
    {
        /// <summary>
        /// Lazily created by Instance and kept for the life of the process.
        /// </summary>
        private static Logger2 instance;

        /// <summary>
        /// Registry location of a config path; it is null until assigned, so the registry candidate
        /// is skipped during the first load.
        /// </summary>
        private ConfigSource source;

        /// <summary>
        /// Live settings; LoadSettings overwrites fields in place, and each read uses the current
        /// value as its fallback.
        /// </summary>
        private LoggerSettings settings = new LoggerSettings();

        /// <summary>
        /// Default category used by the Write overloads that take no category argument.
        /// </summary>
        private string category = "";

        /// <summary>
        /// Loads settings immediately; with Source still null the registry lookup fails quietly and
        /// yields an empty path.
        /// </summary>
        private Logger2()
        {
            Initialize();
        }

        /// <summary>
        /// Static lock shared by every Write call, so lines from different threads never interleave
        /// inside a file.
        /// </summary>
        static object syncRoot = new object();

        /// <summary>
        /// Assigning a source reloads settings, because GetRegistryConfigPath reads Hive, KeyPath
        /// and ValueName from it.
        /// </summary>
        internal ConfigSource Source
        {
            set
            {
                source = value;
                Initialize();
            }
            get
            {
                return source;
            }
        }
        /// <summary>
        /// Creates the instance on first access and returns the same object afterwards.
        /// </summary>
        public static Logger2 Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new Logger2();
                }
                return instance;
            }
        }

        /// <summary>
        /// Returns labelled lines in a fixed order: assembly name, file version, machine, user,
        /// domain, Windows identity, command line, working directory, processor count, OS, runtime
        /// version, 32-bit flag, assembly version, a licensing assembly's version, then selected
        /// install options. An exception ends collection early: an error line is appended, and the
        /// lines gathered so far are still returned.
        /// </summary>
        public static List<string> CollectDiagnostics()
        {
            List<string> list = new List<string>();
            try
            {
                Assembly executingAssembly = Assembly.GetExecutingAssembly();
                AssemblyName name = executingAssembly.GetName();
                FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(executingAssembly.Location);
                list.Add(StringTable.ReadString(19943) + executingAssembly.FullName);
                list.Add("版本：" + versionInfo.FileVersion);
                list.Add(StringTable.ReadString(20027) + Environment.MachineName);
                list.Add(StringTable.ReadString(20060) + Environment.UserName);
                list.Add(StringTable.ReadString(20101) + Environment.UserDomainName);
                list.Add(StringTable.ReadString(20128) + WindowsIdentity.GetCurrent().Name);
                list.Add(StringTable.ReadString(20185) + Environment.CommandLine);
                list.Add(StringTable.ReadString(20236) + Environment.CurrentDirectory);
                list.Add(StringTable.ReadString(20297) + Environment.ProcessorCount);
                list.Add(string.Format(StringTable.ReadString(20408), Environment.OSVersion.Platform, Environment.OSVersion.Version));
                list.Add(string.Format(StringTable.ReadString(20495) + executingAssembly.ImageRuntimeVersion));
                // True when pointers are 4 bytes, that is, when the process runs as 32-bit.
                list.Add(StringTable.ReadString(20558) + (IntPtr.Size == 4));
                list.Add(string.Format(StringTable.ReadString(20609) + name.Version));
                // Failure in the assembly scan adds its own error line and lets the install
                // options still be listed.
                try
                {
                    Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
                    AssemblyName assemblyName;
                    foreach (Assembly asm in assemblies)
                    {
                        assemblyName = asm.GetName();
                        // Only the first loaded assembly with this exact name is reported; if none
                        // is loaded, no line is added.
                        if (assemblyName.Name.Equals("IntelliLock.Licensing"))
                        {
                            list.Add(string.Format("保护服务版本：" + assemblyName.Version));
                            break;
                        }
                    }
                }
                catch (Exception ex) { list.Add("保护服务版本：获取失败：" + ex.ToString()); }
                // Only entries whose key is in the fixed list below are reported, in the
                // Hashtable's own enumeration order, which is not insertion order.
                Hashtable ht = Globals.g_InstallOptions;
                List<string> knownOptions = new List<string>();
                knownOptions.Add("通用");
                knownOptions.Add("-下载与打印");
                knownOptions.Add("-打印，不能下载");
                knownOptions.Add("-不能下载和打印");
                knownOptions.Add("-下载，不能打印");
                foreach (DictionaryEntry dicEntry in ht)
                {
                    if (knownOptions.Contains(dicEntry.Key.ToString()))
                    {
                        list.Add(string.Format("选件：{0}    {1}", dicEntry.Key, dicEntry.Value));
                    }
                }
            }
            catch (Exception ex) { list.Add("基础信息获取出错：" + ex.ToString()); }
            return list;
        }
        /// <summary>
        /// The header and footer are written at DefaultLogCategory, and each diagnostic line at the
        /// given level. A level below MinimumLevel therefore drops the body but may keep the frame.
        /// </summary>
        public void WriteDiagnostics(LogLevel level)
        {
            // With a message and a level, C# binds this call to the overload without plainText,
            // since it needs no default filled in, so the line is encrypted unless
            // settings.PlainText is set.
            Instance.Write("--tsscandl.exe--", LogLevel.DefaultLogCategory);
            List<string> list = CollectDiagnostics();
            foreach (string valStr in list)
            {
                Instance.Write(valStr, level);
            }
            Instance.Write(StringTable.ReadString(21180), LogLevel.DefaultLogCategory);
        }
        /// <summary>
        /// Reloads settings and swallows any failure, leaving earlier values in place.
        /// </summary>
        public void Initialize()
        {
            try
            {
                LoadSettings();
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// CodeBase is a file URI; unescaping turns sequences such as %20 back into spaces before
        /// the directory part is taken.
        /// </summary>
        private string AppDirectory
        {
            get
            {
                string s = Assembly.GetExecutingAssembly().CodeBase;

                UriBuilder uri = new UriBuilder(s);
                string path = Uri.UnescapeDataString(uri.Path);
                return Path.GetDirectoryName(path);
            }
        }
        /// <summary>
        /// Candidates are checked in this order: executable path plus suffix, TSScan.ini beside the
        /// assembly, then the registry value. If none exists, the base-directory path is returned,
        /// and LoadSettings then finds no file unless that one exists.
        /// </summary>
        private string GetConfigFilePath()
        {
            string s = AppDomain.CurrentDomain.BaseDirectory + StringTable.ReadString(21233);
            string s2 = Process.GetCurrentProcess().MainModule.FileName + StringTable.ReadString(21260);
            string s3 = AppDirectory + "\\TSScan.ini";
            string s4 = GetRegistryConfigPath();

            if (File.Exists(s2))
            {
                s = s2;
            }
            else if (File.Exists(s3))
            {
                s = s3;
            }
            else if (File.Exists(s4))
            {
                s = s4;
            }
            return s;
        }
        /// <summary>
        /// Returns "" on any failure, including a null Source. A non-string registry value becomes
        /// null through the as cast, and File.Exists treats both as missing.
        /// </summary>
        private string GetRegistryConfigPath()
        {
            string result = "";
            RegistryKey registryKey = null;
            try
            {
                RegistryHive registryHive = Source.Hive;
                // Only the CurrentUser and LocalMachine hives are handled; any other hive leaves
                // the key null and the result empty.
                switch (registryHive)
                {
                    case RegistryHive.CurrentUser:
                        // Opened read-only.
                        registryKey = Registry.CurrentUser.OpenSubKey(Source.KeyPath, false);
                        break;
                    case RegistryHive.LocalMachine:
                        registryKey = Registry.LocalMachine.OpenSubKey(Source.KeyPath, false);
                        break;
                }
                if (registryKey != null)
                {
                    object value = registryKey.GetValue(Source.ValueName);
                    if (value != null)
                    {
                        result = (value as string);
                    }
                    registryKey.Close();
                }
            }
            catch (Exception)
            {
            }
            return result;
        }
        /// <summary>
        /// Each key in section TShareConfig falls back to the current setting. A conversion that
        /// throws aborts the rest: fields assigned before it keep their new values, while later
        /// fields, environment expansion and ClampFileSize are skipped.
        /// </summary>
        private void LoadSettings()
        {
            try
            {
                string s = GetConfigFilePath();
                if (File.Exists(s))
                {
                    ConfigLoader loader = new ConfigLoader(s);
                    settings.AllowedCategories = loader.ReadValue("TShareConfig", "PrinterAllow", settings.AllowedCategories);
                    settings.ExcludedCategories = loader.ReadValue("TShareConfig", "PrinterLimit", settings.ExcludedCategories);
                    settings.LogFileName = loader.ReadValue("TShareConfig", "PrintName", settings.LogFileName);
                    settings.LogDirectory = loader.ReadValue("TShareConfig", "CustomerSaveName", settings.LogDirectory);
                    settings.FileCount = Convert.ToInt32(loader.ReadValue("TShareConfig", "WrittenNum", settings.FileCount.ToString()));
                    settings.MaxFileSize = Convert.ToInt32(loader.ReadValue("TShareConfig", "WrittenSize", settings.MaxFileSize.ToString()));
                    settings.IncludeThreadInfo = Convert.ToBoolean(loader.ReadValue("TShareConfig", "LogJobData", Convert.ToString(settings.IncludeThreadInfo)));
                    settings.EchoToConsole = Convert.ToBoolean(loader.ReadValue("TShareConfig", "SafeConvert", Convert.ToString(settings.EchoToConsole)));
                    settings.MinimumLevel = ParseLevel(loader.ReadValue("TShareConfig", "LogOrBlock", LevelToString(settings.MinimumLevel)));
                    settings.KeyFilePath = loader.ReadValue("TShareConfig", "CustomerUserName", settings.KeyFilePath);
                    // Unlike the other keys, Enabled falls back to a fixed table string rather
                    // than to its current value.
                    settings.Enabled = Convert.ToBoolean(loader.ReadValue("TShareConfig", "UseTrueScanDriver", StringTable.ReadString(21566)));
                    settings.LogDirectory = ExpandEnvironmentVariables(settings.LogDirectory);
                    settings.LogFileName = ExpandEnvironmentVariables(settings.LogFileName);
                    // Runs last, after FileCount and MaxFileSize are both read.
                    ClampFileSize();
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Caps the combined size of the rotation set at 2000 MB. Example: FileCount 5 and
        /// MaxFileSize 1000 give 5000, above 2000, so MaxFileSize becomes 2000/5 = 400. The cap
        /// also keeps MaxFileSize*1024*1024 within int range, since 2000*1048576 is 2,097,152,000.
        /// Non-positive values are left untouched.
        /// </summary>
        private void ClampFileSize()
        {
            if (settings.FileCount <= 0)
            {
                return;
            }
            if (settings.MaxFileSize <= 0)
            {
                return;
            }
            if (settings.FileCount * settings.MaxFileSize <= 2000)
            {
                return;
            }
            if (settings.FileCount == 1)
            {
                settings.MaxFileSize = 2000;
                return;
            }
            int num = 2000 / settings.FileCount;
            settings.MaxFileSize = num;
        }
        /// <summary>
        /// Replaces each %NAME% made of letters, digits or spaces with that environment variable.
        /// An undefined variable gives null, and string.Replace with null removes the token.
        /// Matches are taken from the original value, and replacements are applied to the copy. A
        /// null input throws inside the try and comes back as null.
        /// </summary>
        private string ExpandEnvironmentVariables(string value)
        {
            string text = value;
            try
            {
                Regex regex = new Regex("%([a-zA-Z0-9 ]{1,})%", RegexOptions.IgnoreCase);
                for (Match match = regex.Match(value); match.Success; match = match.NextMatch())
                {
                    string name = match.Value.Replace("%", "");
                    string environmentVariable = Environment.GetEnvironmentVariable(name);
                    text = text.Replace(match.Value, environmentVariable);
                }
            }
            catch (Exception)
            {
            }
            return text;
        }
        /// <summary>
        /// Reverse of LevelToString for its three names; any other text yields LogLevel.None.
        /// </summary>
        private LogLevel ParseLevel(string value)
        {
            switch (value)
            {
                case "LogOnly":
                    return LogLevel.DefaultLogCategory;
                case "Block":
                    return LogLevel.Block;
                case "BlockWithScan":
                    return LogLevel.BlockWithScan;
                default:
                    return LogLevel.None;
            }
        }
        /// <summary>
        /// Produces the names stored in the LogOrBlock key; LoadSettings uses it to turn the
        /// current level into the fallback text.
        /// </summary>
        private string LevelToString(LogLevel level)
        {
            switch (level)
            {
                case LogLevel.DefaultLogCategory:
                    return "LogOnly";
                case LogLevel.Block:
                    return "Block";
                case LogLevel.BlockWithScan:
                    return "BlockWithScan";
                default:
                    return StringTable.ReadString(21623);
            }
        }
        /// <summary>
        /// Encodes the line as UTF-8, encrypts it with RSA using OAEP padding (SHA-1) and the key
        /// XML held here, and returns Base64. With a 5120-bit key, OAEP SHA-1 accepts at most
        /// 640-42 = 598 bytes. A longer line throws, and Write's catch then drops it.
        /// </summary>
        private static string EncryptLine(string line)
        {
            string xmlString = "RSA_PRIVATE_KEY_XML_PLACEHOLDER";
            byte[] data = Encoding.UTF8.GetBytes(line);
            RSACryptoServiceProvider rSACryptoServiceProvider = new RSACryptoServiceProvider(5120);
            string result;
            try
            {
                try
                {
                    rSACryptoServiceProvider.FromXmlString(xmlString);
                    byte[] inArray = rSACryptoServiceProvider.Encrypt(data, true);
                    string text = Convert.ToBase64String(inArray);
                    result = text;
                }
                finally
                {
                    // Stops the key from being kept in a CSP container after disposal.
                    rSACryptoServiceProvider.PersistKeyInCsp = false;
                }
            }
            finally
            {
                if (rSACryptoServiceProvider != null)
                {
                    ((IDisposable)rSACryptoServiceProvider).Dispose();
                }
            }
            return result;
        }
        /// <summary>
        /// Loads key XML from keyFilePath and tries to reverse EncryptLine. If the file is missing
        /// or decryption fails, the input is returned unchanged and the Base64 ciphertext is logged
        /// instead.
        /// </summary>
        private static string DecryptLine(string line, string keyFilePath)
        {
            if (File.Exists(keyFilePath))
            {
                string s = File.ReadAllText(keyFilePath);
                RSACryptoServiceProvider rSACryptoServiceProvider = new RSACryptoServiceProvider(5120);
                try
                {
                    try
                    {
                        rSACryptoServiceProvider.FromXmlString(s);
                        byte[] source = Convert.FromBase64String(line);
                        byte[] bytes = rSACryptoServiceProvider.Decrypt(source, true);
                        string value = Encoding.UTF8.GetString(bytes);
                        return value;
                    }
                    catch (Exception)
                    {
                        return line;
                    }
                    finally
                    {
                        rSACryptoServiceProvider.PersistKeyInCsp = false;
                    }
                }
                finally
                {
                    if (rSACryptoServiceProvider != null)
                    {
                        ((IDisposable)rSACryptoServiceProvider).Dispose();
                    }
                }
            }
            return line;
        }
        /// <summary>
        /// Logs under the current Category and writes plain text by default.
        /// </summary>
        public void Write(string message, LogLevel level = LogLevel.DefaultLogCategory, bool plainText = true)
        {
            Write(message, category, level, plainText);
        }
        /// <summary>
        /// Logs under the current Category and requests the encrypted form.
        /// </summary>
        public void Write(string message, LogLevel level = LogLevel.DefaultLogCategory)
        {
            Write(message, category, level, false);
        }
        /// <summary>
        /// Serialised by syncRoot. Any exception is swallowed, so a failed write loses only that
        /// line. The return statements inside the try still run the finally, which closes the
        /// writer.
        /// </summary>
        public void Write(string message, string category, LogLevel level = LogLevel.DefaultLogCategory, bool plainText = false)
        {
            lock (syncRoot)
            {
                StreamWriter streamWriter = null;
                try
                {
                    try
                    {
                        if (!settings.Enabled)
                        {
                            return;
                        }
                        // Compares by the enum's underlying order, so lower levels are filtered
                        // out.
                        if (level < settings.MinimumLevel)
                        {
                            return;
                        }
                        // The allow list is checked before the exclusion list, so a category must
                        // pass both.
                        if (!IsAllowed(category))
                        {
                            return;
                        }
                        if (IsExcluded(category))
                        {
                            return;
                        }
                        DateTime now = DateTime.Now;
                        string text = "";
                        // Plain lines go to .TS files and encrypted lines to .TScanStep files, so
                        // the two forms never share a file.
                        if (settings.PlainText || plainText)
                        {
                            text = GetLogFilePath(true);
                        }
                        else
                        {
                            text = GetLogFilePath(false);
                        }
                        if (!File.Exists(text))
                        {
                            FileStream fileStream = File.Create(text);
                            fileStream.Close();
                        }
                        streamWriter = File.AppendText(text);
                        // Builds the bracketed level field from table strings around the level
                        // name; value2 builds the process id field the same way.
                        string value = StringTable.ReadString(23494) + StringTable.ReadString(23507) + LevelToString(level) + StringTable.ReadString(10420);
                        string value2 = StringTable.ReadString(23494) + StringTable.ReadString(23507) + Process.GetCurrentProcess().Id + StringTable.ReadString(10420);
                        string[] array = new string[9];
                        // Time of day only, for example 14:03:07.045 becomes 140307045.
                        array[0] = now.ToString("HHmmssfff");
                        // Line layout: time, a backspace character, the process id field, the
                        // level field, a separator, category, a U+2005 space, the message, then
                        // optional thread info.
                        array[1] = "\b";
                        array[2] = value2;
                        array[3] = value;
                        array[4] = StringTable.ReadString(23507);
                        array[5] = category;
                        array[6] = "\u2005";
                        array[7] = message;
                        array[8] = GetThreadInfo();
                        string text2 = String.Concat(array);
                        // Encrypts the line; if a key file is configured, or the CustomerUserName
                        // environment variable names one, it is decrypted straight back. The
                        // .TScanStep file then holds plain text whenever that key works.
                        if (!settings.PlainText && !plainText)
                        {
                            text2 = EncryptLine(text2);
                            if (!string.IsNullOrEmpty(settings.KeyFilePath))
                            {
                                text2 = DecryptLine(text2, settings.KeyFilePath);
                            }
                            else if (Environment.GetEnvironmentVariable("CustomerUserName") != null)
                            {
                                text2 = DecryptLine(text2, Environment.GetEnvironmentVariable("CustomerUserName"));
                            }
                        }
                        // Echoes exactly what is written to the file, including ciphertext.
                        if (settings.EchoToConsole)
                        {
                            Console.WriteLine(text2);
                        }
                        streamWriter.WriteLine(text2);
                        streamWriter.Flush();
                    }
                    catch (Exception)
                    {
                    }
                }
                finally
                {
                    try
                    {
                        if (streamWriter != null)
                        {
                            streamWriter.Close();
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }
        /// <summary>
        /// Empty unless IncludeThreadInfo is set. Otherwise the result is a newline, a tab, the
        /// thread name (empty when null) and the managed id, so an unnamed thread 7 yields "\n\t7"
        /// plus a table suffix on its own line.
        /// </summary>
        private string GetThreadInfo()
        {
            if (!settings.IncludeThreadInfo)
            {
                return "";
            }
            string text = "\t";
            try
            {
                text = text + Thread.CurrentThread.Name;
                text = text + Thread.CurrentThread.ManagedThreadId;
            }
            catch (Exception)
            {
            }
            return "\n" + text + StringTable.ReadString(10420);
        }
        /// <summary>
        /// Rejects relative paths, paths that GetFullPath throws ArgumentException for, and any
        /// path containing the system directory.
        /// </summary>
        private bool IsCreatablePath(string path)
        {
            if (string.Compare(Path.GetPathRoot(path), string.Empty) == 0)
            {
                return false;
            }
            string fullPath;
            try
            {
                fullPath = Path.GetFullPath(path);
            }
            catch (ArgumentException)
            {
                return false;
            }
            if (fullPath.IndexOf(Environment.SystemDirectory) >= 0)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Creates each missing level in turn: "D:\logs\app" yields "D:\", "D:\logs\",
        /// "D:\logs\app\". Errors are ignored, and GetLogDirectory afterwards checks whether the
        /// folder exists.
        /// </summary>
        private void CreateDirectoryTree(string path)
        {
            if (!IsCreatablePath(path))
            {
                return;
            }
            try
            {
                string text = "";
                string directory = path;
                string[] array;
                int i;
                for (array = directory.Split(new char[]
                {
                    '\\'
                }), i = 0; i < array.Length; i++)
                {
                    text = string.Concat(text, array[i], "\\");
                    if (!Directory.Exists(text))
                    {
                        Directory.CreateDirectory(text);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Falls back to the application base directory when LogDirectory is null or empty, when it
        /// cannot be created, or on any exception.
        /// </summary>
        private string GetLogDirectory()
        {
            try
            {
                if (settings.LogDirectory != null)
                {
                    if (settings.LogDirectory.Equals(""))
                    {
                        return AppDomain.CurrentDomain.BaseDirectory;
                    }
                    if (settings.LogDirectory != null && !settings.LogDirectory.Equals(""))
                    {
                        CreateDirectoryTree(settings.LogDirectory);
                    }
                    if (Directory.Exists(settings.LogDirectory))
                    {
                        return settings.LogDirectory;
                    }
                }
            }
            catch (Exception)
            {
            }
            return AppDomain.CurrentDomain.BaseDirectory;
        }
        private string GetLogFilePath(bool plainText = false)
        {
            string extension = ".TScanStep";
            string directory = GetLogDirectory();
            string baseName = WindowsIdentity.GetCurrent().Name;
            baseName = baseName.Replace("\\", "_");
            if (plainText)
            {
                extension = ".TS";
            }
            string path = String.Concat(new object[]
            {
                directory,
                "\\",
                baseName,
                "_",
                0,
                extension
            });
            if (!string.IsNullOrEmpty(settings.LogFileName))
            {
                baseName = settings.LogFileName;
            }
            int num;
            FileInfo fileInfo;
            FileInfo fileInfo2;
            // A single named file is emptied in place once it reaches MaxFileSize megabytes,
            // rather than rotated.
            if (settings.FileCount <= 1 && !string.IsNullOrEmpty(settings.LogFileName))
            {
                path = string.Concat(directory, "\\", settings.LogFileName, extension);
                fileInfo = new FileInfo(path);
                if (File.Exists(path) && fileInfo.Length >= (long)(settings.MaxFileSize * 1024 * 1024))
                {
                    try
                    {
                        File.WriteAllText(path, string.Empty);
                    }
                    catch (Exception)
                    {
                    }
                }
                return path;
            }
            // Returns the first numbered slot that is missing or under the size limit. Example:
            // with FileCount 3 and MaxFileSize 10, a 12 MB _0 and a 4 MB _1 give _1.
            for (num = 0; num < settings.FileCount; num++)
            {
                path = String.Concat(new object[] { directory, "\\", baseName, "_", num, extension });
                fileInfo2 = new FileInfo(path);
                if (File.Exists(path) && fileInfo2.Length < (long)(settings.MaxFileSize * 1024 * 1024) || !File.Exists(path))
                {
                    break;
                }
                // When every slot is full, the oldest matching file is deleted and its path
                // returned, and Write recreates it empty.
                if (num + 1 == settings.FileCount)
                {
                    path = FindOldestFile(directory, string.Concat(baseName, StringTable.ReadString(23621), extension));
                    try
                    {
                        File.Delete(path);
                    }
                    catch (Exception)
                    {
                    }
                    break;
                }
            }
            return path;
        }
        /// <summary>
        /// Sorts last-write times ascending and carries the file names along, so files[0] is the
        /// oldest. No match makes files[0] throw, and the fallback path is then returned.
        /// </summary>
        private string FindOldestFile(string directory, string pattern)
        {
            string text = String.Concat(new object[] { directory, StringTable.ReadString(23626), 0, ".TScanStep" });
            try
            {
                string[] files = Directory.GetFiles(directory, pattern);
                DateTime[] array = new DateTime[files.Length];
                for (int i = 0; i < files.Length; i++)
                {
                    array[i] = File.GetLastWriteTime(files[i]);
                }
                Array.Sort<DateTime, string>(array, files);
                return files[0];
            }
            catch (Exception)
            {
                return text;
            }
        }
        /// <summary>
        /// Splits the list on commas and compares exactly, with no trimming or case folding: "A, B"
        /// excludes "A" but not "B", because the second entry is " B". A null category throws, and
        /// Write's catch then drops the message.
        /// </summary>
        private bool IsExcluded(string category)
        {
            if (settings != null && settings.ExcludedCategories != null)
            {
                foreach (string text in settings.ExcludedCategories.ToString().Split(new char[]
                {
                    ','
                }))
                {
                    if (text.Equals(category.ToString()))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// When the list is set, only categories listed exactly pass; an empty list passes only an
        /// empty category. When the list is null, every category passes.
        /// </summary>
        private bool IsAllowed(string category)
        {
            if (settings != null)
            {
                if (settings.AllowedCategories != null)
                {
                    foreach (string text in settings.AllowedCategories.ToString().Split(new char[]
                    {
                        ','
                    }))
                    {
                        if (text.Equals(category.ToString()))
                        {
                            return true;
                        }
                    }
                }
                else if (settings.AllowedCategories == null || settings.AllowedCategories.Equals(""))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Read by the Write overloads without a category argument; a change affects later calls
        /// only.
        /// </summary>
        public string Category
        {
            get
            {
                return category;
            }
            set
            {
                category = value;
            }
        }
        /// <summary>
        /// Returns the live object, so changes apply from the next Write, until a reload overwrites
        /// them.
        /// </summary>
        public LoggerSettings Settings
        {
            get
            {
                return settings;
            }
        }
    }
}
