/*
 * Wraps Encryption for MemoryStreams. It encrypts or decrypts the whole buffer (ToArray ignores
 * Position) into a new stream, leaving the input stream untouched.
 */
using System.IO;

namespace Snippets
{
    public static class MemoryStreamEncryption
    {
        public static MemoryStream getEncryptedMemoryStream(MemoryStream ms, string password)
        {
            // The salt and nonce are random on each call, so the same data and password give
            // different bytes every time.
            return new MemoryStream(new Encryption().encryptToArray(ms.ToArray(), password));
        }

        // null when the stream can't be decrypted with the password
        public static MemoryStream getDecryptedMemoryStream(MemoryStream ms, string password)
        {
            bool success;
            byte[] data = new Encryption().decryptToArray(ms.ToArray(), password, out success);
            // Uses the success flag rather than a null check; a null result is returned instead of
            // a stream when decryption fails.
            return success ? new MemoryStream(data) : null;
        }
    }
}
