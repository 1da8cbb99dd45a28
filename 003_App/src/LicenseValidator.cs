/*
 * Keeps a running elapsed-time count in two places, encrypted the same way, and checks files
 * against RSA signatures stored at their end. OnTimerElapsed is the periodic entry point. When the
 * main assembly and every extra file verify, both counters are reset. Otherwise each counter grows
 * by one interval and RefreshFiles may overwrite the assembly with bytes from sourcePath.
 * CheckTimeTampering reads both counters back and compares them with a limit from ReadLimit.
 * Encrypt and Decrypt share fixed key material, so a value written by one store reads back through
 * the same Decrypt.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Microsoft.Win32;

namespace App
{
    internal class LicenseValidator
    {
        /// <summary>
        /// Held in seconds. Both constructors take milliseconds, so 60000 becomes 60. The
        /// three-argument constructor leaves it at 0, which makes UpdateCounters add nothing.
        /// </summary>
        private int intervalSeconds;

        /// <summary>
        /// Used with the assembly location to build the path that ReadStreamCounter and
        /// WriteStreamCounter open.
        /// </summary>
        private string streamName;

        private string assemblyPath;

        /// <summary>
        /// Prefix of the registry value name that holds the encrypted counter; StringTable entry 65
        /// is appended to it.
        /// </summary>
        private string registryValueName;

        private string sourcePath;

        /// <summary>
        /// Key password, salt and IV are loaded once per instance. Encrypt and Decrypt rebuild the
        /// same 32-byte key from them on each call.
        /// </summary>
        private readonly string keyPassword = StringTable.ReadString(1038);

        private readonly string keySalt = StringTable.ReadString(1059);

        private readonly string initVector = StringTable.ReadString(1078);

        private readonly string publicKeyXml = StringTable.ReadString(1111);

        /// <summary>
        /// Extra files that VerifyAdditionalFiles checks after the main assembly; null or empty
        /// means there is nothing extra to check.
        /// </summary>
        private List<string> filesToVerify = new List<string>();

        /// <summary>
        /// Despite the name, RefreshFiles compares each entry with the SHA1 string of the assembly,
        /// so entries act as hash values.
        /// </summary>
        private List<string> filesToUpdate = new List<string>();

        internal LicenseValidator(int intervalSeconds, string streamName, string assemblyPath, string registryValueName)
        {
            this.intervalSeconds = intervalSeconds / 1000;
            this.streamName = streamName;
            this.assemblyPath = assemblyPath;
            this.registryValueName = registryValueName;
        }

        internal LicenseValidator(string streamName, string assemblyPath, string registryValueName)
        {
            this.streamName = streamName;
            this.assemblyPath = assemblyPath;
            this.registryValueName = registryValueName;
        }

        /// <summary>The signature handed to the constructor as its last argument.</summary>
        protected internal string PublicKey => registryValueName;

        /// <summary>
        /// Reverses Encrypt. The cipher text is turned into bytes, then read through a CBC
        /// decryptor with no padding removal. Because Encrypt pads with zeros, the decoded text can
        /// end in zero characters. The final NodeNarrows call receives the characters of
        /// StringTable entry 1.
        /// </summary>
        private string Decrypt(string cipherText)
        {
            byte[] cipherBytes = Holder17.Call(cipherText);
            byte[] key = KeyBytesReader.CallOn(Holder79.Call(keyPassword, StringEncoding.CallOn(NodeLintel.Call(),
                keySalt)), 32);
            RijndaelManaged rijndael;
            ICryptoTransform decryptor;
            MemoryStream memoryStream;
            CryptoStream cryptoStream;
            byte[] plainBytes;
            int readCount;
            RijndaelManaged cipher = CipherFactory.Call();
            Holder108.CallOn(cipher, CipherMode.CBC);
            Holder33.CallOn(cipher, PaddingMode.None);
            rijndael = cipher;
            decryptor = NodeUnderbrush.CallOn(rijndael, key, StringEncoding.CallOn(NodeLintel.Call(), initVector));
            memoryStream = BufferStreamFactory.Call(cipherBytes);
            cryptoStream = NodeLedge.Call(memoryStream, decryptor, CryptoStreamMode.Read);
            // The output buffer is sized to the cipher length. Only readCount bytes are decoded,
            // so unused tail bytes are ignored.
            plainBytes = ByteArrayFactory.CreateArray(cipherBytes.Length);
            readCount = InstanceHolder012.CallOn(cryptoStream, plainBytes, 0, plainBytes.Length);
            StreamCloser.CallOn(memoryStream);
            StreamCloser.CallOn(cryptoStream);
            return NodeNarrows.CallOn(TextDecoder.CallOn(DefaultEncoding.Call(), plainBytes, 0, readCount),
                SingletonHolder079.CallOn(StringTable.ReadString(1)));
        }

        /// <summary>
        /// Uses the same key and IV derivation as Decrypt, so its output can round-trip. Zero
        /// padding makes the cipher length a whole number of blocks.
        /// </summary>
        private string Encrypt(string plainText)
        {
            byte[] plainBytes = StringEncoding.CallOn(DefaultEncoding.Call(), plainText);
            byte[] key = KeyBytesReader.CallOn(Holder79.Call(keyPassword, StringEncoding.CallOn(NodeLintel.Call(),
                keySalt)), 32);
            RijndaelManaged rijndael;
            ICryptoTransform encryptor;
            byte[] cipherBytes;
            MemoryStream memoryStream;
            CryptoStream cryptoStream;
            RijndaelManaged cipher = CipherFactory.Call();
            Holder108.CallOn(cipher, CipherMode.CBC);
            Holder33.CallOn(cipher, PaddingMode.Zeros);
            rijndael = cipher;
            encryptor = Holder76.CallOn(rijndael, key, StringEncoding.CallOn(NodeLintel.Call(), initVector));
            memoryStream = Holder39.Call();
            try
            {
                cryptoStream = NodeLedge.Call(memoryStream, encryptor, CryptoStreamMode.Write);
                try
                {
                    ByteWriter.CallOn(cryptoStream, plainBytes, 0, plainBytes.Length);
                    // The final block has to be flushed before the memory stream is read, or the
                    // last padded block would be missing from cipherBytes.
                    BlockFlusher.CallOn(cryptoStream);
                    cipherBytes = StreamArrayReader.CallOn(memoryStream);
                    StreamCloser.CallOn(cryptoStream);
                }
                finally
                {
                    if (cryptoStream != null)
                    {
                        Holder83.CallOn(cryptoStream);
                    }
                }

                StreamCloser.CallOn(memoryStream);
            }
            finally
            {
                if (memoryStream != null)
                {
                    Holder83.CallOn(memoryStream);
                }
            }

            return SharedHolder27.Call(cipherBytes);
        }

        /// <summary>
        /// Hashes every byte except the last trailerLength bytes with SHA512, then formats the
        /// digest, replacing StringTable entry 4 with an empty string. VerifyEmbeddedSignature
        /// passes the signature plus its 4-byte length field as the trailer, so the hash covers
        /// only the signed content.
        /// </summary>
        private string ComputeContentHash(string filePath, int trailerLength)
        {
            string hash = "";
            byte[] fileBytes = Holder124.Call(filePath);
            byte[] content = ByteArrayFactory.CreateArray(fileBytes.Length - trailerLength);
            SingletonHolder019.Call(fileBytes, content, fileBytes.Length - trailerLength);
            SHA512 sha = Holder110.Call();
            try
            {
                byte[] digest = HashProvider.CallOn(sha, content);
                hash = StringFormatter.CallOn(SingletonHolder025.Call(digest),
                    StringTable.ReadString(4), "");
            }
            finally
            {
                if (sha != null)
                {
                    Holder83.CallOn(sha);
                }
            }

            return hash;
        }

        /// <summary>
        /// Checks a signature over the UTF-8 bytes of data, using the key in publicKeyXml. The hash
        /// algorithm is named by StringTable entry 7. Exceptions from key import or parsing are not
        /// caught here; TryVerifySignature catches them.
        /// </summary>
        protected internal bool VerifyRsaSignature(string data, string signature)
        {
            bool valid = false;
            RSACryptoServiceProvider rsa = NodeGorge.Call();
            try
            {
                UTF8Encoding encoding = SingletonHolder018.Call();
                byte[] dataBytes = StringEncoding.CallOn(encoding, data);
                byte[] signatureBytes = Holder17.Call(signature);
                try
                {
                    KeyImporter.CallOn(rsa, publicKeyXml);
                    SHA512Managed sha = Holder115.Call();
                    HashProvider.CallOn(sha, signatureBytes);
                    valid = SignatureChecker.CallOn(rsa, dataBytes,
                        DefaultHolder05.Call(StringTable.ReadString(7)), signatureBytes);
                }
                finally
                {
                    Holder68.CallOn(rsa, false);
                }
            }
            finally
            {
                if (rsa != null)
                {
                    Holder83.CallOn(rsa);
                }
            }

            return valid;
        }

        /// <summary>
        /// Expects the file layout [content][signature][4-byte signature length]. Example: a
        /// 1000-byte file whose last four bytes give 256. The signature is read from offset 740
        /// (1000-4-256), and the content hash covers bytes 0 to 739, because the trailer is 260.
        /// </summary>
        protected internal virtual bool VerifyEmbeddedSignature(string filePath)
        {
            byte[] fileBytes = Holder124.Call(filePath);
            byte[] buffer = ByteArrayFactory.CreateArray(4);
            NodeWainscot.Call(fileBytes, fileBytes.Length - 4, buffer, 0, 4);
            int signatureLength = SingletonHolder117.Call(buffer, 0);
            // A length that reaches or passes the file size cannot fit before the length field, so
            // the file is rejected without reading further.
            if (signatureLength >= fileBytes.Length)
            {
                return false;
            }

            buffer = ByteArrayFactory.CreateArray(signatureLength);
            NodeWainscot.Call(fileBytes, fileBytes.Length - 4 - signatureLength, buffer, 0, signatureLength);
            string signature = InstanceHolder07.CallOn(DefaultEncoding.Call(), buffer);
            string hash = ComputeContentHash(filePath, signatureLength + 4);
            return VerifyRsaSignature(hash, signature);
        }

        /// <summary>
        /// Turns any failure, such as a missing file or a malformed signature, into a logged false.
        /// Callers then treat the file as failing verification.
        /// </summary>
        private bool TryVerifySignature(string filePath)
        {
            try
            {
                return VerifyEmbeddedSignature(filePath);
            }
            catch (Exception ex)
            {
                Logger2.Instance.Write(Holder61.CallOn(ex), LogLevel.DefaultLogCategory);
                return false;
            }
        }

        /// <summary>
        /// Returns true with value filled in when the registry store is usable. If the value
        /// exists, it is decrypted. If it is missing, value takes StringTable entry 86, and that
        /// seed is encrypted and written under the key path built from entries 89 and 106. Any
        /// exception, such as lacking write access to LocalMachine, is logged and gives false.
        /// </summary>
        private bool ReadRegistryCounter(ref string value)
        {
            RegistryKey key;
            try
            {
                key = NodeNimbus.CallOn(Registry.LocalMachine, StringTable.ReadString(20), false);
                if (key != null && InstanceHolder05.CallOn(key, MessageFormatter.Call(registryValueName,
                        StringTable.ReadString(65))) != null)
                {
                    value =
                        Decrypt((string)InstanceHolder05.CallOn(key, MessageFormatter.Call(registryValueName,
                            StringTable.ReadString(65))));
                }
                else
                {
                    value = StringTable.ReadString(86);
                    // Reached both when the key is absent and when the key exists without the
                    // value. In both cases the key variable is replaced by the created key before
                    // it is closed.
                    key = InstanceHolder10.CallOn(Registry.LocalMachine, StringTable.ReadString(89));
                    key = InstanceHolder10.CallOn(key, StringTable.ReadString(106));
                    RegistryValueWriter.CallOn(key, MessageFormatter.Call(registryValueName, StringTable.ReadString(65)), Encrypt(value));
                }

                InstanceHolder11.CallOn(key);
                return true;
            }
            catch (Exception ex)
            {
                Logger2.Instance.Write(MessageFormatter.Call(StringTable.ReadString(133),
                    Holder61.CallOn(ex)), LogLevel.DefaultLogCategory);
                return false;
            }
        }

        /// <summary>
        /// Opens the key writable. If it is absent, the key path is created, as in
        /// ReadRegistryCounter. Failures are swallowed, so a failed write leaves the old counter in
        /// place.
        /// </summary>
        private void WriteRegistryCounter(string value)
        {
            try
            {
                RegistryKey key = NodeNimbus.CallOn(Registry.LocalMachine, StringTable.ReadString(20), true);
                if (key != null)
                {
                    RegistryValueWriter.CallOn(key, MessageFormatter.Call(registryValueName,
                        StringTable.ReadString(65)), Encrypt(value));
                }
                else
                {
                    key = InstanceHolder10.CallOn(Registry.LocalMachine, StringTable.ReadString(89));
                    key = InstanceHolder10.CallOn(key, StringTable.ReadString(106));
                    RegistryValueWriter.CallOn(key, MessageFormatter.Call(registryValueName,
                        StringTable.ReadString(65)), Encrypt(value));
                }

                InstanceHolder11.CallOn(key);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Reads at most 256 characters from the stream file. When the text contains StringTable
        /// entry 336, the part before its first occurrence is reversed and decrypted into value.
        /// Without the marker, value keeps its seed. The result reflects only whether ReadFile
        /// succeeded, not whether a counter was found.
        /// </summary>
        private bool ReadStreamCounter(ref string value)
        {
            IntPtr handle;
            int bytesRead;
            StringBuilder buffer;
            bool success;
            char[] chars;
            bool result;
            try
            {
                handle = NativeMethods.CreateFile(
                    NodePrairie.Call(Normalizer.Call(Holder125.CallOn(AssemblyLocator.Call())), StringTable.ReadString(194),
                        streamName, StringTable.ReadString(197)), int.MinValue, 3u, IntPtr.Zero, 4u, 0u, IntPtr.Zero);
                bytesRead = 0;
                buffer = BuilderFactory.Call(256);
                success = NativeMethods.ReadFile(handle, buffer, 256, out bytesRead, 0);
                NativeMethods.CloseHandle(handle);
                Debug(SharedHolder46.Call(StringTable.ReadString(206), success));
                Debug(MessageFormatter.Call(StringTable.ReadString(257), Holder141.CallOn(buffer)));
                if (InstanceHolder08.CallOn(Holder141.CallOn(buffer), StringTable.ReadString(336)))
                {
                    chars = SingletonHolder079.CallOn(InstanceHolder39.CallOn(Holder141.CallOn(buffer), 0,
                        TextSearcher.CallOn(Holder141.CallOn(buffer), StringTable.ReadString(336))));
                    // Undoes the reversal applied in WriteStreamCounter; decrypting first would
                    // fail.
                    CharReverser.Call(chars);
                    value = Decrypt(Holder122.Call(chars));
                }

                result = success;
            }
            catch (Exception ex)
            {
                Logger2.Instance.Write(MessageFormatter.Call(StringTable.ReadString(345),
                    Holder61.CallOn(ex)), LogLevel.DefaultLogCategory);
                Debug(MessageFormatter.Call(StringTable.ReadString(406),
                    Holder61.CallOn(ex)));
                return false;
            }

            return result;
        }

        /// <summary>
        /// Stores the counter as the encrypted text, reversed, followed by the entry 336 marker
        /// that ReadStreamCounter searches for. ReadStreamCounter only sees the first 256
        /// characters of what is written here. Errors are not rethrown.
        /// </summary>
        private void WriteStreamCounter(string value)
        {
            IntPtr handle;
            uint bytesWritten;
            NativeOverlapped overlapped = default(NativeOverlapped);
            try
            {
                handle = NativeMethods.CreateFile(
                    NodePrairie.Call(Normalizer.Call(Holder125.CallOn(AssemblyLocator.Call())), StringTable.ReadString(194),
                        streamName, StringTable.ReadString(197)), 1073741824, 3u, IntPtr.Zero, 4u, 0u, IntPtr.Zero);
                bytesWritten = 0u;
                NativeOverlappedResetter.Reset(ref overlapped);
                char[] chars = SingletonHolder079.CallOn(Encrypt(value));
                CharReverser.Call(chars);
                StringBuilder buffer = SingletonHolder072.Call(MessageFormatter.Call(Holder122.Call(chars),
                    StringTable.ReadString(336)));
                bool success = NativeMethods.WriteFile(handle, buffer, (uint)BuilderLength.CallOn(buffer), out bytesWritten, ref overlapped);
                Debug(SharedHolder46.Call(StringTable.ReadString(451), success));
                NativeMethods.CloseHandle(handle);
            }
            catch (Exception ex)
            {
                Debug(MessageFormatter.Call(StringTable.ReadString(498),
                    Holder61.CallOn(ex)));
            }
        }

        /// <summary>
        /// With reset, both stores get the seed value from entry 86. Otherwise each store is read
        /// and advanced on its own, so one store failing does not stop the other.
        /// </summary>
        private void UpdateCounters(bool reset)
        {
            try
            {
                Debug(SharedHolder46.Call(StringTable.ReadString(539),
                    reset));
                if (reset)
                {
                    WriteRegistryCounter(StringTable.ReadString(86));
                    WriteStreamCounter(StringTable.ReadString(86));
                }
                else
                {
                    string registryValue = StringTable.ReadString(86);
                    string streamValue = StringTable.ReadString(86);
                    if (ReadRegistryCounter(ref registryValue))
                    {
                        // elapsed starts at intervalSeconds before parsing. With a stored 120 and
                        // an interval of 60, the value written back is 180.
                        int elapsed = intervalSeconds;
                        IntParser.Call(registryValue, ref elapsed);
                        WriteRegistryCounter(DefaultHolder45.Call(elapsed + intervalSeconds));
                    }

                    if (ReadStreamCounter(ref streamValue))
                    {
                        int elapsed = intervalSeconds;
                        IntParser.Call(streamValue, ref elapsed);
                        WriteStreamCounter(DefaultHolder45.Call(elapsed + intervalSeconds));
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        internal void SetSourcePath(string path)
        {
            sourcePath = path;
        }

        internal void AddFileToUpdate(string path)
        {
            ListAppender.CallOn(filesToUpdate, path);
        }

        internal void AddFileToVerify(string filePath)
        {
            ListAppender.CallOn(filesToVerify, filePath);
        }

        /// <summary>
        /// Resetting happens only when the assembly and every extra file pass. Any failure advances
        /// the counters first and then attempts RefreshFiles.
        /// </summary>
        internal void OnTimerElapsed(object sender, EventArgs e)
        {
            // Both conditions must hold for the counters to reset. Otherwise control falls through
            // to the advance-and-refresh path below.
            if (TryVerifySignature(assemblyPath))
            {
                if (VerifyAdditionalFiles())
                {
                    UpdateCounters(true);
                    return;
                }
            }

            UpdateCounters(false);
            RefreshFiles();
        }

        /// <summary>
        /// Stops at the first failing file. A file is only verified when SingletonHolder114.Call
        /// returns true for its path; other entries are passed over without affecting the result.
        /// </summary>
        private bool VerifyAdditionalFiles()
        {
            if (filesToVerify == null || ListCounter.CallOn(filesToVerify) <= 0)
            {
                return true;
            }

            bool allValid = true;
            string filePath;
            List<string>.Enumerator enumerator = NodeGulch.CallOn(filesToVerify);
            try
            {
                while (SharedHolder41.Call(ref enumerator))
                {
                    filePath = NodeZone.Call(ref enumerator);
                    if (SingletonHolder114.Call(filePath))
                    {
                        if (!TryVerifySignature(filePath))
                        {
                            allValid = false;
                            break;
                        }
                    }
                }
            }
            finally
            {
                enumerator.Dispose();
            }

            return allValid;
        }

        /// <summary>
        /// Returns the formatted SHA1 of the file contents. Any failure gives StringTable entry 585
        /// instead, which RefreshFiles then compares like any other hash.
        /// </summary>
        internal string ComputeFileSha1(string filePath)
        {
            try
            {
                FileStream stream = DefaultHolder34.Call(filePath);
                try
                {
                    SHA1Managed sha = NodeWeald.Call();
                    try
                    {
                        byte[] digest = NodeQuadrant.CallOn(sha, stream);
                        string hash = StringFormatter.CallOn(SingletonHolder025.Call(digest),
                            StringTable.ReadString(4), string.Empty);
                        return hash;
                    }
                    finally
                    {
                        if (sha != null)
                        {
                            Holder83.CallOn(sha);
                        }
                    }
                }
                finally
                {
                    if (stream != null)
                    {
                        Holder83.CallOn(stream);
                    }
                }
            }
            catch (Exception)
            {
                return StringTable.ReadString(594);
            }
        }

        /// <summary>
        /// True when the value from the Holder133, NodeCapstone and NodeNoggin chain is below 6.
        /// CheckTimeTampering and RefreshFiles skip their registry and file work in that case.
        /// </summary>
        private static bool IsLegacyOs()
        {
            return NodeNoggin.CallOn(NodeCapstone.CallOn(Holder133.Call())) < 6;
        }

        /// <summary>
        /// Does nothing unless filesToUpdate has entries and sourcePath is non-null with a non-zero
        /// Holder91 count. If sourcePath fails the SingletonHolder114 check or signature
        /// verification, only ConfigRegistry.Call runs on the assembly. Otherwise the assembly is
        /// overwritten with sourcePath's bytes whenever its SHA1 matches an entry.
        /// </summary>
        protected internal virtual void RefreshFiles()
        {
            if (filesToUpdate == null || ListCounter.CallOn(filesToUpdate) == 0)
            {
                return;
            }

            if (sourcePath == null ||
                ArrayCounter.CallOn(Holder91.CallOn(sourcePath)) == 0)
            {
                return;
            }

            if (!SingletonHolder114.Call(sourcePath) || !TryVerifySignature(sourcePath))
            {
                try
                {
                    if (!IsLegacyOs())
                    {
                        ConfigRegistry.Call(assemblyPath);
                    }
                }
                catch (Exception)
                {
                }

                return;
            }

            // Computed once before the loop. The assembly is not rehashed after an overwrite, so a
            // duplicate entry causes a repeated write of the same bytes.
            string currentHash = ComputeFileSha1(assemblyPath);
            string knownHash;
            byte[] content;
            List<string>.Enumerator enumerator = NodeGulch.CallOn(filesToUpdate);
            try
            {
                while (SharedHolder41.Call(ref enumerator))
                {
                    knownHash = NodeZone.Call(ref enumerator);
                    // Both sides go through NodeZigzag before the comparison, so the two hash
                    // strings are compared in the same normalized form.
                    if (StringEquality.CallOn(NodeZigzag.CallOn(knownHash), NodeZigzag.CallOn(currentHash)))
                    {
                        try
                        {
                            if (!IsLegacyOs())
                            {
                                ConfigRegistry.Call(assemblyPath);
                                content = Holder124.Call(sourcePath);
                                SingletonHolder078.Call(assemblyPath, content);
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            finally
            {
                enumerator.Dispose();
            }
        }

        private void Debug(string message)
        {
        }

        /// <summary>
        /// Returns false only when a counter read and parsed successfully has reached the limit.
        /// For example, with the default limit of 2160000, a registry count of 2160060 fails.
        /// Unreadable counters stay at -1 and never trip the check. Exceptions are logged and
        /// treated as passing.
        /// </summary>
        internal bool CheckTimeTampering()
        {
            try
            {
                if (IsLegacyOs())
                {
                    return true;
                }

                string registryValue = StringTable.ReadString(86);
                string streamValue = StringTable.ReadString(86);
                // Default used when ReadLimit finds no readable override.
                int limit = 2160000;
                int registryElapsed = -1;
                int streamElapsed = -1;
                limit = ReadLimit(limit);
                Debug(SharedHolder46.Call(StringTable.ReadString(831), limit));
                if (ReadRegistryCounter(ref registryValue))
                {
                    IntParser.Call(registryValue, ref registryElapsed);
                }

                Debug(SharedHolder46.Call(StringTable.ReadString(860), registryElapsed));
                if (ReadStreamCounter(ref streamValue))
                {
                    IntParser.Call(streamValue, ref streamElapsed);
                }

                Debug(SharedHolder46.Call(StringTable.ReadString(899), streamElapsed));
                if (streamElapsed >= limit || registryElapsed >= limit)
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Logger2.Instance.Write(MessageFormatter.Call(StringTable.ReadString(944),
                    Holder61.CallOn(ex)), LogLevel.DefaultLogCategory);
            }

            return true;
        }

        /// <summary>
        /// Looks for a file named from the assembly location plus StringTable entry 1005. If found,
        /// its decrypted contents are parsed into limit. Any error keeps the value that was passed
        /// in.
        /// </summary>
        private int ReadLimit(int limit)
        {
            try
            {
                if (SingletonHolder114.Call(MessageFormatter.Call(
                        Normalizer.Call(Holder125.CallOn(AssemblyLocator.Call())),
                        StringTable.ReadString(1005))))
                {
                    IntParser.Call(
                        Decrypt(Holder31.Call(MessageFormatter.Call(
                            Normalizer.Call(Holder125.CallOn(AssemblyLocator.Call())),
                            StringTable.ReadString(1005)))), ref limit);
                }
            }
            catch (Exception)
            {
            }

            return limit;
        }
    }
}
