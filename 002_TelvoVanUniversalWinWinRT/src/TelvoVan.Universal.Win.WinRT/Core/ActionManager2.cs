/*
 * Opens a Store product page or a web page through the system launcher, ignoring any request that
 * arrives within one second of the last accepted one. All three methods share the lastClickHandled
 * timestamp, so a Store launch also blocks a web launch made in that window, and the timestamp is
 * set before the await.
 */
using System;
using Windows.System;

namespace TelvoVan.Universal.Win.WinRT.Core
{
    internal sealed class ActionManager2
    {
        public async void DisplayStore(String marketplaceAppId)
        {
            if (DateTime.Now > lastClickHandled.AddSeconds(1))
            {
                lastClickHandled = DateTime.Now;
                Uri storeURI;
                // ms-windows-store:PDP?PFN={PFN goes here}
                storeURI = new Uri(String.Format("ms-windows-store:PDP?PFN={0}", marketplaceAppId));
                await Launcher.LaunchUriAsync(storeURI);
            }
        }

        public async void DisplayWebPage(Uri webURI)
        {
            if (DateTime.Now > lastClickHandled.AddSeconds(1))
            {
                lastClickHandled = DateTime.Now;
                await Windows.System.Launcher.LaunchUriAsync(webURI);
            }
        }

        public async void DisplayWebPageFromString(String webURI)
        {
            if (DateTime.Now > lastClickHandled.AddSeconds(1))
            {
                lastClickHandled = DateTime.Now;
                await Windows.System.Launcher.LaunchUriAsync(new Uri(webURI));
            }
        }

        /// <summary>
        /// Starts at MinValue, so the first request passes the one-second check.
        /// </summary>
        private DateTime lastClickHandled = System.DateTime.MinValue;
    }
}
