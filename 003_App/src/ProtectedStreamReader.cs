/*
 * Reads a stream made of a short header and a payload, and returns the payload after optional DES
 * decryption and optional Deflate decompression. DecodeStream discards three bytes and reads one
 * flags byte stored inverted. Flag value 2 selects decryption with an IV and key taken from the
 * stream, and flag value 8 selects decompression. Intermediate data goes into two static
 * MemoryStreams shared by every call, and DecryptStream holds a lock on syncRoot around the
 * decode.
 */
using System;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Security.Cryptography;
namespace App
{
    internal class ProtectedStreamReader
    {
        private static readonly object syncRoot;
        private static readonly int decryptCapacity = int.MaxValue;
        private static readonly int inflateCapacity = int.MinValue;
        /// <summary>
        /// Shared staging buffers; each decode rewinds Position to 0 and writes over them instead
        /// of allocating new streams.
        /// </summary>
        private static readonly MemoryStream decryptBuffer;
        private static readonly MemoryStream inflateBuffer;
        static ProtectedStreamReader() {decryptBuffer = new MemoryStream(0);
            inflateBuffer = new MemoryStream(0);
            syncRoot = new object();}
        /// <summary>
        /// Returns FullName up to the first comma; a name with no comma is returned whole.
        /// </summary>
        private static string GetSimpleName(Assembly assembly) {
            string name = assembly.FullName;
            int comma = name.IndexOf(',');
            if (comma >= 0) {name = name.Substring(0, comma);}
            return name;
        }
        /// <summary>
        /// Reads the 16 hex digits after the token marker in FullName. On a little-endian machine
        /// BitConverter produces the bytes low-first, and Array.Reverse puts them back in the order
        /// the digits appear.
        /// </summary>
        private static byte[] GetPublicKeyToken(Assembly assembly) {
            try {
                string name = assembly.FullName;
                int index = name.IndexOf("PublicKeyToken=");
                if (index < 0) {index = name.IndexOf("publickeytoken=");}
                if (index < 0) {return null;}
                // 15 is the length of "PublicKeyToken=", which moves index to the first token
                // character.
                index += 15;
                // A token written as null starts with n or N and means there is no key.
                if (name[index] == 'n' || name[index] == 'N') {return null;}
                string token = name.Substring(index, 16);
                long value = long.Parse(token, NumberStyles.HexNumber);
                byte[] bytes = BitConverter.GetBytes(value);
                Array.Reverse(bytes);
                return bytes;
            } catch {}
            return null;}
        internal static byte[] DecryptStream(Stream stream) {
            lock(syncRoot) {return DecodeStream(97L, stream);}}
        /// <summary>
        /// If the locked call throws HostProtectionException, DecodeStream is called directly
        /// without taking the lock.
        /// </summary>
        internal static byte[] DecryptStreamWithFallback(long seed,
Stream stream) {
            try {
                    return DecryptStream(stream);
            } catch (System.Security.HostProtectionException) {
                return DecodeStream(97L, stream);
            }
        }
        internal static byte[] DecodeStream(long seed, Stream stream) {
            Stream source = stream;
            MemoryStream result = null;
            // Discards header bytes one to three so the fourth byte is read as flags.
            for (int skipped = 1; skipped < 4; skipped++) {
                stream.ReadByte();
            }
            ushort flags = (ushort)stream.ReadByte();
            // Flags are stored inverted. A stored 0xF5 becomes 0xFF0A, which sets both 2 and 8. At
            // end of stream ReadByte gives -1, which casts to 0xFFFF and inverts to 0, so neither
            // flag is set.
            flags = (ushort)~flags;
            bool encrypted = (flags & 2) != 0;
            if (encrypted) {
                DESCryptoServiceProvider des = new DESCryptoServiceProvider();
                byte[] iv = new byte[8];
                // The IV and then the key follow the flags byte, eight bytes each, as DES
                // requires.
                stream.Read(iv, 0, 8);
                des.IV = iv;
                byte[] key = new byte[8];
                stream.Read(key, 0, 8);
                bool keyEmpty = true;
                foreach (byte keyByte in key) {
                    if (keyByte != 0) {keyEmpty = false;break;}
                }
                if (keyEmpty) {
                    key = GetPublicKeyToken(Assembly.GetExecutingAssembly());
                }
                des.Key = key;
                if (decryptBuffer == null) {
                    if (decryptCapacity == int.MaxValue) {
                        decryptBuffer.Capacity = (int)stream.Length;
                    } else {
                        decryptBuffer.Capacity = decryptCapacity;
                    }
                }
                // Writing restarts at the beginning of the shared buffer.
                decryptBuffer.Position = 0L;
                {
                    ICryptoTransform decryptor = des.CreateDecryptor();
                    int inputSize = decryptor.InputBlockSize;
                    {
                        byte[] output = new byte[decryptor.OutputBlockSize];
                        {
                            byte[] input = new byte[decryptor.InputBlockSize];

                                int position = (int)stream.Position;
                                // Whole blocks go through TransformBlock while more than one block
                                // remains, which leaves the last 1 to 8 bytes for
                                // TransformFinalBlock to unpad. With 40 payload bytes, four blocks
                                // are transformed in the loop and the last 8 in the final call.
                                while (position + inputSize < stream.Length) {
                                    stream.Read(input, 0, inputSize);
                                    int written = decryptor.TransformBlock(input, 0, inputSize, output, 0);
                                    decryptBuffer.Write(output, 0, written);
                                    position += inputSize;
                                }
                                stream.Read(input, 0, (int)(stream.Length - (long)position));
                                {
                                byte[] last = decryptor.TransformFinalBlock(input, 0, (int)(stream.Length - (long)position));
                                decryptBuffer.Write(last, 0, last.Length);
                                // Later steps read from the decrypted buffer, rewound to 0,
                                // instead of the original stream.
                                source = decryptBuffer;
                                source.Position = 0L;
                                result = decryptBuffer;
                                }
                                
                        }
                    }
                }
            }
            {
                {
                    {
                        {
                            // Inflation reads from source: the decrypted buffer when flag 2 was
                            // set, otherwise the original stream just past the header.
                            bool compressed = (flags & 8) != 0;
                            if (compressed) {
                                if (inflateBuffer == null) {
                                    if (inflateCapacity == int.MinValue) {
                                        inflateBuffer.Capacity = (int)source.Length * 2;
                                    } else {
                                        inflateBuffer.Capacity = inflateCapacity;
                                    }
                                }

                                inflateBuffer.Position = 0L;
                                DeflateStream inflater = new DeflateStream(source, CompressionMode.Decompress);
                                int chunkSize = 1000;
                                byte[] chunk = new byte[chunkSize];
                                int read;
                                // Reading stops at the first Read that returns fewer than 1000
                                // bytes.
                                do {
                                    read = inflater.Read(chunk, 0, chunkSize);
                                    if (read > 0) {
                                        inflateBuffer.Write(chunk, 0, read);
                                    }
                                } while (read >= chunkSize);
                                result = inflateBuffer;
                            }
                            // When either step ran, the staged buffer is returned; ToArray gives a
                            // new array, so callers do not hold the shared buffer.
                            if (result != null) {return result.ToArray();}
                            {
                                // With neither flag set, the rest of the original stream after the
                                // header is returned as read.
                                byte[] remaining = new byte[(int)(stream.Length - stream.Position)];
                                stream.Read(remaining, 0, remaining.Length);
                                return remaining;
                            }
                        }
                    }
                }
            }
        }
    }
}
