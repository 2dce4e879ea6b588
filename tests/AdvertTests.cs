/*
 * Checks the game's own advertising inside the game run by GameHost. One test covers the banner
 * image on the game page: fetched from StudioAdServer, cached to a local kakad file, shown, and
 * reported when clicked. The other covers the full-screen own ad that the main menu opens at most
 * once per 120 seconds of game clock. Each test first resets the game to its main menu and wires
 * the local servers; time moves through GameHost.Advance, and the own ad is driven by injected
 * gestures or by real clicks and keys.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using Servers;
using Snippets;
using TordeNo;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Xunit;

namespace Tests
{
    /// <summary>The banner and the full-screen own ads the server's hello turned on.</summary>
    public class AdvertTests
    {
        /// <summary>
        /// Reset starts the game once per process and brings it back to the main menu with no own
        /// ad open.
        /// </summary>
        public AdvertTests()
        {
            GameHost.Reset();
            Setup.UseServers();
        }

        /// <summary>A tap at an exact point of the own ad's screen (its buttons are as thin as their missing art).</summary>
        static void TapOwnAd(int x, int y)
        {
            // Runs on the game's thread between frames. It queues one tap gesture at the exact
            // point and updates the own-ad control once so that the tap is consumed.
            GameHost.Run(() =>
            {
                GestureManager.gestureList.Clear();
                GestureManager.gestureList.Add(new GestureSample(GestureType.Tap, TimeSpan.Zero, new Vector2(x, y), Vector2.Zero, Vector2.Zero, Vector2.Zero));
                g.ownAdsControl.Update(g.tordeNoTime);
            });
        }

        /// <summary>
        /// The own ad counts as on screen while ownAdsControl holds an OwnAdsRenderer.
        /// </summary>
        static bool ShowsOwnAd() { return GameHost.Get(() => g.ownAdsControl is OwnAdsRenderer); }

        [Fact]
        public void TheBannerIsFetchedCachedShownAndItsClickReported()
        {
            var image = win8_game.GamePage.rootGrid.Children.OfType<Image>().Single();
            Setup.WaitFor(() => GameHost.Get(() => image.Source != null));
            int requests = StudioAdServer.Requests.Count;
            // Moving the clock 61 seconds ahead leads to a new banner request; the request count
            // taken beforehand tells the new one from earlier ones.
            GameHost.Advance(61000);
            Setup.WaitFor(() => StudioAdServer.Requests.Count > requests);
            int id = StudioAdServer.Requests.Last();
            // The cache file name pads the banner id to four digits, so id 7 gives kakad_0007.bin.
            Setup.WaitFor(() => GameHost.Get(() => FileIO.localFileExists(string.Format("kakad_{0:0000}.bin", id)) && image.Source != null && image.Visibility == Visibility.Visible));

            var output = Setup.CaptureConsole();
            GameHost.Run(() => image.RaisePointerPressed());
            Assert.Contains("Launcher: " + StudioAdServer.Banners.Single(b => b.Key == id).Value, output.ToString());
            // The click reaches the game server under the banner's id as text.
            Setup.WaitFor(() => GameServer.AdClicks.Contains(id.ToString()));
        }

        [Fact]
        public void TheMainMenuShowsTheOwnAdAtMostEvery120Seconds()
        {
            // Reloads the own-ad information and waits until both game images are saved locally
            // before any timing starts.
            GameHost.Run(() => g.ownAds.reloadOwnAdInformation(0, g.cfg.country));
            Setup.WaitFor(() => GameHost.Get(() => FileIO.localFileExists("brickrush.png") && FileIO.localFileExists("paddlepro.png")));
            var output = Setup.CaptureConsole();

            // Each step advances 121 seconds, just past the 120-second spacing; the initMainMenu
            // call below made without advancing shows nothing.
            GameHost.Advance(121000);
            GameHost.Run(() => g.mainFSM.initMainMenu(true));
            Assert.True(ShowsOwnAd());
            // A click near the screen's middle opens game 2's store page, closes the own ad and
            // marks game 2 as clicked.
            GameHost.Tap(240, 300);
            Assert.False(ShowsOwnAd());
            Assert.Contains("Launcher: ms-windows-store:PDP?PFN=ExampleStudio.BrickRush_example", output.ToString());
            Assert.True(g.ownAds.isGameClicked(2));

            GameHost.Run(() => g.mainFSM.initMainMenu(true));
            Assert.False(ShowsOwnAd());

            GameHost.Advance(121000);
            GameHost.Run(() => g.mainFSM.initMainMenu(true));
            GameHost.Drawn();
            // The injected tap at y 603 opens the publisher page and sends the moreGames and
            // game_2 tracking events; the one at y 701 further down only closes the ad. Drawn
            // waits for a frame first, so the screen is laid out when the tap lands.
            TapOwnAd(240, 603);
            Assert.False(ShowsOwnAd());
            Assert.Contains("Launcher: ms-windows-store:Publisher?name=Example%20Studio", output.ToString());
            Setup.WaitFor(() => TrackerTests.Sent("ec", "fullAdvert", "ea", "moreGames") && TrackerTests.Sent("ec", "fullAdvert", "ea", "game_2"));

            GameHost.Advance(121000);
            GameHost.Run(() => g.mainFSM.initMainMenu(true));
            GameHost.Drawn();
            TapOwnAd(240, 701);
            Assert.False(ShowsOwnAd());

            GameHost.Advance(121000);
            GameHost.Run(() => g.mainFSM.initMainMenu(true));
            Assert.True(ShowsOwnAd());
            // Escape closes the own ad and leaves the main menu current.
            GameHost.Key("Escape");
            Assert.False(ShowsOwnAd());
            Assert.Equal(MenuType.MainMenu, GameHost.Get(() => GameMenu.getCurrentMenuType()));
        }
    }
}
