namespace App 
{ 
    using System.Collections.Generic; 

    /// <summary>
    /// Holds per-client settings; the four flag properties below read licence-style entries from
    /// SettingValues and compare them with the same StringTable entry.
    /// </summary>
    internal class ClientSettings 
    { 
        public int RetryCount; 

        public bool IsVerbose; 

        public string ServerName; 

        public bool UseTls; 

        public string UserName; 

        public string ApiKey; 

        public int Port; 

        public int MaxRetries; 

        public int State; 

        public bool AllowRedirect; 

        public int Priority; 

        public ClientSettings.Weekday Day; 

        public Dictionary<string, string> SettingValues; 

        public ClientSettings() 
        { 
            // SettingValues starts non-null, because every flag property passes it straight to the
            // helpers.
            SettingValues = new Dictionary<string, string>(); 
        } 

        public bool IsReady 
        { 
            get 
            { 
                // Any nonzero State makes IsReady, IsPaused and IsArchived false and IsClosed
                // true, whatever SettingValues holds.
                if (this.State != 0) 
                {
                    return false; 
                }

                // If the key check fails, IsReady is false, while IsPaused and IsArchived are
                // true.
                if (!DictionaryHelper.Invoke(SettingValues, LicenseSettings.ProductKeyPrefix))
                { 
                    return false; 
                } 

                string a = Holder136.Invoke(SettingValues, LicenseSettings.ProductKeyPrefix); 
                return StringEquality.Invoke(a, StringTable.ReadString(2472)); 
            } 
        } 

        public bool IsPaused 
        { 
            get 
            { 
                if (this.State != 0)
                {
                    return false; 
                }

                if (!DictionaryHelper.Invoke(SettingValues, LicenseSettings.ProductKeySuffix))
                { 
                    return true; 
                } 

                string a = Holder136.Invoke(SettingValues, LicenseSettings.ProductKeySuffix); 
                return StringEquality.Invoke(a, StringTable.ReadString(2472)); 
            } 
        } 

        public bool IsArchived 
        { 
            get 
            { 
                if (this.State != 0)
                {
                    return false; 
                }

                // A failed key check counts as archived, the same as for IsPaused.
                if (!DictionaryHelper.Invoke(SettingValues, LicenseSettings.TrialMarker))
                { 
                    return true; 
                } 

                string a = Holder136.Invoke(SettingValues, LicenseSettings.TrialMarker); 
                return StringEquality.Invoke(a, StringTable.ReadString(2472)); 
            } 
        } 

        public bool IsClosed 
        { 
            get 
            { 
                if (this.State != 0)
                {
                    return true; 
                }

                // IsClosed is the only flag that is false when its key check fails.
                if (!DictionaryHelper.Invoke(SettingValues, LicenseSettings.RegistryValueName))
                { 
                    return false; 
                } 

                string a = Holder136.Invoke(SettingValues, LicenseSettings.RegistryValueName); 
                return StringEquality.Invoke(a, StringTable.ReadString(2472)); 
            } 
        } 

        /// <summary>
        /// Numbered 1 to 7 from Monday, unlike System.DayOfWeek where Sunday is 0, so a DayOfWeek
        /// cast straight to Weekday maps Sunday to an undefined value.
        /// </summary>
        public enum Weekday 
        { 
            Monday = 1,
            Tuesday = 2,
            Wednesday = 3,
            Thursday = 4,
            Friday = 5,
            Saturday = 6,
            Sunday = 7
        } 
    } 
} 
