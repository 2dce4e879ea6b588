/*
 * A constructor that puts the newly loaded ad's info into NewAd.
 */
namespace TelvoVan.Universal.Win.WinRT.Models
{
    internal sealed partial class InterstitialAdLoadedEventArgs2
    {
        public InterstitialAdLoadedEventArgs2(InterstitialAdInfo2 newAd)
        {
            NewAd = newAd;
        }
    }
}
