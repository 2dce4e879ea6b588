using Microsoft.Xna.Framework;

namespace Snippets
{
    abstract class AdvertManagerImplementation3
    {
        public AdvertManager3 owner;

        public abstract void initializeAdvertSpace();
        public abstract string getManagerID();
        public abstract void setConfiguration(string key, string configuration);
        public abstract void startServingAds(Rectangle rect);
        public abstract void stopServingAds();
        public abstract bool update();
        public abstract void draw();
    }
}
