/*
 * Runs the game's top-level state machine, kept in g.status and shared through the global g, which
 * the constructor also points back at this instance. Update moves startup from FSM_INITIALIZE to
 * FSM_LOAD_P1 and then FSM_LOAD_P2; from there it runs the menu, level setup, tombstone restore
 * and gameplay. Draw renders the screen for the current state, and during FSM_LOAD_P2 it also
 * advances the loading coroutine by one step per frame until it finishes and sets FSM_LOAD_END.
 * While g.ownAdsControl is non-null it takes over both Update and Draw and the state machine is
 * frozen. Deactivation and exit both go through saveAll to persist progress.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework;
using Snippets;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Input;

namespace TordeNo
{
    public class MainFSM
    {
        public delegate void ExitFunction();
        /// <summary>
        /// Created in the FSM_LOAD_P1 step of Update and stepped only by Draw while the status is
        /// FSM_LOAD_P2.
        /// </summary>
        Coroutine<bool> loadingCoroutine;
        /// <summary>
        /// Counts executed loading steps, reset to 0 in FSM_INITIALIZE; drawLoadingScreen treats 7
        /// steps as a full bar.
        /// </summary>
        int percentageLoaded;
        /// <summary>
        /// Incremented on each showInitialInterstitial call.
        /// </summary>
        int mainMenuInitializations;
        public ExitFunction Exit;


        public MainFSM(ExitFunction exitFunction)
        {
            Exit = exitFunction;
            g.mainFSM = this;
        }
        public void Initialize()
        {
            // Taps are read in Update to detect presses on the on-screen back button.
            TouchPanel.EnabledGestures=GestureType.DoubleTap | GestureType.Flick | GestureType.VerticalDrag | GestureType.HorizontalDrag | GestureType.Tap; 
        }

        public void LoadContent()
        {
            g.guiSpriteBatch = new SpriteBatch(g.GraphicsDevice);
            g.screenWidth = g.GraphicsDevice.PresentationParameters.BackBufferWidth; ;
            g.screenHeight = g.GraphicsDevice.PresentationParameters.BackBufferHeight; ;
            // The GUI is laid out in a fixed 480x800 virtual space, and CoordConv maps that space
            // onto the real back buffer size read above.
            g.guiWidth = 480;
            g.guiHeight = 800;
            CoordConv.setGUITransformationParameters(g.guiWidth, g.guiHeight, new Microsoft.Xna.Framework.Rectangle(0, 0, g.screenWidth, g.screenHeight));

        }
        void handleTimeCounter(TordeNoTime kgt)
        {
            // Total play time in milliseconds; initMainMenu compares it with the last rate prompt
            // time.
            g.stats.milisPlayed += kgt.milisThisFrame;
        }

        static void asyncTakeMeToEnterName(IAsyncResult r)
        {
            // A null result means the box was dismissed without a choice; index 0 is the first
            // button, which flags the online name change.
            if (r.IsCompleted)
            {
                int? resu = Guide.EndShowMessageBox(r);
                if (resu != null)
                {
                    if (resu == 0)
                    {
                        GameMenu.pendingChangeOnlineName = true;
                    }
                }
            }

        }

        void askPlayerName()
        {
        }
        static void asyncTakeMeToRate(IAsyncResult r)
        {
        }

        bool askToRate()
        {
            return true;
        }
        public void showInitialInterstitial()
        {
            mainMenuInitializations++;
            // An interstitial is attempted only when ad removal has not been bought and the ad
            // manager exists.
            if ( g.cfg.noAdvertsPurchased == false )
            {
                if (g.intAdManager!=null)
                {
                 g.intAdManager.maybeDisplayAd();
                }
            }
        }

        public void initMainMenu(bool allowInterstitial=true)
        {
            g.status = FSMStatus.FSM_MENU;
            GameMenu.setupMainMenu();
            // The rate prompt needs all three: not rated yet, not asked this session, and more
            // than 60 s of play since the last ask. Example: if the last ask was at 120000 ms,
            // milisPlayed must exceed 180000.
            if (!g.cfg.ratedUs && !g.askedToRateUsThisSession && g.stats.milisPlayed > g.cfg.lastTimeAskedToRateUs + 60 * 1000)
            {
                g.askedToRateUsThisSession = true;
                // Storing the current play time restarts the one-minute wait before the next
                // prompt.
                g.cfg.lastTimeAskedToRateUs = g.stats.milisPlayed;
                TrackerManager.trackEvent("rate", "ask", "");
                Tools.asyncMessageQuestion("Rate us!", "Would you please rate us? Ratings are very important for us to get even better products to your system!", "Yes", "No", (bool yes) =>
                    {
                        if (yes)
                        {
                            Tools.rateGame("");
                            TrackerManager.trackEvent("rate", "yes", "");
                        }
                    });
            }
            // Purchases are refreshed before the noAdvertsPurchased check below reads the flag.
            g.inAppManager.refreshPurchasedItems();
            if (g.cfg.noAdvertsPurchased == false)
            {
                if (allowInterstitial)
                {
                    showInitialInterstitial();
                }
            }
        }

        public void setLoadTombstone()
        {
            g.status = FSMStatus.FSM_LOAD_TOMBSTONE;
        }

        void endLoadingStartMenu()
        {
            // Runs on every Update while in FSM_LOAD_END, but initMainMenu switches the status to
            // FSM_MENU, so it runs once.
            Networking.NetSend.hello();
            initMainMenu(true);
        }

        public void Update(TordeNoTime gameTime)
        {
            // Reset every frame and set again only when the on-screen back button is tapped this
            // frame.
            g.disablePauseTopScreenCheck = false;
            handleTimeCounter(gameTime);
            GestureManager.Update(g.tordeNoTime);
            TrackerManager.update(false);
            foreach (var gesture in GestureManager.gestureList)
            {
               // A tap inside backButtonRectangle counts as Back, except on the main menu, where
               // backPressed is cleared again but the pause check stays disabled for the frame.
               if (gesture.GestureType==GestureType.Tap && g.backButtonRectangle.Contains(new Point((int)gesture.Position2.X,(int)gesture.Position2.Y)))
               {
                   g.backPressed = true;
                   g.disablePauseTopScreenCheck = true;
                   if (g.status==FSMStatus.FSM_MENU && GameMenu.getCurrentMenuType()==MenuType.MainMenu)
                   {
                       g.backPressed = false;
                   }
               }
            }
            // The hardware Back button and a released Escape key also raise backPressed.
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
            {
                g.backPressed = true;
            }
            g.keyb.update();
            if (g.keyb.isKeyReleased(Keys.Escape))
            {
                g.backPressed = true;
            }

            if (g.ownAdsControl != null)
            {
                g.ownAdsControl.Update(g.tordeNoTime);
            }
            else
            {
                // Advert managers are not updated during the initialization and loading states.
                if (g.status != FSMStatus.FSM_INITIALIZE && g.status != FSMStatus.FSM_LOAD_P1 && g.status != FSMStatus.FSM_LOAD_P2 && g.status != FSMStatus.FSM_LOAD_END)
                {

                    if (g.dorrarenAdvertManager != null)
                    {
                        g.dorrarenAdvertManager.update(g.tordeNoTime, g.cfg.noAdvertsPurchased);
                    }
                    if (g.intAdManager != null)
                    {
                        g.intAdManager.update(g.tordeNoTime, g.cfg.noAdvertsPurchased);
                    }
                }

                Sound.clearBrickFlag();
                // FSM_LOAD_P2 has no case here because the loading coroutine is advanced in Draw.
                switch (g.status)
                {
                    case FSMStatus.FSM_INITIALIZE:
                        percentageLoaded = 0;
                        Initialization.initialize();
                        g.status = FSMStatus.FSM_LOAD_P1;
                        break;
                    case FSMStatus.FSM_LOAD_P1:
                        Initialization.loadP1();
                        // Wraps the asset iterator so that each step runs up to its next yield.
                        loadingCoroutine = new Coroutine<bool>(ThreadLoading.secondLoadObject());
                        g.status = FSMStatus.FSM_LOAD_P2;
                        break;
                    case FSMStatus.FSM_LOAD_END:
                        endLoadingStartMenu();
                            break;
                    case FSMStatus.FSM_MENU:
                        GameMenu.updateMenu(gameTime);
                        break;
                    case FSMStatus.FSM_INIT_LEVEL:
                        // If initGame returns false, the status stays FSM_INIT_LEVEL and setup is
                        // retried next frame. The tombstone is erased only after setup succeeds.
                        if (g.game.initGame())
                        {
                            g.status = FSMStatus.FSM_GAME;
                            GameStorage.eraseTombstone();
                        }
                        break;
                    case FSMStatus.FSM_LOAD_TOMBSTONE:
                        // The tombstone is restored and then erased so that a later start does not
                        // restore the same state again.
                        GameStorage.loadTombstone();
                        g.game.initGameTombstoned();
                        g.status = FSMStatus.FSM_GAME;
                        GameStorage.eraseTombstone();
                        break;
                    case FSMStatus.FSM_GAME:
                        g.game.update(gameTime);
                        break;

                }
            }
        }

        void drawLoadingScreen()
        {
            // With the 480x800 GUI, the 340x32 bar starts at x = 240 - 170 = 70 and y = 400 + 40 =
            // 440. The green part's width is barWidth * percentageLoaded / 7; for example, 3 steps
            // give 1020 / 7 = 145 in integer division.
            int barWidth = 340;
            g.GraphicsDevice.Clear(Color.Black);
            
            Tools.beginGuiSpriteBatch();            
            g.ingameFont.print(g.guiSpriteBatch, g.guiWidth / 2, g.guiHeight / 2, "LOADING", PrintFlags.Centered);
            Rectangle rec = new Rectangle(g.guiWidth/2-barWidth/2, g.guiHeight/2+40,barWidth,32);

            RectangleDrawer.draw(g.guiSpriteBatch, rec, Color.Red);
            rec.Width = barWidth * percentageLoaded / 7;            
            RectangleDrawer.draw(g.guiSpriteBatch, rec, Color.Green);
            g.guiSpriteBatch.End();
        }


        public void Draw(TordeNoTime gameTime)
        {
            // Update passes g.tordeNoTime to gestures and ads, so it uses the time stored by the
            // previous Draw.
            g.tordeNoTime = gameTime;
            if (g.ownAdsControl != null)
            {
                g.ownAdsControl.Draw(g.tordeNoTime);
            }
            else
            {
            switch (g.status)
            {
                case FSMStatus.FSM_LOAD_P1:
                    drawLoadingScreen();
                    break;
                case FSMStatus.FSM_LOAD_P2:
                    // executeStep returning false means the iterator has ended. The step counter
                    // still grows on that final call before the switch to FSM_LOAD_END.
                    bool loading=loadingCoroutine.executeStep();
                    percentageLoaded++;
                    if (!loading)
                    {
                        g.status = FSMStatus.FSM_LOAD_END;
                    }
                    drawLoadingScreen();
                    break;
                case FSMStatus.FSM_LOAD_END:
                    drawLoadingScreen();
                    break;
                case FSMStatus.FSM_MENU:
                    GameMenu.renderMenu(gameTime);
                    break;
                case FSMStatus.FSM_GAME:
                    g.game.render(gameTime);
                    break;
                // FSM_INITIALIZE, FSM_INIT_LEVEL and FSM_LOAD_TOMBSTONE only clear the screen to
                // black.
                default:
                    g.GraphicsDevice.Clear(Color.Black);
                    break;
            }
            }
        }

        public void OnActivated()
        {
        }

        public void OnDeactivated()
        {
            // Pauses the game before saving, so it is paused when activated again.
            g.pauseMode = true;
            saveAll();
        }

        void saveAll()
        {
            // Nothing is saved until loading has passed. A tombstone is written only while in
            // gameplay, and progress, game and network data are saved in either state.
            if (g.loadPassed)
            {
                if (g.status == FSMStatus.FSM_GAME)
                {
                    GameStorage.saveTombstone();
                }
                string serverTime = ServerTime.getServerTimeAsSQLString();
                string adInfo = TordeNo.Networking.NetSend.getAdInfo();
                adInfo += string.Format("dateTime={0}\n", serverTime);

                GameStorage.saveProgressData();
                GameStorage.saveGameData();
                GameStorage.saveNetworkThreadData();
            }

        }

        public void OnExiting()
        {
            saveAll();
            // The exit flag is set only after saving completes.
            g.exitMode = true;
        }

        public static string getCrashAppString()
        {
            // Example: status FSM_GAME and level 3 give "st FSM_GAME lev 3", because the enum
            // formats as its name.
            return String.Format("st {0} lev {1}",g.status,g.level);
        }

        public void OnDeviceReset()
        {
        }
    }
}
