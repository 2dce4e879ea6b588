/*
 * Builds a tree from KMLReader output by keeping a stack of open nodes. Each header pops the stack
 * until the top node is shallower, then becomes that node's child and is pushed. Lookups go only
 * through direct children by key. The typed getters parse the stored string and fall back to a
 * default when the child is missing or unparsable.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Snippets
{
    /// <summary>
    /// A whole KML document as a tree: each line is a node, the lines below it one tab deeper its children
    /// </summary>
    public class KMLTree
    {
        string key;
        string value;
        /// <summary>
        /// The root keeps -1, so every line (depth 0 or more) is deeper than it and the root is
        /// never popped.
        /// </summary>
        int depth = -1;
        List<KMLTree> children = new List<KMLTree>();

        // null when the data isn't KML
        public static KMLTree createKMLTree(Stream stream)
        {
            try
            {
                KMLReader reader = new KMLReader();
                reader.setInputStream(stream);

                KMLTree root = new KMLTree();
                Stack<KMLTree> parents = new Stack<KMLTree>();
                parents.Push(root);

                string key = "";
                int depth = 0;
                KMLReaderStatus status;
                while ((status = reader.readHeader(ref key, ref depth)) == KMLReaderStatus.OK)
                {
                    // Example with depths 0, 1, 1, 0: the second depth-1 line pops its sibling and
                    // the last line pops back to the root. A jump from 0 to 3 simply nests under
                    // the depth-0 node.
                    while (parents.Peek().depth >= depth)
                        parents.Pop();

                    KMLTree node = new KMLTree();
                    node.key = key;
                    // Stores the unescaped value, so the getters return the original text.
                    node.value = reader.readString();
                    node.depth = depth;
                    parents.Peek().children.Add(node);
                    parents.Push(node);
                }
                // An Error line, like any thrown exception, makes the whole result null rather
                // than a partial tree.
                return status == KMLReaderStatus.EndOfFile ? root : null;
            }
            catch
            {
                return null;
            }
        }

        public static KMLTree createKMLTree(byte[] data)
        {
            // A null array throws here, before the other overload's catch can turn it into null.
            return createKMLTree(new MemoryStream(data));
        }

        public object getValue()
        {
            return value;
        }

        public KMLTree getSubtree(string childKey)
        {
            // Searches direct children only and returns the first with the key, or null.
            return children.FirstOrDefault(c => c.key == childKey);
        }

        public List<KMLTree> findAll(string childKey)
        {
            // Returns every direct child with the key in document order, or an empty list.
            return children.Where(c => c.key == childKey).ToList();
        }

        public string getString(string childKey)
        {
            // The default is null, so a missing child and an empty value can be told apart.
            return getString(childKey, null);
        }

        public string getString(string childKey, string defaultValue)
        {
            KMLTree child = getSubtree(childKey);
            return child != null ? child.value : defaultValue;
        }

        public int getInt(string childKey)
        {
            // -1 is returned both when the child is missing and when its value is not an integer.
            return getInt(childKey, -1);
        }

        public int getInt(string childKey, int defaultValue)
        {
            int result;
            string str = getString(childKey);
            // Trims the value and parses it in the invariant culture, so " 42 " gives 42 and "4x"
            // gives the default.
            if (str != null && int.TryParse(str.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
                return result;
            return defaultValue;
        }

        public bool getBool(string childKey)
        {
            return getBool(childKey, false);
        }

        public bool getBool(string childKey, bool defaultValue)
        {
            string str = getString(childKey);
            if (str == null)
                return defaultValue;
            str = str.Trim();
            // defaultValue applies only to a missing child; a child whose value is not "1" or
            // "true" in any case gives false.
            return str == "1" || str.ToLowerInvariant() == "true";
        }
    }
}
