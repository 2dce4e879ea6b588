/*
 * Drives AdControl as a XAML control inside a Page that is set as Window.Current.Content, and that
 * placement is what starts its first load. Each test resets the window, the ad cache and the
 * server wiring through NewControl. It then waits for AdLoaded, NoAd or AdLoadingError, inspects
 * named parts of the visual tree and counts entries in the server's Logged list. The settings read
 * through SettingsManager2 (installation id, clicked ad id and the installation-reported flag) are
 * shared by every control, which the click and installation tests rely on.
 */
using System;
using System.Linq;
using Servers;
using TelvoVan.Universal.Controls.Win.XAML;
using TelvoVan.Universal.Controls.Win.XAML.Tracking;
using TelvoVan.Universal.Win.WinRT.Core;
using TelvoVan.Universal.Win.WinRT.Models;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Xunit;

namespace Tests
{
    /// <summary>AdControl hosted as the example hosts it: a page holding it is the window's content.</summary>
    public class AdControlTests
    {
        /// <summary>
        /// Clears the window content and passes null to AdCache.Cache before each new control. The
        /// cached-ad test builds its second control without this helper so that the first control's
        /// ad is still available.
        /// </summary>
        static AdControl NewControl(string size)
        {
            Window.Current.Content = null;
            AdCache.Cache(null, AdBannerSize.BannerWP);
            Setup.UseServers();
            return new AdControl { AppKey = "appkey1", AdUnitId = "unit1", Size = size };
        }

        static AdInfo2 Show(AdControl ad)
        {
            // Placing the control in a new Page as window content is the trigger. The handler goes
            // on through Setup.Next as a step of its own, so the AdLoaded caused by the placement
            // is caught.
            return Setup.Next<AdLoadedEventArgs2>(h => ad.AdLoaded += h, () => Window.Current.Content = new Page { Content = ad }).NewAd;
        }

        /// <summary>
        /// Depth-first search for the first element of type T with the given name. It returns null
        /// when nothing matches, because FirstOrDefault over no children, or over children that all
        /// yield null, gives null.
        /// </summary>
        static T Part<T>(DependencyObject element, string name) where T : FrameworkElement
        {
            if (element is T && ((T)element).Name == name)
                return (T)element;
            return Enumerable.Range(0, VisualTreeHelper.GetChildrenCount(element)).Select(i => Part<T>(VisualTreeHelper.GetChild(element, i), name)).FirstOrDefault(p => p != null);
        }

        static string InstallationId() { return SettingsManager2.GetSettings("8.1.0.0", false).InstallationId.ToString("N"); }

        static int Logged(string what, string installationId, string adId = null)
        {
            // Locks the server's Logged list while counting, since requests handled meanwhile may
            // add to it.
            lock (TelvoVanAdServer.Logged)
                return TelvoVanAdServer.Logged.Count(l => l.Key == what && l.Value["installationId"] == installationId && (adId == null || l.Value["adId"] == adId));
        }

        [Fact]
        public void TextAdShowsItsLinesAndLogoAndLogsTheImpressionOnceUsable()
        {
            Setup.FreshAppData();
            var ad = NewControl("292x60");
            // Size 292x60 is served ad 4, a text ad, so the text border shows and both the image
            // and the logo are collapsed.
            Assert.Equal(4, Show(ad).AdId);
            Assert.Equal("Diamonds for everyone", Part<TextBlock>(ad, "Line1").Text);
            Assert.Equal(Visibility.Visible, Part<Border>(ad, "TextAd").Visibility);
            Assert.Equal(Visibility.Collapsed, Part<Image>(ad, "ImageAd").Visibility);
            Assert.Equal(Visibility.Collapsed, Part<Image>(ad, "TelvoVanLogo").Visibility);

            // At half opacity the control reports an AdLoadingError whose message mentions hidden,
            // and it logs no impression. Next is given an empty trigger because the error follows
            // from the opacity change already made.
            ad.Opacity = 0.5;
            var error = Setup.Next<AdLoadingErrorEventArgs2>(h => ad.AdLoadingError += h, () => { });
            Assert.Contains("hidden", error.Error.Message);
            Assert.Equal(0, Logged("LogAdImpression", InstallationId()));
            ad.Opacity = 1;
            // Once opacity is back to 1, exactly one impression for ad 4 must appear; WaitFor
            // polls because the log is written in the background.
            Setup.WaitFor(() => Logged("LogAdImpression", InstallationId(), "4") == 1);
        }

        [Fact]
        public void ImageAdIsShownThroughLoadAdImage()
        {
            Setup.FreshAppData();
            var ad = NewControl("500x130");
            // Size 500x130 serves image ad 5, so the image has a source and the logo shows while
            // the text border is collapsed, the reverse of the text case.
            Assert.Equal(5, Show(ad).AdId);
            var image = Part<Image>(ad, "ImageAd");
            Assert.Equal(Visibility.Visible, image.Visibility);
            Assert.NotNull(image.Source);
            Assert.Equal(Visibility.Collapsed, Part<Border>(ad, "TextAd").Visibility);
            Assert.Equal(Visibility.Visible, Part<Image>(ad, "TelvoVanLogo").Visibility);
        }

        [Fact]
        public void NoAdAndLoadingErrorAreRaisedAndCollapseOnErrorCollapses()
        {
            Setup.FreshAppData();
            var ad = NewControl("160x600");
            // No ad exists for 160x600, and NoAd leaves the control visible because
            // CollapseOnError is not set.
            Setup.Next<NoAdEventArgs2>(h => ad.NoAd += h, () => Window.Current.Content = new Page { Content = ad });
            Assert.Equal(Visibility.Visible, ad.Visibility);

            var failing = NewControl("300x250");
            failing.CollapseOnError = true;
            Setup.UseDeadProxy();
            // Through the dead proxy the load fails, and with CollapseOnError set the control
            // collapses.
            Setup.Next<AdLoadingErrorEventArgs2>(h => failing.AdLoadingError += h, () => Window.Current.Content = new Page { Content = failing });
            Assert.Equal(Visibility.Collapsed, failing.Visibility);
        }

        [Fact]
        public void RefreshIntervalIsAtLeast20AndACachedAdIsReused()
        {
            Setup.FreshAppData();
            var first = NewControl("300x250");
            // A value under 20 is raised to 20.
            first.RefreshInterval = 5;
            Assert.Equal(20, first.RefreshInterval);
            int shown = Show(first).AdId;

            // Built without NewControl, so the cache is not cleared and the second control shows
            // the same ad as the first.
            var second = new AdControl { AppKey = "appkey1", AdUnitId = "unit1", Size = "300x250" };
            Assert.Equal(shown, Show(second).AdId);
        }

        [Fact]
        public void ClicksOpenTheStoreOrTheClickLogAndASavedClickIsLoggedAtTheNextLoad()
        {
            Setup.FreshAppData();
            var output = Setup.CaptureConsole();
            var storeAd = NewControl("292x60");
            Show(storeAd);
            // The tap comes 2.5 seconds after the ad is shown. Tapping a store ad launches a store
            // URI, seen in the captured console output, and saves the ad's id as ClickedAdId.
            System.Threading.Thread.Sleep(2500);
            Part<Grid>(storeAd, "MainAdPanel").RaiseTapped();
            Assert.Contains("Launcher: ms-windows-store:PDP?PFN=ExampleStudio.TordeNo_example", output.ToString());
            Assert.Equal(4, SettingsManager2.GetSettings("8.1.0.0", false).ClickedAdId);

            var urlAd = NewControl("250x250");
            Show(urlAd);
            // Loading the next control logs the saved click for ad 4 and then clears ClickedAdId;
            // both steps are polled because they happen in the background.
            Setup.WaitFor(() => Logged("LogAdClick", InstallationId(), "4") == 1);
            Setup.WaitFor(() => SettingsManager2.GetSettings("8.1.0.0", false).ClickedAdId == null);
            System.Threading.Thread.Sleep(2500);
            Part<Grid>(urlAd, "MainAdPanel").RaiseTapped();
            // The URL ad (ad 3) opens the server's LogAdClick URL instead of a store page.
            Assert.Contains("Launcher: http://swu-x.ads.example/ServeWin/LogAdClick?", output.ToString());
            Assert.Contains("adId=3", output.ToString());
        }

        [Fact]
        public void InstallationIsReportedOnceByTheControlAndByTheTrackingSdk()
        {
            Setup.FreshAppData();
            // With the tracking SDK set to Idle, the installation report counted here comes from
            // the first control.
            TelvoVanTrackingSDK.State = TelvoVanTrackingState.Idle;
            Show(NewControl("250x250"));
            string id = InstallationId();
            Setup.WaitFor(() => SettingsManager2.GetSettings("8.1.0.0", false).IsInstallationReported == true);
            Show(NewControl("250x250"));
            // The second control finds IsInstallationReported already set and sends no second
            // report, so the count stays at one.
            Assert.Equal(1, Logged("LogInstallation", id));

            Setup.FreshAppData();
            // After fresh app data, StartTracking sends the report itself, and the control shown
            // afterwards must leave the count at one.
            TelvoVanTrackingSDK.StartTracking("app1");
            string tracked = InstallationId();
            Setup.WaitFor(() => Logged("LogInstallation", tracked) == 1);
            Setup.WaitFor(() => TelvoVanTrackingSDK.State == TelvoVanTrackingState.DoneReporting);
            Setup.WaitFor(() => SettingsManager2.GetSettings("8.1.0.0", false).IsInstallationReported == true);
            Show(NewControl("250x250"));
            Assert.Equal(1, Logged("LogInstallation", tracked));
        }
    }
}
