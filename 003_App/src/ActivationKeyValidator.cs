/*
 * Checks an activation key by hashing it with SHA-512 and passing the hex digest and the inherited
 * public key to the base class's RSA signature check. VerifyEmbeddedSignature overrides a base
 * hook, so the base class decides when it runs.
 */
using System;
using System.Text;
using System.IO;
using System.Security.Cryptography;

namespace App
{
    internal class ActivationKeyValidator : LicenseValidator
    {
        private string applicationInfoTitle;

        internal ActivationKeyValidator(
            int productId,
            string productName,
            string licenseFile,
            string signature,
            string title)
        : base(productId, productName, licenseFile, signature)
        {
            this.ApplicationInfoTitle = title;
        }

        /// <summary>
        /// Unlike the other constructor, this one passes no product id and leaves
        /// ApplicationInfoTitle null.
        /// </summary>
        public ActivationKeyValidator(string productName, string licenseFile, string signature)
            : base(productName, licenseFile, signature)
        {
        }

        internal string ApplicationInfoTitle {
            get { return this.applicationInfoTitle; }
            private set { applicationInfoTitle = value; }
        }

        private string ComputeKeyHash(string key)
        {
            string result = "";
            // Encoding.Unicode is UTF-16LE; hashing the key with any other encoding would give a
            // different digest.
            byte[] keyBytes = System.Text.Encoding.Unicode.GetBytes(key);
            SHA512 sha = SHA512.Create();
            try
            {
                byte[] hashBytes = sha.ComputeHash(keyBytes);
                // BitConverter gives hex pairs joined by dashes, which is 128 hex digits for the
                // 64-byte digest; every occurrence of StringTable entry 4 is then removed from
                // that text.
                result = BitConverter.ToString(hashBytes).Replace(StringTable.ReadString(4), "");
            }
            finally
            {
                if (null != sha)
                    sha.Dispose();
            }
            return result;
        }

        protected internal override bool VerifyEmbeddedSignature(string key)
        {
            string publicKey = this.PublicKey;
            string keyHash = this.ComputeKeyHash(key);
            return this.VerifyRsaSignature(keyHash, publicKey);
        }

        protected internal override void RefreshFiles()
        {
        }
    }
}
