using System;

namespace Snippets
{
    class IntAdManager
    {
        public IntAdManager(ref AdvertManagerConfiguration cfg)
        {
            throw new NotImplementedException();
        }

        public void registerAdvertType(AdvertManagerImplementation3 implementation)
        {
            throw new NotImplementedException();
        }

        public void setTimeBetweenAds(int seconds)
        {
            throw new NotImplementedException();
        }

        public void setAdvertConfiguration(string str)
        {
            throw new NotImplementedException();
        }

        public void update(TordeNoTime gameTime, bool noAdvertsPurchased)
        {
            throw new NotImplementedException();
        }

        public void maybeDisplayAd()
        {
            throw new NotImplementedException();
        }

        public void resetAdvertCounters()
        {
            throw new NotImplementedException();
        }
    }
}
