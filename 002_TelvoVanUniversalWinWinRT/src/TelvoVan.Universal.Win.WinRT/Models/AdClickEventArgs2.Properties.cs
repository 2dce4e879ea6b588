/*
 * Gives click handlers the ad that was clicked; only the class itself can set it.
 */
namespace TelvoVan.Universal.Win.WinRT.Models
{
    public sealed partial class AdClickEventArgs2
    {
        public AdInfo2 Ad { get; private set; }
    }
}
