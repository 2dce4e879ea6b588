/*
 * Wraps one static GoogleTracker, so initialize must run before any other call. initialize creates
 * the tracker with the version string, an exit check and a clock read from g.tordeNoTime, sets the
 * anonymous user and tracks the start. update sends a keep-alive naming the current screen when
 * the tracker requires one or when forced. The other methods forward directly.
 */
using Snippets;

namespace TordeNo
{
    class TrackerManager
    {
        static GoogleTracker googleTracker;
        static GoogleTracker.GetTimeInMilisFunc timeFunc;



        public static void initialize()
        {
            googleTracker = new GoogleTracker(XNAMain.getGoogleTrackerID(), "wnb",
                Tools.getGameVersionString(true), Initialization.isAppExiting, () => g.tordeNoTime.totalMilis);
            googleTracker.setUserID(g.anonymousUserId);
            googleTracker.trackStart();
        }


        public static void update(bool forceNotify = false)
        {
            if(googleTracker.requiresKeepAlive() || forceNotify) googleNotify();
        }


        public static void trackEvent(string category, string action, string label = "")
        {
            googleTracker.trackEvent(category, action, label);
        }




        public static void keepAlive(string screen)
        {
            googleTracker.keepAlive(screen);
        }



        static void googleNotify()
        {
            // Screen name is "menu", "play " followed by g.level, or the status enum's name.
            switch(g.status)
            {
                case FSMStatus.FSM_MENU:
                    googleTracker.keepAlive("menu");
                    break;
                case FSMStatus.FSM_GAME:
                    googleTracker.keepAlive("play " + g.level);
                    break;
                default:
                    googleTracker.keepAlive(g.status.ToString());
                    break;
            }
        }
    }
}
