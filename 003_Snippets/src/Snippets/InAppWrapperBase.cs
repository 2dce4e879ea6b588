/*
 * Shared purchase bookkeeping for an in-app store wrapper, answering queries over a manual product
 * list, the store's product list and the purchased IDs. Nothing here assigns inAppList or the
 * connection flags, so derived classes fill them. Product IDs are compared lowercase: the manual
 * list is lowercased on entry and lookups lowercase their argument. Products can form numbered
 * families such as base.0 and base.1, whose helpers scan indices 0 to 98.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Collections.Generic;

namespace Snippets
{
    #region helpers
    [DebuggerDisplay("{name} {productID} {formattedPrice}")]
    public class InAppInfo
    {
        public string formattedPrice;
        public string productID;
        public string name;
        public Object product;
    }

    [DebuggerDisplay("{productID} {description}")]
    public class ManualInAppInfo
    {
        public string productID;
        public string description;
    }

    #endregion

    /// <summary>
    /// Helper per InApp Billing class per poder mantenir-ho identic entre còpies.
    /// </summary>
    public abstract class InAppWrapperBase
    {
        public delegate void InAppPurchasesRefreshedCallback();
        public  delegate void InAppErrorMessageCallback(string msg);

        #region InAppPurchaseStuff

        /// <summary>
        /// When false, isPurchased reports nothing as bought, whatever purchasedItems holds.
        /// </summary>
        public bool isAvailable;
        protected bool isConnected;
        protected bool isInitialized;
        protected List<InAppInfo> inAppList;
        protected List<string> purchasedItems = new List<string>();
        protected InAppPurchasesRefreshedCallback inAppRefresh = null;
        protected InAppErrorMessageCallback logCallback;
        protected bool logErrors;
        protected bool logAll;
        /// <summary>
        /// The manual product list; stays null until setProductListIDs is called.
        /// </summary>
        protected List<ManualInAppInfo> productListIDs;

        abstract public void refreshPurchasedItems();
        abstract public string purchaseProduct(string productName);
        abstract public void    initialize(InAppErrorMessageCallback _errorCallback, InAppPurchasesRefreshedCallback _inAppRefresh, bool logErrors,bool logAll);
        #endregion

        /// <summary>
        /// Lowercases each entry's productID in place, so the caller's objects change too, then
        /// keeps them in a new list rather than the one passed in.
        /// </summary>
        public  void setProductListIDs(List<ManualInAppInfo> prodList)
        {//Safer to lower case internally for untrusting webservices.
            productListIDs = new List<ManualInAppInfo>();
            foreach(var pl in prodList)
            {
                pl.productID = pl.productID.ToLower();
                productListIDs.Add(pl);
            }
        }

        /// <summary>
        /// Expects setProductListIDs to have run, since productListIDs has no initial value.
        /// </summary>
        protected List<string> getProductIDsAsStringList()
        {
            List<string> prodIDs = new List<string>();
            foreach(var p in productListIDs)
            {
                prodIDs.Add(p.productID);
            }

            return prodIDs;
        }

        /// <summary>
        /// Returns info element from our hardcoded list.
        /// </summary>
        public ManualInAppInfo getInfoFromManualProductList(string id)
        {
            if (id == null)
            {
                return null;
            }

            if (productListIDs == null)
            {
                return null;
            }

            // Lowercased to match the form setProductListIDs stored; the comparison is then exact.
            id = id.ToLower();

            for (int i = 0; i < productListIDs.Count(); i++)
            {
                if (productListIDs[i].productID == id)
                {
                    return productListIDs[i];
                }
            }

            return null;
        }

        #region InAppPurchaseStuff
        public void addToPurchasedList(string id)
        {
            if (purchasedItems == null)
            {
                purchasedItems = new List<string>();
            }

            // Duplicates are ignored. The id is stored as given, and isPurchased lowercases its
            // query, so only lowercase ids can later match.
            if (!purchasedItems.Contains(id))
            {
                purchasedItems.Add(id);
            }
        }

        public void setComprats(List<string> llistaComprats)
        {

            if (purchasedItems == null)
            {
                purchasedItems = new List<string>();
            }
            else
            {
                purchasedItems = llistaComprats;
            }
        }

        public List<string> getLlistaComprats()
        {
            return purchasedItems;
        }

        public virtual bool isPurchased(string productName)
        {
            if (!isAvailable)
            {
                return false;
            }

             return purchasedItems.Contains(productName.ToLower());
        }

        public List<InAppInfo> getInAppPurchaseList()
        {
            return inAppList;
        }

        public InAppInfo getInAppByID(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return null;
            }

            id = id.ToLower();


            if (inAppList == null)
            {
                return null;
            }
            for (int i = 0; i < inAppList.Count; i++)
            {
                // Store IDs are lowercased on each comparison, so the search is case-insensitive.
                if (inAppList[i].productID.ToLower() == id)
                {
                    return inAppList[i];
                }
            }

            return null;
        }


        /// <summary>
        /// Counts consecutive purchased items .0,.1,.2 ...
        /// </summary>
        public int countPurchasedItemsStartingWith(string start)
        {
            // Stops at the first gap: with base.0, base.1 and base.3 bought the result is 2; the
            // count never exceeds 99.
            int ix = 0;
            for (; ix < 99; ix++)
            {
                string cmpName = string.Format("{0}.{1}", start, ix);
                if (!isPurchased(cmpName))
                {
                    return ix;
                }
            }

            return ix;
        }

        public int countAvailableItemsStartingWith(string start)
        {
            int ix = 0;
            var ivarinf = getInAppPurchaseList();
            // Returns 0 while inAppList has not been filled.
            if (ivarinf == null)
            {
                return 0;
            }
            // The trailing dot keeps "coins" from counting entries like "coinsx.0"; store products
            // with the prefix are counted whether bought or not.
            if (!start.EndsWith(".")) { start = start + "."; }
            foreach (var v in ivarinf)
            {
                if (v.productID.StartsWith(start))
                {
                    ix++;
                }
            }

            return ix;
        }


        //Gets the first lowest index available (.0 .1...)
        public string getFirstAvailableOf(string baseText)
        {
            baseText = baseText.ToLower();
            // Skips indices that are bought or missing from the manual list: with base.0 bought
            // and base.1 unlisted, base.2 is returned if listed; null if nothing in 0..98
            // qualifies.
            for (int i = 0; i < 99; i++)
            {
                string cmpName = string.Format("{0}.{1}", baseText, i);
                if (!isPurchased(cmpName))
                {
                    var iai = getInfoFromManualProductList(cmpName);
                    if (iai != null)
                    {
                        return cmpName;
                    }
                }
            }

            return null;
        }

        public bool isInAppAvailable(string baseText)
        {
            var prodNotPurchased = getFirstAvailableOf(baseText);

            if (prodNotPurchased == null)
            {
                return false;
            }

            return true;
        }


        #endregion
    }
}
