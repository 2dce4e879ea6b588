/*
 * A constructor that stores raw image bytes; ReadOnlyArray marks the array as input-only for
 * Windows Runtime marshalling.
 */
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.Storage;
using Windows.Storage.Streams;

namespace TelvoVan.Universal.Win.WinRT.Models
{
    internal sealed partial class InterstitialImageLoadedEventArgs2
    {
        public InterstitialImageLoadedEventArgs2([ReadOnlyArray] byte[] imageData)
        {
            ImageData = imageData;
        }
    }
}
