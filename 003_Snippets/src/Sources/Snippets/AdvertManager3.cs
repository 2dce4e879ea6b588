using System;
using Microsoft.Xna.Framework;
using Windows.UI.Xaml.Controls;

namespace Snippets
{
    class AdvertManager3
    {
        public AdvertManager3(ref AdvertManagerConfiguration cfg, Grid rootGrid)
        {
            throw new NotImplementedException();
        }

        public void setAdvertPosition(Rectangle rect)
        {
            throw new NotImplementedException();
        }

        public void registerAdvertType(AdvertManagerImplementation3 implementation)
        {
            throw new NotImplementedException();
        }

        public void setAdvertConfiguration(string str, SetAdConf when)
        {
            throw new NotImplementedException();
        }

        public void update(TordeNoTime gameTime, bool noAdvertsPurchased)
        {
            throw new NotImplementedException();
        }

        public void showAdvertContainer(bool show)
        {
            throw new NotImplementedException();
        }

        public int secondsElapsedSince(int milis)
        {
            throw new NotImplementedException();
        }
    }
}
