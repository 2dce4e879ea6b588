/*
 * Event data holding a single AdInfo2, passed in at construction.
 */
using System.Runtime.InteropServices;

namespace TelvoVan.Universal.Win.WinRT.Models
{
    public sealed partial class AdClickEventArgs2
    {
        public AdClickEventArgs2([In]AdInfo2 ad)
        {
            this.Ad = ad;
        }
    }
}
