namespace App
{
    using System;

    /// <summary>
    /// Reads the ready flag once, at construction, from a settings file beside the assembly;
    /// IsReady stays false unless that file supplies a value.
    /// </summary>
    internal class UpdateChecker
    {
        private bool isReady;
        public UpdateChecker()
        {
            try
            {
                string registLiviceKey = this.GetRegistLiviceKey();
                Logger2.Instance.Write(MessageFormatter.Concat(StringTable.ReadString(44175), registLiviceKey), LogLevel.DefaultLogCategory, true);
                // An empty key means no settings file was found, so nothing is read and IsReady
                // keeps its default of false.
                if (!StringEquality.AreEqual(registLiviceKey, ""))
                {
                    if (SingletonHolder114.Exists(registLiviceKey))
                    {
                        ConfigLoader config = new ConfigLoader(registLiviceKey);
                        // The current isReady (false here) is passed as the fallback text, so a
                        // missing entry leaves the flag false.
                        this.IsReady = BoolParser.Parse(config.ReadValue(StringTable.ReadString(44230), StringTable.ReadString(44261), DefaultHolder45.ToText(this.isReady)));
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure is logged and swallowed; IsReady then keeps whatever value it had.
                Logger2.Instance.Write(MessageFormatter.Concat(StringTable.ReadString(44290), Holder61.GetMessage(e)), LogLevel.DefaultLogCategory, true);
            }
        }

        public bool IsReady
        {
            get { return this.isReady; }
            set { this.isReady = value; }
        }
        /// <summary>
        /// Returns the settings file path when that file exists, otherwise an empty string.
        /// </summary>
        private string GetRegistLiviceKey()
        {
            string key = MessageFormatter.Concat(this.AssemblyDirectory, StringTable.ReadString(44144));
            if (SingletonHolder114.Exists(key))
            {
                return key;
            }
            return "";
        }
        private string AssemblyDirectory
        {
            get
            {
                string basePath = Holder80.GetCodeBase(SingletonHolder003.GetAssembly());
                UriBuilder regPath = SharedHolder11.CreateUriBuilder(basePath);
                string localPath = ResponseReader.Unescape(NodeYew.GetPath(regPath));
                return Normalizer.GetDirectory(localPath);
            }
        }
    }
}
