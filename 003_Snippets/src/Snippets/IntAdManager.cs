/*
 * Decides when a full-screen advert may show. Its order comes from the {intOrder} key through
 * AdvertManager3.readAdvertString, which also hands the other keys to the providers. update
 * records the no-ads state and starts the clock on its first call; maybeDisplayAd then walks the
 * order and stops at the first provider whose update returns true, restarting the wait.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Snippets
{
    /// <summary>
    /// Full-screen adverts: at most one every setTimeBetweenAds seconds, from the first provider in
    /// the advert string's {intOrder} that has one to show
    /// </summary>
    class IntAdManager
    {
        List<AdvertManagerImplementation3> implementations = new List<AdvertManagerImplementation3>();
        List<string> order = new List<string>();
        int secondsBetweenAds;
        /// <summary>
        /// -1 until the first update; maybeDisplayAd does nothing before then.
        /// </summary>
        int lastAdMilis = -1;
        bool noAdvertsPurchased;

        public IntAdManager(ref AdvertManagerConfiguration _cfg)
        {
        }

        public void registerAdvertType(AdvertManagerImplementation3 implementation)
        {
            implementation.initializeAdvertSpace();
            implementations.Add(implementation);
        }

        public void setTimeBetweenAds(int seconds)
        {
            secondsBetweenAds = seconds;
        }

        public void setAdvertConfiguration(string str)
        {
            order = AdvertManager3.readAdvertString(str, "intOrder", implementations);
        }

        // the count of time starts at the first update
        public void update(TordeNoTime gameTime, bool _noAdvertsPurchased)
        {
            noAdvertsPurchased = _noAdvertsPurchased;
            if (lastAdMilis == -1)
                lastAdMilis = gameTime.totalMilis;
        }

        public void resetAdvertCounters()
        {
            // Restarts the wait from now, as if an ad had just shown.
            lastAdMilis = TordeNo.g.tordeNoTime.totalMilis;
        }

        public void maybeDisplayAd()
        {
            if (noAdvertsPurchased || lastAdMilis == -1)
                return;
            // Example: with setTimeBetweenAds(60) and the last ad at 100000 ms, nothing shows
            // until totalMilis reaches 160000.
            if (TordeNo.g.tordeNoTime.totalMilis - lastAdMilis < secondsBetweenAds * 1000)
                return;

            foreach (string id in order)
            {
                AdvertManagerImplementation3 implementation = AdvertManager3.findImplementation(implementations, id);
                // Unregistered ids are skipped, and a provider whose update returns false lets the
                // next id try.
                if (implementation == null)
                    continue;
                implementation.startServingAds(Rectangle.Empty);
                if (implementation.update())
                {
                    lastAdMilis = TordeNo.g.tordeNoTime.totalMilis;
                    return;
                }
            }
        }
    }
}
