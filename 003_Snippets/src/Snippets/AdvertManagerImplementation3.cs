using Microsoft.Xna.Framework;

namespace Snippets
{
    /// <summary>
    /// One advert provider, known to the managers by its id in the advert strings' orders
    /// </summary>
    abstract class AdvertManagerImplementation3
    {
        /// <summary>
        /// AdvertManager3.registerAdvertType sets this before it calls initializeAdvertSpace.
        /// </summary>
        public AdvertManager3 owner;

        public abstract void initializeAdvertSpace();
        public abstract string getManagerID();
        public abstract void setConfiguration(string key, string configuration);
        public abstract void startServingAds(Rectangle rect);
        public abstract void stopServingAds();

        // false once the provider has nothing more to show
        public abstract bool update();
        /// <summary>
        /// The manager calls this every frame while this provider is serving, after update has
        /// returned true.
        /// </summary>
        public abstract void draw();
    }
}
