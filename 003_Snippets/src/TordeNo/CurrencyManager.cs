/*
 * Registers the in-app products (one ad-removal item and diamond packs), rebuilds the
 * bought-diamond total and the no-ads flag from current purchases, and sends in-app messages to a
 * debug log. initializePurchasableItems hands the product list to g.inAppManager.
 * inAppStatusChanged reads purchases back by product-ID prefix, so diamond IDs must start with
 * "dia" plus the amount.
 */
using Snippets;
using System.Collections.Generic;
using System.Linq;

namespace TordeNo
{
    internal static class CurrencyManager
    {
        public static void initialize()
        {
        }

        #region inAppCallback
        /// <summary>
        /// Shared buffer and counter for batched messages; both are cleared after each send.
        /// </summary>
        private static string accumulatedString = "";
        private static int accumulatedCount=0;
        public static void inAppErrorCallback(string msg)
        {
            // Batching applies only when the threshold is above 1. With 3, the third call sends
            // all three timestamped lines as one log entry.
            if (g.cfg.iapAcumulateErrors>1)
            {
                accumulatedString += ServerTime.getServerTimeAsSQLString() + "  ->  " + msg + "\r\n";
                accumulatedCount++;
                if (accumulatedCount>=g.cfg.iapAcumulateErrors)
                {
                    TordeNo.Networking.NetSend.debugLog(-1, accumulatedString);
                    accumulatedCount=0;
                    accumulatedString="";
                }
            } else
            {
                TordeNo.Networking.NetSend.debugLog(-1, ServerTime.getServerTimeAsSQLString() + "  ->  " + msg);
            }
        }
        #endregion

        #region in-app
        /// <summary>
        /// Diamond amounts per pack; they form the product IDs and are multiplied back into the
        /// total.
        /// </summary>
        private static int[] diamondPrices = new int[] { 500, 1000, 2500, 5000, 10000 };

        private static ManualInAppInfo getDiamondInAppInfo(int nDiamonds, int i)
        {
            ManualInAppInfo inAppInfo = new ManualInAppInfo();
            // Example: 500 diamonds, copy 2 gives "dia500.2".
            inAppInfo.productID = string.Format("dia{0}.{1}", nDiamonds,i);
            inAppInfo.description = string.Format(g.t("GET {0} DIAMONDS"), nDiamonds);
            return inAppInfo;
        }

        public static void initializePurchasableItems()
        {
            List<ManualInAppInfo> productInfos = new List<ManualInAppInfo>();
            productInfos.Add(new ManualInAppInfo()
            {
                productID = "removeAds.0",
                description = g.t("REMOVE ADS")
            });
            //Now we will add our diamonds: 
            for (int i=0;i<5;i++) //  five instances for each diamond price - just in case (the user might delete the product)
            foreach (int diamondPrice in diamondPrices)
            {
                // Five copies of five amounts give 25 diamond products, plus removeAds makes 26.
                productInfos.Add(getDiamondInAppInfo(diamondPrice,i));
            }
            g.inAppManager.setProductListIDs(productInfos);
        }

        public static void inAppStatusChanged()
        {
            //This method may get called multiple times;
            //it recomputes everything from the current purchases
            //in order to re-initialize from any state
            //first let us count the diamonds. 
            int diamonds = 0;
            if (g.cfg.iapLogAll)
                inAppErrorCallback("inAppStatusChanged called");

            string diaTxt;
            foreach (int diamondPrice in diamondPrices)
            {
                diaTxt = string.Format("dia{0}", diamondPrice);
                //how many purchases is with diamondPrice:
                diamonds += g.inAppManager.countPurchasedItemsStartingWith(diaTxt) * diamondPrice;
            }
            // The total is assigned, not added, so repeated calls give the same result. Two
            // dia1000 purchases contribute 2000.
            g.cfg.boughtDiamonds = diamonds;

            g.cfg.noAdvertsPurchased = g.inAppManager.isPurchased("removeAds");
            if (g.cfg.iapLogAll)
                inAppErrorCallback(string.Format("inAppStatus changed ended: td {0}  ads {1}", diamonds, g.cfg.noAdvertsPurchased));
        }
        #endregion
    }
}
