/*
 * The clicked interstitial ad, set only from inside the class.
 */
namespace TelvoVan.Universal.Win.WinRT.Models
{
    internal sealed partial class InterstitialAdClickEventArgs2
    {
        public InterstitialAdInfo2 Ad { get; private set; }
    }
}
