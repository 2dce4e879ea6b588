/*
 * Serializes properties as one UTF-8 line each: tabs for the current level, "{key}", the escaped
 * value, and "\n". The typed overloads format their values in the forms KMLReader's read methods
 * parse. Nesting comes only from incTabLevel and decTabLevel calls around child properties, so
 * they must be balanced.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Snippets
{
    /// <summary>
    /// Writes the studio's KML: one "{key}value" line per property, blocks nested by tab level.
    /// Line breaks and backslashes in values are escaped, so a value may hold KML itself.
    /// </summary>
    public class KMLWriter
    {
        /// <summary>
        /// Must be set, through the constructor or setOutputStream, before any write; the writer
        /// never closes it.
        /// </summary>
        Stream stream;
        int tabLevel;

        public KMLWriter()
        {
        }

        public KMLWriter(Stream _stream)
        {
            stream = _stream;
        }

        public void setOutputStream(Stream _stream)
        {
            stream = _stream;
        }

        public Stream getStream()
        {
            return stream;
        }

        public void incTabLevel()
        {
            tabLevel++;
        }

        public void decTabLevel()
        {
            // Stops at 0, so an extra decTabLevel call is ignored instead of giving a negative
            // repeat count.
            if (tabLevel > 0)
                tabLevel--;
        }

        static string escape(string value)
        {
            // Backslashes are doubled first so that the backslashes added for \r and \n are not
            // doubled again. Example: a\b then a newline becomes a\\b\n on one line. A null value
            // is written as empty.
            return (value ?? "").Replace("\\", "\\\\").Replace("\r", "\\r").Replace("\n", "\\n");
        }

        public void writeProperty(string key)
        {
            writeProperty(key, "");
        }

        public void writeProperty(string key, string value)
        {
            // The key is written unescaped; the reader ends it at the first '}'.
            // Encoding.UTF8.GetBytes adds no byte-order mark.
            byte[] line = Encoding.UTF8.GetBytes(new string('\t', tabLevel) + "{" + key + "}" + escape(value) + "\n");
            stream.Write(line, 0, line.Length);
        }

        public void writeProperty(string key, int value)
        {
            writeProperty(key, value.ToString(CultureInfo.InvariantCulture));
        }

        public void writeProperty(string key, float value)
        {
            // The "R" format round-trips, so readFloat gets back the same float.
            writeProperty(key, value.ToString("R", CultureInfo.InvariantCulture));
        }

        public void writeProperty(string key, bool value)
        {
            // 1 and 0 are the forms readBool and KMLTree.getBool recognise.
            writeProperty(key, value ? "1" : "0");
        }

        public void writeBinaryProperty(string key, byte[] data)
        {
            // Base64 has no line breaks or backslashes, so the value passes escaping unchanged;
            // null data throws ArgumentNullException.
            writeProperty(key, Convert.ToBase64String(data));
        }

        // the object's public fields and properties as XML
        public void writeSerializedProperty(string key, object obj)
        {
            var xml = new StringWriter();
            // Leaving out the XML declaration keeps the value shorter, and line breaks in the XML
            // are escaped later by writeProperty. A null obj throws at GetType.
            using (var writer = XmlWriter.Create(xml, new XmlWriterSettings { OmitXmlDeclaration = true }))
                new XmlSerializer(obj.GetType()).Serialize(writer, obj);
            writeProperty(key, xml.ToString());
        }
    }
}
