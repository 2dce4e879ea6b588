/*
 * Carries the raw bytes of a loaded image; only the class itself can set them.
 */
namespace TelvoVan.Universal.Win.WinRT.Models
{
    internal sealed partial class ImageLoadedEventArgs2
    {
        public byte[] ImageData { get; private set; }
    }
}
