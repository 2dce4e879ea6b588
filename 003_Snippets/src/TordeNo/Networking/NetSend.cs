/*
 * Builds request bodies as newline-separated key=value lines and queues them on NetThread's
 * request queue with a data type tag. hello reports fixed version and game values plus the current
 * own-ad checksum and store name. addAdClick records an ad click with server time and whether it
 * happened during play.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Snippets;

namespace TordeNo.Networking
{
    static class NetSend
    {
        public static void hello() {

            string str = "";

            str += string.Format("version={0}\n", 12);
            str += string.Format("gameID={0}\n", 0);

            int oac = g.ownAds.getCurrentStringChecksum();

            str += string.Format("oac={0}\n", oac);
            
            str += string.Format("sto={0}\n", PlatformInfo.getStoreSmallName());


            NetThread.addMessageToRequestQueue("hello.php", "HELLO", str, false);
        }

        public static void addAdClick(int advertProvider, string advertID, string generic2) {
            string str = "";
            int ingameClick = 0;

            // ingameClick is 1 only when the click happens while the game state is FSM_GAME.
            if (g.status == FSMStatus.FSM_GAME) {
                ingameClick = 1;
            }

            string dateTime = ServerTime.getServerTimeAsSQLString();
            str += string.Format("adProvider={0}\nadvertID={1}\n", advertProvider, advertID);
            str += string.Format("generic2={0}\ndateTime={1}\ngameID={2}\n", generic2, dateTime, 0);
            str += string.Format("ingameClick={0}\n", ingameClick);

            NetThread.addMessageToRequestQueue("adClick.php", "AD_CLICK", str, true);
        }

        public static void downloadFile(string url) {
            // The url takes the place of the script name, with an empty body and an extra true
            // argument that hello and addAdClick do not pass.
            NetThread.addMessageToRequestQueue(url, "DOWNLOAD_FILE", "", false, true);
        }

        /// <summary>
        /// Returns the body only; nothing is queued.
        /// </summary>
        public static string getAdInfo() {

            string str = "";
            str += string.Format("gameID={0}\n", 0);

            return str;

        }

        public static void logCrash(string str) {
        }

        public static void debugLog(int logLevel, string str) {
        }

        public static void logClick(string str, int param2, string s3) {
        }
    }
}
