/*
 * Decides whether a product is licensed and reports why not. Settings come from a decrypted
 * key/value file, and the expected key is rebuilt from an account SID, hashed MAC addresses and a
 * prefix stored in a separate history file. Records are kept in that encrypted history file, which
 * begins with a fixed block of LicenseSettings.TrialDays bytes. LoadRecord and SaveRecord are the
 * only code that reads and rewrites it, and every record check goes through them.
 * ClientSettings.Weekday serves as a status code: ParseRecord leaves Friday only after a full
 * parse, EvaluateRecordState acts only on Friday, and GetStatusMessage turns the final value into
 * text. Session and service checks report through the nested ProbeResult enum, which
 * BuildCheckMessage turns into text.
 */
using System;

using System.Collections.Generic;

using System.ComponentModel;

using System.Linq;

using System.Text;

using System.Runtime.InteropServices;

using System.Diagnostics;

using System.Text.RegularExpressions;

using IntelliLock.Licensing;
using System.Security;

using System.ServiceProcess;

using System.Security.Principal;

using System.Globalization;

using System.IO;


using System.Net.NetworkInformation;


namespace App
{
    class SystemProbe
    {
        /// <summary>
        /// Outcome codes set by CreateCheckResult and CheckServiceStatus. BuildCheckMessage maps
        /// each one to a message, and None maps to an empty string.
        /// </summary>
        public enum ProbeResult
        {
            None = 0,
            NotFound = 1,
            Found = 2,
            ServiceStopped = 3,
            Unavailable = 4,
            Failed = 5
        }

        public static bool IsVerified=false;

        /// <summary>
        /// Each of the seven Weekday values used as a status maps to its own string table entry.
        /// Any other value falls through to the last entry.
        /// </summary>
        public static string GetStatusMessage(ClientSettings.Weekday status)
        {
            if (status == ClientSettings.Weekday.Monday)
            {
                return StringTable.ReadString(5065);
            }
            else if (status == ClientSettings.Weekday.Tuesday)
            {             
                return StringTable.ReadString(5110);
            }
            else if (status == ClientSettings.Weekday.Wednesday)
            {                
                return StringTable.ReadString(5177);
            }
            else if (status == ClientSettings.Weekday.Thursday)
            {             
                return StringTable.ReadString(5234);
            }
            else if (status == ClientSettings.Weekday.Friday)
            {
                return StringTable.ReadString(5273);
            }
            else if (status == ClientSettings.Weekday.Saturday)
            {
                return StringTable.ReadString(5320);
            }
            else if (status == ClientSettings.Weekday.Sunday)
            {
                return StringTable.ReadString(5363);
            }
            else
                return StringTable.ReadString(5410);
        }

        public static List<string> GetMacAddresses()
        {
            // Addresses are collected in the order that GetAllNetworkInterfaces returns them, so
            // "first" in GetPrimaryMacPrefix means first in that order.
            List<string> MACIDs = new List<string>();
            foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                // PhysicalAddress.ToString gives the hex digits with no separators. Interfaces
                // without a hardware address give an empty string and are skipped by the check
                // below.
                string tempMACID = nic.GetPhysicalAddress().ToString();
                if (!string.IsNullOrEmpty(tempMACID) ) 
                {
                    // Addresses that start with this string table prefix are left out, compared
                    // without regard to case.
                    if (!tempMACID.StartsWith(StringTable.ReadString(5455), 
                        StringComparison.InvariantCultureIgnoreCase))
                    {
                        MACIDs.Add(tempMACID);
                    }                    
                }
            }
            return MACIDs;
        }

        /// <summary>
        /// Gives a four-character machine tag, the same value GetMacPrefix would give for the first
        /// address. ComputeFileHash places it at positions 25 to 28 of the expected key.
        /// </summary>
        public static string GetPrimaryMacPrefix()
        {
            List<string> MACIDs = GetMacAddresses();
            if (MACIDs.Count > 0)
            {
                // The MAC is salted with a fixed string table entry before hashing. GetMacPrefix
                // uses the same entry, so the two methods agree for the same address.
                string tempOutput = PlatformChecker.ComputeHash(string.Concat(MACIDs[0], StringTable.ReadString(5488)));
                return tempOutput.Substring(0, 4).Trim();
            }
            // With no usable adapter, the product title stands in as the tag. ValidateFileMatch
            // skips any adapter whose tag equals this value, so the fallback never matches through
            // that loop.
            return LicenseSettings.ProductTitle;
        }

        /// <summary>
        /// Returns the first four characters, trimmed, of the Source line in the history file. This
        /// becomes the leading segment of the key that FormatKey builds.
        /// </summary>
        public static string GetStoredKeyPrefix(int product)
        {
            try
            {
                SnapshotHistory tempBaseObject = LoadRecord(product);

                string tempData = tempBaseObject.Source;

                // A Source shorter than four characters makes Substring throw, which lands in the
                // catch like any other load failure.
                return tempData.Substring(0, 4).Trim();
            }
            catch (Exception ex)
            {
                Logger2.Instance.Write(string.Concat(new object[]
                    { StringTable.ReadString(5497), ex.Message, 
                    StringTable.ReadString(5536), product }), StringTable.ReadString(5565), LogLevel.DefaultLogCategory, false);

                // On any failure the product version string is used instead, so callers always get
                // a value and the key is still built.
                return LicenseSettings.ProductVersion;
            }           
        }

        /// <summary>
        /// Same derivation as GetPrimaryMacPrefix, but for any given address. ValidateFileMatch
        /// uses it to test every adapter.
        /// </summary>
        public static string GetMacPrefix(string macAddress)
        {
            string tempOutput = PlatformChecker.ComputeHash(string.Concat(macAddress, StringTable.ReadString(5488)));
            return tempOutput.Substring(0, 4).Trim();
        }

        public static FileVersionInfo GetProductVersionInfo(int product)
        {
            string tempFileName = "";
            // Products 1 to 4 each have their own file name. Any other number leaves the name
            // empty, so the path points at the install folder itself.
            switch (product)
            {
                case 1:
                    tempFileName = StringTable.ReadString(5592);
                    break;
                case 2:
                    tempFileName = StringTable.ReadString(5619);
                    break;
                case 3:
                    tempFileName = StringTable.ReadString(5640);
                    break;
                case 4:
                    tempFileName = StringTable.ReadString(5671);
                    break;
            }
            string tempPath=string.Concat
                (LicenseSettings.GetInstallPath(product), tempFileName);
            // FileVersionInfo.GetVersionInfo throws FileNotFoundException when the file is absent.
            // Nothing here catches it.
            FileVersionInfo tempVersionInfo = FileVersionInfo.GetVersionInfo(tempPath);
            return tempVersionInfo;
        }

        public static bool IsSupportedVersion(int product)
        {
            // The version is read before the product checks. Products 3 and 4 are accepted without
            // looking at it, but the file must still exist or the call throws.
            FileVersionInfo tempFVI = GetProductVersionInfo(product);

            if (product == 3)
                return true;
            if (product == 4)
                return true;

            if (product == 1)
            {
                // Product 1 needs major version 2 or later; 1.x is rejected.
                return tempFVI.FileMajorPart >= 2;
            }

            if (product == 2)
            {             
                // Product 2 needs version 2.9 or later. For example, 1.5 fails on the major part,
                // 2.8 fails on the minor part, and 2.9 and 3.0 pass.
                if (tempFVI.FileMajorPart < 2)
                {
                    return false;
                }
                else if (tempFVI.FileMajorPart == 2)
                {
                    if (tempFVI.FileMinorPart < 9)
                    {
                        return false;
                    }
                }

                return true;
            }
            
            // Any product number other than 1 to 4 is unsupported.
            return false;
        }

        /// <summary>
        /// Returns the first path whose file name, trimmed on both sides, equals name exactly
        /// (case-sensitive). The file must also be strictly larger than minSize bytes. Returns an
        /// empty string when nothing qualifies.
        /// </summary>
        public static string FindFileOverSize(string[] files, string name, int minSize)
        {
            foreach (string tempTargetFile in files)
            {
                if (Path.GetFileName(tempTargetFile).Trim().Equals(name.Trim()))
                {
                    FileInfo tempInfo = new FileInfo(tempTargetFile);
                    // Uses a strict comparison: with minSize 100, a file of exactly 100 bytes is
                    // passed over.
                    if (tempInfo.Length > minSize)
                        return tempTargetFile;
                }
            }
            return @"";
        }

        /// <summary>
        /// Empty string means either the product version is unsupported or the primary file is
        /// missing or 100 bytes or smaller.
        /// </summary>
        public static string GetPrimaryFilePath(int product)
        {
            if (!IsSupportedVersion(product))
                return @"";

            string[] tempDrives = Directory.GetFiles(LicenseSettings.GetInstallPath(product));

            string tempClient = FindFileOverSize(tempDrives, StringTable.ReadString(5708), 100);
            if(!string.IsNullOrEmpty(tempClient))
                return tempClient;

            return @"";
        }

        /// <summary>
        /// Mirrors GetPrimaryFilePath but looks for the secondary file name entry.
        /// </summary>
        public static string GetSecondaryFilePath(int product)
        {
            if (!IsSupportedVersion(product))
                return @"";

            string[] tempDrives = Directory.GetFiles(LicenseSettings.GetInstallPath(product));

            string tempService = FindFileOverSize(tempDrives, StringTable.ReadString(5721), 100);
            if (!string.IsNullOrEmpty(tempService))
                return tempService;

            return @"";
        }

        /// <summary>
        /// Possible outcomes: unsupported gives false; primary file found gives true with isClient
        /// true; only the secondary file found gives false; neither found gives true with isClient
        /// false.
        /// </summary>
        public static bool TryGetFilePath(ref bool isClient, int product)
        {
            // isClient is reset first, so it is false on every path that does not find the primary
            // file.
            isClient = false;

            if (!IsSupportedVersion(product))
                return false;

            string[] tempDrives = Directory.GetFiles(LicenseSettings.GetInstallPath(product));

            string tempClient = FindFileOverSize(tempDrives, StringTable.ReadString(5708), 100);
            if (!string.IsNullOrEmpty(tempClient))
            {
                isClient = true;
                return true;
            }

            string tempService = FindFileOverSize(tempDrives, StringTable.ReadString(5721), 100);
            if (!string.IsNullOrEmpty(tempService))
                return false;

            return true;
        }

        /// <summary>
        /// Returns true when the primary file is present and larger than 100 bytes. Unlike the
        /// methods above, it does not check the supported version first.
        /// </summary>
        public static bool IsFileMissing(int product)
        {
            string[] tempDrives = Directory.GetFiles(LicenseSettings.GetInstallPath(product));

            string tempClient = FindFileOverSize(tempDrives, StringTable.ReadString(5708), 100);
            return !string.IsNullOrEmpty(tempClient);
        }



        /// <summary>
        /// Looks up the history for settings.Priority, not for the product argument. The record
        /// counts as known when RetryCount is a timestamp key or matches any snapshot's Sequence.
        /// </summary>
        internal static bool ValidateRecord(ClientSettings settings,
            ref string message, int product)
        {
            // Settings with UseTls set are never reported as a known record here.
            if (settings.UseTls)
                return false;

            SnapshotHistory tempBaseObject = LoadRecord(settings.Priority);
            if (tempBaseObject.TimestampsById.ContainsKey(settings.RetryCount))
            {
                return true;
            }

            foreach (Snapshot tempSp in tempBaseObject.Snapshots)
            {
                if (tempSp.Sequence == settings.RetryCount)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Moves a parsed settings object through its status states. It returns, and also stores in
        /// settings.Day, one of these: Sunday, Monday, Thursday, Saturday, Tuesday or Wednesday.
        /// Any state other than Friday is returned unchanged.
        /// </summary>
        internal static ClientSettings.Weekday EvaluateRecordState(ClientSettings settings, 
            ref string message, int product)
        {
            // Friday is the state ParseRecord leaves after a full parse, so only freshly parsed
            // settings are evaluated.
            if (settings.Day != ClientSettings.Weekday.Friday)
                return settings.Day;

            SnapshotHistory tempBaseObject = LoadRecord(settings.Priority);
            // An id already present among the timestamp entries ends evaluation as Sunday.
            // EnsureRecordEntry, called by BuildRecordSummary, is what adds such ids.
            if (tempBaseObject.TimestampsById.ContainsKey(settings.RetryCount))
            {
                return ClientSettings.Weekday.Sunday;
            }

            message = @"";

            // Closed settings skip the key match. Otherwise the expected key must match ServerName
            // under the checks selected by the three flags.
            if (settings.IsClosed)
            {
                settings.Day = ClientSettings.Weekday.Monday;
            }
            else if (ValidateFileMatch(GetCurrentUserSid(),
                settings.ServerName,
                settings.Priority,
                settings.IsArchived,
                settings.IsReady,
                settings.IsPaused))
            {
                settings.Day = ClientSettings.Weekday.Monday;
            }
            else
            {
                // A failed key match stops here with Thursday and the contact text, before the
                // UseTls branch is reached.
                message = LicenseSettings.ContactText;
                settings.Day = ClientSettings.Weekday.Thursday;
                return settings.Day;
            }

            // Only UseTls settings get a time window check. Without it the state stays Monday.
            if (settings.UseTls)
            {
                if (tempBaseObject == null)
                {
                    settings.Day = ClientSettings.Weekday.Saturday;
                    message = LicenseSettings.GetLogFile(product);
                    return settings.Day;
                }

                int tempDummy = 0;
                // addMissing is false, so an unknown snapshot is measured from today and nothing
                // is written to disk. The days-left count goes into a throwaway variable.
                if (CheckEntryTimestamp(tempBaseObject, settings, ref message, product, ref tempDummy, false))
                {
                    settings.Day = ClientSettings.Weekday.Tuesday;
                }
                else
                {
                    settings.Day = ClientSettings.Weekday.Wednesday;
                }
            }

            return settings.Day;
        }

        /// <summary>
        /// Rebuilds the record as plain text in this layout: a date line, the Source line, one line
        /// per snapshot, then an optional marker line followed by "id, separator, date" lines. It
        /// then rewrites the file, keeping its first TrialDays bytes and appending the encrypted
        /// text after them.
        /// </summary>
        internal static void SaveRecord(SnapshotHistory history, int product)
        {
            CultureInfo tempSavedCulture = PlatformChecker.GetCulture();

            // The header date is formatted with PlatformChecker's culture, and LoadRecord reads it
            // back with PlatformChecker.ParseDate.
            string tempFormattedDate = string.Format
                (tempSavedCulture, StringTable.ReadString(5738), history.LastUpdated, Environment.NewLine);

            string tempLine1 = string.Format(StringTable.ReadString(5773),
                history.Source,
                Environment.NewLine);

            string tempSPExpiry = @"";
            foreach (Snapshot tempSp in history.Snapshots)
            {
                tempSPExpiry = string.Concat(tempSPExpiry, FormatSnapshot(tempSp));
            }

            string tempServiceExpiry = @"";

            // The marker line and timestamp section are written only when there are entries.
            // LoadRecord treats everything before the marker as snapshot lines.
            if (history.TimestampsById.Count > 0)
            {
                tempServiceExpiry = string.Concat(Environment.NewLine, StringTable.ReadString(5786), Environment.NewLine);

                foreach (int tempIndex in history.TimestampsById.Keys)
                {
                    // Each line is formatted from the id, the separator and the stored date.
                    // LoadRecord splits on the same separator and reads the date back with
                    // DateTime.Parse.
                    string tempLine = string.Format(StringTable.ReadString(5795), tempIndex, LicenseSettings.ChecksumText,
                        history.TimestampsById[tempIndex]);

                    tempServiceExpiry = string.Concat(tempServiceExpiry, tempLine, Environment.NewLine);
                }
            }         

            string tempTargetLicensePath = LicenseSettings.GetLicenseLabel(product);

            // The existing leading block has to be read before the file is overwritten. The file
            // must already exist and hold at least TrialDays bytes, or this throws.
            byte[] tempDataBytes = ToRawBytes(tempTargetLicensePath);
            // WriteAllBytes truncates the file to just the preserved leading block. The encrypted
            // payload is then appended, so the file is briefly incomplete between the two writes.
            File.WriteAllBytes(tempTargetLicensePath, tempDataBytes);

            tempDataBytes = new byte[1];
         
            string tempLicenseString = LicenseCipher.Encrypt(string.Concat(tempFormattedDate, tempLine1, tempSPExpiry,
                tempServiceExpiry), product);

            byte[] tempEncryptedBytes = PlatformChecker.StringToBytes(tempLicenseString);

            PlatformChecker.AppendBytes(tempTargetLicensePath, tempEncryptedBytes);
        }

        /// <summary>
        /// Returns a copy of the first LicenseSettings.TrialDays bytes of the file. Array.Copy
        /// throws if the file is shorter.
        /// </summary>
        internal static byte[] ToRawBytes(string path)
        {
            byte[] tempFileData = File.ReadAllBytes(path);
            byte[] tempRandomData = new byte[LicenseSettings.TrialDays];
            Array.Copy(tempFileData, 0, tempRandomData, 0, LicenseSettings.TrialDays);
            tempFileData = new byte[1];
            tempFileData[0] = 0;

            return tempRandomData;
        }

        /// <summary>
        /// Reads the record for a product, or from an explicit path when one is given. Any failure,
        /// including a missing file, bad decryption, a bad number or a duplicate id, is logged, and
        /// NodeWicket.Owner is returned instead.
        /// </summary>
        internal static SnapshotHistory LoadRecord(int product, string path = @"")
        {
            SnapshotHistory tempLicense = null;

            try
            {
                if (string.IsNullOrEmpty(path))
                {
                    path = LicenseSettings.GetLicenseLabel(product);
                }

                byte[] tempBytes = File.ReadAllBytes(path);
                // The first TrialDays bytes are the block that SaveRecord preserves. Only the
                // bytes after it hold the encrypted payload.
                int tempSizeToRead = tempBytes.Length - LicenseSettings.TrialDays;
                byte[] tempActualBytes = new byte[tempSizeToRead];
                Array.Copy(tempBytes, LicenseSettings.TrialDays, tempActualBytes, 0, tempSizeToRead);
                string tempDataStr = PlatformChecker.BytesToString(tempActualBytes);
                tempActualBytes = new byte[1];
                tempActualBytes[0] = 0;

                tempBytes = new byte[1];
                tempBytes[0] = 0;

                var tempParsableLicense = LicenseCipher.Decrypt(tempDataStr,product);
            
                // Empty lines are dropped, so the leading line break that FormatSnapshot puts on
                // each snapshot creates no blank entries.
                string[] tempParts = tempParsableLicense.Split(new string[1] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);

                DateTime tempTradingDate = PlatformChecker.ParseDate(tempParts[0]);

                string tempID = tempParts[1];

                tempLicense = new SnapshotHistory
                {
                    Source = tempID,
                    LastUpdated = tempTradingDate,
                    Snapshots = new List<Snapshot>(),
                    TimestampsById = new Dictionary<int, DateTime>()
                };

                bool tempParseExpiry = false;
                // Lines are read as snapshots until the marker line appears, and every line after
                // it is read as an id and date pair. For example, a record of date, Source, two
                // snapshot lines, the marker and one pair gives two snapshots and one timestamp.
                for (int i = 2; i < tempParts.Length; i++)
                {
                    if (tempParts[i].Equals(StringTable.ReadString(5786)))
                    {
                        tempParseExpiry = true;
                        continue;
                    }

                    string[] tempIndividualParts = tempParts[i].Split(new string[1] { LicenseSettings.ChecksumText }, StringSplitOptions.RemoveEmptyEntries);
                    if (tempParseExpiry)
                    {
                        // A non-numeric id throws and abandons the whole load, not just this line.
                        int tempIndex = int.Parse(tempIndividualParts[0]);

                        DateTime tempExpiry = DateTime.MinValue;
                        try
                        {
                            // An unreadable date does not fail the load. It is stored as
                            // DateTime.MinValue instead.
                            tempExpiry = DateTime.Parse(tempIndividualParts[1]);
                        }
                        catch (Exception) { }

                        // Dictionary.Add throws on a repeated id, which also abandons the whole
                        // load.
                        tempLicense.TimestampsById.Add(tempIndex, tempExpiry);
                    }
                    else
                    {
                        Snapshot tempSp = ParseFileEntry(tempParts[i]);
                        tempLicense.Snapshots.Add(tempSp);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger2.Instance.Write(string.Concat(new object[]
                    { StringTable.ReadString(5836), ex.Message, 
                    StringTable.ReadString(5536), product }), StringTable.ReadString(5565), LogLevel.DefaultLogCategory, false);

                tempLicense = NodeWicket.Owner;
            }
            return tempLicense;
        }

        /// <summary>
        /// Marks RetryCount as used in the history first, then builds the result. The result is a
        /// hash of ServerName and RetryCount, a separator, and an encoded form of the same two
        /// values. After this call, EvaluateRecordState and TryLoadRecord treat the id as already
        /// present.
        /// </summary>
        internal static string BuildRecordSummary(ClientSettings settings, ref string message)
        {
            EnsureRecordEntry(settings.RetryCount, settings.Priority);
            return string.Concat(ReadMatchedValue(settings.ServerName,
                settings.RetryCount, ref message), StringTable.ReadString(5903), LicenseCipher.Encode
                (string.Concat(settings.ServerName, StringTable.ReadString(5912), 
                (object)settings.RetryCount)));
        }

        /// <summary>
        /// Adds a timestamp entry only once per sequence. A second call with the same id finds the
        /// key and saves nothing.
        /// </summary>
        internal static void EnsureRecordEntry(int sequence, int product)
        {
            SnapshotHistory tempOldLicense = LoadRecord(product);
            if (tempOldLicense != null)
            {               
                if (!tempOldLicense.TimestampsById.ContainsKey(sequence))
                {
                    // The current time is stored, and the whole record is rewritten by SaveRecord.
                    tempOldLicense.TimestampsById.Add(sequence, DateTime.Now);
                    SaveRecord(tempOldLicense, product);
                }
            }
        }

        /// <summary>
        /// Runs the full validation chain. Each failed step sets message and returns false, and
        /// later steps run only after earlier ones pass. settings is replaced by the parsed result,
        /// so the caller sees it even when a later check fails. daysLeft is set only on the UseTls
        /// path.
        /// </summary>
        internal static bool TryLoadRecord(SnapshotHistory history, 
            ref string message, int product, ref ClientSettings settings,ref int daysLeft)
        {
            if (history == null)
            {
                message = LicenseSettings.GetLogFile(product);
                return false;
            }

            string[] tempDrives = Directory.GetFiles(LicenseSettings.GetInstallPath(product));

            // An empty path here makes File.ReadAllBytes throw inside ParseKeyValuePairs. That
            // throw comes back as a parse failure message rather than an exception.
            string tempClient = FindFileOverSize(tempDrives, StringTable.ReadString(5708), 100);

            Dictionary<string, string> tempData = ParseKeyValuePairs(tempClient, ref message);

            if (!string.IsNullOrEmpty(message))
                return false;

            settings = ParseRecord(tempData, ref message);

            if (!string.IsNullOrEmpty(message))
                return false;

            // Fails when an override is present together with a valid signature, before any key or
            // history checks run.
            if(StartupChecker.HasOverride(settings) &&                
                LicenseSettings.HasValidSignature(product))
            {
                message = StringTable.ReadString(5915);
                return false;
            }

            if (!settings.IsClosed)
            {
                if (!ValidateFileMatch(GetCurrentUserSid(),
                settings.ServerName,
                settings.Priority,
                settings.IsArchived,
                settings.IsReady,
                settings.IsPaused))
                {
                    message = StringTable.ReadString(6049);
                    return false;
                }
            }

            // An id that is already among the timestamp entries is rejected with the Sunday state
            // and its message.
            if (history.TimestampsById.ContainsKey(settings.RetryCount))
            {
                message = StringTable.ReadString(5363);
                settings.Day = ClientSettings.Weekday.Sunday;
                return false;
            }

            // The product number read from the file must equal the product being checked. The
            // message names the expected edition.
            if (settings.Priority != product)
            {
                string tempName = LicenseSettings.GetEditionSuffix(product);
                message = string.Format
                    (StringTable.ReadString(6090), tempName);
                return false;
            }

            if (settings.UseTls)
            {
                // addMissing is true here, so an unknown snapshot is written to the history
                // through AddMissingEntry during the check.
                if (!CheckEntryTimestamp(history, settings, 
                    ref message, product, ref daysLeft,true))
                {
                    return false;
                }
            }

            // The first successful validation for an id records a snapshot, using the current date
            // and time, under settings.Priority.
            if (!HasSnapshot(history, settings.RetryCount))
            {
                Snapshot tempSP = CreateFileEntry(settings, DateTime.Now);
                history.Snapshots.Add(tempSP);
                SaveRecord(history, settings.Priority);
            }

            return true;
        }

        /// <summary>
        /// Linear scan for a snapshot with the given Sequence.
        /// </summary>
        private static bool HasSnapshot(SnapshotHistory history, int sequence)
        {
            foreach (Snapshot tempSp in history.Snapshots)
            {
                if (tempSp.Sequence == sequence)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns a message naming the first entry of LicenseSettings.EditionNames that is missing
        /// from the map. Returns an empty string when all are present.
        /// </summary>
        private static string FindMissingField(Dictionary<string, string> values)
        {
            string[] tempMandatoryFields = LicenseSettings.EditionNames;
            foreach (string tempMandatory in tempMandatoryFields)
            {
                if (!values.ContainsKey(tempMandatory))
                    return string.Format(StringTable.ReadString(6125), tempMandatory);
            }

            return @"";
        }

        /// <summary>
        /// Builds one snapshot line. It starts with a line break, then holds ten fields in fixed
        /// order, each written with the separator: Sequence, CreatedAt, Label, Rank, IsStale,
        /// Height, IsPinned, Width, Status and IsSelected.
        /// </summary>
        private static string FormatSnapshot(Snapshot snapshot)
        {
            string tempLine = string.Concat(Environment.NewLine,
                            string.Format(StringTable.ReadString(5773), snapshot.Sequence,
                            LicenseSettings.ChecksumText));

            tempLine = string.Concat(tempLine, string.Format(StringTable.ReadString(5738), snapshot.CreatedAt,
                LicenseSettings.ChecksumText));


            tempLine = string.Concat(tempLine, string.Format(StringTable.ReadString(5773), snapshot.Label,
                LicenseSettings.ChecksumText));

            tempLine = string.Concat(tempLine, string.Format(StringTable.ReadString(5773), snapshot.Rank,
                LicenseSettings.ChecksumText));

            // Boolean fields are written as one of two string table entries. ParseFileEntry reads
            // a field as true only when it equals the first one.
            tempLine = string.Concat(tempLine, string.Format(StringTable.ReadString(5773), (snapshot.IsStale
                ? StringTable.ReadString(2472) : StringTable.ReadString(86)), LicenseSettings.ChecksumText));

            tempLine = string.Concat(tempLine, string.Format(StringTable.ReadString(5773), snapshot.Height,
                LicenseSettings.ChecksumText));

            tempLine = string.Concat(tempLine, string.Format(StringTable.ReadString(5773), (snapshot.IsPinned
                ? StringTable.ReadString(2472) : StringTable.ReadString(86)), LicenseSettings.ChecksumText));

            tempLine = string.Concat(tempLine, string.Format(StringTable.ReadString(5773), snapshot.Width,
                LicenseSettings.ChecksumText));

            tempLine = string.Concat(tempLine, string.Format(StringTable.ReadString(5773), snapshot.Status,
                LicenseSettings.ChecksumText));

            tempLine = string.Concat(tempLine, string.Format(StringTable.ReadString(5773), (snapshot.IsSelected
                ? StringTable.ReadString(2472) : StringTable.ReadString(86)), LicenseSettings.ChecksumText));

            return tempLine;
        }

        /// <summary>
        /// Compares the number of active terminal sessions with a threshold taken from
        /// info.RetryCount. For product 1 the threshold is reduced by 100 first. Found means the
        /// count exceeds the threshold; otherwise the result stays None.
        /// </summary>
        internal static QueueItem CreateCheckResult(LicenseInfo info,
            int limit, int product)
        {
            QueueItem tempLUR = new QueueItem();
            tempLUR.Endpoint = SystemProbe.ProbeResult.None;
            tempLUR.Attempts = TerminalServices.CountActiveSessions(Holder62.Text);

            int tempLevelSpace = info.RetryCount;
            if (product == 1)
            {
                // Example: RetryCount 105 for product 1 gives a threshold of 5, so 6 sessions give
                // Found and 5 sessions give None.
                tempLevelSpace -= 100;
            }

            if (tempLUR.Attempts > tempLevelSpace)
            {
                tempLUR.Endpoint = SystemProbe.ProbeResult.Found;
            }

            return tempLUR;
        }

        /// <summary>
        /// Looks for id among the configured entries. None with Code set means it was found among
        /// the first limit entries. Found with Code set means it was found later. NotFound means it
        /// is absent. ServiceStopped, Unavailable and Failed report earlier problems.
        /// </summary>
        internal static QueueItem CheckServiceStatus(string id, int limit, 
            int product)
        {
            QueueItem tempLocalLURObj = new QueueItem();
            tempLocalLURObj.Endpoint = SystemProbe.ProbeResult.None;
            try
            {
                // ServiceController.Status throws when no service of that name exists. That throw
                // is caught below and reported as Failed.
                ServiceController tempSC = new ServiceController(LicenseSettings.GetTrialSuffix(product));
                if (tempSC.Status != ServiceControllerStatus.Running)
                {
                    tempLocalLURObj.Endpoint = SystemProbe.ProbeResult.ServiceStopped;
                    return tempLocalLURObj;
                }

                SessionSettings tempLocalSettings = PageSource.LoadSettings(product);
                // A ServiceState of -1 is the only value treated as unavailable.
                if (tempLocalSettings.ServiceState == -1)
                {
                    tempLocalLURObj.Endpoint = SystemProbe.ProbeResult.Unavailable;
                    return tempLocalLURObj;
                }


                bool tempItemFound = false;
                // Attempts holds the total number of entries whatever the outcome, so
                // BuildCheckMessage can report it alongside the limit.
                tempLocalLURObj.Attempts = tempLocalSettings.Entries.Count;
                int tempOuterCounter = 0;

                // First pass covers indices below limit. A match here leaves Endpoint at None,
                // meaning within the limit.
                while (tempOuterCounter < tempLocalSettings.Entries.Count && tempOuterCounter < limit)
                {
                    string tempTempID = PageSource.GetId(tempLocalSettings.Entries[tempOuterCounter]);
                    if (tempTempID.Equals(id))
                    {
                        tempLocalLURObj.Code = tempOuterCounter;
                        tempItemFound = true;
                        break;
                    }

                    tempOuterCounter++;
                }

                if (!tempItemFound)
                {
                    // Second pass starts at limit. Example: with limit 3, an id at index 5 gives
                    // Found with Code 5. If limit is at least the entry count, this loop does not
                    // run and the result is NotFound.
                    for (int tempInner = limit;  tempInner < tempLocalSettings.Entries.Count; tempInner++)
                    {
                        string tempTempID = PageSource.GetId(tempLocalSettings.Entries[tempInner]);
                        if (tempTempID.Equals(id))
                        {
                            tempLocalLURObj.Code = tempInner;
                            tempItemFound = true;
                            break;
                        }
                    }

                    if (!tempItemFound)
                    {
                        tempLocalLURObj.Endpoint = SystemProbe.ProbeResult.NotFound;
                    }
                    else
                    {
                        tempLocalLURObj.Endpoint = SystemProbe.ProbeResult.Found;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger2.Instance.Write(string.Concat(new object[]
                    { StringTable.ReadString(6166), ex.Message, 
                    StringTable.ReadString(5536), product }), StringTable.ReadString(5565), LogLevel.DefaultLogCategory, false);
                tempLocalLURObj.Endpoint = SystemProbe.ProbeResult.Failed;
            }

            return tempLocalLURObj;
        }

        /// <summary>
        /// Deterministic hash of name and sequence, wrapped between two fixed string table entries.
        /// The same inputs always give the same value.
        /// </summary>
        internal static string ReadMatchedValue(string name,
            int sequence, ref string message)
        {
            return PlatformChecker.ComputeHash(string.Concat(StringTable.ReadString(6227), name,
                sequence.ToString(), StringTable.ReadString(6252)));
        }

        /// <summary>
        /// Convenience overload that loads the product's history and then searches it.
        /// </summary>
        internal static DateTime GetEntryDate(int sequence, int product)
        {
            SnapshotHistory tempBaseObject = LoadRecord(product);

            return GetEntryDate(tempBaseObject, sequence, product);
        }

        internal static DateTime GetEntryDate(SnapshotHistory history, 
            int sequence, int product)
        {
            // Sequence 0 stands for the record itself and returns the header date. Other sequences
            // return their snapshot's creation date.
            if (sequence == 0)
                return history.LastUpdated;

            for (int tempOuterCounter = 0; tempOuterCounter < history.Snapshots.Count; tempOuterCounter++)
            {
                if (history.Snapshots[tempOuterCounter].Sequence == sequence)
                {
                    return history.Snapshots[tempOuterCounter].CreatedAt;
                }
            }
        
            // DateTime.MinValue means no snapshot was found. CheckEntryTimestamp tests for exactly
            // this value.
            return DateTime.MinValue;
        }

        /// <summary>
        /// Reports why the history file cannot be used: 0 when it exists and is writable, 4 when it
        /// is absent, 8 when it is read-only. These are powers of two, distinct from CanOpenFile's
        /// 16 and 32, so the codes can be combined.
        /// </summary>
        internal static bool CanAccessFile(int product, ref int errorCode)
        {
            errorCode = 0;
            string tempTargetLicense = LicenseSettings.GetLicenseLabel(product);

            if (!File.Exists(tempTargetLicense))
            {
                errorCode = 4; //License file not present
                return false;
            }

            bool tempExist = PlatformChecker.IsWritable(tempTargetLicense);
            if (tempExist)
            {
                return true;
            }
            else
            {
                errorCode = 8; // readonly file
                return false;
            }
        }

        internal static string GetHostFileName(int product)
        {
            // Product 1 uses a different file name from all other products.
            string tempFileName = product == 1 ? StringTable.ReadString(6300) : StringTable.ReadString(6261);

            return string.Concat(LicenseSettings.GetInstallPath(product), tempFileName);
        }

        /// <summary>
        /// Returns the SID string for the account whose name equals Environment.UserDomainName,
        /// looked up on the system of that same name. It does not use the user name.
        /// </summary>
        internal static string GetCurrentUserSid()
        {
            string strDomain = Environment.UserDomainName;

            // This starting value is always replaced by a lookup result, or an exception leaves
            // the method.
            SecurityIdentifier oSID = IdentityHolder.Identity;

            NativeMethods.SidNameUse eUse;
            string strCurrentUser;

            try
            {
                // If the first lookup throws, the name is retried with a string table suffix
                // appended. A second failure propagates to the caller.
                oSID = NativeMethods.LookupAccountSid(strDomain, strDomain, out strCurrentUser, out eUse);
            }
            catch (Exception)
            {
                oSID = NativeMethods.LookupAccountSid(strDomain, string.Concat(strDomain, StringTable.ReadString(6341)), out strCurrentUser, out eUse);
            }

            return oSID.ToString();
        }

        /// <summary>
        /// Every present field from SupportedEditions must be a non-negative integer. For example
        /// "0" passes, while "-1" and "abc" fail with a message naming the field. Absent fields are
        /// not checked.
        /// </summary>
        private static bool ValidateEditionFields(Dictionary<string, string> values, ref string message)
        {
            int tempValue = 0;
            foreach (string tempField in LicenseSettings.SupportedEditions)
            {
                if (values.ContainsKey(tempField))
                {
                    if (!int.TryParse(values[tempField], out tempValue))
                    {
                        message = string.Format(StringTable.ReadString(6344), tempField);
                        return false;
                    }

                    if (tempValue < 0)
                    {
                        message = string.Format(StringTable.ReadString(6344), tempField);
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Every present feature field must be exactly 0 or 1. Values such as "2" or "yes" fail
        /// with a message naming the field.
        /// </summary>
        private static bool ValidateFeatureFlags(Dictionary<string, string> values, ref string message)
        {
            int tempValue = 0;
            foreach (string tempField in LicenseSettings.FeatureNames)
            {
                if (values.ContainsKey(tempField))
                {
                    if (!int.TryParse(values[tempField], out tempValue))
                    {
                        message = string.Format(StringTable.ReadString(6399), tempField);
                        return false;
                    }

                    if (tempValue != 0 && tempValue != 1)
                    {
                        message = string.Format(StringTable.ReadString(6399), tempField);
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Null or empty keys fail before the regex runs. Matching ignores case.
        /// </summary>
        internal static bool MatchesKeyPattern(string key)
        {
            if (string.IsNullOrEmpty(key))
                return false;

            return Regex.Match(key, StringTable.ReadString(6462), RegexOptions.IgnoreCase).Success;
        }

        /// <summary>
        /// Validates the raw map in a fixed order: mandatory fields, edition numbers, flags, the
        /// root value, the key format and the edition code. The first failure sets message and
        /// returns false.
        /// </summary>
        internal static bool TryParseRecordMap(Dictionary<string, string> values, ref string message)
        {
            message = FindMissingField(values);
            if (!string.IsNullOrEmpty(message))
                return false;

            if (!ValidateEditionFields(values, ref message))
                return false;

            if (!ValidateFeatureFlags(values, ref message))
                return false;

            bool tempHasRoot = values.ContainsKey(LicenseSettings.RegistryRoot);
            if (tempHasRoot)
            {
                // The root value must be an integer of 1 or more. A non-numeric value makes
                // int.Parse throw rather than return a message.
                int tempRoot = int.Parse(values[LicenseSettings.RegistryRoot]);
                if (tempRoot < 1)
                {
                    message = string.Format(StringTable.ReadString(6602), LicenseSettings.RegistryRoot);
                    return false;
                }
            }

            bool tempHasValue = values.ContainsKey(LicenseSettings.RegistryValueName);
            if (tempHasValue)
            {
                tempHasValue = values[LicenseSettings.RegistryValueName].Equals(StringTable.ReadString(2472));
            }

            // The key format is checked only when neither the root value nor the true flag is
            // present.
            if (!tempHasValue && !tempHasRoot)
            {
                // Requires at least 29 characters. ValidateFileMatch reads positions up to 28 of
                // this value (Substring(25, 4)), so shorter keys would throw there.
                if (values[LicenseSettings.SupportUrl].Length < 29)
                {
                    message = StringTable.ReadString(6685);
                    return false;
                }

                if (!MatchesKeyPattern(values[LicenseSettings.SupportUrl]))
                {
                    message = string.Format(StringTable.ReadString(6736), new object[0]);
                    return false;
                }
            }

            // The edition code must be one of LicenseSettings.EditionCodes. For example, a code
            // that is not in that list fails with a message naming the field.
            int tempEdition = int.Parse(values[LicenseSettings.SupportEmail]);
            bool tempSupported = false;
            foreach (int tempCode in LicenseSettings.EditionCodes)
            {
                if (!tempSupported && tempEdition == tempCode)
                {
                    tempSupported = true;
                }
            }

            if (!tempSupported)
            {
                message = string.Format(StringTable.ReadString(6787), LicenseSettings.SupportEmail);
                return false;
            }

            return true;
        }

        /// <summary>
        /// The eleven field names that ParseRecord maps to properties. Any other key is kept as an
        /// extra setting. Matching is exact and case-sensitive.
        /// </summary>
        private static bool IsKnownField(string name)
        {
            List<string> tempKnownFields = new List<string>();
            tempKnownFields.Add(LicenseSettings.SupportUrl);
            tempKnownFields.Add(LicenseSettings.PurchaseSiteUrl);
            tempKnownFields.Add(LicenseSettings.VendorName);
            tempKnownFields.Add(LicenseSettings.ConfigFileName);
            tempKnownFields.Add(LicenseSettings.LogFileName);
            tempKnownFields.Add(LicenseSettings.SupportEmail);
            tempKnownFields.Add(LicenseSettings.LicenseFileName);
            tempKnownFields.Add(LicenseSettings.ActivationUrl);
            tempKnownFields.Add(LicenseSettings.InstallFolderName);
            tempKnownFields.Add(LicenseSettings.RegistryRoot);
            tempKnownFields.Add(LicenseSettings.RegistryKeyPath);

            return tempKnownFields.Contains(name);
        }

        /// <summary>
        /// Returns settings in every case. Thursday with message set means validation or parsing
        /// failed. Friday means every mapped field parsed, which is the state EvaluateRecordState
        /// requires.
        /// </summary>
        internal static ClientSettings ParseRecord(Dictionary<string, string> values, ref string message)
        {
            ClientSettings tempSettings = new ClientSettings();
            tempSettings.Day = ClientSettings.Weekday.Thursday;

            // A validation failure returns the object with only Day set.
            if (!TryParseRecordMap(values, ref message))
                return tempSettings;

            try
            {
                tempSettings.ServerName = values[LicenseSettings.SupportUrl];
                tempSettings.RetryCount = int.Parse(values[LicenseSettings.PurchaseSiteUrl]);
                tempSettings.UseTls = values[LicenseSettings.VendorName].Equals(StringTable.ReadString(2472));
                tempSettings.IsVerbose = values[LicenseSettings.ConfigFileName].Equals(StringTable.ReadString(2472));
                tempSettings.MaxRetries = int.Parse(values[LicenseSettings.LogFileName]);
                tempSettings.Priority = int.Parse(values[LicenseSettings.SupportEmail]);
                tempSettings.UserName = values[LicenseSettings.LicenseFileName];
                tempSettings.ApiKey = values[LicenseSettings.ActivationUrl];
                tempSettings.Port = int.Parse(values[LicenseSettings.InstallFolderName]);

                // The two optional fields keep their default values when absent.
                if (values.ContainsKey(LicenseSettings.RegistryRoot))
                {
                    tempSettings.State = int.Parse(values[LicenseSettings.RegistryRoot]);
                }

                if (values.ContainsKey(LicenseSettings.RegistryKeyPath))
                {
                    tempSettings.AllowRedirect = values[LicenseSettings.RegistryKeyPath].Equals(StringTable.ReadString(2472));
                }

                // Friday is set only after every required field has parsed. A parse exception
                // above leaves Thursday in place.
                tempSettings.Day = ClientSettings.Weekday.Friday;

                // Unmapped keys are copied into SettingValues. This depends on ClientSettings
                // providing that dictionary.
                foreach (string tempKey in values.Keys)
                {
                    if (!IsKnownField(tempKey))
                    {
                        tempSettings.SettingValues.Add(tempKey, values[tempKey]);
                    }
                }
            }
            catch (Exception)
            {
                // Any parse failure gets one generic message, without naming the field.
                message = StringTable.ReadString(3845);
            }

            return tempSettings;
        }

        /// <summary>
        /// Maps a probe outcome to its message. None, and any other value, gives an empty string.
        /// Found includes the limit and the attempt count.
        /// </summary>
        internal static string BuildCheckMessage(QueueItem item,
            int limit, int product)
        {
            string tempMessage = @"";

            switch (item.Endpoint)
            {
                case SystemProbe.ProbeResult.Found:
                    tempMessage = LicenseSettings.FormatLicenseMessage(limit,
                        item.Attempts, product);
                    break;
                case SystemProbe.ProbeResult.Unavailable:
                    tempMessage = LicenseSettings.GetExecutableName(product);
                    break;
                case SystemProbe.ProbeResult.ServiceStopped:
                    tempMessage = LicenseSettings.GetPurchaseUrl(product);
                    break;
                case SystemProbe.ProbeResult.NotFound:
                    tempMessage = LicenseSettings.ExpiryNotice;
                    break;
                case SystemProbe.ProbeResult.Failed:
                    tempMessage = LicenseSettings.GetConfigFile(product);
                    break;
                default:
                    break;
            }

            return tempMessage;
        }

        /// <summary>
        /// Rebuilds the expected key from source and compares selected parts of it with key.
        /// Positions 0 to 3 are compared when checkPrefix is set and positions 5 to 24 when
        /// checkMiddle is set. Position 4 is never compared. With no flags set, only the pattern
        /// check decides.
        /// </summary>
        internal static bool ValidateFileMatch(string source, string key, int product,
            bool checkMiddle, bool checkMachine, bool checkPrefix)
        {
            string tempName = ComputeFileHash(source, product);

            // A badly formed rebuilt key fails before any comparison.
            if (!MatchesKeyPattern(tempName))
                return false;

            if (checkPrefix)
            {
                if (!key.Substring(0, 4).Equals(tempName.Substring(0, 4)))
                {
                    return false;
                }
            }            

            if (checkMiddle)
            {
                if (!key.Substring(5, 20).Equals(tempName.Substring(5, 20)))
                {
                    return false;
                }

            }

            // Positions 25 to 28 of key must equal the tag of the primary adapter, or the tag of
            // any other adapter on this machine. So the key is bound to hardware that is present
            // now.
            if (checkMachine)
            {
                string tempCurID = GetPrimaryMacPrefix();
                string tempTargetSubStr = key.Substring(25, 4);

                if (tempCurID.Equals(tempTargetSubStr))
                {
                    return true;
                }

                foreach (string mac in GetMacAddresses())
                {
                    string tempCurMacID = GetMacPrefix(mac);
                    // Adapters whose tag equals the product title fallback are skipped, so that
                    // value never counts as a match in this loop.
                    if (!tempCurMacID.Equals(LicenseSettings.ProductTitle))
                    {
                        if (tempCurMacID.Equals(tempTargetSubStr))
                        {
                            return true;
                        }
                    }
                }
                return false;
            }

            return true;
        }
        
        /// <summary>
        /// Builds the key. The hash is read backwards from index Length-4 down to 0, which drops
        /// its last three characters. Every index i where (i+1) is a multiple of 5 (i = 4, 9, 14,
        /// …) is replaced by the separator instead of hash[i]. The prefix, separator, product
        /// number and a fixed entry go in front, and part of that reversed text is appended.
        /// </summary>
        private static string FormatKey(string hash, string id, int product, string prefix)
        {
            hash = hash.Trim();
            string tempPost = @"";
            for (int i = hash.Length - 4; i >= 0; i--)
            {
                if ((i + 1) %  5 == 0)
                {
                    tempPost = string.Concat(tempPost, StringTable.ReadString(4));
                }
                else
                {
                    tempPost = string.Concat(tempPost, hash[i]);
                }
            }

            // The first nine characters of the reversed text are dropped before it is appended.
            string tempString = string.Concat(new string[] { prefix, StringTable.ReadString(4),
                product.ToString(), StringTable.ReadString(6896), tempPost.Substring(9) });

            // Positions 25 to 28 are overwritten with the machine tag. This assumes id is four
            // characters and the assembled string has at least 29 characters, or Substring throws.
            tempString = string.Concat(tempString.Substring(0, 25), id, tempString.Substring(29));

            return tempString;
        }

        /// <summary>
        /// Each call enumerates the network adapters and reads the history file to get the prefix.
        /// When a suffix is given, it is appended after a separator with one string table entry
        /// removed from it.
        /// </summary>
        internal static string ComputeFileHash(string source, int product, string suffix = null)
        {
            string tempName = PlatformChecker.ComputeHash(source);
            string tempId = GetPrimaryMacPrefix();
            string tempPath = GetStoredKeyPrefix(product);

            if (string.IsNullOrEmpty(suffix))
            {
                return FormatKey(tempName, tempId, product, tempPath);
            }
            else
            {
                return string.Concat(FormatKey(tempName, tempId, product, tempPath),
                StringTable.ReadString(4), suffix.Replace(StringTable.ReadString(3476), @""));
            }
        }

        /// <summary>
        /// Reads and decrypts a key/value file, one pair per line, with key and value split by the
        /// separator. Any failure sets the generic message and returns whatever pairs were read so
        /// far. Callers must test message, not the dictionary.
        /// </summary>
        internal static Dictionary<string, string> ParseKeyValuePairs(string path, ref string message)
        {
            Dictionary<string, string> TempData = new Dictionary<string, string>();

            try
            {
                byte[] tempBytes = File.ReadAllBytes(path);

                string tempDataString = PlatformChecker.BytesToString(tempBytes);

                tempDataString = LicenseCipher.DecryptText(tempDataString);

                string[] tempVariables = tempDataString.Split(new string[1] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);

                foreach (string tempVariable in tempVariables)
                {
                    string[] tempParts = tempVariable.Split(new string[1] { LicenseSettings.ChecksumText }, StringSplitOptions.RemoveEmptyEntries);

                    string tempValue = @"";
                    // A line without a separator gives an empty value. Parts after the second are
                    // ignored, so "a", separator, "b", separator, "c" maps a to b.
                    if (tempParts.Length > 1)
                        tempValue = tempParts[1];

                    // A repeated key makes Add throw and ends parsing through the catch.
                    TempData.Add(tempParts[0], tempValue);
                }
            }
            catch (Exception)
            {
                message = StringTable.ReadString(3845);
                return TempData;
            }

            return TempData;
        }

        /// <summary>
        /// Reads the line format written by FormatSnapshot. Any failure is swallowed: fields set
        /// before the failing one keep their values, and later ones stay at their defaults.
        /// </summary>
        internal static Snapshot ParseFileEntry(string line)
        {
            string tempLine = line;
            string[] tempParts = tempLine.Split(new string[1] { LicenseSettings.ChecksumText }, StringSplitOptions.RemoveEmptyEntries);

            Snapshot tempSP = new Snapshot();
            try
            {
                int tempIndex = int.Parse(tempParts[0]);
                tempSP.Sequence = tempIndex;

                // The date goes through PlatformChecker.ParseDate, while Rank below goes through
                // Convert.ToInt32, which throws on non-numeric text.
                DateTime tempTathDate = PlatformChecker.ParseDate(tempParts[1]);
                tempSP.CreatedAt = tempTathDate;
                tempSP.Label = tempParts[2];
                tempSP.Rank = Convert.ToInt32(tempParts[3]);
                tempSP.IsStale = tempParts[4].Equals(StringTable.ReadString(2472));
                int temp = 0;
                // Height and Width use TryParse, so unreadable text becomes 0 instead of ending
                // the parse.
                bool uselessprop1 = int.TryParse(tempParts[5], out temp);
                
                tempSP.Height = temp;
                tempSP.IsPinned = tempParts[6].Equals(StringTable.ReadString(2472));
                temp = 0;
                bool uselessprop2 =int.TryParse(tempParts[7], out temp);
                tempSP.Width = temp;
    
                if (tempParts.Length > 8)
                {
                    tempSP.Status = Convert.ToInt32(tempParts[9]);
                    tempSP.IsSelected = tempParts[10].Equals(StringTable.ReadString(2472));
                }
            }
            catch
            {
            }

            return tempSP;
        }

        /// <summary>
        /// Uses the same product-to-file mapping as GetProductVersionInfo, with a default entry for
        /// unknown products. Logs the chosen name and the full path, then returns the path.
        /// </summary>
        internal static string BuildErrorMessage(int product)
        {
            string tempFileName = StringTable.ReadString(6903);

            switch (product)
            {
                case 1:
                    tempFileName = StringTable.ReadString(5592);
                    break;
                case 2:
                    tempFileName = StringTable.ReadString(5619);
                    break;
                case 3:
                    tempFileName = StringTable.ReadString(5640);
                    break;
                case 4:
                    tempFileName = StringTable.ReadString(5671);
                    break;
            }

            Logger2.Instance.Write(string.Concat(new object[]
                { StringTable.ReadString(6930),
                product, StringTable.ReadString(6999), tempFileName, StringTable.ReadString(5536), product }), StringTable.ReadString(5565), LogLevel.DefaultLogCategory, false);

            string tempTargetPath = string.Concat
                (LicenseSettings.GetInstallPath(product), tempFileName);

            Logger2.Instance.Write(string.Concat(new object[]
                { StringTable.ReadString(7008), tempTargetPath, StringTable.ReadString(5536), product }), StringTable.ReadString(5565), LogLevel.DefaultLogCategory, false);

            return tempTargetPath;
        }

        /// <summary>
        /// Copies settings into a snapshot that FormatSnapshot can store and ParseFileEntry can
        /// read back.
        /// </summary>
        internal static Snapshot CreateFileEntry(ClientSettings settings, DateTime createdAt)
        {
            Snapshot tempSP = new Snapshot();
            tempSP.IsPinned = settings.UseTls;
            tempSP.CreatedAt = createdAt;
            tempSP.IsStale = settings.IsVerbose;
            tempSP.Sequence = settings.RetryCount;
            tempSP.Height = settings.MaxRetries;
            tempSP.IsSelected = settings.AllowRedirect;
            tempSP.Status = settings.State;
            tempSP.Width = settings.Port;
            tempSP.Rank = settings.Priority;
            tempSP.Label = settings.ServerName;
            return tempSP;
        }

        /// <summary>
        /// Adds and saves a snapshot only when none exists for settings.RetryCount. The date is
        /// DateTime.Today, so it has no time of day. A null history is ignored.
        /// </summary>
        internal static void AddMissingEntry(SnapshotHistory history, ClientSettings settings)
        {
            if (history == null)
                return;
          
            for (int tempOuterCounter = 0; tempOuterCounter < history.Snapshots.Count; tempOuterCounter++)
            {
                if (history.Snapshots[tempOuterCounter].Sequence == settings.RetryCount)
                {
                    return;
                }
            }

            Snapshot tempSp = CreateFileEntry(settings, DateTime.Today);

            history.Snapshots.Add(tempSp);
            SaveRecord(history, settings.Priority);
        }


        /// <summary>
        /// Checks the window that starts at the snapshot date and lasts settings.Port days. It
        /// returns false when the start is in the future or the window has ended. Otherwise it
        /// returns true, with daysLeft and a message that gives the end date.
        /// </summary>
        internal static bool CheckEntryTimestamp(SnapshotHistory history, ClientSettings settings,
            ref string message, int product, ref int daysLeft, bool addMissing = true)
        {
            if (history == null)
            {
                message = LicenseSettings.GetLogFile(product);
                return false;
            }

            DateTime tempSpExpiry = GetEntryDate(history, settings.RetryCount, product);

            message = @"";

            // Sequence 0 always uses the record's header date, so the missing-entry handling only
            // applies to other ids.
            if (settings.RetryCount != 0)
            {
                if(tempSpExpiry == DateTime.MinValue)
                {
                    if (addMissing)
                    {
                        // With addMissing, the snapshot is stored through AddMissingEntry and
                        // saved to disk.
                        AddMissingEntry(history, settings);        
                    }
                    else
                    {
                        // Without addMissing, nothing is written, and today is used as the start
                        // so the full window remains.
                        tempSpExpiry = DateTime.Today;
                    }
                }
            }

            DateTime tempCurDate = DateTime.Today;
            if (tempCurDate.CompareTo(tempSpExpiry) < 0)
            {
                message = StringTable.ReadString(7043);
                return false;
            }

            DateTime tempUpdateDate = DateTime.Today;
            // Today equal to the last day still passes. Example: a start 10 days ago with Port 25
            // ends 15 days from now, so daysLeft is 15.
            if (tempUpdateDate.CompareTo(tempSpExpiry.AddDays(settings.Port)) > 0)
            {
                message = LicenseSettings.ReadRegistryValue(product, StringTable.ReadString(7160));
                return false;
            }

            // TimeSpan.Days drops any fraction of a day, so a start date that includes a time of
            // day gives a whole-day count rounded toward zero.
            daysLeft = tempSpExpiry.AddDays(settings.Port).Subtract(DateTime.Today).Days;

            message = string.Format(PlatformChecker.GetCulture(), StringTable.ReadString(7193),
                tempSpExpiry.AddDays(settings.Port));

            return true;        
        }

        /// <summary>
        /// Same check as CanAccessFile, but for the file named by GetLicenseTitle, with codes 16
        /// for absent and 32 for read-only.
        /// </summary>
        public static bool CanOpenFile(int product, ref int errorCode)
        {
            errorCode = 0;

            string tempCLPath = LicenseSettings.GetLicenseTitle(product);
            if (!File.Exists(tempCLPath))
            {
                errorCode = 16;
                return false; 
            }

            bool tempExist = PlatformChecker.IsWritable(tempCLPath);
            if (tempExist)
            {
                return true;
            }
            else
            {
                errorCode = 32; // readonly file
                return false;
            }
        }

        /// <summary>
        /// Maps an access right to a path or message. Only Write keeps canContinue true. Any right
        /// not listed returns an empty string with canContinue still true.
        /// </summary>
        public static string ResolveRecordPath(AccessRight right, ref bool canContinue,
            string name, int product)
        {
            canContinue = true;
            string tempNotification = @"";
            switch (right)
            {
                case AccessRight.Write:
                    tempNotification = LicenseSettings.FormatEditionPath(name, product);
                    break;
                case AccessRight.Execute:
                    tempNotification = LicenseSettings.GetEditionSubpath(product);
                    canContinue = false;
                    break;
                case AccessRight.Delete:
                    tempNotification = LicenseSettings.GetTrialKey(product);
                    canContinue = false;
                    break;
                case AccessRight.Create:
                    tempNotification = LicenseSettings.GetBinaryPath(product);
                    canContinue = false;
                    break;
            }

            return tempNotification;
        }

         /// <summary>
         /// Default settings with UseTls on and Port 25. CheckEntryTimestamp reads Port as a number
         /// of days, so these defaults give a 25-day window.
         /// </summary>
         public static ClientSettings CreateDefaultRecord()
         {
            ClientSettings tempUpdateStatus = new ClientSettings();
            tempUpdateStatus.RetryCount = 0;
            tempUpdateStatus.UseTls = true;
            tempUpdateStatus.Port = 25;
            tempUpdateStatus.State = 0;
            tempUpdateStatus.AllowRedirect = false;
            tempUpdateStatus.IsVerbose = false;
            tempUpdateStatus.MaxRetries = 0;
            tempUpdateStatus.ServerName = @"";
            tempUpdateStatus.SettingValues = new Dictionary<string, string>();

            return tempUpdateStatus;
        }

        /// <summary>
        /// Lower-cases the first argument and compares it with one string table entry. An empty
        /// array gives false.
        /// </summary>
        public static bool HasFirstArgument(string[] args)
        {
            if (args.Length > 0)
                return args[0].ToLower().CompareTo(StringTable.ReadString(7274)) == 0;

            return false;
        }
    
        /// <summary>
        /// global:: is needed because inside SystemProbe the name ProbeResult means the nested
        /// enum. Returns null when the file cannot be opened or any step throws. Returns an object
        /// with default values when the pattern does not match.
        /// </summary>
        public static global::App.ProbeResult ReadMetadata(int product)
        {
            int tempDummy = 0;
            if (!CanOpenFile(product, ref tempDummy))
                return null;

            try
            {
                global::App.ProbeResult tempAVDetails = new global::App.ProbeResult();

                string tempCLPath = LicenseSettings.GetLicenseTitle(product);
               
                // FileShare.ReadWrite lets the file be read while another process has it open for
                // writing.
                FileStream tempFS = new FileStream
                    (tempCLPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                StreamReader tempSR = new StreamReader(tempFS);

                try
                {
                    string tempTempData = LicenseCipher.DecryptText
                        (Holder91.Normalize(tempSR.ReadToEnd()));

                    string tempPattern = StringTable.ReadString(7291);
                    Regex tempRegex = new Regex(tempPattern, RegexOptions.IgnoreCase);

                    Match tempMatch = tempRegex.Match(tempTempData);
                    if (tempMatch.Success)
                    {
                        tempAVDetails.Host = tempMatch.Groups[1].Value;
                        tempAVDetails.StartedAt = NodeQuoin.FromValue(Holder15.Parse(tempMatch.Groups[2].Value));
                        // Group 4 is the latency, group 2 is parsed into the start time, and group
                        // 3 sets IsAlive only when it equals 1.
                        tempAVDetails.Latency = int.Parse(tempMatch.Groups[4].Value);
                        if (int.Parse(tempMatch.Groups[3].Value) == 1)
                        {
                            tempAVDetails.IsAlive = true;
                        }
                    }
                }           
                finally
                {
                    // Disposing the StreamReader also closes the FileStream beneath it.
                    if (tempSR != null)
                        tempSR.Dispose();
                }

                return tempAVDetails;
            }
            catch (Exception)
            {

            }
            return null;
        }

        internal static class NativeMethods
        {
            /// <summary>
            /// Values follow the Win32 SID_NAME_USE numbering, starting at 1, so the value returned
            /// by LookupAccountName can be cast directly.
            /// </summary>
            public enum SidNameUse : int
            {
                User = 1,
                Group,
                Domain,
                Alias,
                WellKnownGroup,
                DeletedAccount,
                Invalid,
                UnknownType,
                Computer
            };
            [DllImport("advapi32.dll", EntryPoint = "LookupAccountName", CharSet = CharSet.Auto, SetLastError = true)]
            public static extern bool LookupAccountName([MarshalAs(UnmanagedType.LPTStr)]
	            string systemName, [MarshalAs(UnmanagedType.LPTStr)] string accountName,
	            [Out] byte[] sid, ref int sidLength, 
	            StringBuilder domainName, ref int domainLength, out SystemProbe.NativeMethods.SidNameUse
	            use);

            /// <summary>
            /// Despite its name, this resolves an account name to a SID using the usual two-call
            /// pattern. The first call only measures the buffer sizes; the second fills them.
            /// </summary>
            public static SecurityIdentifier LookupAccountSid(string systemName, string accountName,
                out string domainName, out SystemProbe.NativeMethods.SidNameUse use)
            {
                var len = 0;
                var cbd = 0;
                var res = LookupAccountName(systemName,accountName, null, ref len, null, ref cbd, out use);
                // Error 122 is the expected result of the sizing call. Any other error, or a
                // failed second call, ends in Win32Exception, which reads the last Win32 error.
                if (Marshal.GetLastWin32Error() == 122) //ERROR_INSUFFICIENT_BUFFER
	            {
		            var buf = new byte[len];
		            // With CharSet.Auto, cbd is a count of characters, which is how StringBuilder
		            // capacity is measured.
		            var sbd = new StringBuilder(cbd);
		            if (LookupAccountName(systemName, accountName,buf, ref len, sbd, ref cbd, out use))
		            {
			            domainName = sbd.ToString();
			            return new SecurityIdentifier(buf, 0);
		            }
	            }
                throw new Win32Exception();
            }
        }
    }
}
