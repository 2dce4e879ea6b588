/*
 * Shows one of g.ownAds's banners full screen: startServingAds passes a banner that has a texture
 * to OwnAdsRenderer.startDisplayAd, and update counts the advert as showing only while
 * g.ownAdsControl is still that renderer. stopServingAds clears g.ownAdsControl only when it still
 * holds this renderer, so a control set by anything else is left in place.
 */
using Microsoft.Xna.Framework;
using Snippets;

namespace TordeNo
{
    /// <summary>
    /// Full-screen advert of the studio's own games: the next banner of g.ownAds
    /// </summary>
    class OwnAdsIntManager : AdvertManagerImplementation3
    {
        OwnAdsRenderer renderer;

        public override void initializeAdvertSpace()
        {
        }

        public override string getManagerID()
        {
            return "6";
        }

        public override void setConfiguration(string key, string configuration)
        {
        }

        public override void startServingAds(Rectangle rect)
        {
            // Cleared first so that, when there is no banner or it has no texture, update returns
            // false instead of following the renderer of an earlier call.
            renderer = null;
            AdElement ad = g.ownAds.getBannerAd(false);
            if (ad != null && ad.tex != null)
                renderer = OwnAdsRenderer.startDisplayAd(ad, false);
        }

        public override void stopServingAds()
        {
            if (renderer != null && g.ownAdsControl == renderer)
                g.ownAdsControl = null;
            renderer = null;
        }

        // true while the advert shows
        public override bool update()
        {
            return renderer != null && g.ownAdsControl == renderer;
        }

        public override void draw()
        {
        }
    }
}
