/*
 * Rotates banner providers in one grid that starts collapsed and is added to the game's root grid
 * when one is given. Providers register once, and setAdvertConfiguration turns the advert string
 * into an ordered list of manager ids, handing every other key to all providers. Each update
 * either stops everything when no-ads is bought, or lets the serving provider run until its update
 * returns false and then starts the next id. After the last id has been taken, the order restarts
 * only once secondsBeforeStartingOver seconds have passed. IntAdManager uses readAdvertString and
 * findImplementation too.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace Snippets
{
    /// <summary>
    /// Shows the banner: serves the providers in the advert string's {adOrder}, one at a time,
    /// moving on when one has nothing more to show; stops and hides everything once adverts are bought off
    /// </summary>
    class AdvertManager3
    {
        /// <summary>
        /// Wait in seconds between taking the last id of the order and starting again from its
        /// first.
        /// </summary>
        const int secondsBeforeStartingOver = 30;

        Grid advertContainer = new Grid();
        Rectangle advertPosition;
        List<AdvertManagerImplementation3> implementations = new List<AdvertManagerImplementation3>();
        List<string> order = new List<string>();
        string delayedConfiguration;
        AdvertManagerImplementation3 serving;
        /// <summary>
        /// Index in order of the next id to try; at or past the end means the whole order has been
        /// tried.
        /// </summary>
        int nextInOrder;
        /// <summary>
        /// Game time (totalMilis) when the last id was taken, the start of the wait before starting
        /// over.
        /// </summary>
        int orderEndMilis;

        public AdvertManager3(ref AdvertManagerConfiguration _cfg, Grid rootGrid)
        {
            advertContainer.Visibility = Visibility.Collapsed;
            advertContainer.HorizontalAlignment = HorizontalAlignment.Left;
            advertContainer.VerticalAlignment = VerticalAlignment.Top;
            if (rootGrid != null)
                rootGrid.Children.Add(advertContainer);
        }

        public void setAdvertPosition(Rectangle rect)
        {
            advertPosition = rect;
            advertContainer.Width = rect.Width;
            advertContainer.Height = rect.Height;
        }

        public void registerAdvertType(AdvertManagerImplementation3 implementation)
        {
            implementation.owner = this;
            implementation.initializeAdvertSpace();
            implementations.Add(implementation);
        }

        // Delayed: the new string is taken when the provider serving now has finished
        public void setAdvertConfiguration(string str, SetAdConf when)
        {
            // With nothing serving, a Delayed request is applied at once, like an immediate one.
            if (when == SetAdConf.Delayed && serving != null)
            {
                delayedConfiguration = str;
                return;
            }
            // The current provider is stopped before its order is replaced, and the new order
            // restarts from its first id.
            stopServing();
            order = readAdvertString(str, "adOrder", implementations);
            nextInOrder = 0;
        }

        public void update(TordeNoTime gameTime, bool noAdvertsPurchased)
        {
            if (noAdvertsPurchased)
            {
                stopServing();
                showAdvertContainer(false);
                return;
            }

            if (serving != null && !serving.update())
            {
                stopServing();
                // stopServing has just set serving to null, so the delayed string goes through the
                // immediate path.
                if (delayedConfiguration != null)
                {
                    setAdvertConfiguration(delayedConfiguration, SetAdConf.SetConfigurationImmediately);
                    delayedConfiguration = null;
                }
            }

            // Also runs in the same call in which a provider finished, so the next one starts
            // without an empty frame.
            if (serving == null)
                startNext();

            if (serving != null)
                serving.draw();
        }

        void startNext()
        {
            // Example with order "6,2": 6 is taken (nextInOrder 1); when it finishes, 2 is taken
            // (nextInOrder 2, orderEndMilis stamped); later calls return here until 30 seconds
            // have passed, then 6 comes again.
            if (nextInOrder >= order.Count)
            {
                // all tried: start over after a while
                if (order.Count == 0 || secondsElapsedSince(orderEndMilis) < secondsBeforeStartingOver)
                    return;
                nextInOrder = 0;
            }

            AdvertManagerImplementation3 implementation = findImplementation(implementations, order[nextInOrder++]);
            if (nextInOrder >= order.Count)
                orderEndMilis = TordeNo.g.tordeNoTime.totalMilis;
            // An id with no registered provider still uses its turn; serving stays null and the
            // next update tries the following id.
            if (implementation == null)
                return;

            serving = implementation;
            serving.startServingAds(advertPosition);
        }

        void stopServing()
        {
            if (serving != null)
                serving.stopServingAds();
            serving = null;
        }

        public void showAdvertContainer(bool show)
        {
            advertContainer.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Whole seconds truncated by integer division: 2999 ms gives 1 less than 3000 ms would,
        /// that is 2.
        /// </summary>
        public int secondsElapsedSince(int milis)
        {
            return (TordeNo.g.tordeNoTime.totalMilis - milis) / 1000;
        }

        // the advert string's order of manager ids ("{adOrder}6,2"); its other "{key}value" lines go
        // to each provider's setConfiguration
        internal static List<string> readAdvertString(string advertString, string orderKey, List<AdvertManagerImplementation3> implementations)
        {
            List<string> order = new List<string>();
            KMLReader reader = new KMLReader();
            reader.setInputStream(new MemoryStream(cpp.stringToBytes(advertString)));
            string key = "";
            int depth = 0;
            while (reader.readHeader(ref key, ref depth) == KMLReaderStatus.OK)
            {
                string value = reader.readString();
                // Ids are trimmed and empty entries dropped, so " 6, ,2" gives "6" and "2";
                // several order lines add to one list.
                if (key == orderKey)
                    order.AddRange(value.Split(',').Select(id => id.Trim()).Where(id => id != ""));
                else
                    foreach (AdvertManagerImplementation3 implementation in implementations)
                        implementation.setConfiguration(key, value);
            }
            return order;
        }

        internal static AdvertManagerImplementation3 findImplementation(List<AdvertManagerImplementation3> implementations, string id)
        {
            // The first registered provider with that id is used; null when none matches.
            return implementations.FirstOrDefault(i => i.getManagerID() == id);
        }
    }
}
