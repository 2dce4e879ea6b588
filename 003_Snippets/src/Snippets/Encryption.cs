using System;
using System.Security.Cryptography;
using System.Text;

namespace Snippets
{
    /// <summary>
    /// Password encryption of saved data: AES-GCM with a key derived from the password, so that a
    /// wrong password or damaged data is detected instead of giving garbage
    /// </summary>
    public class Encryption
    {
        const int saltSize = 16, nonceSize = 12, tagSize = 16;

        static byte[] deriveKey(string password, byte[] salt)
        {
            return Rfc2898DeriveBytes.Pbkdf2(Encoding.UTF8.GetBytes(password), salt, 1000, HashAlgorithmName.SHA256, 32);
        }

        // salt, nonce, tag, then the encrypted data
        public byte[] encryptToArray(byte[] data, string password)
        {
            byte[] result = new byte[saltSize + nonceSize + tagSize + data.Length];
            Span<byte> salt = result.AsSpan(0, saltSize), nonce = result.AsSpan(saltSize, nonceSize);
            RandomNumberGenerator.Fill(salt);
            RandomNumberGenerator.Fill(nonce);
            using (var aes = new AesGcm(deriveKey(password, salt.ToArray()), tagSize))
                aes.Encrypt(nonce, data, result.AsSpan(saltSize + nonceSize + tagSize), result.AsSpan(saltSize + nonceSize, tagSize));
            return result;
        }

        // null, with success false, when the password is wrong or the data is not ours
        public byte[] decryptToArray(byte[] data, string password, out bool success)
        {
            success = false;
            if (data == null || data.Length < saltSize + nonceSize + tagSize)
                return null;
            byte[] result = new byte[data.Length - saltSize - nonceSize - tagSize];
            try
            {
                using (var aes = new AesGcm(deriveKey(password, data.AsSpan(0, saltSize).ToArray()), tagSize))
                    aes.Decrypt(data.AsSpan(saltSize, nonceSize), data.AsSpan(saltSize + nonceSize + tagSize), data.AsSpan(saltSize + nonceSize, tagSize), result);
            }
            catch (CryptographicException)
            {
                return null;
            }
            success = true;
            return result;
        }
    }
}
