namespace TelvoVan.Universal.Win.WinRT.Models
{
    /// <summary>
    /// An ad as the ad server's JSON reply carries it
    /// </summary>
    public sealed partial class AdInfo2
    {
        public string Status { get; set; }
        public int AdId { get; set; }
        public string AdType { get; set; }
        public string Line1 { get; set; }
        public string Line2 { get; set; }
        public string Line3 { get; set; }
        public string Line4 { get; set; }
        public string Url { get; set; }
        public string MarketplaceAppId { get; set; }
        public string ImageURL { get; set; }
        public string PhoneNumber { get; set; }
        public string Hash { get; set; }
        public string Time { get; set; }
        public bool ShowLogo { get; set; }
    }
}
