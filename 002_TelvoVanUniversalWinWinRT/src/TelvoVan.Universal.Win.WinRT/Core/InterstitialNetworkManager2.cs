/*
 * Talks to an ad server over HTTPS for interstitial ads, and reports results to subscribers
 * through events rather than return values. It can log an installation, fetch ad metadata as JSON,
 * download the ad image, log an impression and build a click-logging URI. Each request sends the
 * same device and installation fields from InstallationInfo, built by three layered parameter
 * methods. The server host comes from the Host property, so InstallationInfo must be set before
 * any request. Loading comes in two forms: a blocking form that raises AdLoaded or ImageLoaded,
 * and a WinRT async form that returns the result and raises only AdLoadingError.
 */
namespace TelvoVan.Universal.Win.WinRT.Core
{
    using TelvoVan.Universal.Win.WinRT;
    using TelvoVan.Universal.Win.WinRT.Core;
    using TelvoVan.Universal.Win.WinRT.Models;
    using System;
    using System.Collections.Generic;
    using System.Net.Http;
    using System.Runtime.InteropServices;
    using System.Runtime.Serialization.Json;
    using System.Threading.Tasks;
    using Windows.ApplicationModel.Store;
    using Windows.Foundation;
    using Windows.System.UserProfile;
    using Windows.UI.ViewManagement;

    internal sealed partial class InterstitialNetworkManager2
    {
        /// <summary>
        /// Host name used by every request; only a DevPlatform of exactly "UWPXAML" sets it, any
        /// other value returns the initial value unchanged.
        /// </summary>
        private string Host
        {
            get
            {
                string host = "";
                if (this.InstallationInfo.DevPlatform == "UWPXAML")
                {
                    host = "su-x.adserver.example/ServeInt";
                }
                return host;
            }
        }

        /// <summary>
        /// Raised only when the installation log request gets back the exact body "OK"; failures
        /// raise nothing.
        /// </summary>
        public event EventHandler<object> InstallationLogCompleted;

        public event EventHandler<InterstitialAdLoadedEventArgs2> AdLoaded;

        public event EventHandler<InterstitialAdLoadingErrorEventArgs2> AdLoadingError;

        public event EventHandler<InterstitialImageLoadedEventArgs2> ImageLoaded;

        /// <summary>
        /// Raised only when the impression log request gets back the exact body "OK".
        /// </summary>
        public event EventHandler<object> AdImpressionLogCompleted;

        public event EventHandler<object> ClickLogCompleted;

        /// <summary>
        /// Declared and fed by OnNoAd, which nothing in this class calls.
        /// </summary>
        public event EventHandler<NoAdEventArgs2> NoAd;

        public InterstitialNetworkManager2()
        {
        }

        /// <summary>
        /// Stores the version on this instance; GetGeneralParameters sends
        /// InstallationInfo.ControlVersion instead.
        /// </summary>
        public InterstitialNetworkManager2([In] string controlVersion)
        {
            this.ControlVersion = controlVersion;
        }

        /// <summary>
        /// Base form fields shared by all POST requests, taken from InstallationInfo in a fixed
        /// order; ProcessorArchicture is turned into its ToString text.
        /// </summary>
        private List<KeyValuePair<string, string>> GetGeneralParameters(string appKey)
        {
            List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
            list.Add(new KeyValuePair<string, string>("AppKey", appKey));
            list.Add(new KeyValuePair<string, string>("InstallationId", this.InstallationInfo.InstallationId));
            list.Add(new KeyValuePair<string, string>("ControlVersion", this.InstallationInfo.ControlVersion));
            list.Add(new KeyValuePair<string, string>("DeviceManufacturer", this.InstallationInfo.DeviceManufacturer));
            list.Add(new KeyValuePair<string, string>("DeviceName", this.InstallationInfo.DeviceName));
            list.Add(new KeyValuePair<string, string>("DeviceFirmwareVersion", this.InstallationInfo.DeviceFirmwareVersion));
            list.Add(new KeyValuePair<string, string>("DeviceHardwareVersion", this.InstallationInfo.DeviceHardwareVersion));
            list.Add(new KeyValuePair<string, string>("OSPlatform", this.InstallationInfo.OSPlatform));
            list.Add(new KeyValuePair<string, string>("OSVersion", this.InstallationInfo.OSVersion));
            list.Add(new KeyValuePair<string, string>("DevPlatform", this.InstallationInfo.DevPlatform));
            list.Add(new KeyValuePair<string, string>("Culture", this.InstallationInfo.Culture));
            list.Add(new KeyValuePair<string, string>("UICulture", this.InstallationInfo.UICulture));
            list.Add(new KeyValuePair<string, string>("ConnectionType", this.InstallationInfo.ConnectionType));
            list.Add(new KeyValuePair<string, string>("MobileOperator", this.InstallationInfo.MobileOperator));
            list.Add(new KeyValuePair<string, string>("ProcessorArchitecture", this.InstallationInfo.ProcessorArchicture.ToString()));
            list.Add(new KeyValuePair<string, string>("PreferredLanguage", this.InstallationInfo.PreferredLanguage));
            // AdvertisingId is only sent when it is non-empty, so the server must accept requests
            // without it.
            if (!string.IsNullOrEmpty(AdvertisingManager.AdvertisingId))
            {
                list.Add(new KeyValuePair<string, string>("AdvertisingId", AdvertisingManager.AdvertisingId));
            }
            return list;
        }

        /// <summary>
        /// Adds IsTest on top of the base fields; bool.ToString gives "True" or "False".
        /// </summary>
        private List<KeyValuePair<string, string>> GetGeneralParametersWithIsTest(string appKey, bool isTest)
        {
            List<KeyValuePair<string, string>> generalParameters = this.GetGeneralParameters(appKey);
            generalParameters.Add(new KeyValuePair<string, string>("IsTest", isTest.ToString()));
            return generalParameters;
        }

        /// <summary>
        /// Full field set for ad requests: base fields, then IsTest, then HostAppId from adUnitId
        /// and ViewMode as the orientation enum name, for example "Landscape".
        /// </summary>
        private List<KeyValuePair<string, string>> GetGeneralParameters(string appKey, string adUnitId, ApplicationViewOrientation orientation, bool isTest)
        {
            List<KeyValuePair<string, string>> generalParametersWithIsTest = this.GetGeneralParametersWithIsTest(appKey, isTest);
            generalParametersWithIsTest.Add(new KeyValuePair<string, string>("HostAppId", adUnitId));
            generalParametersWithIsTest.Add(new KeyValuePair<string, string>("ViewMode", orientation.ToString()));
            return generalParametersWithIsTest;
        }

        /// <summary>
        /// Fire-and-forget: the caller can't await it, so success is seen only through
        /// InstallationLogCompleted.
        /// </summary>
        public async void ReportInstallation(string appKey)
        {
            List<KeyValuePair<string, string>> generalParameters = this.GetGeneralParameters(appKey);
            FormUrlEncodedContent encodedContent = new FormUrlEncodedContent(generalParameters);
            await this.ReportInstallationPost(encodedContent);
        }

        /// <summary>
        /// Posts to /LogInstallation and compares the raw response body with "OK"; any other body,
        /// a network error or a bad host is silently ignored.
        /// </summary>
        private async Task ReportInstallationPost(FormUrlEncodedContent encodedContent)
        {
            using HttpClient httpClient = new HttpClient();
            try
            {
                UriBuilder requestUri = new UriBuilder("https", this.Host);
                requestUri.Path = "/LogInstallation";
                if ((await (await httpClient.PostAsync(requestUri.Uri, encodedContent)).Content.ReadAsStringAsync()) == "OK")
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
            EventHandler<object> installationLogCompleted = this.InstallationLogCompleted;
            if (installationLogCompleted != null)
            {
                installationLogCompleted(this, new EventArgs());
            }
        }

        /// <summary>
        /// WinRT-facing wrapper so callers from other projection languages can await the task as an
        /// IAsyncOperation.
        /// </summary>
        public IAsyncOperation<InterstitialAdInfo2> LoadNewAdAsync(string appKey, string adUnitId, ApplicationViewOrientation orientation, bool isTest)
        {
            return this.LoadNewAdTaskAsync(appKey, adUnitId, orientation, isTest).AsAsyncOperation<InterstitialAdInfo2>();
        }

        /// <summary>
        /// Returns the parsed ad or null; unlike LoadNewAd it raises no AdLoaded event and does not
        /// replace null strings, so fields may be null.
        /// </summary>
        private async Task<InterstitialAdInfo2> LoadNewAdTaskAsync(string appKey, string adUnitId, ApplicationViewOrientation orientation, bool isTest)
        {
            InterstitialAdInfo2 newAd;
            List<KeyValuePair<string, string>> generalParameters = this.GetGeneralParameters(appKey, adUnitId, orientation, isTest);
            FormUrlEncodedContent encodedContent = new FormUrlEncodedContent(generalParameters);
            HttpClient httpClient = new HttpClient();
            try
            {
                UriBuilder requestUri = new UriBuilder("https", this.Host);
                requestUri.Path = "/GetAd";
                HttpResponseMessage response = await httpClient.PostAsync(requestUri.Uri, encodedContent);
                // The response body is read as JSON into InterstitialAdInfo2; a body that isn't
                // valid JSON throws and ends in the catch below.
                DataContractJsonSerializer jsonSerializer = new DataContractJsonSerializer(typeof(InterstitialAdInfo2));
                newAd = (InterstitialAdInfo2) jsonSerializer.ReadObject(await response.Content.ReadAsStreamAsync());
            }
            catch (Exception exception)
            {
                this.OnAdLoadingError(exception);
                newAd = null;
            }
            return newAd;
        }

        /// <summary>
        /// Blocking version: it waits on each task with .Result, so it holds the calling thread
        /// until the server replies, and results arrive through events.
        /// </summary>
        public void LoadNewAd(string appKey, string adUnitId, ApplicationViewOrientation orientation, bool isTest)
        {
            List<KeyValuePair<string, string>> generalParameters = this.GetGeneralParameters(appKey, adUnitId, orientation, isTest);
            FormUrlEncodedContent encodedContent = new FormUrlEncodedContent(generalParameters);
            HttpClient httpClient = new HttpClient();
            try
            {
                UriBuilder requestUri = new UriBuilder("https", this.Host);
                requestUri.Path = "/GetAd";
                // Failures inside .Result come out wrapped in an AggregateException, so
                // AdLoadingError subscribers get the wrapper, not the inner HTTP exception.
                HttpResponseMessage response = httpClient.PostAsync(requestUri.Uri, encodedContent).Result;
                DataContractJsonSerializer jsonSerializer = new DataContractJsonSerializer(typeof(InterstitialAdInfo2));
                InterstitialAdInfo2 ad = (InterstitialAdInfo2) jsonSerializer.ReadObject(response.Content.ReadAsStreamAsync().Result);
                // A null result from the serializer raises neither AdLoaded nor AdLoadingError, so
                // the caller hears nothing back.
                if (ad != null)
                {
                    this.OnAdLoaded(ad);
                }
            }
            catch (Exception exception)
            {
                this.OnAdLoadingError(exception);
            }
        }

        /// <summary>
        /// The event delegate is copied to a local before the null check, so a handler removed
        /// between the check and the call can't cause a null call.
        /// </summary>
        private void OnNoAd(string message)
        {
            EventHandler<NoAdEventArgs2> noAd = this.NoAd;
            if (noAd != null)
            {
                noAd(this, new NoAdEventArgs2(message));
            }
        }

        /// <summary>
        /// The ad passed to subscribers has already had its string fields normalised by
        /// EliminateNullStrings.
        /// </summary>
        private void OnAdLoaded(InterstitialAdInfo2 newAd)
        {
            newAd = this.EliminateNullStrings(newAd);
            EventHandler<InterstitialAdLoadedEventArgs2> adLoaded = this.AdLoaded;
            if (adLoaded != null)
            {
                adLoaded(this, new InterstitialAdLoadedEventArgs2(newAd));
            }
        }

        private void OnAdLoadingError(Exception error)
        {
            EventHandler<InterstitialAdLoadingErrorEventArgs2> adLoadingError = this.AdLoadingError;
            if (adLoadingError != null)
            {
                adLoadingError(this, new InterstitialAdLoadingErrorEventArgs2(error));
            }
        }

        /// <summary>
        /// Changes the given object in place and returns the same instance; each listed string
        /// field that is null becomes empty, so handlers can use them without null checks.
        /// </summary>
        private InterstitialAdInfo2 EliminateNullStrings(InterstitialAdInfo2 adInfo)
        {
            adInfo.MarketplaceAppId = adInfo.MarketplaceAppId ?? string.Empty;
            adInfo.Url = adInfo.Url ?? string.Empty;
            adInfo.Hash = adInfo.Hash ?? string.Empty;
            adInfo.SizedAdId = adInfo.SizedAdId ?? string.Empty;
            adInfo.UpdatedOn = adInfo.UpdatedOn ?? string.Empty;
            adInfo.ImageURL = adInfo.ImageURL ?? string.Empty;
            adInfo.Time = adInfo.Time ?? string.Empty;
            return adInfo;
        }

        /// <summary>
        /// Task.Run moves the download onto a thread-pool thread, so AdLoadingError may be raised
        /// off the UI thread.
        /// </summary>
        public IAsyncOperation<object> LoadAdImageAsync(InterstitialAdInfo2 ad) => 
            Task.Run<object>(async () => await this.LoadAdImageTaskAsync(ad)).AsAsyncOperation<object>();

        /// <summary>
        /// Returns the image bytes as an object, or null when the download fails or returns zero
        /// bytes; it does not raise ImageLoaded.
        /// </summary>
        private async Task<object> LoadAdImageTaskAsync(InterstitialAdInfo2 ad)
        {
            object imageData;
            HttpClient httpClient = new HttpClient();
            try
            {
                // ImageURL is used as given; after EliminateNullStrings an empty URL gets to this
                // call and makes it throw, which becomes AdLoadingError.
                byte[] buffer = await httpClient.GetByteArrayAsync(ad.ImageURL);
                if (buffer.Length > 0)
                {
                    imageData = buffer;
                }
                else
                {
                    imageData = null;
                }
            }
            catch (Exception exception)
            {
                this.OnAdLoadingError(exception);
                imageData = null;
            }
            return imageData;
        }

        /// <summary>
        /// Blocking image download that raises ImageLoaded even for an empty array, unlike
        /// LoadAdImageTaskAsync, which turns an empty result into null.
        /// </summary>
        public void LoadAdImage(InterstitialAdInfo2 ad)
        {
            HttpClient httpClient = new HttpClient();
            try
            {
                byte[] imageData = httpClient.GetByteArrayAsync(ad.ImageURL).Result;
                this.OnImageLoaded(imageData);
            }
            catch (Exception exception)
            {
                this.OnAdLoadingError(exception);
            }
        }

        private void OnImageLoaded(byte[] imageData)
        {
            // Reads the event field twice without a local copy, unlike the other raise methods.
            if (this.ImageLoaded != null)
            {
                this.ImageLoaded(this, new InterstitialImageLoadedEventArgs2(imageData));
            }
        }

        /// <summary>
        /// Sends the full ad field set plus the ad's SizedAdId, a hash and the ad's Time, and
        /// awaits no caller, so completion is known only through AdImpressionLogCompleted.
        /// </summary>
        public async void LogAdImpression(string appKey, InterstitialAdInfo2 ad, string adUnitId, ApplicationViewOrientation orientation, bool isTest)
        {
            List<KeyValuePair<string, string>> generalParameters = this.GetGeneralParameters(appKey, adUnitId, orientation, isTest);
            generalParameters.Add(new KeyValuePair<string, string>("SizedAdId", ad.SizedAdId));
            // The hash input is the ad's Hash followed directly by the installation id, with no
            // separator: "abc" and "123" give "abc123".
            generalParameters.Add(new KeyValuePair<string, string>("Hash", HashGenerator.Generate(string.Format("{0}{1}", ad.Hash, this.InstallationInfo.InstallationId))));
            generalParameters.Add(new KeyValuePair<string, string>("Time", ad.Time));
            FormUrlEncodedContent encodedContent = new FormUrlEncodedContent(generalParameters);
            HttpClient httpClient = new HttpClient();
            try
            {
                UriBuilder requestUri = new UriBuilder("https", this.Host);
                requestUri.Path = "/LogAd";
                // Like installation logging, only the exact body "OK" raises the completion event;
                // all exceptions are swallowed.
                if ((await (await httpClient.PostAsync(requestUri.Uri, encodedContent)).Content.ReadAsStringAsync()) == "OK")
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
            EventHandler<object> adImpressionLogCompleted = this.AdImpressionLogCompleted;
            if (adImpressionLogCompleted != null)
            {
                adImpressionLogCompleted(this, new EventArgs());
            }
        }

        /// <summary>
        /// Builds a GET URI instead of posting, so every value goes in the query string, with
        /// camelCase names that differ from the PascalCase form field names.
        /// </summary>
        public Uri GetClickLogRequestUri(string appKey, string adUnitId, string adId, string viewMode, bool isTest)
        {
            UriBuilder uriBuilder = new UriBuilder("https", this.Host);
            // The path is set here without a leading slash, while the POST methods use "/GetAd"
            // and similar paths.
            uriBuilder.Path = "LogClick";
            QueryStringBuilder args = new QueryStringBuilder();
            args.AddArgument("appKey", appKey);
            args.AddArgument("hostAppId", adUnitId);
            args.AddArgument("installationId", this.InstallationInfo.InstallationId);
            args.AddArgument("controlVersion", this.InstallationInfo.ControlVersion);
            args.AddArgument("isTest", isTest.ToString());
            args.AddArgument("deviceManufacturer", this.InstallationInfo.DeviceManufacturer);
            args.AddArgument("deviceName", this.InstallationInfo.DeviceName);
            args.AddArgument("deviceFirmwareVersion", this.InstallationInfo.DeviceFirmwareVersion);
            args.AddArgument("deviceHardwareVersion", this.InstallationInfo.DeviceHardwareVersion);
            args.AddArgument("osPlatform", this.InstallationInfo.OSPlatform);
            args.AddArgument("osVersion", this.InstallationInfo.OSVersion);
            args.AddArgument("devPlatform", this.InstallationInfo.DevPlatform);
            args.AddArgument("viewMode", viewMode);
            args.AddArgument("preferredLanguage", this.InstallationInfo.PreferredLanguage);
            args.AddArgument("culture", this.InstallationInfo.Culture);
            args.AddArgument("uiCulture", this.InstallationInfo.UICulture);
            args.AddArgument("mobileOperator", this.InstallationInfo.MobileOperator);
            args.AddArgument("connectionType", this.InstallationInfo.ConnectionType);
            // Environment.TickCount adds a value that changes between calls, so two click URIs
            // built at different moments differ and a cached response isn't reused.
            args.AddArgument("nocache", Environment.TickCount.ToString());
            args.AddArgument("processorArchitecture", this.InstallationInfo.ProcessorArchicture.ToString());
            // The "m" value is a hash of the store app id followed by the installation id, which
            // ties the click to this app and installation.
            args.AddArgument("m", HashGenerator.Generate(string.Format("{0}{1}", CurrentApp.AppId, this.InstallationInfo.InstallationId)));
            if (!string.IsNullOrEmpty(AdvertisingManager.AdvertisingId))
            {
                args.AddArgument("advertisingId", AdvertisingManager.AdvertisingId);
            }
            // The query text comes from QueryStringBuilder as a whole, so any encoding of values
            // is done there.
            uriBuilder.Query = args.ToString();
            return uriBuilder.Uri;
        }
    }
}
