/*
 * Opens the Options charm, the in-app store and the rate-us prompt through GameHost, and checks
 * the config, console output and tracker events that result. Each test starts from GameHost.Reset
 * with HTTP routed through the local servers, so what one test changes does not carry into the
 * next. OpenCharm picks Options and then a charm command the way a user would, and returns the
 * settings panel that the command opened. The store test licenses products for test. In a finally
 * block it then clears those licences and raises inAppStatusChanged, so later tests see an unpaid
 * store again.
 */
using System.Linq;
using Microsoft.Xna.Framework.Media;
using Snippets;
using TordeNo;
using TordeNo.CharmSettings;
using Windows.ApplicationModel.Store;
using Windows.UI.ApplicationSettings;
using Windows.UI.Popups;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Xunit;

namespace Tests
{
    /// <summary>The Options charm, the store (unpaid unless a test licenses a product) and the rate-us prompt.</summary>
    public class OptionsAndStoreTests
    {
        /// <summary>
        /// Each test gets a fresh game and sends HTTP through the local servers; UseServers starts
        /// them only on its first call.
        /// </summary>
        public OptionsAndStoreTests()
        {
            GameHost.Reset();
            Setup.UseServers();
        }

        /// <summary>Options on the main menu, then the charm's command, as the user picks them.</summary>
        static SimpleSettingsNarrow OpenCharm(string command)
        {
            GameHost.TapMenu("Options");
            // Two frames let the settings pane list its commands first; Single fails the test if
            // the label is missing or appears twice.
            GameHost.Frames(2);
            var cmd = SettingsPane.shown.Single(c => c.Label == command);
            GameHost.Run(() => cmd.Invoked(cmd));
            // The popup opened last is the one the command just showed.
            return (SimpleSettingsNarrow)Popup.open.Last().Child;
        }

        [Fact]
        public void TheMusicSliderChangesTheVolumeAtOnceAndClosingKeepsBothVolumes()
        {
            var panel = OpenCharm("Sound options").getStackPanel();
            var music = panel.Children.OfType<Slider>().Single(s => s.Name == "musicSlider");
            var sound = panel.Children.OfType<Slider>().Single(s => s.Name == "soundSlider");

            // Picks a level other than the current one so the check proves the slider changed it:
            // a slider value of 33 gives level 1 and 66 gives level 2.
            int volume = g.cfg.musicVol == 1 ? 2 : 1;
            GameHost.Run(() => music.Value = volume * 33);
            Assert.Equal(volume, g.cfg.musicVol);
            // Worked example: level 2 gives 0.75 * 2 * 0.334 = 0.501, compared to three decimals,
            // so the music volume follows the slider at once.
            Assert.Equal(0.75f * volume * 0.334f, MediaPlayer.Volume, 3);
            GameHost.Run(() => { music.Value = 99; sound.Value = 0; });
            // Sound set to 0 has not reached soundVol yet, so the sound level is only stored when
            // the panel closes.
            Assert.NotEqual(0, g.cfg.soundVol);

            GameHost.Run(() => Popup.open.Last().IsOpen = false);
            // After closing, music at 99 is level 3 and sound at 0 is level 0.
            Assert.Equal((3, 0), (g.cfg.musicVol, g.cfg.soundVol));
        }

        [Fact]
        public void TheAboutPanelListsTheCreditsAndItsLinksOpenTheirPages()
        {
            var panel = OpenCharm("About").getStackPanel();
            // The credits are plain text blocks; each link is a button on the same panel.
            Assert.Contains(panel.Children.OfType<TextBlock>(), t => t.Text == "Menu art: gfxplace.com");
            // Capture starts before the clicks so each launched URI shows up as a "Launcher:"
            // line.
            var output = Setup.CaptureConsole();
            foreach (var link in panel.Children.OfType<Button>())
                GameHost.Run(() => link.RaiseClick());
            Assert.Contains("Launcher: http://www.twitter.com/MelbeRel", output.ToString());
            Assert.Contains("Launcher: http://www.mimevik.example/web/privacy.html", output.ToString());
            GameHost.Run(() => Popup.open.Last().IsOpen = false);
        }

        [Fact]
        public void TheStoreSellsNothingUnpaidAndATestLicenceTurnsAdsOffAndAddsDiamonds()
        {
            // Precondition: the store is reachable and nothing has been bought, so the unpaid path
            // is the one under test.
            Assert.True(GameHost.Get(() => g.inAppManager.isAvailable && g.cfg.boughtDiamonds == 0 && !g.cfg.noAdvertsPurchased));
            var output = Setup.CaptureConsole();
            // This spot on the main menu starts the removeAds purchase; the not-completed message
            // is written later, hence WaitFor.
            GameHost.Tap(240, 190);
            Setup.WaitFor(() => output.ToString().Contains("Store: purchase of removeAds not completed"));
            Assert.False(GameHost.Get(() => g.cfg.noAdvertsPurchased));

            // One removeAds licence and two diamond packs: 500 + 1000 gives the 1500 checked next.
            GameHost.Run(() => { CurrentApp.AddLicenseForTest("removeAds"); CurrentApp.AddLicenseForTest("dia500.0"); CurrentApp.AddLicenseForTest("dia1000.0"); });
            try
            {
                GameHost.Run(() => Assert.Equal((true, 1500), (g.cfg.noAdvertsPurchased, g.cfg.boughtDiamonds)));
                GameHost.Frames(2);
                var banner = win8_game.GamePage.rootGrid.Children.OfType<Windows.UI.Xaml.Controls.Image>().Single();
                Assert.Equal(Windows.UI.Xaml.Visibility.Collapsed, banner.Visibility);
                // Even after 121000 ms of game time and a rebuilt main menu, no own-ads control
                // exists once ads are bought.
                GameHost.Advance(121000);
                GameHost.Run(() => g.mainFSM.initMainMenu(true));
                Assert.Null(GameHost.Get(() => g.ownAdsControl));

                output = Setup.CaptureConsole();
                GameHost.Tap(240, 190);
                // With removeAds licensed, the same tap writes no Store line at all.
                Assert.DoesNotContain("Store:", output.ToString());
            }
            finally
            {
                // Runs even when an assertion fails: clears the test licences, hands setComprats
                // an empty list and raises inAppStatusChanged so the config goes back to unpaid.
                GameHost.Run(() =>
                {
                    CurrentApp.LicenseInformation.licenses.Clear();
                    g.inAppManager.setComprats(new System.Collections.Generic.List<string>());
                    CurrencyManager.inAppStatusChanged();
                });
            }
        }

        [Fact]
        public void AfterAMinuteOfPlayTheMainMenuAsksOnceToRateAndYesOpensTheReviewPage()
        {
            var output = Setup.CaptureConsole();
            // Clears both the per-session flag and the rated flag, and puts play time 61000 ms
            // past the last ask, before the menu is built.
            GameHost.Run(() => { g.askedToRateUsThisSession = false; g.cfg.ratedUs = false; g.stats.milisPlayed = g.cfg.lastTimeAskedToRateUs + 61000; g.mainFSM.initMainMenu(false); });
            var dialog = Setup.Dialog("Rate us!");
            Assert.NotNull(dialog);
            // The first command is the yes answer: it launches the store review page and sends the
            // ask and yes events.
            GameHost.Run(() => dialog.Choose(dialog.Commands[0]));
            Assert.Contains("Launcher: ms-windows-store://review?PFN=", output.ToString());
            Setup.WaitFor(() => TrackerTests.Sent("ec", "rate", "ea", "ask") && TrackerTests.Sent("ec", "rate", "ea", "yes"));

            output = Setup.CaptureConsole();
            // Another 61000 ms of play and a new menu do not bring the prompt back in the same
            // session.
            GameHost.Run(() => { g.stats.milisPlayed += 61000; g.mainFSM.initMainMenu(false); });
            Assert.DoesNotContain("Rate us!", output.ToString());
        }
    }
}
