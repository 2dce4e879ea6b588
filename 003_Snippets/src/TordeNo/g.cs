/*
 * Static global state shared by the whole game: services, graphics resources and textures, saved
 * progress arrays, and the live state of the current game. GameStorage reads and assigns these
 * fields directly when saving and restoring, so values here can be replaced wholesale by a load.
 * The t, tUP and tLOW helpers fetch text from Lang and change its case with the invariant culture.
 */
#region Using directives

using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;
using Snippets;
using TordeNo.Networking;
#endregion Using directives

namespace TordeNo
{
    /**
     * A wrapper class to access the global variables in the game. All
     * global variables are static so this class is never instantiated.
     */
    class g
    {
        // InAppPurchase

        public static InAppWrapper inAppManager = new InAppWrapper();

        // Gets/sets Controlling player
        public static PlayerIndex controllingPlayer = PlayerIndex.One;
        public static bool isSetControllingPlayer = false;
        public static bool backPressed = false;
        public static bool askedToRateUsThisSession = false;

        /// <summary>
        /// Every save method in GameStorage returns without writing while this is false.
        /// </summary>
        public static bool loadPassed = false;
        public static int lastUpdateTime = 0;
        public static int nUpdateCalls = 0;
        public static int nDrawCalls = 0;
        
        public static TordeNoTime tordeNoTime = new TordeNoTime(100000, 100000);

        public static GraphicsDevice GraphicsDevice;
        public static GraphicsDeviceManager graphics;
        public static GameClass game = null;        
        public static MainFSM mainFSM = null;
        public static GameTime gameTime = null;

        public static FSMStatus status = FSMStatus.FSM_INITIALIZE;
        public static GameStatus gameStatus;
        public static GameMode gameMode = GameMode.SCORE_RUSH;
        public static Keyb keyb = new Keyb();

        public static AdvertManager3 dorrarenAdvertManager = null;
        public static IntAdManager intAdManager = null;
        public static OwnAds ownAds = new OwnAds(0);
        public static string country = "";

        /// <summary>
        /// These three start as fresh objects with their initializer defaults and are replaced by
        /// the copies read from the progress file or the tombstone.
        /// </summary>
        public static Stats stats = new Stats();
        public static Config cfg = new Config();
        public static Partida partida = new Partida();

        /// <summary>
        /// Reads through the current cfg, so it follows whichever Config was loaded or assigned
        /// last.
        /// </summary>
        public static string anonymousUserId
        {
            get
            {
                return cfg.anonymousUserId;
            }
        }


        // tombstone (last game saved)
        public static bool tombstoneLoad = false;


      

        /// <summary>
        /// These four options are the contents of userData.kml.
        /// </summary>
        public static string playerName = "";
        public static bool disableInternetAccess = false;
        public static bool downloadPositionEachLevel = true;
        public static bool showGapInTimeAttack = true;
        public static bool exitMode = false;

        public static SpriteBatch guiSpriteBatch;
        /// <summary>
        /// Returns guiSpriteBatch, so code using either name draws to the same batch.
        /// </summary>
        public static SpriteBatch spriteBatch
        {
            get
            {
                return guiSpriteBatch;
            }
        }


        public static ContentManager Content;
        public static int guiWidth;
        public static int guiHeight;
        /// <summary>
        /// For example, a guiWidth of 480 gives 240.
        /// </summary>
        public static int gw2 // Per dibuixar les dades X centrades.
        {
            get
            {
                return guiWidth / 2;
            }
        }
        public static bool isLandscape
        {
            get
            {
                // Strictly greater, so a square area counts as not landscape.
                return guiWidth > guiHeight;
            }
        }

        public static int screenWidth;
        public static int screenHeight;
        public static OwnAdsControlHelper ownAdsControl;

        public const int gameID = 0;
        public static int renderYStart = 80;
        public static int scale = 2;

        public static Texture2D spriteSheet;
        public static Texture2D gfxPack1;

        public static Texture2D marcDret;
        public static Texture2D marcEsquerre;
        public static Texture2D marcDalt;

        public static Texture2D menuBackground;
        /// <summary>
        /// Button stretches this texture to 280 by 60 by default; OptionButton draws it at its own
        /// size unless given a width and height.
        /// </summary>
        public static Texture2D menuButton;

        public static Texture2D menuButtonOn;
        public static Texture2D menuMiniButtonOn;

        public static Texture2D superBackground;

        public static Song song;

        public const float SfxVolumeMultiplier = 0.7f;
        /// <summary>
        /// The arrays below and the loops in GameStorage use a literal 5 of the same size.
        /// </summary>
        public const int TIME_ATTACK_LEVELS = 5;
        /// <summary>
        /// Each of the five slots is saved as maxReachedLevel0 to maxReachedLevel4, and
        /// lastLevelSelectedSR as lastLevel0 to lastLevel4.
        /// </summary>
        public static int[] maxLevelReached = new int[5];
        public static int maxLevelReachedTimeAttack = 0;
        public static int[] lastLevelSelectedSR = new int[5];
        public static int lastLevelSelectedTA = 0;


        // Variables del joc
        public static Pal pal = new Pal();
        public static int tempsSenseTocarPal;

        public static int score;
        public static int printedScore;
        /// <summary>
        /// Saved in the tombstone as one space-separated "tpl" string and read back by splitting
        /// it.
        /// </summary>
        public static int[] timePerLevel = new int[5];
        public static int timePerGame;
        public static float speed;
        public static float effectiveSpeed;
        public static int dificultat = 0;


        public static int startingLevel;
        /// <summary>
        /// loadDecodedTombstone sets this to -1 before parsing and treats it still being -1
        /// afterwards as no saved game.
        /// </summary>
        public static int level;
        public static int lives;
        public static int goingOut;
        public static int doorStatus;
        /// <summary>
        /// Set to true after a tombstone restore completes.
        /// </summary>
        public static bool pauseMode;
        public static bool disablePauseTopScreenCheck;
        public static float pauseCountBack;

        public static int frameCount;

        public static int gameOverCount;
        public static int congratulations;
        public static int dieTextAnim;
        public static bool autogenBall;



        /// <summary>
        /// The tombstone load clears these three lists and refills them from the saved lines.
        /// </summary>
        public static List<Ball> ballList = new List<Ball>();
        public static List<Aid> aidList = new List<Aid>();
        public static List<Bullet> bulletList = new List<Bullet>();
        public static SpriteManager spriteManager = new SpriteManager();

        public static int ingameX1 = 10;
        public static int ingameX2 = 230;
        public static int ingameY1 = 32;
        public static KFont2 ingameFont;
        /// <summary>
        /// The tombstone load resets the container and adds back only the saved bricks.
        /// </summary>
        public static BrickContainer brickContainer = new BrickContainer();

        public static Texture2D megapower;
        public static int megapowerBaseWidth;
        public static int megapowerBaseHeight;
        public static FX[] fx = null;

        /// <summary>
        /// A 40 by 40 area whose top-left corner is at (40, 40).
        /// </summary>
        public static Rectangle backButtonRectangle = new Rectangle(40, 40, 40, 40);
        public static float showDiamondsTime;
        public static bool noLiveLogin = false;

        // INAPP PURCHASE

        public static class gfx
        {
            public static Texture2D backButton;

            public static class inapp
            {
                public static Texture2D fondo;
                public static Texture2D getMore1;
                public static Texture2D getMore2;
                public static Texture2D t25x;
                public static Texture2D t50x;
            }

        }

        public static bool notEnoughDiamonds;

        // NETWORK

        public static NetMessage ingameLastMessage;
        public static int globalPos;
        public static int dailyPos;

        public static int globalGap;
        public static int dailyGap;



        public static Viewport lastViewport;




        public static string t(string key)
        {
            return Lang.getText(key);
        }

        public static string tUP(string key)
        {
            // The invariant culture makes the case change the same on every device locale.
            return Lang.getText(key).ToUpperInvariant();
        }

        public static string tLOW(string key)
        {
            return Lang.getText(key).ToLowerInvariant();
        }

        /// <summary>
        /// Holds the time at which g's static fields were initialized until other code assigns it.
        /// </summary>
        public static DateTime sentHelloTimestamp = DateTime.Now;

        /// <summary>
        /// Fixed literals that do not pass through Lang, so they are the same in every language.
        /// </summary>
        public static string no = "No";
        public static string yes = "Yes";
        public static string NO = "NO";
        public static string YES = "YES";



    }

}
