/*
 * Holds one license's state as public fields and derives decisions from them: how many retries
 * remain, which attributes to expose, whether activation is allowed, and which status message to
 * show. Several methods consult the Attributes list first, using key names from LicenseSettings,
 * and fall back to the plain fields when an attribute is missing or unparseable. None of the
 * methods that read Attributes checks it for null, so it must be assigned before they are called.
 */
using System;
using System.Collections.Generic;
namespace App
{
    internal class LicenseInfo
    {
        public bool IsTrial;
        public string ProductName;
        public int DaysRemaining;
        public int GraceDays;
        public bool IsExpired;
        public DateTime ExpiryDate;
        public bool HasExpiry;
        public int StartDay;
        public int ElapsedDays;
        public bool IsTimeLimited;
        public int UsageLimit;
        public int UsageCount;
        public bool IsLocked;
        public string MachineId;
        public bool HasHardwareBinding;
        public bool HasNetworkCheck;
        public bool HasClockCheck;
        public bool RequiresCheck;
        public bool HasSignatureCheck;
        public bool IsOffline;
        public bool HasDebugCheck;
        /// <summary>
        /// Inclusive ceiling on how many of the six check flags may be set before
        /// IsActivationAllowed refuses.
        /// </summary>
        public int MaxFailedChecks;
        /// <summary>
        /// Fallback for GetRemainingRetries; values above 100 have 100 subtracted, so 130 reports
        /// 30 while 100 reports 100.
        /// </summary>
        public int RetryCount;
        public bool IsEnabled;
        public SortedList<string, string> Attributes;
        public string LicenseKey;
        public string LicenseOwner;
        /// <summary>
        /// IsActivationAllowed refuses Level1, Level2, Level8 and the zero value, and
        /// GetStatusMessage gives Level1 and Level7 their own paths.
        /// </summary>
        public RecordDecoder.Codes.Level Status;
        public RecordDecoder.Codes.Level PreviousStatus;
        public RecordDecoder.Codes.Level InitialStatus;
        public bool IsRevoked;
        public int Version;
        public bool IsActive;
        public bool IsConfigured;
        public string ServerUrl;
        public LicenseInfo() {}
        /// <summary>
        /// Returns 0 when disabled, before Attributes is touched. Otherwise the integer stored
        /// under UpgradeNotice wins, and RetryCount is used only when that attribute is absent or
        /// not a valid int.
        /// </summary>
        public int GetRemainingRetries() {
            if (!IsEnabled) {return 0;}
            {
                int retries = 0;
                bool hasNotice = Attributes.ContainsKey(LicenseSettings.UpgradeNotice);
                if (hasNotice) {
                    // A failed parse leaves retries at 0 but does not return it; control falls
                    // through to RetryCount. A parsed negative value is returned unchanged.
                    bool parsed = int.TryParse(Attributes[LicenseSettings.UpgradeNotice], out retries);
                    if (parsed) {return retries;}
                }

                bool overHundred = RetryCount > 100;
                if (overHundred) {return RetryCount - 100;}
                return RetryCount;
            }
        }
        /// <summary>
        /// Builds a new Dictionary without any key that starts with string-table entry 3213. The
        /// SortedList itself is left untouched.
        /// </summary>
        public Dictionary<string, string> GetAttributesCopy() {
            Dictionary<string, string> copy = new Dictionary<string, string>();
            foreach (string key in Attributes.Keys) {
                bool visible = !key.StartsWith(StringTable.ReadString(3213));
                if (visible) {copy.Add(key, Attributes[key]);}
            }

            return copy;
        }
        /// <summary>
        /// Returns an empty string rather than null when the HelpText attribute is absent.
        /// </summary>
        public string GetLicenseKeyAttribute() {
            string value = "";
            bool hasHelp = Attributes.ContainsKey(LicenseSettings.HelpText);
            if (hasHelp) {value = Attributes[LicenseSettings.HelpText];}
            return value;
        }
        /// <summary>
        /// True only when HelpText is present and SignatureText is absent; without HelpText the
        /// result is false whatever SignatureText holds.
        /// </summary>
        public bool HasNonEmptyOwner() {
            bool hasHelp = Attributes.ContainsKey(LicenseSettings.HelpText);
            if (hasHelp) {return !Attributes.ContainsKey(LicenseSettings.SignatureText);}
            return false;
        }
        /// <summary>
        /// The order of checks matters. A HelpText attribute refuses outright, then blocked
        /// statuses refuse, and only after that are the check flags counted.
        /// </summary>
        public bool IsActivationAllowed() {
            bool hasHelp = Attributes.ContainsKey(LicenseSettings.HelpText);
            if (hasHelp) {return false;}
            // The comparison with 0 catches an instance whose Status was never assigned, because
            // the field defaults to the enum's zero value.
            bool blocked = Status == RecordDecoder.Codes.Level.Level2 || Status == RecordDecoder.Codes.Level.Level1 || Status == RecordDecoder.Codes.Level.Level8 || Status == 0;
            if (blocked) {return false;}
            if (!RequiresCheck) {return true;}
            {
                // Each set flag adds one, so failed ranges from 0 to 6. With MaxFailedChecks 2,
                // two set flags are allowed and three give 3 > 2 and refuse.
                int failed = 0;
                if (HasDebugCheck) {failed++;}
                if (HasClockCheck) {failed++;}
                if (HasHardwareBinding) {failed++;}
                if (HasNetworkCheck) {failed++;}
                if (HasSignatureCheck) {failed++;}
                if (IsOffline) {failed++;}
                if (failed <= MaxFailedChecks) {return true;}
                return false;
            }
        }
        public bool HasValidDate() {
            {
                // String.Equals here is an ordinal, case-sensitive comparison against string-table
                // entry 2472.
                bool valid = Attributes.ContainsKey(LicenseSettings.SignatureText) && Attributes[LicenseSettings.SignatureText].Equals(StringTable.ReadString(2472));
                return valid;
            }
        }
        /// <summary>
        /// Takes the first matching case in a fixed order: Level1 status, then a configured expiry,
        /// then a configured time limit, then a granted or not-granted fallback. Only that last
        /// path writes granted, so the earlier returns leave the caller's variable unchanged.
        /// </summary>
        public string GetStatusMessage(int code, ref bool granted) {
            if (Status == RecordDecoder.Codes.Level.Level1) {
                string prefix = StringTable.ReadString(8774);
                string days = ElapsedDays.ToString();
                string suffix = StringTable.ReadString(8805);
                string text = prefix + days + suffix;
                // The assembled text and code go to LicenseSettings.ReadRegistryValue, and its
                // return value becomes the message.
                string message = LicenseSettings.ReadRegistryValue(code, text);
                return message;
            }
            // When HasExpiry and IsTimeLimited are both set with IsConfigured, HasExpiry wins.
            bool expiring = HasExpiry && IsConfigured;
            if (expiring) {
                string head = StringTable.ReadString(8926);
                string format = StringTable.ReadString(8983);
                string body = string.Format(format, ExpiryDate);
                string message = head + body;
                return message;
            }
            bool limited = IsConfigured && IsTimeLimited;
            if (limited) {
                DateTime endDate;
                DateTime now = DateTime.Now;
                // The end date is now plus (StartDay - ElapsedDays) days. For example, 30 and 12
                // put it 18 days ahead, and a negative difference gives a past date.
                DateTime end = now.AddDays(StartDay - ElapsedDays);
                endDate = end;
                string head = StringTable.ReadString(8926);
                string format = StringTable.ReadString(8983);
                // .Date drops the time of day, while the expiry path formats ExpiryDate exactly as
                // stored.
                DateTime endDay = endDate.Date;
                string body = string.Format(format, endDay);
                return head + body;
            }
            bool isGranted;
            ref bool result = ref granted;
            // Level7 grants unconditionally; any other status grants only when both IsConfigured
            // and IsEnabled are true.
            if (Status != RecordDecoder.Codes.Level.Level7) {
                isGranted = IsConfigured ? IsEnabled : false;
            } else {
                isGranted = true;
            }
            // Writing through the ref alias updates the caller's variable, so the check below
            // reads the value just assigned.
            result = isGranted;
            if (granted) {return StringTable.ReadString(3526);}
            // Not granted: ElapsedDays is embedded between two string-table entries.
            string start = StringTable.ReadString(9010);
            object elapsed = ElapsedDays;
            string end2 = StringTable.ReadString(9103);
            return start + elapsed + end2;
        }
    }
}
