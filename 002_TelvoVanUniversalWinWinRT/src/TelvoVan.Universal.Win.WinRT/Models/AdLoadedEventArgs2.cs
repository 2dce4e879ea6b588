/*
 * Event data wrapping one AdInfo2, stored as NewAd when constructed.
 */
using System.Runtime.InteropServices;

namespace TelvoVan.Universal.Win.WinRT.Models
{
    public sealed partial class AdLoadedEventArgs2
    {
        public AdLoadedEventArgs2([In]AdInfo2 newAd)
        {
            this.NewAd = newAd;
        }
    }
}
