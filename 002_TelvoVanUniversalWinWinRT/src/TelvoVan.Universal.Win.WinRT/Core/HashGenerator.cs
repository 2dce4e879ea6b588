/*
 * Returns the SHA-1 digest of a string's UTF-8 bytes as a hex string; since SHA-1 yields 20 bytes,
 * every result is 40 hex characters long.
 */
using Windows.Storage;
using Windows.Storage.Streams;
using Windows.Security.Cryptography;
using Windows.Security.Cryptography.Core;

namespace TelvoVan.Universal.Win.WinRT.Core
{
    internal static class HashGenerator
    {
        public static string Generate(string value)
        {
            IBuffer buffer = CryptographicBuffer.ConvertStringToBinary(value, BinaryStringEncoding.Utf8);

            HashAlgorithmProvider algProvider = HashAlgorithmProvider.OpenAlgorithm("SHA1");
            // Hash the data
            IBuffer hashBuffer = algProvider.HashData(buffer);
            return CryptographicBuffer.EncodeToHexString(hashBuffer);
        }
    }
}
