/*
 * Reads a readiness flag from a settings file next to the executing assembly. The constructor
 * resolves and logs the path, then, if the file exists, parses the flag into IsReady; any
 * exception is logged and IsReady stays false.
 */
namespace App
{
    using System;
    using System.IO;
    using System.Reflection;

    internal class UpdateChecker
    {
        private bool isReady;
        public UpdateChecker()
        {
            try
            {
                string settingsPath = this.GetSettingsFilePath();
                Logger2.Instance.Write(string.Concat(StringTable.ReadString(44175), settingsPath), LogLevel.DefaultLogCategory, true);
                if (settingsPath != "")
                {
                    if (File.Exists(settingsPath))
                    {
                        ConfigLoader config = new ConfigLoader(settingsPath);
                        // The current flag's text is the third argument, and bool.Parse accepts
                        // only true or false, ignoring case and surrounding whitespace, so any
                        // other text throws into the catch below.
                        this.IsReady = bool.Parse(config.ReadValue(StringTable.ReadString(44230), StringTable.ReadString(44261), this.isReady.ToString()));
                    }
                }
            }
            catch (Exception e)
            {
                Logger2.Instance.Write(string.Concat(StringTable.ReadString(44290), e.Message), LogLevel.DefaultLogCategory, true);
            }
        }

        public bool IsReady
        {
            get { return this.isReady; }
            set { this.isReady = value; }
        }
        private string GetSettingsFilePath()
        {
            // Plain concatenation, so the suffix must carry its own path separator.
            string key = string.Concat(this.AssemblyDirectory, StringTable.ReadString(44144));
            if (File.Exists(key))
            {
                return key;
            }
            return "";
        }
        private string AssemblyDirectory
        {
            get
            {
                string basePath = Assembly.GetExecutingAssembly().CodeBase;
                // CodeBase is a file URI, and UnescapeDataString turns sequences such as %20 in
                // its path back into characters.
                UriBuilder regPath = new UriBuilder(basePath);
                string localPath = Uri.UnescapeDataString(regPath.Path);
                return Path.GetDirectoryName(localPath);
            }
        }
    }
}
