/*
 * Ad metadata as plain settable properties. Id is nullable so a missing id can be held, and every
 * other field, including Time and UpdatedOn, stays a raw string with no parsing.
 */
using System;

namespace TelvoVan.Universal.Win.WinRT.Models
{
    internal sealed class InterstitialAdInfo2
    {
        public int? Id { get; set; }
        public String Title { get; set; }
        public String RequestUrl { get; set; }
        public String UrlToImage { get; set; }
        public String UrlToImageHigh { get; set; }
        public String UrlToZoom { get; set; }
        public String SizedAdId { get; set; }
        public String MarketplaceAppId { get; set; }
        public String Url { get; set; }
        public String ImageURL { get; set; }
        public String Hash { get; set; }
        public String Time { get; set; }
        public String UpdatedOn { get; set; }
    }
}
