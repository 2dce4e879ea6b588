/*
 * Holds settings and counters that persist between sessions. GameStorage writes the whole object
 * as the "config" property of the encrypted progress file and reads it back, falling back to a new
 * Config when nothing usable is read. The field initializers give a fresh install its starting
 * values, such as 100 gameDiamonds and onlineID -1.
 */
using Snippets;

namespace TordeNo
{
    public class Config
    {
        public string anonymousUserId;
        public bool ratedUs;
        public int lastTimeAskedToRateUs;
        public int sessions;
        public int firstInstalledVersion;
        public int boughtDiamonds;
        public int spentGameDiamonds;
        public int spentBoughtDiamonds;
        public bool noAdvertsPurchased;
        public bool iapLogAll;
        public bool iapLogErrors;
        public int iapAcumulateErrors;
        public int onlineID = -1;
        public AdvertManagerConfiguration adCfg = new AdvertManagerConfiguration();
        public AdvertManagerConfiguration intAdCfg = new AdvertManagerConfiguration();
        public string lastIP = "8.8.8.8";
        public int musicVol = 2;
        public int soundVol = 2;
        public OwnAdsConfig ownAdsConfig = new OwnAdsConfig();
        public int gameDiamonds = 100;
        public int dataDownloadLevelPeriod = 5;
        public bool allowInApp = true;
        public string country = "";
    }
}
