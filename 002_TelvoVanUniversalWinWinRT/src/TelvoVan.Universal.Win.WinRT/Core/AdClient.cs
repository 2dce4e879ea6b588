/*
 * Builds query-string GET requests to an ad server and reports each outcome through events. Each
 * public operation (installation report, ad load, image download, impression log, click log)
 * creates an HttpClient, requests a URI built by one of four builders, and raises the matching
 * event on success. All builders share the Host chosen from InstallationInfo.DevPlatform and the
 * same appKey and hostAppId rules. AdSize, set by LoadNewAdsFromString or LoadNewAd(AdBannerSize),
 * is read later by GetAdRequestUri and GetLogAdImpressionUri, so it must be assigned before those
 * requests. Ad and image failures are raised as AdLoadingError, while the three logging calls
 * discard failures silently.
 */
using System;
using System.Linq;
using Windows.ApplicationModel.Store;
using Windows.Storage;
using System.Net.Http;
using Windows.System;
using Windows.System.UserProfile;
using TelvoVan.Universal.Win.WinRT.Models;
using System.Runtime.Serialization.Json;
using System.IO;
using System.Xml.Serialization;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Runtime.InteropServices;

namespace TelvoVan.Universal.Win.WinRT.Core
{
    /// <summary>
    /// Ad server client class
    /// </summary>
    [Windows.Foundation.Metadata.MarshalingBehavior(Windows.Foundation.Metadata.MarshalingType.Agile)]
    [Windows.Foundation.Metadata.Threading(Windows.Foundation.Metadata.ThreadingModel.Both)]
    [Windows.Foundation.Metadata.Version(0x09000001)]
    [Windows.Foundation.Metadata.Activatable(0x09000001)]
    [Windows.Foundation.Metadata.Activatable(typeof(INetworkManagerFactory), 0x09000001)]
    sealed partial class AdClient : INetworkManagerClass
    {
        /// <summary>
        /// True while a click-log request is awaiting its response; LogPreviousClick ignores any
        /// call that arrives while it is set, so overlapping clicks are dropped rather than queued.
        /// </summary>
        private bool clickLoggingInProgress;

        /// <summary>
        /// Raised only when the installation report response body is exactly "OK"; any other body
        /// or any failure raises nothing.
        /// </summary>
        public event EventHandler<object> InstallationLogCompleted;

        /// <summary>
        /// Carries the deserialized ad after its null strings have been replaced by empty strings.
        /// </summary>
        public event EventHandler<AdLoadedEventArgs2> AdLoaded;

        /// <summary>
        /// Shared by ad-request failures and image-download failures, so a subscriber cannot tell
        /// the two apart by event alone; the exception inside the args is the only clue.
        /// </summary>
        public event EventHandler<AdLoadingErrorEventArgs2> AdLoadingError;

        /// <summary>
        /// Carries the raw downloaded bytes with no decoding or format check.
        /// </summary>
        public event EventHandler<ImageLoadedEventArgs2> ImageLoaded;

        /// <summary>
        /// Raised only when the impression log response is exactly "OK".
        /// </summary>
        public event EventHandler<object> AdImpressionLogCompleted;

        /// <summary>
        /// Raised only when the click log response is exactly "OK".
        /// </summary>
        public event EventHandler<object> ClickLogCompleted;

        /// <summary>
        /// Raised in place of AdLoaded when the server's JSON status field equals "noAd".
        /// </summary>
        public event EventHandler<NoAdEventArgs2> NoAd;

        /// <summary>
        /// Leaves ControlVersion unassigned.
        /// </summary>
        public AdClient()
        {
        }

        /// <summary>
        /// Stores the caller's version on the instance.
        /// </summary>
        public AdClient(string controlVersion)
        {
            this.ControlVersion = controlVersion;
        }

        /// <summary>
        /// Maps the platform key to a host plus path base; an unrecognized key, including null,
        /// takes the default branch, which yields the same value as "UWPXAML".
        /// </summary>
        private string Host
        {
            get
            {
                var host = "";
                switch (InstallationInfo.DevPlatform)
                {
                    case "UWXAML":
                        host = "swu-x.ads.example/ServeWin";
                        break;
                    case "UWPXAML":
                        host = "su-x.ads.example/Serve2";
                        break;
                    case "UWJS":
                        host = "swu-j.ads.example/ServeWin";
                        break;
                    case "UWPJS":
                        host = "su-j.ads.example/Serve2";
                        break;
                    default:
                        host = "su-x.ads.example/Serve2";
                        break;
                }
                return host;
            }
        }

        /// <summary>
        /// Builds the http "GetAd" request from instance settings and InstallationInfo; the request
        /// is only as complete as AdSize and the key properties are at call time.
        /// </summary>
        private Uri GetAdRequestUri(string appKey)
        {
            var uriBuilder = new UriBuilder("http", this.Host);
            uriBuilder.Path = "GetAd";
            var args = new QueryStringBuilder();
            // appKey is sent only when it is non-empty and not the literal "0", so an unset or
            // zero key leaves the parameter out entirely.
            if (!string.IsNullOrEmpty(this.AppKey) && this.AppKey != "0")
            {
                args.AddArgument("appKey", this.AppKey);
                
            }
            // hostAppId prefers AdUnitId and falls back to AppId; for example AdUnitId "0" with
            // AppId "abc" sends hostAppId=abc, and if both are empty the parameter is absent.
            if (!string.IsNullOrEmpty(this.AdUnitId) && this.AdUnitId != "0")
            {
                args.AddArgument("hostAppId", this.AdUnitId);
            }
            else if (!string.IsNullOrEmpty(this.AppId))
            {
                args.AddArgument("hostAppId", this.AppId);
            }
            args.AddArgument("installationId", InstallationInfo.InstallationId);
            args.AddArgument("controlVersion", InstallationInfo.ControlVersion);
            args.AddArgument("isTest", this.IsTest.ToString());
            args.AddArgument("deviceManufacturer", InstallationInfo.DeviceManufacturer);
            args.AddArgument("deviceName", InstallationInfo.DeviceName);
            args.AddArgument("deviceFirmwareVersion", InstallationInfo.DeviceFirmwareVersion);
            args.AddArgument("deviceHardwareVersion", InstallationInfo.DeviceHardwareVersion);
            args.AddArgument("osPlatform", InstallationInfo.OSPlatform);
            args.AddArgument("osVersion", InstallationInfo.OSVersion);
            args.AddArgument("devPlatform", InstallationInfo.DevPlatform);
            args.AddArgument("viewMode", InstallationInfo.ViewMode);
            args.AddArgument("preferredLanguage", InstallationInfo.PreferredLanguage);
            args.AddArgument("culture", InstallationInfo.Culture);
            args.AddArgument("uiCulture", InstallationInfo.UICulture);
            args.AddArgument("mobileOperator", InstallationInfo.MobileOperator);
            args.AddArgument("connectionType", InstallationInfo.ConnectionType);
            // TickCount changes every millisecond, so two otherwise identical requests get
            // distinct URLs and are not answered from an HTTP cache.
            args.AddArgument("nocache", Environment.TickCount.ToString());
            // "m" hashes the app id and installation id joined with no separator, so app id "A1"
            // and installation "B2" hash the input "A1B2".
            args.AddArgument("m", HashGenerator.Generate(
                                    string.Format("{0}{1}",
                                                        CurrentApp.AppId,
                                                        InstallationInfo.InstallationId)));
            // Reads AdSize as it stands now, which is why the load methods assign it before
            // building this URI.
            args.AddArgument("adSize", this.AdSize);
            args.AddArgument("deviceId", InstallationInfo.DeviceId);

            // The advertising id is empty when the user has turned it off, and then the parameter
            // is omitted.
            if (!string.IsNullOrEmpty(AdvertisingManager.AdvertisingId))
            {
                args.AddArgument("advertisingId", AdvertisingManager.AdvertisingId);
            }

            args.AddArgument("processorArchitecture", InstallationInfo.ProcessorArchicture.ToString());

            // Replaces any existing query with the whole argument string at once.
            uriBuilder.Query = args.ToString();
            return uriBuilder.Uri;
        }

        /// <summary>
        /// Builds the "LogAdImpression" request; it carries the same device fields as the ad
        /// request plus the ad's own identifiers.
        /// </summary>
        private Uri GetLogAdImpressionUri(AdInfo2 ad)
        {
            var uriBuilder = new UriBuilder("http", this.Host);
            uriBuilder.Path = "LogAdImpression";
            var args = new QueryStringBuilder();
            if (!string.IsNullOrEmpty(this.AppKey) && this.AppKey != "0")
            {
                args.AddArgument("appKey", this.AppKey);
            }
            if (!string.IsNullOrEmpty(this.AdUnitId) && this.AdUnitId != "0")
            {
                args.AddArgument("hostAppId", this.AdUnitId);
            }
            else if (!string.IsNullOrEmpty(this.AppId))
            {
                args.AddArgument("hostAppId", this.AppId);
            }
            args.AddArgument("installationId", InstallationInfo.InstallationId);
            args.AddArgument("controlVersion", InstallationInfo.ControlVersion);
            args.AddArgument("isTest", this.IsTest.ToString());
            args.AddArgument("deviceManufacturer", InstallationInfo.DeviceManufacturer);
            args.AddArgument("deviceName", InstallationInfo.DeviceName);
            args.AddArgument("deviceFirmwareVersion", InstallationInfo.DeviceFirmwareVersion);
            args.AddArgument("deviceHardwareVersion", InstallationInfo.DeviceHardwareVersion);
            args.AddArgument("osPlatform", InstallationInfo.OSPlatform);
            args.AddArgument("osVersion", InstallationInfo.OSVersion);
            args.AddArgument("devPlatform", InstallationInfo.DevPlatform);
            args.AddArgument("viewMode", InstallationInfo.ViewMode);
            args.AddArgument("preferredLanguage", InstallationInfo.PreferredLanguage);
            args.AddArgument("culture", InstallationInfo.Culture);
            args.AddArgument("uiCulture", InstallationInfo.UICulture);
            args.AddArgument("mobileOperator", InstallationInfo.MobileOperator);
            args.AddArgument("connectionType", InstallationInfo.ConnectionType);
            // "hash" combines the ad's server-supplied Hash with the installation id; for an ad
            // that passed through OnAdLoaded a missing Hash has become an empty string, so only
            // the installation id is hashed.
            args.AddArgument("hash", HashGenerator.Generate(
                                    string.Format("{0}{1}",
                                                        ad.Hash,
                                                        InstallationInfo.InstallationId)));
            // adId and time are echoed back from the ad object exactly as received from the
            // server.
            args.AddArgument("adId", ad.AdId.ToString());
            args.AddArgument("time", ad.Time.ToString());
            args.AddArgument("nocache", Environment.TickCount.ToString());
            args.AddArgument("processorArchitecture", InstallationInfo.ProcessorArchicture.ToString());
            args.AddArgument("m", HashGenerator.Generate(
                                    string.Format("{0}{1}",
                                                        CurrentApp.AppId,
                                                        InstallationInfo.InstallationId)));
            args.AddArgument("deviceId", InstallationInfo.DeviceId);
            args.AddArgument("adSize", this.AdSize);

            if (!string.IsNullOrEmpty(AdvertisingManager.AdvertisingId))
            {
                args.AddArgument("advertisingId", AdvertisingManager.AdvertisingId);
            }

            uriBuilder.Query = args.ToString();
            return uriBuilder.Uri;
        }

        /// <summary>
        /// Builds the "LogInstallation" request; unlike the ad and impression requests it sends no
        /// viewMode, adSize or nocache value.
        /// </summary>
        private Uri GetLogInstallationUri()
        {
            var uriBuilder = new UriBuilder("http", this.Host);
            uriBuilder.Path = "LogInstallation";
            var args = new QueryStringBuilder();
            if (!string.IsNullOrEmpty(this.AppKey) && this.AppKey != "0")
            {
                args.AddArgument("appKey", this.AppKey);
            }
            if (!string.IsNullOrEmpty(this.AdUnitId) && this.AdUnitId != "0")
            {
                args.AddArgument("hostAppId", this.AdUnitId);
            }
            else if (!string.IsNullOrEmpty(this.AppId))
            {
                args.AddArgument("hostAppId", this.AppId);   
            }
            args.AddArgument("installationId", InstallationInfo.InstallationId);
            args.AddArgument("controlVersion", InstallationInfo.ControlVersion);
            args.AddArgument("isTest", this.IsTest.ToString());
            args.AddArgument("deviceManufacturer", InstallationInfo.DeviceManufacturer);
            args.AddArgument("deviceName", InstallationInfo.DeviceName);
            args.AddArgument("deviceFirmwareVersion", InstallationInfo.DeviceFirmwareVersion);
            args.AddArgument("deviceHardwareVersion", InstallationInfo.DeviceHardwareVersion);
            args.AddArgument("osPlatform", InstallationInfo.OSPlatform);
            args.AddArgument("osVersion", InstallationInfo.OSVersion);
            args.AddArgument("devPlatform", InstallationInfo.DevPlatform);
            args.AddArgument("preferredLanguage", InstallationInfo.PreferredLanguage);
            args.AddArgument("culture", InstallationInfo.Culture);
            args.AddArgument("uiCulture", InstallationInfo.UICulture);
            args.AddArgument("mobileOperator", InstallationInfo.MobileOperator);
            args.AddArgument("connectionType", InstallationInfo.ConnectionType);
            args.AddArgument("processorArchitecture", InstallationInfo.ProcessorArchicture.ToString());

            args.AddArgument("m", HashGenerator.Generate(
                                    string.Format("{0}{1}",
                                                        CurrentApp.AppId,
                                                        InstallationInfo.InstallationId)));

            args.AddArgument("deviceId", InstallationInfo.DeviceId);

            if (!string.IsNullOrEmpty(AdvertisingManager.AdvertisingId))
            {
                args.AddArgument("advertisingId", AdvertisingManager.AdvertisingId);
            }

            uriBuilder.Query = args.ToString();
            return uriBuilder.Uri;
        }

        /// <summary>
        /// Builds the "LogAdClick" request; viewMode and adSize come from the caller rather than
        /// InstallationInfo.ViewMode and AdSize, so a click can be logged with the settings in
        /// force when the ad was shown.
        /// </summary>
        public Uri GetClickLogRequestUri(int adId, string viewMode, string adSize, string clickedAdType)
        {
            var uriBuilder = new UriBuilder("http", this.Host);
            uriBuilder.Path = "LogAdClick";
            var args = new QueryStringBuilder();
            if (!string.IsNullOrEmpty(this.AppKey) && this.AppKey != "0")
            {
                args.AddArgument("appKey", this.AppKey);
            }
            if (!string.IsNullOrEmpty(this.AdUnitId) && this.AdUnitId != "0")
            {
                args.AddArgument("hostAppId", this.AdUnitId);
            }
            else if (!string.IsNullOrEmpty(this.AppId))
            {
                args.AddArgument("hostAppId", this.AppId);
            }
            args.AddArgument("installationId", InstallationInfo.InstallationId);
            args.AddArgument("controlVersion", InstallationInfo.ControlVersion);
            args.AddArgument("isTest", this.IsTest.ToString());
            args.AddArgument("deviceManufacturer", InstallationInfo.DeviceManufacturer);
            args.AddArgument("deviceName", InstallationInfo.DeviceName);
            args.AddArgument("deviceFirmwareVersion", InstallationInfo.DeviceFirmwareVersion);
            args.AddArgument("deviceHardwareVersion", InstallationInfo.DeviceHardwareVersion);
            args.AddArgument("osPlatform", InstallationInfo.OSPlatform);
            args.AddArgument("osVersion", InstallationInfo.OSVersion);
            args.AddArgument("devPlatform", InstallationInfo.DevPlatform);
            args.AddArgument("viewMode", viewMode);
            args.AddArgument("preferredLanguage", InstallationInfo.PreferredLanguage);
            args.AddArgument("culture", InstallationInfo.Culture);
            args.AddArgument("uiCulture", InstallationInfo.UICulture);
            args.AddArgument("mobileOperator", InstallationInfo.MobileOperator);
            args.AddArgument("connectionType", InstallationInfo.ConnectionType);
            args.AddArgument("nocache", Environment.TickCount.ToString());
            args.AddArgument("processorArchitecture", InstallationInfo.ProcessorArchicture.ToString());
            args.AddArgument("m", HashGenerator.Generate(
                                    string.Format("{0}{1}",
                                                        CurrentApp.AppId,
                                                        InstallationInfo.InstallationId)));
            args.AddArgument("adSize", adSize);
            args.AddArgument("adId", adId.ToString());
            args.AddArgument("deviceId", InstallationInfo.DeviceId);

            if (!string.IsNullOrEmpty(AdvertisingManager.AdvertisingId))
            {
                args.AddArgument("advertisingId", AdvertisingManager.AdvertisingId);
            }

            uriBuilder.Query = args.ToString();
            return uriBuilder.Uri;
        }

        /// <summary>
        /// Sends the installation report to the ad server. Async operation.
        /// </summary>
        /// <returns>Nothing</returns>
        public async void ReportInstallation()
        {
            // Being async void, this cannot be awaited; completion is visible only through
            // InstallationLogCompleted, and every failure is swallowed.
            var httpClient = new HttpClient();
            try
            {
                var response = await httpClient.GetStringAsync(GetLogInstallationUri());
                // The comparison is exact and case-sensitive, so "ok" or "OK" with trailing
                // whitespace raises no event.
                if (response == "OK")
                {
                    this.OnInstallationLogCompleted();
                }
            }
            catch
            {
            }
        }

        private void OnInstallationLogCompleted()
        {
            // Copying the delegate first means an unsubscribe between the null check and the call
            // cannot leave a null to invoke.
            EventHandler<object> handler = this.InstallationLogCompleted;
            if (handler != null)
                handler(this, new EventArgs());
        }

        /// <summary>
        /// Requests new ads from the ad server using provided information about screen dimensions. Async operation.
        /// </summary>
        /// <param name="adSize">Text representation of screen dimensions. Example: "480x80".</param>
        /// <returns>Nothing</returns>
        public async void LoadNewAdsFromString(string adSize)
        {
            // AdSize is stored before the request is built so both this ad request and later
            // impression logs send the requested size.
            this.AdSize = adSize;
            // The client is disposed when the method returns, after the response has been read.
            using var httpClient = new HttpClient();
            try
            {
                using var responseStream = await httpClient.GetStreamAsync(this.GetAdRequestUri(this.AppKey));

                // Malformed JSON makes ReadObject throw, which lands in the catch below and is
                // raised as AdLoadingError, the same as network errors.
                var serializer = new DataContractJsonSerializer(typeof(AdInfo2));
                var adInfo = (AdInfo2)serializer.ReadObject(responseStream);
                // Any status other than "noAd", including a missing one, is treated as a loaded
                // ad.
                if (adInfo.Status == "noAd")
                {
                    this.OnNoAd("No ad is currently available");
                }
                else
                {
                    this.OnAdLoaded(adInfo);
                }
            }
            catch (Exception err)
            {
                // OnAdLoaded and OnNoAd run inside the try, so an exception thrown by a subscriber
                // of those events is also reported here as a loading error.
                this.OnAdLoadingError(err);
            }
        }

        /// <summary>
        /// Requests a new ad from the ad server using the current ad size. Async operation.
        /// </summary>
        /// <returns>Nothing</returns>
        public async void LoadNewAd()
        {
            // Same flow as LoadNewAdsFromString but reuses whatever AdSize was last assigned.
            using var httpClient = new HttpClient();
            try
            {
                using var responseStream = await httpClient.GetStreamAsync(this.GetAdRequestUri(this.AppKey));

                var serializer = new DataContractJsonSerializer(typeof(AdInfo2));
                var adInfo = (AdInfo2)serializer.ReadObject(responseStream);
                if (adInfo.Status == "noAd")
                {
                    this.OnNoAd("No ad is currently available");
                }
                else
                {
                    this.OnAdLoaded(adInfo);
                }
            }
            catch (Exception err)
            {
                this.OnAdLoadingError(err);
            }
        }

        /// <summary>
        /// Requests new ads from the ad server using provided information about screen dimensions. Async operation.
        /// </summary>
        /// <param name="adSize">Size of the ad banner.</param> 
        /// <returns>Nothing</returns>
        public async void LoadNewAd(AdBannerSize adSize)
        {
            // Stores the text form of adSize produced by its ToString, then starts the request;
            // the load itself completes later through events.
            this.AdSize = adSize.ToString();
            this.LoadNewAd();
        }

        private void OnNoAd(string message)
        {
            // Local copy guards against the handler list changing between the check and the call.
            EventHandler<NoAdEventArgs2> handler = NoAd;
            if (handler != null)
            {
                handler(this, new NoAdEventArgs2(message));
                
            }
        }

        private void OnAdLoaded(AdInfo2 newAd)
        {
            // Nulls are replaced before subscribers see the ad, so handlers and later calls such
            // as LoadAdImage and LogAdImpression receive empty strings instead of null.
            newAd = this.EliminateNullStrings(newAd);

            EventHandler<AdLoadedEventArgs2> handler = AdLoaded;
            if (handler != null)
            {
                handler(this, new AdLoadedEventArgs2(newAd));   
            }
        }

        private void OnAdLoadingError(Exception error)
        {
            EventHandler<AdLoadingErrorEventArgs2> handler = AdLoadingError;
            if (handler != null)
            {
                handler(this, new AdLoadingErrorEventArgs2(error));    
            }
        }

        /// <summary>
        /// Mutates the given instance in place and returns that same instance; only the ten listed
        /// string members are normalized and all other members are left as received.
        /// </summary>
        private AdInfo2 EliminateNullStrings(AdInfo2 textAdInfo)
        {
            textAdInfo.Line1 = textAdInfo.Line1 != null ? textAdInfo.Line1 : String.Empty;
            textAdInfo.Line2 = textAdInfo.Line2 != null ? textAdInfo.Line2 : String.Empty;
            textAdInfo.Line3 = textAdInfo.Line3 != null ? textAdInfo.Line3 : String.Empty;
            textAdInfo.Line4 = textAdInfo.Line4 != null ? textAdInfo.Line4 : String.Empty;
            textAdInfo.MarketplaceAppId = textAdInfo.MarketplaceAppId != null ? textAdInfo.MarketplaceAppId : String.Empty;
            textAdInfo.Url = textAdInfo.Url != null ? textAdInfo.Url : String.Empty;
            textAdInfo.ImageURL = textAdInfo.ImageURL != null ? textAdInfo.ImageURL : String.Empty;
            textAdInfo.PhoneNumber = textAdInfo.PhoneNumber != null ? textAdInfo.PhoneNumber : String.Empty;
            textAdInfo.Hash = textAdInfo.Hash != null ? textAdInfo.Hash : String.Empty;
            textAdInfo.AdType = textAdInfo.AdType != null ? textAdInfo.AdType : String.Empty;
            return textAdInfo;
        }


        /// <summary>
        /// Downloads the bytes at ad.ImageURL; an empty or invalid URL fails in GetByteArrayAsync
        /// and is reported through AdLoadingError like any other download error.
        /// </summary>
        public async void LoadAdImage(AdInfo2 ad)
        {
            var httpClient = new HttpClient();
            try
            {
                var imageBytes = await httpClient.GetByteArrayAsync(ad.ImageURL);
                // The handler runs inside the try, so a subscriber exception is also raised as
                // AdLoadingError.
                this.OnImageLoaded(imageBytes);
            }
            catch (Exception err)
            {
                this.OnAdLoadingError(err);
            }
        }

        private void OnImageLoaded(Byte[] imageData)
        {
            // Raised with the full byte array once the download has finished; there is no partial
            // or streaming delivery.
            if (this.ImageLoaded != null)
                this.ImageLoaded(this, new ImageLoadedEventArgs2(imageData));
        }

        /// <summary>
        /// Reports the new ad impression to the ad server. Async operation.
        /// </summary>
        /// <param name="ad">Ad on which you want to report the ad impression.</param>
        /// <returns>Nothing</returns>
        public async void LogAdImpression(AdInfo2 ad)
        {
            // Needs the ad's AdId, Time and Hash for the URI; any failure, including an exception
            // while building the URI, is discarded without an event.
            var httpClient = new HttpClient();

            try
            {
                var response = await httpClient.GetStringAsync(this.GetLogAdImpressionUri(ad));
                if (response == "OK")
                {
                    this.OnLogAdImpressionCompleted();
                }
            }
            catch
            {
            }
        }

        private void OnLogAdImpressionCompleted()
        {
            EventHandler<object> handler = this.AdImpressionLogCompleted;
            if (handler != null)
                handler(this, new EventArgs());
        }

        /// <summary>
        /// Reports the previous ad click to the ad server. Async operation.
        /// </summary>
        /// <param name="adId">Id of the clicked ad</param>
        /// <param name="viewMode">Text representation of current ViewMode (Example: "Mini", "Full")</param>
        /// <returns>Nothing</returns>
        public async void LogPreviousClick(int adId, string viewMode, string adSize, string adType)
        {
            // Only one click log is sent at a time; a call made while one is pending returns at
            // once without logging, so that click is lost.
            if (!clickLoggingInProgress)
            {
                clickLoggingInProgress = true;
                var httpClient = new HttpClient();
                try
                {
                    // Failures are swallowed here, and the finally below clears the flag on both
                    // success and failure so the next click can be logged.
                    try
                    {
                        var response = await httpClient.GetStringAsync(this.GetClickLogRequestUri(adId, viewMode, adSize, adType));

                        if (response == "OK")
                        {
                            this.OnClickLogCompleted();
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                finally
                {
                    this.clickLoggingInProgress = false;
                }
            }
        }

        private void OnClickLogCompleted()
        {
            // Clearing the flag before raising the event lets a handler that calls
            // LogPreviousClick start a new log instead of being skipped.
            this.clickLoggingInProgress = false;

            if (this.ClickLogCompleted != null)
                this.ClickLogCompleted(this, new EventArgs());
        }
    }
}
