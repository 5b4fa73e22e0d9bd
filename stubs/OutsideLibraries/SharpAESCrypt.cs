// Stand-in for the AES-Crypt file library (SharpAESCrypt): only Decrypt and ProgressReportingMode, which Packer calls. Decrypts the public AES Crypt file format (versions 0, 1 and 2) for real with System.Security.Cryptography.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace SharpAESCrypt
{
    public enum ProgressReportingMode
    {
        RaiseCompletedEvent
    }

    /// <summary>
    /// AES Crypt file format, version 2 (versions 1 and 0 are read too):
    ///   "AES" | version (2) | reserved (0) | extensions: { u16 big-endian length, that many bytes }* ending with length 0 |
    ///   IV1 (16) | AES-256-CBC(key = K, iv = IV1) of IV2 (16) || key2 (32), 48 bytes | HMAC-SHA256(K) of those 48 bytes (32) |
    ///   AES-256-CBC(key2, IV2) of the plain text zero-padded to whole 16-byte blocks | plain length mod 16 (1 byte) |
    ///   HMAC-SHA256(key2) of the cipher text (32).
    /// K: a 32-byte buffer holding IV1 then zeros, replaced 8192 times by SHA-256(buffer || password as UTF-16LE).
    /// Version 1 has no extensions; version 0: "AES" | 0 | plain length mod 16 | IV (16) | AES-256-CBC(K, IV) cipher text |
    /// HMAC-SHA256(K) of the cipher text.
    /// </summary>
    public class SharpAESCrypt
    {
        private const int IV_SIZE = 16;
        private const int KEY_SIZE = 32;
        private const int HMAC_SIZE = 32;
        private const int BLOCK_SIZE = 16;
        private const int KEY_ROUNDS = 8192;

        /// <summary>
        /// Decrypts inputfile into outputfile. Throws InvalidDataException for a file that is not AES Crypt, and
        /// CryptographicException for a wrong password or a damaged file; outputfile is then not left behind.
        /// skipFileSizeCheck: do not refuse a file whose cipher text is not a whole number of blocks before reading it
        /// (the HMAC and the padding checks still apply).
        /// </summary>
        public static void Decrypt(string password, string inputfile, string outputfile, bool skipFileSizeCheck, ProgressReportingMode reportingMode)
        {
            if (password == null) throw new ArgumentNullException(nameof(password));
            if (inputfile == null) throw new ArgumentNullException(nameof(inputfile));
            if (outputfile == null) throw new ArgumentNullException(nameof(outputfile));

            byte[] plain = Decrypt(password, File.ReadAllBytes(inputfile), skipFileSizeCheck);
            string temp_file = outputfile + ".part";
            File.WriteAllBytes(temp_file, plain);
            if (File.Exists(outputfile))
                File.Delete(outputfile);
            File.Move(temp_file, outputfile);
        }

        internal static byte[] Decrypt(string password, byte[] data, bool skipFileSizeCheck)
        {
            int position = 0;
            if (data.Length < 5 || data[0] != (byte)'A' || data[1] != (byte)'E' || data[2] != (byte)'S')
                throw new InvalidDataException("Not an AES Crypt file: the 'AES' mark is missing.");
            byte version = data[3];
            if (version > 2)
                throw new InvalidDataException($"AES Crypt version {version} is not supported.");
            byte reserved_or_size = data[4];
            position = 5;

            if (version == 2)
            {
                while (true)
                {
                    Need(data, position, 2);
                    int length = (data[position] << 8) | data[position + 1];
                    position += 2;
                    if (length == 0)
                        break;
                    Need(data, position, length);
                    position += length;
                }
            }

            Need(data, position, IV_SIZE);
            byte[] iv1 = Slice(data, position, IV_SIZE);
            position += IV_SIZE;
            byte[] password_key = Derive_key(iv1, password);

            byte[] data_iv, data_key;
            int tail; // bytes after the cipher text
            if (version == 0)
            {
                data_iv = iv1;
                data_key = password_key;
                tail = HMAC_SIZE;
            }
            else
            {
                Need(data, position, 48 + HMAC_SIZE);
                byte[] sealed_keys = Slice(data, position, 48);
                byte[] sealed_hmac = Slice(data, position + 48, HMAC_SIZE);
                position += 48 + HMAC_SIZE;
                using (var hmac = new HMACSHA256(password_key))
                {
                    if (!Same(hmac.ComputeHash(sealed_keys), sealed_hmac))
                        throw new CryptographicException("Wrong password or damaged AES Crypt file (key block HMAC mismatch).");
                }
                byte[] keys = Aes_cbc_decrypt(password_key, iv1, sealed_keys, 0, sealed_keys.Length);
                data_iv = Slice(keys, 0, IV_SIZE);
                data_key = Slice(keys, IV_SIZE, KEY_SIZE);
                tail = 1 + HMAC_SIZE;
            }

            int cipher_length = data.Length - position - tail;
            if (cipher_length < 0)
                throw new InvalidDataException("AES Crypt file is truncated.");
            if (!skipFileSizeCheck && cipher_length % BLOCK_SIZE != 0)
                throw new InvalidDataException("AES Crypt file size is inconsistent: the cipher text is not a whole number of blocks.");

            byte last_block_size = version == 0 ? reserved_or_size : data[position + cipher_length];
            byte[] file_hmac = Slice(data, data.Length - HMAC_SIZE, HMAC_SIZE);
            using (var hmac = new HMACSHA256(data_key))
            {
                if (!Same(hmac.ComputeHash(data, position, cipher_length), file_hmac))
                    throw new CryptographicException(version == 0
                        ? "Wrong password or damaged AES Crypt file (HMAC mismatch)."
                        : "Damaged AES Crypt file (data HMAC mismatch).");
            }
            if (cipher_length % BLOCK_SIZE != 0)
                throw new InvalidDataException("AES Crypt file is damaged: the cipher text is not a whole number of blocks.");
            if (last_block_size >= BLOCK_SIZE)
                throw new InvalidDataException("AES Crypt file is damaged: bad last block size.");

            byte[] plain = Aes_cbc_decrypt(data_key, data_iv, data, position, cipher_length);
            int plain_length = cipher_length;
            if (last_block_size != 0)
                plain_length -= BLOCK_SIZE - last_block_size;
            if (plain_length < 0)
                throw new InvalidDataException("AES Crypt file is damaged: bad last block size.");
            return Slice(plain, 0, plain_length);
        }

        /// <summary>K: SHA-256 applied 8192 times to (32-byte buffer starting with the IV) || UTF-16LE password.</summary>
        internal static byte[] Derive_key(byte[] iv, string password)
        {
            byte[] password_bytes = Encoding.Unicode.GetBytes(password);
            byte[] digest = new byte[KEY_SIZE];
            Buffer.BlockCopy(iv, 0, digest, 0, IV_SIZE);
            byte[] buffer = new byte[KEY_SIZE + password_bytes.Length];
            Buffer.BlockCopy(password_bytes, 0, buffer, KEY_SIZE, password_bytes.Length);
            using (var sha = SHA256.Create())
            {
                for (int i = 0; i < KEY_ROUNDS; i++)
                {
                    Buffer.BlockCopy(digest, 0, buffer, 0, KEY_SIZE);
                    digest = sha.ComputeHash(buffer);
                }
            }
            return digest;
        }

        private static byte[] Aes_cbc_decrypt(byte[] key, byte[] iv, byte[] data, int offset, int count)
        {
            using (var aes = Aes.Create())
            {
                aes.KeySize = 256;
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.None;
                aes.Key = key;
                aes.IV = iv;
                using (ICryptoTransform decryptor = aes.CreateDecryptor())
                    return count == 0 ? new byte[0] : decryptor.TransformFinalBlock(data, offset, count);
            }
        }

        private static void Need(byte[] data, int position, int count)
        {
            if (position + count > data.Length)
                throw new InvalidDataException("AES Crypt file is truncated.");
        }

        private static byte[] Slice(byte[] data, int offset, int count)
        {
            var result = new byte[count];
            Buffer.BlockCopy(data, offset, result, 0, count);
            return result;
        }

        private static bool Same(byte[] a, byte[] b)
        {
            if (a.Length != b.Length) return false;
            int diff = 0;
            for (int i = 0; i < a.Length; i++) diff |= a[i] ^ b[i];
            return diff == 0;
        }
    }
}
