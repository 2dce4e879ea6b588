/*
 * Exercises AdClient against the local ad server wired by Setup.UseServers. Each test builds a
 * client with fresh app data and a new installation id, then waits for the event a call should
 * raise through Setup.Next, which is given the subscription and the trigger separately. Loaded ads
 * are compared with the server's own Ads list. Logging calls are checked against the server's
 * Logged record, filtered by this client's installation id, and the click-log URI is rebuilt and
 * compared field by field.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using Servers;
using TelvoVan.Universal.Win.WinRT.Core;
using TelvoVan.Universal.Win.WinRT.Models;
using Xunit;

namespace Tests
{
    public class AdClientTests
    {
        /// <summary>
        /// Clears app data first so no saved settings carry over between tests. The installation id
        /// is a new Guid in 32-digit hex form, so log entries later found by that id belong to this
        /// client alone. The devPlatform argument reaches GetInstallationInfo, and the error test
        /// passes another value for its not-an-ad case.
        /// </summary>
        static AdClient Client(string devPlatform = "UWXAML")
        {
            Setup.FreshAppData();
            Setup.UseServers();
            string id = Guid.NewGuid().ToString("N");
            var client = new AdClient("9.0.0.1") { AppKey = "appkey1", AdUnitId = "unit1", InstallationId = id };
            client.InstallationInfo = SettingsManager2.GetInstallationInfo("0", "unit1", id, devPlatform, "9.0.0.1");
            return client;
        }

        /// <summary>
        /// Attaches the AdLoaded handler and starts LoadNewAd as two separate steps through
        /// Setup.Next, and returns the NewAd carried by the event it yields.
        /// </summary>
        static AdInfo2 Load(AdClient client, AdBannerSize size)
        {
            return Setup.Next<AdLoadedEventArgs2>(h => client.AdLoaded += h, () => client.LoadNewAd(size)).NewAd;
        }

        [Fact]
        public void LoadNewAdRaisesAdLoadedWithTheServedAd()
        {
            var client = Client();
            var ad = Load(client, AdBannerSize.Banner300x250);
            var held = TelvoVanAdServer.Ads.Single(a => a.AdId == ad.AdId);
            Assert.Equal(held.AdType, ad.AdType);
            Assert.Equal(held.ShowLogo, ad.ShowLogo);
            // Where the server's ad has null text fields the client holds empty strings, hence the
            // ?? "" on each text comparison.
            Assert.Equal(held.Line1 ?? "", ad.Line1);
            Assert.Equal(held.Url ?? "", ad.Url);
            Assert.Equal(held.MarketplaceAppId ?? "", ad.MarketplaceAppId);
            Assert.Equal(held.ImageURL ?? "", ad.ImageURL);
            // After a load, AdSize holds the enum member's name as text.
            Assert.Equal("Banner300x250", client.AdSize);
        }

        [Fact]
        public void NoAdWhenTheServerHoldsNoneForTheSize()
        {
            var client = Client();
            // The server holds no ad for 728x90, so NoAd is raised instead of AdLoaded.
            var e = Setup.Next<NoAdEventArgs2>(h => client.NoAd += h, () => client.LoadNewAd(AdBannerSize.Banner728x90));
            Assert.Equal("No ad is currently available", e.Message);
        }

        [Fact]
        public void AdLoadingErrorWhenUnreachableOrNotAnAd()
        {
            var client = Client();
            // Client() calls Setup.UseServers again, so the second client reaches the server, and
            // its error comes from the reply made for the other platform name.
            Setup.UseDeadProxy();
            Assert.NotNull(Setup.Next<AdLoadingErrorEventArgs2>(h => client.AdLoadingError += h, () => client.LoadNewAd(AdBannerSize.Banner300x250)).Error);

            var elsewhere = Client("UWPXAML");
            Assert.NotNull(Setup.Next<AdLoadingErrorEventArgs2>(h => elsewhere.AdLoadingError += h, () => elsewhere.LoadNewAd(AdBannerSize.Banner300x250)).Error);
        }

        [Fact]
        public void LoadAdImageRaisesImageLoadedWithTheImage()
        {
            var client = Client();
            var ad = Load(client, AdBannerSize.Banner300x250);
            // A single extra load is made when the first ad is not an image; the test counts on
            // two loads in a row yielding an Image at this size.
            if (ad.AdType != "Image")
                ad = Load(client, AdBannerSize.Banner300x250);
            var e = Setup.Next<ImageLoadedEventArgs2>(h => client.ImageLoaded += h, () => client.LoadAdImage(ad));
            // Only the first four bytes are checked: 0x89 followed by PNG opens the standard PNG
            // signature.
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, e.ImageData.Take(4));
        }

        [Fact]
        public void LoggingRaisesItsCompletedEventWhenTheServerAnswersOk()
        {
            var client = Client();
            var ad = Load(client, AdBannerSize.Banner300x250);
            // Each logging call is awaited through its own completed event before the next one
            // starts, which fixes the order checked below.
            Setup.Next<object>(h => client.AdImpressionLogCompleted += h, () => client.LogAdImpression(ad));
            Setup.Next<object>(h => client.InstallationLogCompleted += h, () => client.ReportInstallation());
            Setup.Next<object>(h => client.ClickLogCompleted += h, () => client.LogPreviousClick(ad.AdId, "Landscape", "Banner300x250", ad.AdType));

            // Filtering by this client's installation id leaves out entries written by other tests
            // on the same server.
            var logged = TelvoVanAdServer.Logged.Where(l => l.Value["installationId"] == client.InstallationInfo.InstallationId).ToList();
            Assert.Equal(new[] { "LogAdImpression", "LogInstallation", "LogAdClick" }, logged.Select(l => l.Key));
            Assert.Equal(ad.AdId.ToString(), logged[0].Value["adId"]);
        }

        [Fact]
        public void ClickLogUriCarriesAdInstallationAndHash()
        {
            var client = Client();
            // Arguments are ad id 17, orientation, size name and ad type; only adId,
            // installationId and m are checked in the query.
            var uri = client.GetClickLogRequestUri(17, "Landscape", "Banner300x250", "Text");
            var query = HttpUtility.ParseQueryString(uri.Query);
            string id = client.InstallationInfo.InstallationId;
            // The expected m is the lowercase hex SHA-1 of the UTF-8 bytes of a fixed prefix
            // followed by the installation id.
            string m = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Guid.Empty.ToString() + id))).ToLowerInvariant();
            Assert.Equal("http://swu-x.ads.example/ServeWin/LogAdClick", uri.GetLeftPart(UriPartial.Path));
            Assert.Equal("17", query["adId"]);
            Assert.Equal(id, query["installationId"]);
            Assert.Equal(m, query["m"]);
        }
    }
}
