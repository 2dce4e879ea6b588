/*
 * Pairs an ad's info and id with BitmapImage objects and a CachedOn timestamp that records when
 * the entry was cached.
 */
using Windows.UI.Xaml.Media.Imaging;

namespace TelvoVan.Universal.Win.WinRT.Models
{
    internal sealed class InterstitialCachedAd2
    {
        public int? Id { get; set; }
        public string Title { get; set; }
        public string RequestUrl { get; set; }
        public BitmapImage BitmapImage { get; set; }
        public InterstitialAdInfo2 AdInfo { get; set; }
        public System.DateTimeOffset CachedOn { get; set; }
        public BitmapImage Image { get; set; }
    }
}
