/*
 * C-style helpers over one shared Random: random ints and floats, abs, lenient atoi and atof
 * parsing with the invariant culture, and UTF-8 encoding of strings.
 */
using System;
using System.Globalization;
using System.Text;

namespace Snippets
{
    /// <summary>
    /// The C library helpers the code ported from C++ still calls
    /// </summary>
    public static class cpp
    {
        static Random random = new Random();

        public static int rand()
        {
            return random.Next();
        }

        // 0 <= fRand() < 1
        public static float fRand()
        {
            return random.NextSingle();
        }

        // min <= randBetween(min, max) < max
        public static int randBetween(int min, int max)
        {
            // An empty or inverted range returns min instead of throwing, so randBetween(5, 5) is
            // 5.
            if (max <= min)
                return min;
            return random.Next(min, max);
        }

        public static float fRandBetween(float min, float max)
        {
            // Scales fRand into the range: 0.5 gives 3 for (2, 4).
            return min + fRand() * (max - min);
        }

        public static int abs(int value)
        {
            return value < 0 ? -value : value;
        }

        // the number at the start of the string, 0 when there is none
        public static int atoi(string str)
        {
            if (str == null)
                return 0;
            str = str.Trim();
            int end = 0;
            // Only a leading sign and the digits after it are kept: " -42abc" gives -42, "abc" or
            // "-" gives 0, and a number too big for int also gives 0.
            if (end < str.Length && (str[end] == '-' || str[end] == '+'))
                end++;
            while (end < str.Length && char.IsDigit(str[end]))
                end++;
            int value;
            return int.TryParse(str.Substring(0, end), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
        }

        public static float atof(string str, float defaultValue)
        {
            float value;
            // Unlike atoi, the whole trimmed string must parse, so "1.5x" gives defaultValue.
            if (str != null && float.TryParse(str.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                return value;
            return defaultValue;
        }

        public static byte[] stringToBytes(string str)
        {
            // Null becomes an empty string, giving an empty array.
            return Encoding.UTF8.GetBytes(str ?? "");
        }

        // marks a value as deliberately unused
        public static void unused(object obj)
        {
        }
    }
}
