/*
 * Parses KML line by line. readHeader strips leading tabs to get the depth, splits "{key}value" at
 * the first '}', and stores the value in a field. One of the read methods then parses that stored
 * value. So each readHeader call must come before the read call that belongs to it, and every read
 * sees only the most recent header's value.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace Snippets
{
    /// <summary>
    /// Reads what KMLWriter writes: readHeader gives each line's key and tab level, then one of the
    /// read functions (or skip) takes its value.
    /// </summary>
    public class KMLReader
    {
        TextReader reader;
        /// <summary>
        /// Text after the last header's '}'; it starts as "", so a read before any header parses an
        /// empty string, and readInteger then throws.
        /// </summary>
        string value = "";

        public void setInputStream(Stream stream)
        {
            // Must be called before readHeader, which otherwise dereferences a null reader.
            reader = new StreamReader(stream, Encoding.UTF8);
        }

        public KMLReaderStatus readHeader(ref string key, ref int depth)
        {
            string line;
            // Empty lines and lines of only tabs are skipped, so blank lines between blocks are
            // allowed.
            while ((line = reader.ReadLine()) != null)
            {
                int tabs = 0;
                while (tabs < line.Length && line[tabs] == '\t')
                    tabs++;
                if (tabs == line.Length)
                    continue;

                // The key ends at the first '}', so a key cannot hold one. Example:
                // "\t\t{name}Bob" gives key "name", depth 2 and value "Bob". A line missing the
                // '{' or the '}' returns Error, and the line is already consumed.
                int close = line.IndexOf('}', tabs);
                if (line[tabs] != '{' || close < 0)
                    return KMLReaderStatus.Error;

                key = line.Substring(tabs + 1, close - tabs - 1);
                value = line.Substring(close + 1);
                depth = tabs;
                return KMLReaderStatus.OK;
            }
            return KMLReaderStatus.EndOfFile;
        }

        static string unescape(string value)
        {
            var sb = new StringBuilder(value.Length);
            for (int i = 0; i < value.Length; i++)
            {
                char ch = value[i];
                // "\\n" becomes a newline, "\\r" a carriage return, and any other escaped
                // character (including a backslash) itself; a lone backslash at the end is kept as
                // is.
                if (ch == '\\' && i + 1 < value.Length)
                {
                    i++;
                    ch = value[i] == 'n' ? '\n' : value[i] == 'r' ? '\r' : value[i];
                }
                sb.Append(ch);
            }
            return sb.ToString();
        }

        public string readString()
        {
            return unescape(value);
        }

        public int readInteger()
        {
            // Uses the invariant culture to match KMLWriter's output; text that is not an integer
            // throws FormatException.
            return int.Parse(value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture);
        }

        public float readFloat()
        {
            return float.Parse(value.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        public bool readBool()
        {
            string v = value.Trim();
            // Only "1" or "true" in any case gives true; "0", "yes" and "" all give false.
            return v == "1" || v.Equals("true", StringComparison.OrdinalIgnoreCase);
        }

        // an object written by writeSerializedProperty, null when it can't be read as that type
        public object readSerializedProperty(Type type)
        {
            try
            {
                // The same XmlSerializer type as the writer must be used. Any exception, including
                // malformed XML, is swallowed and turns into null.
                return new XmlSerializer(type).Deserialize(new StringReader(readString()));
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Does nothing because the value was already consumed with its header; child lines below
        /// it are still returned by the following readHeader calls.
        /// </summary>
        public void skip()
        {
        }
    }
}
