/*
 * Collects name/value pairs in insertion order and joins them into a URL query string,
 * URL-encoding each name and each value separately.
 */
using TelvoVan.Universal.Win.WinRT.Models;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;

namespace TelvoVan.Universal.Win.WinRT.Core
{
    class QueryStringBuilder
    {
        private readonly List<QueryStringArgument> _arguments = new List<QueryStringArgument>();

        public override string ToString()
        {
            // Empty before the first pair and "&" after it, so adding a=1 then b=2 gives "a=1&b=2"
            // with no leading separator, and no pairs gives an empty string.
            string separator = "";
            StringBuilder qsBuilder = new StringBuilder();
            foreach (var arg in _arguments)
            {
                qsBuilder.Append(separator);
                qsBuilder.Append(string.Format("{0}={1}", WebUtility.UrlEncode(arg.Name), WebUtility.UrlEncode(arg.Value)));
                separator = "&";
            }

            return qsBuilder.ToString();
        }

        internal void AddArgument(string name, string value)
        {
            _arguments.Add(new QueryStringArgument { Name = name, Value = value });
        }
    }
}
