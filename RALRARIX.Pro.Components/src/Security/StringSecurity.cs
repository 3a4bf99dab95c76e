using System;
using System.Security.Cryptography;
using System.Text;

namespace RALRARIX.Pro.Components.Security
{
    /// <summary>
    /// Symmetric encryption of a settings value (a password kept in the configuration file) with a
    /// key text: AES-GCM with a key derived from the key text (PBKDF2-SHA256) and a random salt and
    /// nonce, written as Base64. The Try methods never throw: a value that cannot be encrypted or
    /// decrypted (a plain value, a wrong key) is returned as it is.
    /// </summary>
    public static class StringSecurity
    {
        private const int SaltSize = 16;
        private const int NonceSize = 12;
        private const int TagSize = 16;
        private const int Iterations = 10000;

        /// <summary>
        /// Encrypts the text; null or empty text, and text already encrypted with this key (a
        /// loaded setting saved again), is returned as it is.
        /// </summary>
        public static string TryEncrypt(string text, string key)
        {
            if (string.IsNullOrEmpty(text) || TryDecrypt(text, key) != text)
                return text;

            try
            {
                byte[] plain = Encoding.UTF8.GetBytes(text);
                byte[] data = new byte[SaltSize + NonceSize + TagSize + plain.Length];
                RandomNumberGenerator.Fill(data.AsSpan(0, SaltSize + NonceSize));

                using (var aes = new AesGcm(DeriveKey(key, data.AsSpan(0, SaltSize).ToArray()), TagSize))
                {
                    aes.Encrypt(data.AsSpan(SaltSize, NonceSize), plain, data.AsSpan(SaltSize + NonceSize + TagSize), data.AsSpan(SaltSize + NonceSize, TagSize));
                }
                return Convert.ToBase64String(data);
            }
            catch (CryptographicException)
            {
                return text;
            }
        }

        /// <summary>
        /// Decrypts text made by <see cref="TryEncrypt"/> with the same key; anything else is
        /// returned as it is.
        /// </summary>
        public static string TryDecrypt(string text, string key)
        {
            if (string.IsNullOrEmpty(text))
                return text;

            try
            {
                byte[] data = Convert.FromBase64String(text);
                if (data.Length < SaltSize + NonceSize + TagSize)
                    return text;

                byte[] plain = new byte[data.Length - SaltSize - NonceSize - TagSize];
                using (var aes = new AesGcm(DeriveKey(key, data.AsSpan(0, SaltSize).ToArray()), TagSize))
                {
                    aes.Decrypt(data.AsSpan(SaltSize, NonceSize), data.AsSpan(SaltSize + NonceSize + TagSize), data.AsSpan(SaltSize + NonceSize, TagSize), plain);
                }
                return Encoding.UTF8.GetString(plain);
            }
            catch (FormatException)
            {
                return text;
            }
            catch (CryptographicException)
            {
                return text;
            }
        }

        private static byte[] DeriveKey(string key, byte[] salt)
        {
            return Rfc2898DeriveBytes.Pbkdf2(key ?? string.Empty, salt, Iterations, HashAlgorithmName.SHA256, 32);
        }
    }
}
