/*
 * Raw bytes of a loaded interstitial image, set only inside the class.
 */
namespace TelvoVan.Universal.Win.WinRT.Models
{
    internal sealed partial class InterstitialImageLoadedEventArgs2
    {
        public byte[] ImageData { get; private set; }
    }
}
