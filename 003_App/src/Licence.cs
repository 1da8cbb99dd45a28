namespace App
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Security.Cryptography;
    using System.Text;
    using System.Windows.Forms;
    using Microsoft.Win32;

    /// <summary>The text, date, hash and file rules the licence record relies on.</summary>
    internal static class PlatformChecker
    {
        /// <summary>Record dates are written and read in the invariant culture.</summary>
        internal static CultureInfo GetCulture() => CultureInfo.InvariantCulture;

        internal static DateTime ParseDate(string text) => DateTime.Parse(text, GetCulture());

        internal static byte[] StringToBytes(string text) => Encoding.UTF8.GetBytes(text);

        internal static string BytesToString(byte[] bytes) => Encoding.UTF8.GetString(bytes);

        internal static string DecodeString(byte[] bytes) => Encoding.UTF8.GetString(bytes);

        internal static DateTime DecodeDate(byte[] bytes) => DateTime.FromBinary(BitConverter.ToInt64(bytes, 0));

        /// <summary>The SHA-1 of the text's UTF-8 bytes as 40 uppercase hex digits, long enough for the key layout.</summary>
        internal static string ComputeHash(string text)
        {
            using (SHA1 sha = SHA1.Create())
            {
                return BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(text))).Replace("-", "");
            }
        }

        internal static void AppendBytes(string path, byte[] bytes)
        {
            using (FileStream stream = new FileStream(path, FileMode.Append, FileAccess.Write))
            {
                stream.Write(bytes, 0, bytes.Length);
            }
        }

        internal static bool IsWritable(string path) => (File.GetAttributes(path) & FileAttributes.ReadOnly) == 0;

        internal static bool IsTerminalServer() => SystemInformation.TerminalServerSession;
    }

    /// <summary>
    /// The licence files' cipher: AES (AesHelper) with a key and vector derived from the
    /// product's title and edition, Base64 text; Encode is the Base64 of the UTF-8 text.
    /// </summary>
    internal static class LicenseCipher
    {
        private const int DefaultEdition = 2;

        private static byte[] Derive(int edition, int length)
        {
            using (SHA256 sha = SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(LicenseSettings.ProductTitle + edition));
                byte[] result = new byte[length];
                Array.Copy(hash, result, length);
                return result;
            }
        }

        internal static string Encrypt(string text, int edition) => Convert.ToBase64String(AesHelper.Encrypt(Encoding.UTF8.GetBytes(text), Derive(edition, 32), Derive(edition, 16)));

        internal static string Decrypt(string text, int edition) => Encoding.UTF8.GetString(AesHelper.Decrypt(Convert.FromBase64String(text), Derive(edition, 32), Derive(edition, 16)));

        internal static string DecryptText(string text) => Decrypt(text, DefaultEdition);

        internal static string Encode(string text) => Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
    }

    /// <summary>How many starts have passed the notice check, per edition, in the user's registry.</summary>
    internal static class NoticeCounter
    {
        internal static int GetCount(int edition)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(LicenseSettings.GetBlankSuffix(edition)))
            {
                object value = key?.GetValue(LicenseSettings.GetDesktopKey(edition));
                return value is int count ? count : 0;
            }
        }

        internal static void SetCount(int edition, int count)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(LicenseSettings.GetBlankSuffix(edition)))
            {
                key.SetValue(LicenseSettings.GetDesktopKey(edition), count, RegistryValueKind.DWord);
            }
        }
    }

    /// <summary>Answers the licence checks that report the machine and key to the licence server.</summary>
    internal abstract class IProgressReporter
    {
        internal abstract AccessRight Report(string machineId, string licenseKey, bool firstOption, bool secondOption);

        /// <summary>The background report of a running window; ProgressSource.Reporter says what it reaches.</summary>
        internal static void Run() => ProgressSource.Reporter.Heartbeat();
    }

    /// <summary>The lines each list window shows, and the licence service's session list.</summary>
    internal static class PageSource
    {
        internal class Page
        {
            public List<string> Lines = new List<string>();
        }

        private static readonly Dictionary<int, Page> pages = new Dictionary<int, Page>();

        internal static Page GetPage(int id)
        {
            lock (pages)
            {
                if (!pages.TryGetValue(id, out Page page))
                {
                    pages[id] = page = new Page();
                }
                return page;
            }
        }

        /// <summary>An entry is "id" or "id;details".</summary>
        internal static string GetId(string entry) => entry.Split(';')[0];

        internal static SessionSettings LoadSettings(int edition) => ProgressSource.Reporter.QuerySessions(edition);
    }
}
