/*
 * Turns a byte array into a BitmapImage. It copies the bytes into an in-memory stream, blocks
 * until the write is committed, rewinds the stream to the start, and hands it to the image as its
 * source.
 */
using Windows.Storage.Streams;
using Windows.UI.Xaml.Media.Imaging;

namespace TelvoVan.Controls.Shared.XAML.Helpers
{
    public static class BitmapImageHelper
    {
        public static BitmapImage CreateBitmapImage(byte[] data)
        {
            var bitmapImage = new BitmapImage();
            var stream = new InMemoryRandomAccessStream();
            using (var datawriter = new DataWriter(stream))
            {
                datawriter.WriteBytes(data);
                datawriter.StoreAsync().AsTask().Wait();

                stream.Seek(0);
                bitmapImage.SetSource(stream);
                return bitmapImage;
            } 
        }
    }
}
