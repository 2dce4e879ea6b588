using System;

namespace Snippets
{
    class GoogleTracker
    {
        public delegate int GetTimeInMilisFunc();

        public GoogleTracker(string trackerID, string appName, string appVersion, Func<bool> isExiting, GetTimeInMilisFunc getTimeInMilis)
        {
            throw new NotImplementedException();
        }

        public void setUserID(string userID)
        {
            throw new NotImplementedException();
        }

        public void trackStart()
        {
            throw new NotImplementedException();
        }

        public void trackEvent(string category, string action, string label)
        {
            throw new NotImplementedException();
        }

        public void keepAlive(string screen)
        {
            throw new NotImplementedException();
        }

        public bool requiresKeepAlive()
        {
            throw new NotImplementedException();
        }
    }
}
