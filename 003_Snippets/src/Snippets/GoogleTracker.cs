/*
 * Posts Universal Analytics measurement-protocol hits as form fields: a start screenview, named
 * screenviews for keep-alive, and events. send adds the protocol version, tracker id, client id
 * (the user id, empty until set), app name and version, and stamps the time that requiresKeepAlive
 * compares with keepAliveMilis. Each hit is sent without waiting for it, and network errors are
 * ignored.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace Snippets
{
    /// <summary>
    /// Sends hits to Google Analytics in the Universal Analytics measurement protocol:
    /// a start, screens kept alive while the game runs, and events. Nothing once the app is exiting.
    /// </summary>
    class GoogleTracker
    {
        public delegate int GetTimeInMilisFunc();

        const string collectUrl = "http://www.google-analytics.com/collect";
        /// <summary>
        /// Two minutes: 120000 ms without a hit makes requiresKeepAlive return true.
        /// </summary>
        const int keepAliveMilis = 2 * 60 * 1000;

        string trackerID;
        string appName;
        string appVersion;
        string userID = "";
        Func<bool> isExiting;
        GetTimeInMilisFunc getTimeInMilis;
        int lastHitMilis;

        public GoogleTracker(string _trackerID, string _appName, string _appVersion, Func<bool> _isExiting, GetTimeInMilisFunc _getTimeInMilis)
        {
            trackerID = _trackerID;
            appName = _appName;
            appVersion = _appVersion;
            isExiting = _isExiting;
            getTimeInMilis = _getTimeInMilis;
            // Counting starts at construction, so the first keep-alive is due two minutes later.
            lastHitMilis = getTimeInMilis();
        }

        public void setUserID(string _userID)
        {
            userID = _userID ?? "";
        }

        public void trackStart()
        {
            send(new Dictionary<string, string> { { "t", "screenview" }, { "cd", "start" }, { "sc", "start" } });
        }

        public void trackEvent(string category, string action, string label)
        {
            send(new Dictionary<string, string> { { "t", "event" }, { "ec", category }, { "ea", action }, { "el", label ?? "" } });
        }

        public void keepAlive(string screen)
        {
            send(new Dictionary<string, string> { { "t", "screenview" }, { "cd", screen } });
        }

        // true once enough time has passed since the last hit
        public bool requiresKeepAlive()
        {
            return getTimeInMilis() - lastHitMilis >= keepAliveMilis;
        }

        async void send(Dictionary<string, string> hit)
        {
            // Checked before the stamp, so a skipped hit leaves lastHitMilis unchanged.
            if (isExiting())
                return;
            // Stamped before the post completes, so even a failed post pushes back the next
            // keep-alive.
            lastHitMilis = getTimeInMilis();

            hit["v"] = "1";
            hit["tid"] = trackerID;
            hit["cid"] = userID;
            hit["an"] = appName;
            hit["av"] = appVersion;
            try
            {
                using (HttpClient client = new HttpClient())
                    await client.PostAsync(collectUrl, new FormUrlEncodedContent(hit));
            }
            catch
            {
            }
        }
    }
}
