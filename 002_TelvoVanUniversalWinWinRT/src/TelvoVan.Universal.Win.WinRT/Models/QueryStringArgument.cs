/*
 * One name/value pair, stored unencoded; QueryStringBuilder encodes it when joining.
 */
namespace TelvoVan.Universal.Win.WinRT.Models
{
    class QueryStringArgument
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
