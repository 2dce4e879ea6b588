using System;
using Snippets;
using Windows.UI.Xaml.Controls;
using Windows.UI.ApplicationSettings;
using TordeNo.Networking;
using Microsoft.Xna.Framework;
namespace TordeNo
{
    internal static class Initialization
    {
        /// <summary>
        /// Order matters. Progress data supplies g.cfg, which the id check reads, and stored
        /// network messages are loaded before NetThread starts. loadPassed is set last, which
        /// unlocks the GameStorage save methods.
        /// </summary>
        public static void preInitialize()
        {
            CrashReportHelper.initialize();
            GameStorage.loadGameData();
            GameStorage.loadProgressData();
            GameStorage.loadNetworkThreadData();
            // A new id is generated only when none was loaded, so an existing one survives
            // restarts.
            if (string.IsNullOrWhiteSpace(g.cfg.anonymousUserId))
                g.cfg.anonymousUserId = Tools.getUniqueIdentifier();
            NetThread.initialize();
            TrackerManager.initialize();
            //finally..let's just initialize language:
            reloadLanguageData();
            g.loadPassed = true; 
        }

        public static bool isAppExiting()
        {
            return g.exitMode;
        }
        
        /// <summary>
        /// Passes English as the default file next to the device language's file, e.g.
        /// "text/de.xml", then caches yes/no and their upper-case forms.
        /// </summary>
        public static void reloadLanguageData()
        {
            string twoLetterLanguage = PlatformInfo.getTwoLetterLanguage();
            string defaultFile = @"text/en.xml";
            string smartFile = @"text/" + twoLetterLanguage + ".xml";
            Lang.initializeXML(defaultFile, smartFile, twoLetterLanguage);
            g.yes = Lang.getText("yes");
            g.no = Lang.getText("no");
            g.YES = g.yes.ToUpper();
            g.NO = g.no.ToUpper();
        }

        public static void initialize()
        {
            
            ThreadLoading.firstLoadObject(); //this will take first loadId - waited during the ThreadLoading process (this and is how we begin loading)
            //get own ad information: 
            g.ownAds.reloadOwnAdInformation(0, "NN"); //just some initialization (the obtained is also for free games) - when completely
                                                      //removed it will require to move further (iniaAds3 and Interstitials at the end)
                                                     
            initializeAdverts();
            //Note. due to the fact, that we ask for on/off before actually every ad request is taken
            //we can delay advert initialization, and> then we can allow
            //interstitial ad initialization in here. Also lets have interstitials before game initialization. 
            initializeInterstitials(); 
                                                      
            g.game = new GameClass();
        }
        public static void loadP1()
        {
            //increment sessions
            g.cfg.sessions++;
            //first installed version = -1 - not installed:
            if (g.cfg.firstInstalledVersion==-1) 
                g.cfg.firstInstalledVersion = 12;
            //this is called as part1 of loading in: LoadingScreen: result:
            CurrencyManager.initialize();
            if (g.cfg.allowInApp)
            {
                CurrencyManager.initializePurchasableItems();
                g.inAppManager.initialize(CurrencyManager.inAppErrorCallback, CurrencyManager.inAppStatusChanged, g.cfg.iapLogErrors, g.cfg.iapLogAll);
                // When the store is already available, the status handler is run once here.
                if (g.inAppManager.isAvailable)
                    CurrencyManager.inAppStatusChanged();
            }
            // Reloads the own-ad information with the configured country after the early call in
            // initialize.
            g.ownAds.reloadOwnAdInformation(0, g.cfg.country); //and update with server values
        }


        private static void initializeAdverts()
        {
            g.cfg.adCfg.setDefaultAdvertString("{ad0}101405\n" + 
                "{adOrder}\n");
            Grid rootGrid = win8_game.GamePage.rootGrid;
            g.dorrarenAdvertManager = new AdvertManager3(ref g.cfg.adCfg, rootGrid);
            // The GUI point (480, 80) is converted to screen units, so the advert area scales with
            // the display.
            Vector2 advertPosition = Tools.guiToScreen(new Vector2(480, 80));
            g.dorrarenAdvertManager.setAdvertPosition(new Rectangle(0, 0, (int)advertPosition.X, (int)advertPosition.Y));
            g.dorrarenAdvertManager.registerAdvertType(new DorrarenAdsManager(rootGrid, "wnb", g.cfg.country)
                .registerClickedEvent(advertID => NetSend.addAdClick(6, advertID.ToString(), "")));
            
            if (g.dorrarenAdvertManager != null)
                g.dorrarenAdvertManager.setAdvertConfiguration(g.cfg.adCfg.getAdvertString(),SetAdConf.SetConfigurationImmediately);
        }

        private static void initializeInterstitials()
        {
            g.cfg.intAdCfg.setDefaultAdvertString("{intOrder}6\n");
            g.intAdManager = new IntAdManager(ref g.cfg.intAdCfg); 
            g.intAdManager.registerAdvertType(new OwnAdsIntManager());
            
            if (g.intAdManager != null)
            {
                g.intAdManager.setTimeBetweenAds(120);
                g.intAdManager.setAdvertConfiguration(g.cfg.intAdCfg.getAdvertString());
                g.intAdManager.update(g.tordeNoTime, g.cfg.noAdvertsPurchased); //update for the first one - since now we actually check advert time config
            }
        }

    }
}
