/*
 * A constructor that stores the clicked ad's info in Ad.
 */
namespace TelvoVan.Universal.Win.WinRT.Models
{
    internal sealed partial class InterstitialAdClickEventArgs2
    {
        public InterstitialAdClickEventArgs2(InterstitialAdInfo2 ad)
        {
            Ad = ad;
        }
    }
}
