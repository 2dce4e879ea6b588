using System;
using Microsoft.Xna.Framework;
using Snippets;

namespace TordeNo
{
    class OwnAdsIntManager : AdvertManagerImplementation3
    {
        public override void initializeAdvertSpace() { throw new NotImplementedException(); }
        public override string getManagerID() { throw new NotImplementedException(); }
        public override void setConfiguration(string key, string configuration) { throw new NotImplementedException(); }
        public override void startServingAds(Rectangle rect) { throw new NotImplementedException(); }
        public override void stopServingAds() { throw new NotImplementedException(); }
        public override bool update() { throw new NotImplementedException(); }
        public override void draw() { throw new NotImplementedException(); }
    }
}
