/*
 * Encrypts and decrypts byte data, files and text with a symmetric cipher in CBC mode, computes
 * SHA-256 digests of strings, and gathers properties from three WMI classes into one serialized
 * record. The constructor loads two key/IV string pairs into instance fields. Each cipher method
 * either picks one of those pairs through its useSecondKey flag, or takes key bytes from the
 * caller while still drawing its IV from the fields. The file and text helpers only read or write
 * bytes and pass a MemoryStream or array to the matching cipher method, so they return whatever
 * that method returns. Cipher failures do not reach the caller as exceptions: encryption shows a
 * message box and returns a one-byte array, decryption returns that same array without a message,
 * and the stream-returning decryptor returns null.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Security.Cryptography;
using System.Management;


namespace UvctWdoJZUtpcVp33W
{
    internal sealed partial class jhWuqa56irHX3WgVSb
    {
        /// <summary>
        /// First key string. Each character becomes one key byte through Convert.ToByte, so every
        /// character must be at most 255, and the string length is the key length in bytes; for
        /// example, 32 characters give a 256-bit key.
        /// </summary>
        private String puENUfwn4Wu;
        /// <summary>
        /// Second key string, used in place of puENUfwn4Wu whenever a method gets useSecondKey
        /// true. The same one-byte-per-character rule applies.
        /// </summary>
        private String QUKNU3UfMFV;
        /// <summary>
        /// First IV string. Its length must equal the cipher's block size in bytes, or creating the
        /// transform throws. It is also the only IV used by irDNMB1JXmI and e2lNMqBLAF8, which take
        /// no flag.
        /// </summary>
        private String e7LNUYvhPCh;
        /// <summary>
        /// Second IV string, always paired with QUKNU3UfMFV when useSecondKey is true.
        /// </summary>
        private String ArVNUWEj98C;
        private static string KM6NUF0rA7Y;
        private static bool BeWNUM0wLHb;
        private static string LHSNUUAmM4x;
        private static bool SxXNULjqlYi;
        private static string t6cNUdQvFAf;
        private static bool PB7NUXNbcOi;
        private static string g06NUyBdVD1;
        private static bool BvSNUSXuVOV;
        private static string CUjNU5d1EBQ;
        private static bool j9jNUQMpQ5g;
        private static string lq3NUl3JbBy;
        private static bool i8wNURKNm0k;
        private static string UHbNUs1YjQ1;
        private static bool Aa0NUgnNMlM;
        private static string jQmNUBBO1Ed;
        private static bool YUCNUqVxSJi;
        private static string pneNUGwjpxY;
        private static bool CbRNU0Ad7Bf;
        private static string vwANUiC3KIc;
        private static bool REyNUD2FmjH;
        private static string QuENUb9GbYP;
        private static bool zqMNUw1makG;
        private static string omHNUvHYKSh;
        private static bool FBeNU7rWxMV;
        private static string ALaNU4qElUJ;
        private static bool S9ZNUccLyXn;
        private static string kt7NUjMGKyO;
        private static bool uGMNUzlL8PK;

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal void gX0NMUJwTjy()
        {
            string value = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(125060);
            if (value.Length == 12) value += btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(125112);
        }


        /// <summary>
        /// Fills the four key and IV fields from fixed GXRNFAoi8iN ids, so every instance carries
        /// the same two pairs and can decrypt what another instance encrypted.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public jhWuqa56irHX3WgVSb()
        {
            cJxwT5Abi5ieaPFhYb.VGBw0HDkD6ecRxNgrT.gY39O2qzTSjjY();
            // 鍵とIVの初期値
            puENUfwn4Wu = "";
            QUKNU3UfMFV = "";
            e7LNUYvhPCh = "";
            ArVNUWEj98C = "";

            // Ids 125118 and 125186 give the first key and IV, and 125222 and 125290 give the
            // second. Changing either half of a pair makes ciphertext produced earlier with that
            // pair undecryptable.
            puENUfwn4Wu = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(125118);
            e7LNUYvhPCh = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(125186);
            QUKNU3UfMFV = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(125222);
            ArVNUWEj98C = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(125290);
        }

        // ファイルを読み込んで内部の鍵で暗号化する
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public byte[] xGeNMLD5SvO(String filePath, bool useSecondKey)
        {
            // The buffer is sized from the file length and copied into a MemoryStream because
            // YMDNMS6eNe6 takes a stream and reads it with ToArray. FileShare.Read lets other
            // readers keep the file open. A missing file throws here, outside any try, so that
            // exception reaches the caller.
            FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read);
            byte[] buffer = new byte[fileStream.Length];
            fileStream.Read(buffer, 0, (int)buffer.Length);
            MemoryStream memoryStream = new MemoryStream();
            memoryStream.Write(buffer, 0, (int)buffer.Length);

            fileStream.Close();

            return YMDNMS6eNe6(memoryStream, useSecondKey);
        }

        /// <summary>
        /// Encrypts text under the second key pair and writes it to outputPath, the counterpart of
        /// Ob1NMXdYHJV. Encoding.Unicode gives two little-endian bytes per character, so "AB"
        /// becomes 41 00 42 00 before encryption.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void y6KNMdSVPcq(string text, string outputPath)
        {
            byte[] textBytes = System.Text.Encoding.Unicode.GetBytes(text);
            MemoryStream memoryStream = new MemoryStream();
            memoryStream.Write(textBytes, 0, (int)textBytes.Length);
            byte[] encrypted = YMDNMS6eNe6(memoryStream, true);
            // Creates any missing parent folders of outputPath, and FileMode.Create then replaces
            // an existing file. If encryption failed, the one-byte fallback is what gets written.
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(outputPath));
            FileStream fileStream = new FileStream(outputPath, FileMode.Create, FileAccess.ReadWrite);
            fileStream.Write(encrypted, 0, (int)encrypted.Length);
            fileStream.Close();
        }

        /// <summary>
        /// Reads a file written by y6KNMdSVPcq, decrypts it with the second pair, and decodes it as
        /// UTF-16LE. A key mismatch or a damaged file yields the one-byte fallback, which decodes
        /// to a single replacement character rather than throwing.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string Ob1NMXdYHJV(String filePath)
        {
            FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
            byte[] buffer = new byte[fileStream.Length];
            fileStream.Read(buffer, 0, (int)buffer.Length);
            fileStream.Close();
            MemoryStream memoryStream = new MemoryStream();
            memoryStream.Write(buffer, 0, (int)buffer.Length);
            byte[] decrypted = Nn9NMsbCfVN(memoryStream, true);
            return System.Text.Encoding.Unicode.GetString(decrypted, 0, decrypted.Length);
        }

        /// <summary>
        /// Reads the whole file and encrypts it through irDNMB1JXmI, using the caller's key and
        /// always the first IV. The key length must be one the algorithm accepts, or the result is
        /// the one-byte fallback.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public byte[] GKpNMyRIokb(String filePath, byte[] key)
        {
            FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read);
            byte[] buffer = new byte[fileStream.Length];
            fileStream.Read(buffer, 0, (int)buffer.Length);
            fileStream.Close();

            return irDNMB1JXmI(buffer, key);
        }

        // 暗号化
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public byte[] YMDNMS6eNe6(MemoryStream input, bool useSecondKey)
        {
            int i = 0;
            try
            {
                // The flag swaps key and IV together, so a call never mixes the first key with the
                // second IV. Decryption must be called with the same flag.
                string keyString, ivString;
                keyString = puENUfwn4Wu;
                ivString = e7LNUYvhPCh;
                if (useSecondKey)
                {
                    keyString = QUKNU3UfMFV;
                    ivString = ArVNUWEj98C;
                }

                // Convert.ToByte(char) throws OverflowException for any character above 255. That
                // exception lands in the catch below, and the method returns the fallback.
                byte[] keyBytes = new byte[keyString.Length];
                for (int j = 0; j < keyString.Length; j++)
                {
                    keyBytes[j] = System.Convert.ToByte(keyString[j]);
                }
                byte[] ivBytes = new byte[ivString.Length];
                for (int j = 0; j < ivString.Length; j++)
                {
                    ivBytes[j] = System.Convert.ToByte(ivString[j]);
                }
                // LrmNF8l3adp supplies the algorithm object, and only Mode is set here. Key size,
                // block size and padding are whatever that object carries, and CreateEncryptor
                // throws if keyBytes or ivBytes do not fit them.
                SymmetricAlgorithm algorithm = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.LrmNF8l3adp();
                algorithm.Mode = CipherMode.CBC;
                ICryptoTransform encryptor = algorithm.CreateEncryptor(keyBytes, ivBytes);
                MemoryStream outputStream = new MemoryStream();
                CryptoStream cryptoStream = new CryptoStream(outputStream, encryptor, CryptoStreamMode.Write);
                byte[] data = input.ToArray();
                cryptoStream.Write(data, 0, data.Length);
                // FlushFinalBlock pads and writes the last block; without it, the final partial
                // block would be missing from outputStream. With PKCS7 padding and a 16-byte
                // block, 20 input bytes give 32 output bytes and exactly 32 give 48, so the
                // ciphertext is at least one block long, even for empty input.
                cryptoStream.FlushFinalBlock();

                // The array is copied out before the streams are closed, so closing them afterward
                // does not change the result.
                byte[] result = outputStream.ToArray();
                outputStream.Close();
                cryptoStream.Close();

                return result;
            }
            catch (Exception ex)
            {
                // The inner try stops an exception from MessageBox.Show itself from escaping. The
                // message joins two GXRNFAoi8iN strings with i and the full exception text.
                try
                {
                    MessageBox.Show(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(125326) + i.ToString() + btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(3008) + ex.ToString());
                }
                catch { }
            }
            // A one-byte array marks failure. Padded block-cipher output is at least one whole
            // block, so a caller can tell the fallback apart by Length == 1.
            byte[] fallback = new byte[1];
            return fallback;
        }
        // 指定のIVと鍵で暗号化
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public byte[] zBMNM5acWEZ(
            byte[] data,
            byte[] iv,
            byte[] key)
        {
            int i = 0;
            try
            {
                // The parameters come in the order data, iv, key, the reverse of CreateEncryptor's
                // key-then-IV order. Both arrays go to the cipher as given, so any byte values are
                // allowed, but their lengths must still match the algorithm.
                byte[] ivBytes = iv;
                byte[] keyBytes = key;

                SymmetricAlgorithm algorithm = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.LrmNF8l3adp();
                algorithm.Mode = CipherMode.CBC;
                ICryptoTransform encryptor = algorithm.CreateEncryptor(keyBytes, ivBytes);
                MemoryStream outputStream = new MemoryStream();
                CryptoStream cryptoStream = new CryptoStream(outputStream, encryptor, CryptoStreamMode.Write);
                byte[] input = data;
                cryptoStream.Write(input, 0, input.Length);
                cryptoStream.FlushFinalBlock();

                byte[] result = outputStream.ToArray();
                outputStream.Close();
                cryptoStream.Close();

                return result;
            }
            catch (Exception ex)
            {
                try
                {
                    // Failure handling matches YMDNMS6eNe6: a best-effort message box, then the
                    // one-byte fallback below.
                    MessageBox.Show(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(125326) + i.ToString() + btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(3008) + ex.ToString());
                }
                catch { }
            }
            byte[] fallback = new byte[1];
            return fallback;
        }
        // 暗号化(バイト列入力)
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public byte[] DltNMQ63tcQ(byte[] data, bool useSecondKey)
        {
            int i = 0;
            try
            {
                // Key and IV selection and the per-character byte rule match YMDNMS6eNe6, but the
                // plaintext arrives as an array rather than a MemoryStream. Given the same
                // algorithm settings, both methods produce the same ciphertext for the same bytes
                // and flag.
                string keyString, ivString;
                keyString = puENUfwn4Wu;
                ivString = e7LNUYvhPCh;
                if (useSecondKey)
                {
                    keyString = QUKNU3UfMFV;
                    ivString = ArVNUWEj98C;
                }


                byte[] keyBytes = new byte[keyString.Length];
                for (int j = 0; j < keyString.Length; j++)
                {
                    keyBytes[j] = System.Convert.ToByte(keyString[j]);
                }
                byte[] ivBytes = new byte[ivString.Length];
                for (int j = 0; j < ivString.Length; j++)
                {
                    ivBytes[j] = System.Convert.ToByte(ivString[j]);
                }
                SymmetricAlgorithm algorithm = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.LrmNF8l3adp();
                algorithm.Mode = CipherMode.CBC;
                ICryptoTransform encryptor = algorithm.CreateEncryptor(keyBytes, ivBytes);
                MemoryStream outputStream = new MemoryStream();
                CryptoStream cryptoStream = new CryptoStream(outputStream, encryptor, CryptoStreamMode.Write);
                byte[] input = data;
                cryptoStream.Write(input, 0, input.Length);
                cryptoStream.FlushFinalBlock();

                byte[] result = outputStream.ToArray();
                outputStream.Close();
                cryptoStream.Close();

                return result;
            }
            catch (Exception ex)
            {
                try
                {
                    MessageBox.Show(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(125326) + i.ToString() + btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(3008) + ex.ToString());
                }
                catch { }
            }
            byte[] fallback = new byte[1];
            return fallback;
        }
        // 指定の鍵と内部のIVで暗号化
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public byte[] VYUNMlpYfQE(
            MemoryStream input,
            byte[] key,
            bool useSecondKey)
        {
            int i = 0;
            try
            {
                // Here the flag selects only the IV; the key always comes from the caller. With
                // useSecondKey true, ArVNUWEj98C is paired with whatever key is passed, and
                // IiQNMgTgNyq with the same key and flag reverses the result.
                string ivString;
                ivString = e7LNUYvhPCh;
                if (useSecondKey)
                {
                    ivString = ArVNUWEj98C;
                }

                // The caller's key is used as raw bytes with no character conversion, so its
                // length alone must suit the algorithm's key size.
                byte[] keyBytes = key;
                byte[] ivBytes = new byte[ivString.Length];
                for (int j = 0; j < ivString.Length; j++)
                {
                    ivBytes[j] = System.Convert.ToByte(ivString[j]);
                }

                SymmetricAlgorithm algorithm = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.LrmNF8l3adp();
                algorithm.Mode = CipherMode.CBC;
                ICryptoTransform encryptor = algorithm.CreateEncryptor(keyBytes, ivBytes);
                MemoryStream outputStream = new MemoryStream();
                CryptoStream cryptoStream = new CryptoStream(outputStream, encryptor, CryptoStreamMode.Write);
                byte[] data = input.ToArray();
                cryptoStream.Write(data, 0, data.Length);
                cryptoStream.FlushFinalBlock();

                byte[] result = outputStream.ToArray();
                outputStream.Close();
                cryptoStream.Close();

                return result;
            }
            catch (Exception ex)
            {
                try
                {
                    MessageBox.Show(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(125326) + i.ToString() + btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(3008) + ex.ToString());
                }
                catch { }
            }
            byte[] fallback = new byte[1];
            return fallback;
        }

        // ファイルを読み込んで復号する
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public byte[] pglNMRALiBV(String filePath, bool useSecondKey)
        {
            // Reads the whole file and decrypts it through Nn9NMsbCfVN. It reverses xGeNMLD5SvO
            // when called with the same flag.
            FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read);
            byte[] buffer = new byte[fileStream.Length];
            fileStream.Read(buffer, 0, (int)buffer.Length);
            MemoryStream memoryStream = new MemoryStream();
            memoryStream.Write(buffer, 0, (int)buffer.Length);

            fileStream.Close();

            return Nn9NMsbCfVN(memoryStream, useSecondKey);
        }

        // 復号
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public byte[] Nn9NMsbCfVN(MemoryStream input, bool useSecondKey)
        {
            try
            {
                // Selects the same pair as the encryptors for a given flag. Decrypting with the
                // other flag's pair gives garbage or a padding error, never the original data.
                string keyString, ivString;
                keyString = puENUfwn4Wu;
                ivString = e7LNUYvhPCh;
                if (useSecondKey)
                {
                    keyString = QUKNU3UfMFV;
                    ivString = ArVNUWEj98C;
                }

                byte[] keyBytes = new byte[keyString.Length];
                for (int j = 0; j < keyString.Length; j++)
                {
                    keyBytes[j] = System.Convert.ToByte(keyString[j]);
                }
                byte[] ivBytes = new byte[ivString.Length];
                for (int j = 0; j < ivString.Length; j++)
                {
                    ivBytes[j] = System.Convert.ToByte(ivString[j]);
                }
                SymmetricAlgorithm algorithm = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.LrmNF8l3adp();
                algorithm.Mode = CipherMode.CBC;
                // Decryption needs the key, IV, mode and padding used for encryption. With the
                // selected pair, this reverses YMDNMS6eNe6, DltNMQ63tcQ and xGeNMLD5SvO for the
                // same flag.
                ICryptoTransform decryptor = algorithm.CreateDecryptor(keyBytes, ivBytes);
                MemoryStream outputStream = new MemoryStream();
                CryptoStream cryptoStream = new CryptoStream(outputStream, decryptor, CryptoStreamMode.Write);
                byte[] data = input.ToArray();
                cryptoStream.Write(data, 0, data.Length);
                cryptoStream.FlushFinalBlock();

                byte[] result = outputStream.ToArray();
                outputStream.Close();
                cryptoStream.Close();
                return result;
            }
            catch { }
            // Unlike the encryptors, this method fails without a message. A wrong key or IV
            // typically surfaces as a padding CryptographicException from FlushFinalBlock, and
            // that too ends in this one-byte array.
            byte[] fallback = new byte[1];
            return fallback;
        }
        // 復号 (鍵を引数で指定できる)
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public byte[] IiQNMgTgNyq(MemoryStream input, byte[] key, bool useSecondKey)
        {
            try
            {
                // As in VYUNMlpYfQE, the flag chooses only the IV, and the caller's key is used as
                // given. Decryption succeeds only with the key and flag that produced the
                // ciphertext.
                string ivString;
                ivString = e7LNUYvhPCh;
                if (useSecondKey)
                {
                    ivString = ArVNUWEj98C;
                }

                byte[] keyBytes = key;
                byte[] ivBytes = new byte[ivString.Length];
                for (int j = 0; j < ivString.Length; j++)
                {
                    ivBytes[j] = System.Convert.ToByte(ivString[j]);
                }

                SymmetricAlgorithm algorithm = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.LrmNF8l3adp();
                algorithm.Mode = CipherMode.CBC;
                ICryptoTransform decryptor = algorithm.CreateDecryptor(keyBytes, ivBytes);
                MemoryStream outputStream = new MemoryStream();
                CryptoStream cryptoStream = new CryptoStream(outputStream, decryptor, CryptoStreamMode.Write);
                byte[] data = input.ToArray();
                cryptoStream.Write(data, 0, data.Length);
                cryptoStream.FlushFinalBlock();

                byte[] result = outputStream.ToArray();
                outputStream.Close();
                cryptoStream.Close();

                return result;
            }
            catch { }
            byte[] fallback = new byte[1];
            return fallback;
        }
        // 暗号化(鍵を引数で指定)
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public byte[] irDNMB1JXmI(byte[] data, byte[] key)
        {
            try
            {
                // No flag here: the IV is always e7LNUYvhPCh. Output from this method decrypts
                // with e2lNMqBLAF8 given the same key. GKpNMyRIokb encrypts file contents this
                // way.
                string ivString;
                ivString = e7LNUYvhPCh;

                byte[] keyBytes = key;
                byte[] ivBytes = new byte[ivString.Length];
                for (int j = 0; j < ivString.Length; j++)
                {
                    ivBytes[j] = System.Convert.ToByte(ivString[j]);
                }
                SymmetricAlgorithm algorithm = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.LrmNF8l3adp();
                algorithm.Mode = CipherMode.CBC;
                ICryptoTransform encryptor = algorithm.CreateEncryptor(keyBytes, ivBytes);
                MemoryStream outputStream = new MemoryStream();
                CryptoStream cryptoStream = new CryptoStream(outputStream, encryptor, CryptoStreamMode.Write);
                byte[] input = data;
                cryptoStream.Write(input, 0, input.Length);
                cryptoStream.FlushFinalBlock();

                byte[] result = outputStream.ToArray();
                outputStream.Close();
                cryptoStream.Close();

                return result;
            }
            catch { }
            byte[] fallback = new byte[1];
            return fallback;
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public byte[] e2lNMqBLAF8(MemoryStream input, byte[] key)
        {
            // Decrypts with the caller's key and always the first IV, undoing irDNMB1JXmI and
            // GKpNMyRIokb. Any failure returns the one-byte array without a message.
            try
            {
                string ivString;
                ivString = e7LNUYvhPCh;

                byte[] keyBytes = key;
                byte[] ivBytes = new byte[ivString.Length];
                for (int j = 0; j < ivString.Length; j++)
                {
                    ivBytes[j] = System.Convert.ToByte(ivString[j]);
                }
                SymmetricAlgorithm algorithm = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.LrmNF8l3adp();
                algorithm.Mode = CipherMode.CBC;
                ICryptoTransform decryptor = algorithm.CreateDecryptor(keyBytes, ivBytes);
                MemoryStream outputStream = new MemoryStream();
                CryptoStream cryptoStream = new CryptoStream(outputStream, decryptor, CryptoStreamMode.Write);
                byte[] data = input.ToArray();
                cryptoStream.Write(data, 0, data.Length);
                cryptoStream.FlushFinalBlock();

                byte[] result = outputStream.ToArray();
                outputStream.Close();
                cryptoStream.Close();

                return result;
            }
            catch { }
            byte[] fallback = new byte[1];
            return fallback;
        }


        // 復号
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public MemoryStream wKqNMGLHtdI(MemoryStream input, bool useSecondKey)
        {
            // Returns the plaintext as a stream rather than an array, and null instead of the
            // one-byte array on failure. Callers must therefore check for null before using the
            // result.
            try
            {
                string keyString, ivString;
                keyString = puENUfwn4Wu;
                ivString = e7LNUYvhPCh;
                if (useSecondKey)
                {
                    keyString = QUKNU3UfMFV;
                    ivString = ArVNUWEj98C;
                }

                byte[] keyBytes = new byte[keyString.Length];
                for (int j = 0; j < keyString.Length; j++)
                {
                    keyBytes[j] = System.Convert.ToByte(keyString[j]);
                }
                byte[] ivBytes = new byte[ivString.Length];
                for (int j = 0; j < ivString.Length; j++)
                {
                    ivBytes[j] = System.Convert.ToByte(ivString[j]);
                }
                SymmetricAlgorithm algorithm = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.LrmNF8l3adp();
                algorithm.Mode = CipherMode.CBC;
                ICryptoTransform decryptor = algorithm.CreateDecryptor(keyBytes, ivBytes);
                MemoryStream outputStream = new MemoryStream();
                CryptoStream cryptoStream = new CryptoStream(outputStream, decryptor, CryptoStreamMode.Write);
                byte[] data = input.ToArray();
                cryptoStream.Write(data, 0, data.Length);
                cryptoStream.FlushFinalBlock();

                // outputStream is closed before it is returned. On a closed MemoryStream, ToArray
                // still returns the decrypted bytes, but Read, Seek and Position throw
                // ObjectDisposedException.
                outputStream.Close();
                cryptoStream.Close();

                return outputStream;
            }
            catch { }
            return null;
        }


        // WMIからハードウェア情報を取得し、書き出したバイト列を返す
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public byte[] QmANM0dXONZ()
        {
            // Collects one entry per WMI class from three classes named by ids 125364, 125466 and
            // 125514. Each entry is named by its own GXRNFAoi8iN id and holds the listed property
            // values as strings.
            b3o82sI3xO4N4RHOHn info = new b3o82sI3xO4N4RHOHn();

            ManagementClass managementClass = new ManagementClass(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(125364));
            ManagementObjectCollection instances = managementClass.GetInstances();

            // The break keeps only the first instance. A class with no instances adds no entry, so
            // the record can hold fewer than three entries.
            foreach (ManagementObject firstObject in instances)
            {
                sqdQKCkX48PiOv9LrC entry = new sqdQKCkX48PiOv9LrC(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(125388));

                // Each property is looked up by name, and a null value is stored as an empty
                // string so the entry still records that name. A name the class does not have
                // throws from the Properties indexer, and nothing here catches that exception.
                if (firstObject.Properties[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(125400)].Value != null) { entry.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(125400), firstObject.Properties[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(125400)].Value.ToString(), ""); } else { entry.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(125400), "", ""); }
                if (firstObject.Properties[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(123734)].Value != null) { entry.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(123734), firstObject.Properties[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(123734)].Value.ToString(), ""); } else { entry.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(123734), "", ""); }
                if (firstObject.Properties[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(125428)].Value != null) { entry.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(125428), firstObject.Properties[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(125428)].Value.ToString(), ""); } else { entry.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(125428), "", ""); }
                info.FZVBOdAhQa().s4YNyhYOf36(entry);
                break;
            }

            managementClass = new ManagementClass(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(125466));
            instances = managementClass.GetInstances();

            foreach (ManagementObject secondObject in instances)
            {
                sqdQKCkX48PiOv9LrC entry = new sqdQKCkX48PiOv9LrC(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(125500));
                // Property id 125400 is read again here and in the third class. The same property
                // name is therefore taken from all three classes, each under its own entry.
                if (secondObject.Properties[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(125400)].Value != null) { entry.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(125400), secondObject.Properties[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(125400)].Value.ToString(), ""); } else { entry.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(125400), "", ""); }
                info.FZVBOdAhQa().s4YNyhYOf36(entry);
                break;
            }

            managementClass = new ManagementClass(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(125514));
            instances = managementClass.GetInstances();

            foreach (ManagementObject thirdObject in instances)
            {
                sqdQKCkX48PiOv9LrC entry = new sqdQKCkX48PiOv9LrC(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(125548));
                if (thirdObject.Properties[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(125400)].Value != null) { entry.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(125400), thirdObject.Properties[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(125400)].Value.ToString(), ""); } else { entry.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(125400), "", ""); }
                if (thirdObject.Properties[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(120902)].Value != null) { entry.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(120902), thirdObject.Properties[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(120902)].Value.ToString(), ""); } else { entry.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(120902), "", ""); }
                if (thirdObject.Properties[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(125570)].Value != null) { entry.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(125570), thirdObject.Properties[btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(125570)].Value.ToString(), ""); } else { entry.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(125570), "", ""); }
                info.FZVBOdAhQa().s4YNyhYOf36(entry);
                break;
            }

            {
                // IDqNXOmNwyo writes the record through a StreamWriter over memoryStream, whose
                // default encoding is UTF-8. The bytes in the stream are then returned as an
                // array.
                MemoryStream memoryStream = new MemoryStream();
                {
                    StreamWriter writer = new StreamWriter(memoryStream);
                    info.IDqNXOmNwyo(writer);
                    return memoryStream.ToArray();
                }
            }
        }

        /// <summary>
        /// Hashes the UTF-16LE bytes of text with SHA-256 and passes the 32-byte digest to
        /// o9FNUT8FWYY for its string form. If constructing the CSP provider throws,
        /// SHA256.Create() supplies another implementation that gives the same digest. Null text
        /// throws from GetBytes.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string NUjNMiobBxh(String text)
        {
            byte[] textBytes = System.Text.Encoding.Unicode.GetBytes(text);
            System.Security.Cryptography.HashAlgorithm hashAlgorithm = null;
            try
            {
                hashAlgorithm = new System.Security.Cryptography.SHA256CryptoServiceProvider();
            }
            catch
            {
                hashAlgorithm = System.Security.Cryptography.SHA256.Create();
            }
            byte[] hash = hashAlgorithm.ComputeHash(textBytes);
            return o9FNUT8FWYY(hash);
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        // 文字列をバイト値いれる、指定のSHA256算出メソッドで値算出して返す
        public static byte[] x0XNMDWj4mg(String text)
        {
            // Because the text is encoded as UTF-16LE, "A" is hashed as the two bytes 41 00. The
            // digest therefore differs from one computed over the UTF-8 form of the same text.
            byte[] textBytes = System.Text.Encoding.Unicode.GetBytes(text);
            System.Security.Cryptography.HashAlgorithm hashAlgorithm = null;
            try
            {
                hashAlgorithm = new System.Security.Cryptography.SHA256CryptoServiceProvider();
            }
            catch
            {
                hashAlgorithm = System.Security.Cryptography.SHA256.Create();
            }
            return hashAlgorithm.ComputeHash(textBytes);
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        // 文字列をバイト値いれて、その配列を逆順にして、指定のSHA256算出メソッドで値算出して返す
        public static byte[] RNWNMbC8vvA(String text)
        {
            byte[] textBytes = System.Text.Encoding.Unicode.GetBytes(text);
            // The bytes are reversed, not the characters: "AB" gives 41 00 42 00, which reverses
            // to 00 42 00 41. The digest thus differs from x0XNMDWj4mg for the same text.
            Array.Reverse(textBytes); // 配列逆順
            System.Security.Cryptography.HashAlgorithm hashAlgorithm = null;
            try
            {
                hashAlgorithm = new System.Security.Cryptography.SHA256CryptoServiceProvider();
            }
            catch
            {
                hashAlgorithm = System.Security.Cryptography.SHA256.Create();
            }
            return hashAlgorithm.ComputeHash(textBytes);
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        // 文字列のSHA256値をBase64で返す
        public static string Rq6NMw8U5VE(String text)
        {
            byte[] textBytes = System.Text.Encoding.Unicode.GetBytes(text);
            System.Security.Cryptography.HashAlgorithm hashAlgorithm = null;
            try
            {
                hashAlgorithm = new System.Security.Cryptography.SHA256CryptoServiceProvider();
            }
            catch
            {
                hashAlgorithm = System.Security.Cryptography.SHA256.Create();
            }
            // A 32-byte digest always encodes to 44 Base64 characters, the last of which is one
            // '=' padding character.
            byte[] hash = hashAlgorithm.ComputeHash(textBytes);
            return System.Convert.ToBase64String(hash);
        }


        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void Q17NMv1hGr0(String outputPath)
        {
            // Builds a record with eLUNUPo87Xh, converts it to bytes with
            // QgeoUjG7FXPoMfGGkj.eFANStW2Tu3, and writes them to outputPath, replacing any
            // existing file. Unlike y6KNMdSVPcq, it creates no folders, so the parent directory
            // must already exist or the FileStream constructor throws.
            b3o82sI3xO4N4RHOHn info = eLUNUPo87Xh();
            byte[] data = QgeoUjG7FXPoMfGGkj.eFANStW2Tu3(info);
            FileStream fileStream = new FileStream(outputPath, FileMode.Create, FileAccess.ReadWrite);
            fileStream.Write(data, 0, (int)data.Length);
            fileStream.Close();
        }
    }
}
