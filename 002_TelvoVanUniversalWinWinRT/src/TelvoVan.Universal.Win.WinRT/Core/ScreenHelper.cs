using System;
using Windows.Foundation;
using Windows.Graphics;
using Windows.Graphics.Display;
using Windows.Security.ExchangeActiveSyncProvisioning;
using Windows.Storage;
using Windows.System.UserProfile;
using Windows.Networking.Connectivity;
using Windows.Storage.Streams;
using Windows.Storage.Compression;
using Windows.Data.Json;
using Windows.Graphics.Display;
using Windows.UI.ViewManagement;

using TelvoVan.Universal.Win.WinRT.Models;
using System.Runtime.InteropServices;

namespace TelvoVan.Universal.Win.WinRT.Core
{
    internal static class ScreenHelper
    {
        /// <summary>
        /// Swaps the width and height of the bounds when the app is in landscape orientation
        /// </summary>
        private static Rect FixBoundsOrientation(Rect bounds)
        {
            var orientation = ApplicationView.GetForCurrentView().Orientation;

            Rect actualRect = new Rect();
            switch (orientation)
            {
                case ApplicationViewOrientation.Landscape:
                    actualRect.Width = bounds.Height;
                    actualRect.Height = bounds.Width;
                    break;
                case ApplicationViewOrientation.Portrait:
                    actualRect.Width = bounds.Width;
                    actualRect.Height = bounds.Height;
                    break;
                default:
                    actualRect.Width = bounds.Width;
                    actualRect.Height = bounds.Height;
                    break;
            }

            return actualRect;
        }

        /// <summary>
        /// Gets the diagonal of the screen
        /// </summary>
        public static double GetDiagonal([In] Rect bounds, [In] double rawPixelsPerViewPixels)
        {
            var width = GetWidth(bounds, rawPixelsPerViewPixels);
            var height = GetHeight(bounds, rawPixelsPerViewPixels);
            var rawDPI = GetDPI(bounds, rawPixelsPerViewPixels);

            return Math.Sqrt(Math.Pow(width / rawDPI, 2) + Math.Pow(height / rawDPI, 2));
        }

        /// <summary>
        /// Gets the width of the screen in pixels
        /// </summary>
        public static double GetWidth([In] Rect bound, [In] double RawPixelsPerViewPixels)
        {
            return RawPixelsPerViewPixels * bound.Width;
        }

        /// <summary>
        /// Gets the height of the screen in pixels
        /// </summary>
        public static double GetHeight([In] Rect bound, [In] double RawPixelsPerViewPixelss)
        {
            return RawPixelsPerViewPixelss * bound.Height;
        }

        /// <summary>
        /// Gets the DPI of the screen
        /// </summary>
        public static double GetDPI([In] Rect bound, [In] double RawPixelsPerViewPixelss)
        {
            return DisplayInformation.GetForCurrentView().RawDpiX;
        }
    }
}
