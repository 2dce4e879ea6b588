/*
 * Gives load handlers the newly loaded ad; only the class itself can set it.
 */
namespace TelvoVan.Universal.Win.WinRT.Models
{
    public sealed partial class AdLoadedEventArgs2
    {
        public AdInfo2 NewAd { get; private set; }
    }
}
