/*
 * Holds licensing constants and maps an integer edition code (1 to 4, the same values as
 * LicenseEdition) to display texts and file-system paths. Nearly every text comes from
 * StringTable.ReadString with a fixed index, so most methods are lookup tables that fall back to
 * an empty string for an edition they do not match. The path-building methods start from
 * GetEditionSuffix and, for editions 1, 2 and 4, add one more shared folder component before
 * formatting. GetInstallPath is the root that ReadRegistryValue, HasValidKey and HasValidSignature
 * combine with a file name and then probe on disk. The class keeps no instance state, and its
 * static readonly strings are read once when the type is first initialized.
 */
using System.IO;
using System.Security.Principal;
using System.ServiceProcess;
using System;
using System.ComponentModel;

namespace App
{
    class LicenseSettings
    {
        /// <summary>
        /// Apart from FlagNone, these flags are distinct powers of two, so they can be combined
        /// with bitwise OR and tested with AND. For example, FlagFour | FlagSixteen is 0x14, and
        /// (0x14 &amp; FlagEight) is zero.
        /// </summary>
        public const int FlagNone = 0x0;

        public const int FlagFour = 0x4;

        public const int FlagEight = 0x8;

        public const int FlagSixteen = 0x10;

        public const int FlagThirtyTwo = 0x20;

        public const int FlagOneTwentyEight = 0x80;

        /// <summary>
        /// These codes are digit strings, so they compare by string equality: "1" matches CodeOne,
        /// but "01" does not.
        /// </summary>
        public const string CodeZero = "0";

        public const string CodeOne = "1";

        public const string CodeTwo = "2";

        public const string CodeThree = "3";

        public const string CodeFour = "4";

        public const int UnlimitedCount = 9999;

        /// <summary>
        /// License details parameter "Type".
        /// </summary>
        public const string TypeValueName = "Type";

        /// <summary>
        /// License details parameter "Server".
        /// </summary>
        public const string ServerValueName = "Server";

        /// <summary>
        /// License details parameter "Desktop".
        /// </summary>
        public const string DesktopValueName = "Desktop";

        /// <summary>
        /// This message is a literal, unlike the table-read texts below, so it does not change with
        /// StringTable contents.
        /// </summary>
        public const string DesktopLicenseMessage = "This is a Desktop license. To execute PDFWorkFlow on terminal server you need Server license.";

        /// <summary>
        /// Type of License: Desktop
        /// </summary>
        public const int TierOne = 1;

        /// <summary>
        /// Type of License: Server
        /// </summary>
        public const int TierTwo = 2;

        /// <summary>
        /// Type of License: Blade Server
        /// </summary>
        public const int TierThree = 3;

        /// <summary>
        /// Type of License: Enterprise Server
        /// </summary>
        public const int TierFour = 4;

        /// <summary>
        /// 1000 milliseconds is one second.
        /// </summary>
        public const int RetryDelayMs = 1000;

        /// <summary>
        /// Every const here is copied into calling assemblies at compile time, so changing one
        /// requires those callers to be rebuilt.
        /// </summary>
        public const bool AllowOfflineUse = false;

        /// <summary>
        /// Static initializers run once, in text order, on first use of the class. An exception
        /// from any ReadString call surfaces as TypeInitializationException and leaves every member
        /// of the class unusable after that.
        /// </summary>
        public static readonly string ProductTitle = StringTable.ReadString(3);

        public static readonly string ProductVersion = StringTable.ReadString(13);

        /// <summary>
        /// This value is a literal, not read from the string table like its neighbours.
        /// </summary>
        public static readonly int BuildNumber = 1080;

        public static readonly string VendorName = StringTable.ReadString(18);

        public static readonly string SupportEmail = StringTable.ReadString(33);

        public static readonly string SupportUrl = StringTable.ReadString(63);

        public static readonly string InstallFolderName = StringTable.ReadString(86);

        public static readonly string ConfigFileName = StringTable.ReadString(130);

        public static readonly string LogFileName = StringTable.ReadString(177);

        public static readonly string LicenseFileName = StringTable.ReadString(212);

        public static readonly string ActivationUrl = StringTable.ReadString(246);

        public static readonly string PurchaseSiteUrl = StringTable.ReadString(262);

        public static readonly string RegistryRoot = StringTable.ReadString(275);

        public static readonly string RegistryKeyPath = StringTable.ReadString(292);

        public static readonly string RegistryValueName = StringTable.ReadString(312);

        /// <summary>
        /// The prefix is a literal, while the matching suffix on the next field comes from the
        /// string table.
        /// </summary>
        public static readonly string ProductKeyPrefix = "Contoso Labs\\TS Print Scan";

        public static readonly string ProductKeySuffix = StringTable.ReadString(317);

        public static readonly string TrialMarker = StringTable.ReadString(340);

        public static readonly int TrialDays = 0;

        public static readonly string ExpiryNotice = StringTable.ReadString(480);

        public static readonly string UpgradeNotice = StringTable.ReadString(522);

        public static readonly string ContactText = StringTable.ReadString(557);

        public static readonly string HelpText = StringTable.ReadString(598);

        public static readonly string SignatureText = StringTable.ReadString(626);

        public static readonly string ChecksumText = StringTable.ReadString(657);

        /// <summary>
        /// The enum values equal the int edition codes the methods take, so
        /// (int)LicenseEdition.Server passes 2.
        /// </summary>
        public enum LicenseEdition
        {

            /// <summary>
            /// Desktop license

            /// </summary>
            Desktop = 1,

            /// <summary>
            /// Server license

            /// </summary>
            Server = 2,

            /// <summary>
            /// Blade Server license

            /// </summary>
            BladeServer = 3,

            /// <summary>
            /// Enterprise Server license

            /// </summary>
            EnterpriseServer = 4
        }
        public static string[] EditionNames;

        public static string[] SupportedEditions;

        public static string[] FeatureNames;

        public static int[] EditionCodes;
        /// <summary>
        /// Editions are tested in the order 1, 3, 2, 4, and each one returns its own table entry.
        /// Any other value, such as 0 or 5, returns "".
        /// </summary>
        public static string GetProductName(int edition)
        {

            if (edition == 1)
            {
                return StringTable.ReadString(12246);

            }

            if (edition == 3)
            {
                return StringTable.ReadString(13614);

            }

            if (edition == 2)
            {
                return StringTable.ReadString(13635);

            }

            if (edition == 4)
            {
                return StringTable.ReadString(13656);

            }

            return "";
        }
        public static string GetProductVersion(int edition)
        {

            if (edition == 1)
            {
                return StringTable.ReadString(12267);

            }

            if (edition == 3)
            {
                return StringTable.ReadString(13677);

            }

            if (edition == 2)
            {
                return StringTable.ReadString(13696);

            }

            if (edition == 4)
            {
                return StringTable.ReadString(13715);

            }

            return "";
        }
        public static string GetProductEdition(int edition)
        {

            if (edition == 1)
            {
                return StringTable.ReadString(12286);

            }

            if (edition == 3)
            {
                return StringTable.ReadString(13734);

            }

            if (edition == 2)
            {
                return StringTable.ReadString(13767);

            }

            if (edition == 4)
            {
                return StringTable.ReadString(13800);

            }

            return "";
        }
        /// <summary>
        /// The method combines SharedHolder31.Invoke applied to one fixed table string with an
        /// edition-specific name. Path.Combine throws ArgumentNullException if that Invoke result
        /// is null, whereas GetInstallPath checks for null.
        /// </summary>
        public static string GetLicenseTitle(int edition)
        {

            if (edition == 1)
            {
                return Path.Combine(SharedHolder31.Invoke(StringTable.ReadString(12319)), StringTable.ReadString(13833));

            }

            if (edition == 3)
            {
                return Path.Combine(SharedHolder31.Invoke(StringTable.ReadString(12319)), StringTable.ReadString(13854));

            }

            if (edition == 2)
            {
                return Path.Combine(SharedHolder31.Invoke(StringTable.ReadString(12319)), StringTable.ReadString(13875));


            }

            if (edition == 4)
            {
                return Path.Combine(SharedHolder31.Invoke(StringTable.ReadString(12319)), StringTable.ReadString(13896));

            }

            return "";
        }
        /// <summary>
        /// The first path part matches GetLicenseTitle, but the file names differ. An unmatched
        /// edition returns "".
        /// </summary>
        internal static string GetLicenseLabel(int edition)
        {

            if (edition == 1)
            {
                return Path.Combine(SharedHolder31.Invoke(StringTable.ReadString(12319)), StringTable.ReadString(13917));
            }

            if (edition == 3)
            {
                return Path.Combine(SharedHolder31.Invoke(StringTable.ReadString(12319)), StringTable.ReadString(13960));
            }

            if (edition == 2)
            {
                return Path.Combine(SharedHolder31.Invoke(StringTable.ReadString(12319)), StringTable.ReadString(14003));
            }

            if (edition == 4)
            {
                return Path.Combine(SharedHolder31.Invoke(StringTable.ReadString(12319)), StringTable.ReadString(14046));
            }

            return "";
        }
        /// <summary>
        /// Despite the method's name, this reads a file inside GetInstallPath's folder and decodes
        /// its entire content as text.
        /// </summary>
        internal static string ReadRegistryValue(int edition, string defaultValue = "")
        {
            string path = Path.Combine(GetInstallPath(edition), StringTable.ReadString(14089));
            string value = "";
            // Every exception here, such as a denied read or a file locked by another process, is
            // swallowed, and the default value is used instead.
            try
            {
                if (File.Exists(path))
                {
                    // Encoding.Unicode is little-endian UTF-16. GetString keeps a byte-order mark
                    // as a leading character if the file has one.
                    value = System.Text.Encoding.Unicode.GetString(File.ReadAllBytes(path));

                }

            }
            catch (Exception)
            {
            }

            // A missing, empty or unreadable file all reach this point. With the default "",
            // callers cannot tell these cases apart.
            if (string.IsNullOrEmpty(value))
            {
                value = defaultValue;

            }

            return value;
        }
        /// <summary>
        /// Outside a terminal server the method returns GetTrialText, and otherwise it returns
        /// GetTrialMessage. Both give "" for edition 3.
        /// </summary>
        public static string GetLicenseStatus(int edition)
        {

            if (!PlatformChecker.IsTerminalServer())
            {
                return GetTrialText(edition);

            }

            return GetTrialMessage(edition);
        }
        /// <summary>
        /// Only editions 1, 2 and 4 have entries here, so edition 3 returns "".
        /// </summary>
        public static string GetTrialSuffix(int edition)
        {

            if (edition == 1)
            {
                return StringTable.ReadString(14116);

            }

            if (edition == 2)
            {
                return StringTable.ReadString(14151);

            }

            if (edition == 4)
            {
                return StringTable.ReadString(14184);

            }

            return "";
        }
        public static string GetTrialText(int edition)
        {

            if (edition == 1)
            {
                return StringTable.ReadString(14221);

            }

            if (edition == 2)
            {
                return StringTable.ReadString(14288);

            }

            if (edition == 4)
            {
                return StringTable.ReadString(14363);

            }

            return "";
        }
        public static string GetTrialMessage(int edition)
        {

            if (edition == 1)
            {
                return StringTable.ReadString(14442);

            }

            if (edition == 2)
            {
                return StringTable.ReadString(14533);

            }

            if (edition == 4)
            {
                return StringTable.ReadString(14632);

            }

            return "";
        }
        /// <summary>
        /// Edition 3 and unknown editions get "".
        /// </summary>
        public static string GetServerLabel(int edition)
        {

            if (edition == 1)
            {
                return StringTable.ReadString(14735);

            }

            if (edition == 2)
            {
                return StringTable.ReadString(14752);

            }

            if (edition == 4)
            {
                return StringTable.ReadString(14769);

            }

            return "";
        }
        public static string GetServerSuffix(int edition)
        {

            if (edition == 1)
            {
                return StringTable.ReadString(14786);

            }

            if (edition == 2)
            {
                return StringTable.ReadString(14799);

            }

            if (edition == 4)
            {
                return StringTable.ReadString(14808);

            }

            return "";
        }
        /// <summary>
        /// Only editions 1 and 2 are covered, so edition 4 also returns "", unlike
        /// GetLimitedSuffix.
        /// </summary>
        public static string GetLimitedLabel(int edition)
        {

            if (edition == 1)
            {
                return StringTable.ReadString(14821);

            }

            if (edition == 2)
            {
                return StringTable.ReadString(14836);

            }

            return "";
        }
        public static string GetLimitedSuffix(int edition)
        {

            if (edition == 1)
            {
                return StringTable.ReadString(14849);

            }

            if (edition == 2)
            {
                return StringTable.ReadString(14862);

            }

            if (edition == 4)
            {
                return StringTable.ReadString(14877);

            }

            return "";
        }
        /// <summary>
        /// This is the shared suffix that every path and format method below builds on. Indices
        /// 14821 and 14836 are the same ones GetLimitedLabel uses, so editions 1 and 2 give
        /// identical text there. An unknown edition yields "", which then flows into the templates
        /// as an empty argument.
        /// </summary>
        public static string GetEditionSuffix(int edition)
        {
            string suffix = "";
            switch (edition)
            {
                case 1:
                    suffix = StringTable.ReadString(14821);
                    break;
                case 2:
                    suffix = StringTable.ReadString(14836);
                    break;
                case 3:
                    suffix = StringTable.ReadString(14888);
                    break;
                case 4:
                    suffix = StringTable.ReadString(14911);
                    break;
            }
            return suffix;
        }
        /// <summary>
        /// The path is built as the install root plus a formatted folder name. For example, edition
        /// 2 formats template 14986 with its suffix combined with component 14971, while edition 3
        /// uses only its suffix.
        /// </summary>
        public static string GetInstallPath(int edition)
        {

            string installRoot = SharedHolder31.Invoke(StringTable.ReadString(14936))
;
            string subPath = GetEditionSuffix(edition);
            // Editions 1, 2 and 4 get the extra component. GetExecutableName, GetConfigFile,
            // GetLogFile and GetBackupFile add the same index 14971, so their paths follow this
            // folder layout.
            if ((edition == 1) || (edition == 2) || (edition == 4))
{
				subPath = Path.Combine(subPath, StringTable.ReadString(14971));

			}

			// When the lookup returns null, the path is rooted at the Program Files folder passed
			// through Holder141 instead.
			if (installRoot == null)
{
				return Path.Combine(Holder141.Invoke(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles)), string.Format(StringTable.ReadString(14986), subPath));
			}

			return Path.Combine(installRoot, string.Format(StringTable.ReadString(14986), subPath));

        }
        /// <summary>
        /// The suffix fills the first placeholder and name fills the second.
        /// </summary>
        public static string FormatEditionPath(string name, int edition)
        {

            string suffix = GetEditionSuffix(edition);
            return string.Format(StringTable.ReadString(15025), suffix, name);

        }
        public static string GetEditionSubpath(int edition)
        {

            string suffix = GetEditionSuffix(edition);
            return string.Format(StringTable.ReadString(15611), suffix);

        }
        public static string GetEditionDirectory(int edition)
        {

            string suffix = GetEditionSuffix(edition);
            return string.Format(StringTable.ReadString(15807), suffix);

        }
        /// <summary>
        /// Counts 0 and 1 have dedicated texts. Any other value, including negative ones, is
        /// formatted into template 16173; for example, count 7 is inserted as 7.
        /// </summary>
        public static string GetCountLabel(int count)
        {

            if (count == 0)
{
				return StringTable.ReadString(16037);
			}

			if (count == 1)
{
				return StringTable.ReadString(16100);
			}

			return string.Format(StringTable.ReadString(16173), count);

        }
        /// <summary>
        /// Editions 1, 2 and 4 all return the same table entry, index 20. Edition 3 returns "".
        /// </summary>
        public static string GetBlankSuffix(int edition)
        {

            if (edition == 1)
            {
                return StringTable.ReadString(20);

            }

            if (edition == 2)
            {
                return StringTable.ReadString(20);

            }

            if (edition == 4)
            {
                return StringTable.ReadString(20);

            }

            return "";
        }
        /// <summary>
        /// Edition 3 and unknown editions get "".
        /// </summary>
        public static string GetDesktopKey(int edition)
        {

            if (edition == 1)
            {
                return StringTable.ReadString(16248);

            }

            if (edition == 2)
            {
                return StringTable.ReadString(16311);

            }

            if (edition == 4)
            {
                return StringTable.ReadString(16372);

            }

            return "";
        }
        /// <summary>
        /// As with the other formatters, an unknown edition produces the template with an empty
        /// suffix rather than "".
        /// </summary>
        public static string GetBinaryPath(int edition)
        {

            string suffix = GetEditionSuffix(edition);
            return string.Format(StringTable.ReadString(16437), suffix);

        }
        public static string GetTrialKey(int edition)
        {

            string suffix = GetEditionSuffix(edition);
            return string.Format(StringTable.ReadString(16581), suffix);

        }
        public static string GetServerKey(int edition)
        {

            string suffix = GetEditionSuffix(edition);
            return string.Format(StringTable.ReadString(16721), suffix);

        }
        /// <summary>
        /// For count 1, template 16867 receives (value, suffix). Otherwise, template 17115 receives
        /// (value, count, suffix). For example, count 3 with value 10 passes 10, 3 and the suffix,
        /// in that order.
        /// </summary>
        public static string FormatLicenseMessage(int count, int value, int edition)
        {

            string suffix = GetEditionSuffix(edition);
            if (count == 1)
{
				return string.Format(StringTable.ReadString(16867), value, suffix);

			}

			return string.Format(StringTable.ReadString(17115), value, count, suffix);

        }
        /// <summary>
        /// Together, the two checks have the same effect as the single 1/2/4 test in GetConfigFile.
        /// </summary>
        public static string GetExecutableName(int edition)
        {

            string suffix = GetEditionSuffix(edition);
            if ((edition == 1) || (edition == 2))
{
				suffix = Path.Combine(suffix, StringTable.ReadString(14971));

			}

			if (edition == 4)
{
				suffix = Path.Combine(suffix, StringTable.ReadString(14971));

			}

			return string.Format(StringTable.ReadString(17365), suffix);

        }
        /// <summary>
        /// Unlike most lookups here, an unmatched edition, including 3, gets a non-empty fallback
        /// entry rather than "".
        /// </summary>
        public static string GetPurchaseUrl(int edition)
        {

            if (edition == 1)
{
				return StringTable.ReadString(17625);
			}

			if (edition == 2)
{
				return StringTable.ReadString(17825);
			}

			if (edition == 4)
{
				return StringTable.ReadString(18019);
			}

			return StringTable.ReadString(18233);
        }
        public static string GetConfigFile(int edition)
        {

            string suffix = GetEditionSuffix(edition);
            if ((edition == 1) || (edition == 2) || (edition == 4))
{
				suffix = Path.Combine(suffix, StringTable.ReadString(14971));

			}

			return string.Format(StringTable.ReadString(18387), suffix);

        }
        public static string GetLogFile(int edition)
        {

            string suffix = GetEditionSuffix(edition);
            if ((edition == 1) || (edition == 2) || (edition == 4))
{
				suffix = Path.Combine(suffix, StringTable.ReadString(14971));

			}

			return string.Format(StringTable.ReadString(18555), suffix);

        }
        public static string GetBackupFile(int edition)
        {

            string suffix = GetEditionSuffix(edition);
            if ((edition == 1) || (edition == 2) || (edition == 4))
{
				suffix = Path.Combine(suffix, StringTable.ReadString(14971));

			}

			return string.Format(StringTable.ReadString(18741), suffix);

        }
        /// <summary>
        /// The method only checks that the file exists and never reads its contents. Edition 3 or
        /// an unknown edition returns false without touching the disk.
        /// </summary>
        public static bool HasValidKey(int edition)
        {

            if ((edition == 1) || (edition == 2) || (edition == 4))
            {
                string path = Path.Combine(GetInstallPath(edition), StringTable.ReadString(18873));
                return File.Exists(path);

            }

            return false;
        }
        /// <summary>
        /// As in HasValidKey, the result depends only on whether the named file exists under
        /// GetInstallPath.
        /// </summary>
        public static bool HasValidSignature(int edition)
        {

            if ((edition == 1) || (edition == 2) || (edition == 4))
            {
                string path = Path.Combine(GetInstallPath(edition), StringTable.ReadString(18888));
                return File.Exists(path);

            }

            return false;
        }
        /// <summary>
        /// The suffix is the only argument, so the result depends on the edition alone.
        /// </summary>
        public static string GetUserName(int edition)
        {

            string suffix = GetEditionSuffix(edition);
            return string.Format(StringTable.ReadString(18911), suffix);

        }
        public static string GetMachineName(int edition)
        {

            string suffix = GetEditionSuffix(edition);
            return string.Format(StringTable.ReadString(18946), suffix);

        }
    }
}
