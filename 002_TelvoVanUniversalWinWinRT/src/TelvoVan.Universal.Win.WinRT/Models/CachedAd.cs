/*
 * Holds an ad's info, its banner size and a CachedOn timestamp as settable properties.
 */
using System;
using Windows.UI.Xaml.Media.Imaging;

namespace TelvoVan.Universal.Win.WinRT.Models
{
    internal sealed class CachedAd
    {
        #region Public properties
        public DateTimeOffset CachedOn { get; set; }
        public AdInfo2 AdInfo { get; set; }
        public AdBannerSize Size { get; set; }
        #endregion
    }
}
