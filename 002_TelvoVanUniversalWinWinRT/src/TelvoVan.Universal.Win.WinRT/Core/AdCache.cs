/*
 * Keeps a single most recently cached ad in static state shared by every caller, along with its
 * banner size and the time it was stored. Cache replaces that entry, and GetAd returns its ad
 * info. IsAdAvailable and ValidInSeconds measure the entry's age against a refresh interval given
 * in seconds.
 */
using TelvoVan.Universal.Win.WinRT.Models;
using System;

namespace TelvoVan.Universal.Win.WinRT.Core
{
    public sealed class AdCache
    {
        private static Models.CachedAd cachedAd;
        private static object thisLock = new object();

        public static Models.AdInfo2 GetAd()
        {
            lock (thisLock)
            {
                return cachedAd.AdInfo;
            }
        }

        public static void Cache(Models.AdInfo2 textAdInfo, Models.AdBannerSize size)
        {
            lock (thisLock)
            {
                cachedAd = new Models.CachedAd
                {
                    Size = size,
                    AdInfo = textAdInfo,
                    CachedOn = DateTimeOffset.Now
                };
            }
        }

        public static bool IsAdAvailable(int refreshInterval, Models.AdBannerSize adSize)
        {
            var ad = cachedAd;
            if (ad == null) return false;

            // The ad stops counting as fresh one second before the full interval ends. For
            // example, with a refreshInterval of 30 and a cache time of t, the cutoff is t+29s, so
            // a call made at t+29s returns false.
            var availableOn = ad.CachedOn.AddSeconds(refreshInterval - 1);
            var now = DateTimeOffset.Now;
            if (now.CompareTo(availableOn) >= 0)
            {
                return false;
            }
            // An ad that is still within its time window is treated as unavailable if it was
            // cached for a different banner size.
            if (ad.Size != adSize)
            {
                return false;
            }
            return true;
        }

        public static int ValidInSeconds(int refreshInterval)
        {
            // This measures against the full interval, without the one-second margin used by
            // IsAdAvailable.
            var availableOn = cachedAd.CachedOn.AddSeconds(refreshInterval);
            var diff = availableOn - DateTimeOffset.Now;
            var seconds = (int)diff.TotalSeconds;

            // With a 30s interval and an ad cached 12.6s ago, the difference is 17.4, which the
            // int cast truncates to 17. An expired ad gives 0 rather than a negative number.
            return seconds > 0 ? seconds : 0;
        }
    }
}
