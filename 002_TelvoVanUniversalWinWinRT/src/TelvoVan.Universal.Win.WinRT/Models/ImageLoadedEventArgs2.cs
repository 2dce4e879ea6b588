/*
 * Event data storing a byte array as ImageData; ReadOnlyArray marks it input-only across the
 * Windows Runtime boundary.
 */
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.WindowsRuntime;

namespace TelvoVan.Universal.Win.WinRT.Models
{
    internal sealed partial class ImageLoadedEventArgs2
    {
        public ImageLoadedEventArgs2([In, ReadOnlyArray()]byte[] imageData)
        {
            this.ImageData = imageData;
        }
    }
}
