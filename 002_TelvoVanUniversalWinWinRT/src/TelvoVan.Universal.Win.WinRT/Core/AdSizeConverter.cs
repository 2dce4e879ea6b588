/*
 * Maps a banner size value to a Size, either for the ad area itself (Convert) or for a logo placed
 * within it (LogoConvert). Fixed banner sizes map to constants. BannerWP is derived from the
 * window bounds read by GetDeviceSize, so that case depends on Window.Current and
 * ApplicationView.GetForCurrentView() being available. Values not listed in a switch fall to the
 * default case and produce a 0 by 0 Size.
 */
using System;
using Windows.Foundation;
using Windows.UI.Xaml;
using Windows.UI.ViewManagement;

namespace TelvoVan.Universal.Win.WinRT.Core
{
    public sealed class AdSizeConverter
    {
        public static Size LogoConvert(Models.AdBannerSize adSize)
        {
            // An unmatched size leaves this at 0 by 0, and that is what gets returned.
            var size = new Size();
            switch (adSize)
            {
                // Every fixed banner size is given the same logo size of 15.666 by 10.660.
                case Models.AdBannerSize.Banner160x600:
                    size.Width = 15.666;
                    size.Height = 10.660;
                    break;
                case Models.AdBannerSize.Banner250x125:
                    size.Width = 15.666;
                    size.Height = 10.660;
                    break;
                case Models.AdBannerSize.Banner250x250:
                    size.Width = 15.666;
                    size.Height = 10.660;
                    break;
                case Models.AdBannerSize.Banner292x60:
                    size.Width = 15.666;
                    size.Height = 10.660;
                    break;
                case Models.AdBannerSize.Banner300x250:
                    size.Width = 15.666;
                    size.Height = 10.660;
                    break;
                case Models.AdBannerSize.Banner500x130:
                    size.Width = 15.666;
                    size.Height = 10.660;
                    break;
                case Models.AdBannerSize.Banner728x90:
                    size.Width = 15.666;
                    size.Height = 10.660;
                    break;
                case Models.AdBannerSize.BannerWP:
                    size = GetDeviceSize();
                    // The logo is scaled from a 480-wide, 80-high reference banner. For a 360-wide
                    // window, the ad height is 60, so the logo height is 10.66*60/80, about 7.995,
                    // and the width is 15.66*360/480, about 11.745.
                    size.Height = (size.Width / 6);
                    // Height must be replaced before Width is rescaled on the next line, because
                    // the height calculation reads the original device width.
                    size.Height = (10.66f) * (size.Height) / 80d;
                    size.Width = 15.66f * (size.Width) / 480d;
                    break;
                default:
                    break;
            }
            return size;
        }
        public static Size Convert(Models.AdBannerSize adSize)
        {
            var size = new Size();
            switch (adSize)
            {
                case Models.AdBannerSize.Banner160x600:
                    size = GetDeviceSize();
                    size.Width = 160;
                    size.Height = 600;
                    break;
                case Models.AdBannerSize.Banner250x125:
                    size.Width = 250;
                    size.Height = 125;
                    break;
                case Models.AdBannerSize.Banner250x250:
                    size.Width = 250;
                    size.Height = 250;
                    break;
                case Models.AdBannerSize.Banner292x60:
                    size.Width = 292;
                    size.Height = 60;
                    break;
                case Models.AdBannerSize.Banner300x250:
                    size.Width = 300;
                    size.Height = 250;
                    break;
                case Models.AdBannerSize.Banner500x130:
                    size.Width = 500;
                    size.Height = 130;
                    break;
                case Models.AdBannerSize.Banner728x90:
                    size.Width = 728;
                    size.Height = 90;
                    break;
                // BannerWP spans the full device width at a 6:1 aspect ratio, so a width of 480
                // gives a height of 80.
                case Models.AdBannerSize.BannerWP:
                    size = GetDeviceSize();
                    size.Height = size.Width / 6;
                    break;
                default:
                    break;
            }
            return size;
        }

        /// <summary>
        /// Reads the current window bounds. For Landscape and Portrait, the width and height are
        /// copied unchanged. For any other orientation value, they are swapped, so a 600-wide,
        /// 400-high bounds becomes 400 by 600.
        /// </summary>
        static Size GetDeviceSize()
        {
            var b = Window.Current.Bounds;
            var orientation = ApplicationView.GetForCurrentView().Orientation;

            var size = new Size();
            switch (orientation)
            {
                case ApplicationViewOrientation.Landscape:
                    size.Width = b.Width;
                    size.Height = b.Height;
                    break;
                case ApplicationViewOrientation.Portrait:
                    size.Width = b.Width;
                    size.Height = b.Height;
                    break;
                default: //Other orientation
                    size.Width = b.Height;
                    size.Height = b.Width;
                    break;

            }

            return size;
        }
    }
}
