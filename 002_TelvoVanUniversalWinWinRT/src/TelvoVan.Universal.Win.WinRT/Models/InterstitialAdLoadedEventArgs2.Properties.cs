/*
 * The interstitial ad just loaded, set only from inside the class.
 */
namespace TelvoVan.Universal.Win.WinRT.Models
{
    internal sealed partial class InterstitialAdLoadedEventArgs2
    {
        public InterstitialAdInfo2 NewAd { get; private set; }
    }
}
