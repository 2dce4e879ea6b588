/*
 * Holds at most one interstitial ad, with its image and the time it was cached. Cache replaces
 * whatever was stored, and GetAd hands the stored ad out and empties the slot, both under the same
 * lock. IsAdAvailable treats an ad as fresh for 120 seconds after caching, while ValidInSeconds
 * reports the seconds left against an interval the caller gives.
 */
using TelvoVan.Universal.Win.WinRT.Models;
using System;
using System.Runtime.InteropServices;
using System.Threading;
using Windows.UI.Xaml.Media.Imaging;

namespace TelvoVan.Universal.Win.WinRT.Core
{
    internal static class InterstitialAdCacher2
    {
        #region Private static members
        private static readonly object ThisLock = new object();
        private static InterstitialCachedAd2 cachedAd = null;
        #endregion

        #region Public static methods
        public static InterstitialCachedAd2 GetAd()
        {
            bool lockTaken = false;
            try
            {
                Monitor.Enter(ThisLock, ref lockTaken);
                InterstitialCachedAd2 rv = cachedAd;
                // Clearing the slot means each cached ad is returned by only one GetAd call, and
                // later calls get null until Cache runs again.
                cachedAd = null;
                return rv;
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(ThisLock);
                }
            }
        }

        public static void Cache([In] InterstitialAdInfo2 interstitialAdInfo, [In] BitmapImage bitmapImage)
        {
            bool lockTaken = false;
            try
            {
                Monitor.Enter(ThisLock, ref lockTaken);
                InterstitialCachedAd2 new_data = new InterstitialCachedAd2();
                new_data.AdInfo = interstitialAdInfo;
                new_data.CachedOn = DateTimeOffset.Now;
                new_data.Image = bitmapImage;
                cachedAd = new_data;
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(ThisLock);
                }
            }
        }

        public static bool IsAdAvailable()
        {
            // Copying to a local keeps the null check and the time read on the same object even if
            // GetAd clears the slot meanwhile.
            var ad = cachedAd;
            if (ad != null)
            {
                var accurateFor = ad.CachedOn.AddSeconds(120);
                if (DateTimeOffset.Now.CompareTo(accurateFor) < 0)
                {
                    return true;
                }
            }
            return false;
        }

        public static int ValidInSeconds([In]int refreshInterval)
        {
            var accurateFor = cachedAd.CachedOn.AddSeconds(refreshInterval);
            var seconds = accurateFor - DateTimeOffset.Now;
            // The cast truncates: with an interval of 30, a call 12.7 seconds after caching gives
            // 17, and a call 40 seconds after gives -10, which returns 0.
            var secondsInt = (int)seconds.TotalSeconds;
            if (secondsInt > 0)
            {
                return secondsInt;
            }
            return 0;
        }
        #endregion
    }
}
