using System;

namespace MD5
{
    public static class MD5Core
    {
        // MD5 of the bytes as uppercase hexadecimal
        public static string GetHashString(byte[] input)
        {
            return Convert.ToHexString(System.Security.Cryptography.MD5.HashData(input));
        }
    }
}
