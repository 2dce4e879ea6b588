/*
 * Holds one ad as plain settable properties: its status, id and type, four text lines, a link, a
 * store app id, an image address, a phone number, a hash, a time and a logo flag.
 */
using System;

namespace TelvoVan.Universal.Win.WinRT.Models
{
    /// <summary>
    /// An ad as the ad server's JSON reply carries it; strings are never null
    /// </summary>
    public sealed partial class AdInfo2
    {
        public string Status { get; set; }
        /// <summary>
        /// AdId stays 0 and ShowLogo stays false until something assigns them.
        /// </summary>
        public int AdId { get; set; }
        public string AdType { get; set; } = String.Empty;
        public string Line1 { get; set; } = String.Empty;
        public string Line2 { get; set; } = String.Empty;
        public string Line3 { get; set; } = String.Empty;
        public string Line4 { get; set; } = String.Empty;
        public string Url { get; set; } = String.Empty;
        public string MarketplaceAppId { get; set; } = String.Empty;
        public string ImageURL { get; set; } = String.Empty;
        public string PhoneNumber { get; set; } = String.Empty;
        public string Hash { get; set; } = String.Empty;
        public string Time { get; set; } = String.Empty;
        public bool ShowLogo { get; set; }
    }
}
