/*
 * Loads string translations from XML resource files, which may be gzip-compressed, and resolves
 * text keys through a fallback chain. Lang holds a default pack and a current-language pack;
 * getText tries the current pack, then the default, then returns the key itself. TranslationPack
 * keeps one key-to-text dictionary and can write it back as XML, compressing again when its source
 * was compressed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Windows.Storage;
using System.Xml.Linq;
using System.IO;

namespace Snippets {
    static class Lang {
		public static TranslationPack defaultLanguage;
        public static TranslationPack currentLanguage;
        public static string currentLanguageCode;

        /// <summary>
        /// A pack that fails to load stays non-null but empty or partly filled, so lookups fall
        /// through to the next source.
        /// </summary>
        public static void initializeXML(string englishFilename, string defaultLangFilename, string _currentLanguageCode) {
            defaultLanguage = new TranslationPack();
			defaultLanguage.loadFromXML(englishFilename, true);

            currentLanguage = new TranslationPack();
			currentLanguage.loadFromXML(defaultLangFilename, true);

            currentLanguageCode = _currentLanguageCode;
		}

        public static string getText(string key) {
            if (currentLanguage != null) {
                var result = currentLanguage.getText(key);
                // An empty translation counts as missing and falls back as well.
                if (!string.IsNullOrEmpty(result)) {
                    return result;
                }
            }

            if (defaultLanguage != null) {
                var result = defaultLanguage.getText(key);
                if (!string.IsNullOrEmpty(result)) {
                    return result;
                }
            }

            // Returning the key makes untranslated text visible instead of blank.
            return key;
        }
    }

	class TranslationPack
	{
		/// <summary>
		/// Clears existing entries first, so a failed load keeps only what was read before the
		/// error. Returns false on any error, including a missing file or a string element without
		/// a name.
		/// </summary>
		public bool loadFromXML(string fn, bool replaceCRonName = true) {
			translation.Clear();

			try {
				// Recorded so saveAsXML writes the file back in the same compressed or plain form.
				wasCompressed = false;
				var stream = FileIO.readContentFile(fn);
				if (stream == null) {
					throw new FileNotFoundException(fn);
				}

				if (GZipTools.isCompressedStream(stream)) {
					wasCompressed = true;
					stream = GZipTools.getDecompressedStream(stream);
				}

				var data = stream.ToArray();
				var conv = System.Text.Encoding.UTF8.GetString(data, 0, data.Length);
				var doc = XDocument.Parse(conv);
				var resource = doc.Descendants("resources");
				// Takes every string element anywhere in the document; when a name repeats, the
				// last value wins.
				var transList = doc.Descendants("string");
				foreach(XElement e in transList) {
					string key = ((string)e.Attribute("name").Value).ToString();
					string val = ((string)e.Value).ToString();
					if (replaceCRonName) {
						// Turns the two-character sequence backslash-n into a real newline; values
						// also convert backslash-t and backslash-apostrophe.
						key = key.Replace("\\n", "\n");
					}
					val = val.Replace("\\n", "\n");
					val = val.Replace("\\t", "\t");
					if (val.Contains("\\'")) {
						val = val.Replace("\\'", "'");
					}
					translation[key] = val;
				}
			}
			catch {
				return false;
			}

			return true;
		}

		public string getText(string key) {
            // A null key yields an empty string while an unknown key yields null; Lang treats both
            // as missing.
            if (key == null)
                return "";

			string val;
            if (!translation.TryGetValue(key, out val))
                return null;

            return val;
		}

        public void setText(string key, string value) {
            translation.Remove(key);
            translation.Add(key, value);
        }

        public void removeText(string key) {
            translation.Remove(key);
        }

		private Dictionary<string, string> translation = new Dictionary<string, string>();
        private bool wasCompressed;

		/// <summary>
		/// Returns the live dictionary, so changes made through it affect this pack.
		/// </summary>
		public Dictionary<string, string> getRawDictionary() {
			return translation;
		}

		private void writeToMS(MemoryStream ms, string str) {
			var data = cpp.stringToBytes(str);
			ms.Write(data, 0, data.Length);
		}

		public bool saveAsXML(string fn) {
			MemoryStream ms = new MemoryStream();
			writeToMS(ms, "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n");
			writeToMS(ms, "<resources>\n");
			foreach (string key in translation.Keys) {
				// Keys and values are XML-escaped; newlines are written as real characters, not as
				// the backslash sequences the loader converts.
				writeToMS(ms, String.Format("\t<string name=\"{0}\">{1}</string>\n", System.Security.SecurityElement.Escape(key), System.Security.SecurityElement.Escape(translation[key])));
			}
			writeToMS(ms, "</resources>\n");

			if (wasCompressed) {
				ms = GZipTools.getCompressedStream(ms);
			}

			FileIO.writeLocalFile(fn, ms);
			return true;
		}
	}
}
