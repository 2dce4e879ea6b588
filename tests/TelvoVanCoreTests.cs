/*
 * Tests settings persistence, banner sizing and the ad cache. Each settings test starts from
 * Setup.FreshAppData and reads through GetSettings, whose second argument asks for a reset. The
 * tests show a reset starts over only when the stored control version differs from the one
 * requested, and what SaveSettings writes is what a later GetSettings returns. The banner test
 * swaps Window.Current.Bounds and puts the original back afterwards.
 */
using System;
using TelvoVan.Universal.Win.WinRT.Core;
using TelvoVan.Universal.Win.WinRT.Models;
using Windows.Foundation;
using Windows.UI.Xaml;
using Xunit;

namespace Tests
{
    public class TelvoVanCoreTests
    {
        [Fact]
        public void FreshMachineCreatesAndSavesSettingsWithNewInstallationId()
        {
            Setup.FreshAppData();
            var created = SettingsManager2.GetSettings("9.0.0.1", false);
            Assert.NotEqual(Guid.Empty, created.InstallationId);
            Assert.Null(created.IsInstallationReported);
            // A second GetSettings on the same data yields the same id, so the created settings
            // are stored rather than rebuilt on each call.
            Assert.Equal(created.InstallationId, SettingsManager2.GetSettings("9.0.0.1", false).InstallationId);
        }

        [Fact]
        public void SavedSettingsAreReadBack()
        {
            Setup.FreshAppData();
            var settings = SettingsManager2.GetSettings("9.0.0.1", false);
            settings.ClickedAdId = 42;
            settings.ViewMode = "Landscape";
            settings.AdSize = "Banner300x250";
            settings.IsInstallationReported = true;
            SettingsManager2.SaveSettings(settings);

            // A reset with the same control version keeps every saved value, so passing true alone
            // does not discard settings.
            var read = SettingsManager2.GetSettings("9.0.0.1", true);
            Assert.Equal(settings.InstallationId, read.InstallationId);
            Assert.Equal(42, read.ClickedAdId);
            Assert.Equal("Landscape", read.ViewMode);
            Assert.Equal("Banner300x250", read.AdSize);
            Assert.True(read.IsInstallationReported);

            // The interstitial helper round-trips IsInstallationReported as false, not only as
            // null or true.
            var interstitial = InterstitialSettingsHelper.GetSettings("9.0.0.1", false);
            interstitial.IsInstallationReported = false;
            InterstitialSettingsHelper.SaveSettings(interstitial);
            Assert.False(InterstitialSettingsHelper.GetSettings("9.0.0.1", false).IsInstallationReported);
        }

        [Fact]
        public void APhoneBannerIsAsWideAsTheScreenInEitherOrientation()
        {
            var bounds = Window.Current.Bounds;
            try
            {
                foreach (var screen in new[] { new Rect(0, 0, 480, 800), new Rect(0, 0, 800, 480) })
                {
                    Window.Current.Bounds = screen;
                    // Height is a sixth of the width, so 480 wide gives 480x80 and 800 wide gives
                    // 800x133.33.
                    Assert.Equal(new Size(screen.Width, screen.Width / 6), AdSizeConverter.Convert(AdBannerSize.BannerWP));
                }
            }
            finally
            {
                // Restores the original bounds so later tests see the real window.
                Window.Current.Bounds = bounds;
            }
        }

        [Fact]
        public void ResetConfigWithAnotherControlVersionStartsOver()
        {
            Setup.FreshAppData();
            var old = SettingsManager2.GetSettings("8.1.0.0", false);
            old.ClickedAdId = 7;
            SettingsManager2.SaveSettings(old);

            Assert.Equal(old.InstallationId, SettingsManager2.GetSettings("9.0.0.1", false).InstallationId);
            // A reset with a different version creates a new id, sets ClickedAdId back to null and
            // records the requested ControlVersion.
            var reset = SettingsManager2.GetSettings("9.0.0.1", true);
            Assert.NotEqual(old.InstallationId, reset.InstallationId);
            Assert.Null(reset.ClickedAdId);
            Assert.Equal("9.0.0.1", SettingsManager2.GetSettings("9.0.0.1", true).ControlVersion);
        }

        [Fact]
        public void CachedAdIsAvailableForItsSizeWithinTheRefreshInterval()
        {
            var ad = new AdInfo2 { AdId = 3 };
            AdCache.Cache(ad, AdBannerSize.Banner300x250);
            Assert.True(AdCache.IsAdAvailable(60, AdBannerSize.Banner300x250));
            Assert.Same(ad, AdCache.GetAd());
            // An ad is offered only for the size it was cached under.
            Assert.False(AdCache.IsAdAvailable(60, AdBannerSize.Banner728x90));
            // With a refresh interval of 1, the same freshly cached ad already counts as
            // unavailable.
            Assert.False(AdCache.IsAdAvailable(1, AdBannerSize.Banner300x250));
        }
    }
}
