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
    }
}
