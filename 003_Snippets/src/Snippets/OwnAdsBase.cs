/*
 * Loads self-promotion banner data from a parsed tree. It decides in which order and by which
 * method the banners are shown, and whether they override other ads. Order and method are looked
 * up first for the country, then for the current game ID, then under the generic key. Override
 * comes from a flag or from an end date, which is checked against server time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.IO;


namespace Snippets {
    abstract class OwnAdsBase {
        /// <summary>
        /// Holds one entry per media file, so a banner with several files contributes several
        /// entries.
        /// </summary>
        protected List<AdElement> bannerList = new List<AdElement>();

        protected List<int> orderList = new List<int>();

        protected int method;

        private bool ownAdsOverrideOtherAds;

        private DateTime overrideTime;

        public OwnAdsBase() {
        }

        /// <summary>
        /// Every "file" child shares the banner's id and both of its links.
        /// </summary>
        public void loadElement(KMLTree tree) {
            int gameID = tree.getInt("id");
            string gameLink1 = tree.getString("link", "");
            string gameLink2 = tree.getString("wLink", "");

            // Lade ggf. mehrere Banner
            List<KMLTree> list = tree.findAll("file");
            foreach (KMLTree tr2 in list) {
                AdElement e = new AdElement();
                e.gameID = gameID;
                e.gameLink1 = gameLink1;
                e.gameLink2 = gameLink2;
                e.mediaFile = tr2.getValue() as String;
                bannerList.Add(e);
            }
        }

        /// <summary>
        /// Lade das Ownads-XML		
        /// </summary>
		public bool reloadOwnAdInformation(int currentGameID, string country, MemoryStream stream) {
			// A missing stream or an unparsable tree returns false before any state is changed.
			if (stream == null)
				return false;

            // A blank country becomes empty, so the first lookup uses the bare "ownAdOrder_" key.
            if (string.IsNullOrWhiteSpace(country))
                country = "";

			KMLTree tree = KMLTree.createKMLTree(stream);
            if (tree == null)
                return false;

            List<KMLTree> list = tree.findAll("banner");
            foreach (KMLTree element in list) {
                loadElement(element);
            }

            // fetch config
            string orderText = tree.getString("ownAdOrder_" + country, "");
            if (string.IsNullOrWhiteSpace(orderText))
                orderText = tree.getString("ownAdOrder_" + currentGameID.ToString(), "");
            if (string.IsNullOrWhiteSpace(orderText))
                orderText = tree.getString("ownAdOrder", "");
            orderList = parseOrderList(orderText);

            // zuerst vom Land, dann von ggf. Game-ID, zuletzt der generische
            method = tree.getInt("ownAdMethod_" + country);
            // -1 is treated as not configured and falls through to the next, more general key.
            if (method == -1)
                method = tree.getInt("ownAdMethod_"+currentGameID.ToString());
            if (method == -1)
                method = tree.getInt("ownAdMethod");

            ownAdsOverrideOtherAds = tree.getBool("override");

            parseOverrideUntil(tree.getString("overrideUntil"));

			return true;
		}

        private void parseOverrideUntil(string str) {
            // init always with 0, so we have the expiration-check below
            overrideTime = new DateTime(0);
            // A missing or unparsable value leaves tick 0, which the current time always exceeds,
            // so there is no time-based override.
            if (str == null)
                return;
            try {
                DateTime d = DateTime.Parse(str);
                // A date-only value parses as midnight; adding 23:59:59 keeps the override active
                // through the whole of that day.
                d = d.Add(new TimeSpan(23,59,59));
                overrideTime = d;
            }
            catch {
            }
        }

        /// <summary>
        /// True when the override flag is set, or while server time is still before overrideTime.
        /// </summary>
        public bool mustOverrideOtherAds() {
            if (ownAdsOverrideOtherAds)
                return true;

            // is the config active until that time?
            DateTime curTime = ServerTime.getServerTime();
            if (curTime.Ticks < overrideTime.Ticks)
                return true;

            return false;
        }

        /// <summary>
        /// Parsing stops at the first empty item and skips items that convert to 0. For "3,1,,2"
        /// only the first two items are read, and an empty string gives an empty list.
        /// </summary>
        private List<int> parseOrderList(string orderString) {
            List<int> orderList = new List<int>();

            string[] split = orderString.Split(',');
            for (int i = 0; i < split.Count(); i++) {
                if (split[i].Length == 0)
                    break;
                var result = cpp.atoi(split[i]);
                if (result != 0)
                    orderList.Add(result);
            }

            return orderList;
        }

        public void setConfigurationString(string str) {
            // Writes to configuration held outside this instance and leaves this object's banner
            // and order lists untouched.
            TordeNo.g.cfg.ownAdsConfig.ownAdsString = str;
            TordeNo.g.cfg.ownAdsConfig.currentOwnAd = 0;
        }
    }
}
