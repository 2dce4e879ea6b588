/*
 * Wraps the Windows Store in-app purchase API. Initialization subscribes to license changes,
 * records owned product IDs in purchasedItems and then loads the store listing into inAppList.
 * Purchases run in the background, and a successful or already-owned result re-reads owned
 * products and fires the refresh callback, as any license change does. If a step of initialization
 * throws, isAvailable is false.
 */
using System;
using System.Collections.Generic;
using Windows.ApplicationModel.Store;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Snippets {
    public class InAppWrapper : InAppWrapperBase {
        private LicenseInformation licenseInformation;
        private ListingInformation listing = null;
        InAppErrorMessageCallback errorCallback;
        InAppPurchasesRefreshedCallback inAppRefreshCallback;


        /// <summary>
        /// Returns before the store work finishes, because the async helper is started without
        /// being awaited.
        /// </summary>
        override public void initialize(InAppErrorMessageCallback _errorCallback, InAppPurchasesRefreshedCallback _inAppRefresh, bool logErrors, bool logAll) {
            initializeAsync(_errorCallback, _inAppRefresh, logErrors, logAll);
        }

        /// <summary>
        /// The refresh callback fires after owned items are read but before the listing loads, so
        /// price and name data may not exist yet. An exception anywhere in the sequence, including
        /// from the callback or the listing step, sets isAvailable back to false.
        /// </summary>
        async private void initializeAsync(InAppErrorMessageCallback _errorCallback, InAppPurchasesRefreshedCallback _inAppRefresh, bool logErrors, bool logAll) {
            this.logErrors = logErrors;
            this.logAll = logAll;
            this.errorCallback = _errorCallback;
            this.inAppRefreshCallback = _inAppRefresh;
            try {
                CurrentApp.LicenseInformation.LicenseChanged += InAppPurchaseRefreshScenario;

                licenseInformation = CurrentApp.LicenseInformation;

                readPurchasedItems();

                isAvailable = true;
                _inAppRefresh();

                await updateInAppPurchaseListing();
            }
            catch (Exception e) {
                cpp.unused(e);
                // InApps seem to be unavailable, no further functions then
                isAvailable = false;
                return;
            }
        }

        /// <summary>
        /// Runs on each LicenseChanged event and after each successful purchase; the callback is
        /// skipped when none was given.
        /// </summary>
        public void InAppPurchaseRefreshScenario() {
            readPurchasedItems();
            if (inAppRefreshCallback != null)
                inAppRefreshCallback();
        }

        // Internal function - read all purchased products
        private void readPurchasedItems() {
            // Nothing is read until initialization has stored the license object.
            if (licenseInformation == null)
                return;

            if (licenseInformation.ProductLicenses == null)
                return;
            foreach (var info in licenseInformation.ProductLicenses) {
                ProductLicense license = info.Value;
                if (license != null) {
                    // IDs taken from licenses are stored lowercase.
                    string productName = license.ProductId.ToLower();
                    // Items are only added here, never removed, so a license that disappears stays
                    // in the list.
                    if (!purchasedItems.Contains(productName)) {
                        purchasedItems.Add(productName);
                    }
                }
            }
        }

        // Purchase a product
        public override string purchaseProduct(string productName) {
            // Returns the product name at once; the purchase outcome is reported only later,
            // through the refresh callback.
            purchaseProductAsync(productName);
            return productName;
        }

        private async void purchaseProductAsync(string productName) {
            // Products already owned skip the store dialog entirely.
            if (isPurchased(productName))
                return;

            try {
                PurchaseResults results = await CurrentApp.RequestProductPurchaseAsync(productName);
                // AlreadyPurchased counts as success so the item is recorded locally too; other
                // statuses and exceptions are ignored without notice.
                if ((results.Status == ProductPurchaseStatus.Succeeded) || (results.Status == ProductPurchaseStatus.AlreadyPurchased)) {
                    if (!purchasedItems.Contains(productName)) {
                        purchasedItems.Add(productName);
                    }
                    InAppPurchaseRefreshScenario();
                }
            }
            catch { 
            }
        }

        // allow to refresh the purchased items
        public override void refreshPurchasedItems() {
        }

        // Internal functions - in app purchase listing - localized strings & pricing
        async private Task updateInAppPurchaseListing() {
            int failCounter = 0;
            // The listing loads at most once; once listing is set, later calls return immediately.
            if (listing != null)
                return;

            ListingInformation results;
            while (true) {
                try {
                    results = await CurrentApp.LoadListingInformationAsync();
                    break;
                }
                catch {
                    failCounter++;
                    // Allows four attempts: the fourth failure makes failCounter 4, which exceeds
                    // 3, so the method gives up with inAppList unchanged and listing still null,
                    // letting a later call retry.
                    if (failCounter > 3)
                        return;
                }
            }

            List<InAppInfo> list = new List<InAppInfo>();
            foreach (var productListing in results.ProductListings) {
                ProductListing listingInfo = productListing.Value;
                InAppInfo info = new InAppInfo();
                info.formattedPrice = listingInfo.FormattedPrice;
                info.name = listingInfo.Name;
                info.productID = listingInfo.ProductId;
                list.Add(info);
            }
            // inAppList is assigned only after every entry has been built.
            inAppList = list;
            listing = results;
        }
    }
}
