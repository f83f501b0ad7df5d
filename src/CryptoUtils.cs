/*
 * Encrypt draws a fresh salt and IV, derives two keys from the password and that salt, encrypts,
 * then appends a MAC; Decrypt reads the salt back, derives the same keys, checks the MAC and only
 * then decrypts. Both go through DeriveKeys, so they must agree on its sizes, its iteration count
 * and the layout order: salt, IV, cipher text, MAC.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace GarvaNo
{
    /// <summary>
    /// Password-based encryption of text, for values kept on the device. The output is base64:
    /// a random salt, a random IV, the AES-CBC cipher text and an HMAC-SHA256 of all three, so a
    /// wrong password or altered text is found before decrypting.
    /// </summary>
    public static class CryptoUtils
    {
        /// <summary>
        /// These sizes fix the byte layout, since Decrypt finds each part at offsets built from
        /// them; changing any makes earlier output unreadable.
        /// </summary>
        private const int SALT_SIZE = 16;
        private const int IV_SIZE = 16;
        private const int KEY_SIZE = 32;
        private const int MAC_SIZE = 32;
        /// <summary>
        /// Text made with a different count derives other keys, fails the MAC check and decrypts to
        /// null.
        /// </summary>
        private const int ITERATIONS = 1000;

        public static string Encrypt(string plainText, string password)
        {
            byte[] salt = new byte[SALT_SIZE];
            byte[] iv = new byte[IV_SIZE];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(salt);
                rng.GetBytes(iv);
            }

            byte[] aesKey;
            byte[] macKey;
            // A fresh salt each call gives fresh keys, so the same text and password encrypt
            // differently every time.
            DeriveKeys(password, salt, out aesKey, out macKey);

            byte[] cipher;
            using (Aes aes = Aes.Create())
            using (ICryptoTransform encryptor = aes.CreateEncryptor(aesKey, iv))
            {
                byte[] plainBytes = Encoding.UTF8.GetBytes(plainText);
                cipher = encryptor.TransformFinalBlock(plainBytes, 0, plainBytes.Length);
            }

            using (MemoryStream ms = new MemoryStream())
            {
                ms.Write(salt, 0, salt.Length);
                ms.Write(iv, 0, iv.Length);
                ms.Write(cipher, 0, cipher.Length);
                byte[] mac;
                using (HMACSHA256 hmac = new HMACSHA256(macKey))
                {
                    // At this point the stream holds only salt, IV and cipher text, so the MAC is
                    // written after the bytes it covers.
                    mac = hmac.ComputeHash(ms.ToArray());
                }
                ms.Write(mac, 0, mac.Length);
                return Convert.ToBase64String(ms.ToArray());
            }
        }

        /// <summary>
        /// Returns null when the password is wrong or the text is not something Encrypt made.
        /// </summary>
        public static string Decrypt(string cipherText, string password)
        {
            try
            {
                byte[] all = Convert.FromBase64String(cipherText);
                // With 64 bytes, 64 - 16 - 16 - 32 = 0 and the text is rejected; padded AES-CBC
                // always yields at least one 16-byte block.
                int cipherLength = all.Length - SALT_SIZE - IV_SIZE - MAC_SIZE;
                if (cipherLength <= 0)
                {
                    return null;
                }

                byte[] salt = new byte[SALT_SIZE];
                Buffer.BlockCopy(all, 0, salt, 0, SALT_SIZE);
                byte[] aesKey;
                byte[] macKey;
                DeriveKeys(password, salt, out aesKey, out macKey);

                byte[] mac;
                using (HMACSHA256 hmac = new HMACSHA256(macKey))
                {
                    // Hashes everything before the trailing MAC, which is what Encrypt hashed.
                    mac = hmac.ComputeHash(all, 0, all.Length - MAC_SIZE);
                }
                // Every byte is compared, so the time taken does not tell where they differ.
                int difference = 0;
                for (int i = 0; i < MAC_SIZE; i++)
                {
                    difference |= mac[i] ^ all[all.Length - MAC_SIZE + i];
                }
                if (difference != 0)
                {
                    return null;
                }

                byte[] iv = new byte[IV_SIZE];
                Buffer.BlockCopy(all, SALT_SIZE, iv, 0, IV_SIZE);
                using (Aes aes = Aes.Create())
                using (ICryptoTransform decryptor = aes.CreateDecryptor(aesKey, iv))
                {
                    // The cipher text starts at offset 32, after the salt and IV.
                    byte[] plainBytes = decryptor.TransformFinalBlock(all, SALT_SIZE + IV_SIZE, cipherLength);
                    return Encoding.UTF8.GetString(plainBytes);
                }
            }
            catch (FormatException)
            {
                return null;
            }
            catch (CryptographicException)
            {
                return null;
            }
        }

        private static void DeriveKeys(string password, byte[] salt, out byte[] aesKey, out byte[] macKey)
        {
            using (Rfc2898DeriveBytes deriveBytes = new Rfc2898DeriveBytes(password, salt, ITERATIONS))
            {
                aesKey = deriveBytes.GetBytes(KEY_SIZE);
                // The second call continues the same derived stream, so the MAC key differs from
                // the AES key; both methods rely on this call order.
                macKey = deriveBytes.GetBytes(KEY_SIZE);
            }
        }
    }
}
