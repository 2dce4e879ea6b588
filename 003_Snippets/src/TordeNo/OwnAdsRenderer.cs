/*
 * Shows a full-screen promotion for another game and hands its buttons to the base helper.
 * startDisplayAd builds a renderer and installs it in g.ownAdsControl. dismissAd clears that slot,
 * so the ad is active only while it is stored there. Each Draw clears the screen, dims it, draws
 * the menu background and then the image and buttons.
 */
using System;
using Snippets;
using Microsoft.Xna.Framework;
using TordeNo.Gui;
using Microsoft.Xna.Framework.Graphics;


namespace TordeNo
{
    class OwnAdsRenderer: OwnAdsControlHelper
    {
        bool dummySentException = false;



        public OwnAdsRenderer(AdElement ad, bool _isExitAd)
        {
            this.ad = ad;
            this.isExitAd = _isExitAd;
            // Every construction bumps adShownCount, so creating a renderer counts as one showing.
            adShownCount++;
        }



        protected override void playBackSound()
        {
            Sound.playSfx(Sound.accept);
        }



        public static OwnAdsRenderer startDisplayAd(AdElement ad, bool isExitAd)
        {
            OwnAdsRenderer ret = new OwnAdsRenderer(ad, isExitAd);
            g.ownAdsControl = ret;
            return ret;
        }



        protected override void dismissAd()
        {
            g.ownAdsControl = null;
        }




        void renderOptions(TordeNoTime gameTime)
        {
            
            // Portrait centres the buttons from y 505 with 98 px rows; landscape moves them to
            // three quarters of the width. imgY is used as the image's left edge and imgInitialY
            // as its top.
            int cx = g.guiWidth / 2, initialY = 98, y = 505, imgY = 44, imgInitialY = 105;
            if(g.isLandscape)
            {
                y = 140;
                initialY = 100;
                cx = g.guiWidth * 3 / 4;
                imgY = 10;
                imgInitialY = 75;
            }

            
            try
            {
                // The image is optional; when present, an invisible "try" button covers it, so
                // tapping it acts like the first button.
                if(ad.tex != null)
                {
                    Rectangle imgRect = new Rectangle(imgY, imgInitialY, 392, 392);
                    g.guiSpriteBatch.Draw(ad.tex, imgRect, Color.White);
                    InvisibleButton.place("try", imgRect);
                }
                OptionButton.drawButton("try", "TRY OUR FREE GAME", cx, y, Color.Black, 428);
                OptionButton.drawButton("moreGames", "MORE GAMES", cx, y + initialY, Color.Black, 360);
                // Exit ads put EXIT instead of NO, THANKS on the third row.
                if(!isExitAd) OptionButton.drawButton("back", "NO, THANKS", cx, y + initialY * 2, Color.Black, 360);
                else OptionButton.drawButton("exit", "EXIT", cx, y + initialY * 2, Color.Black, 360);
            }
            catch(Exception)
            {
                // A drawing failure sets the back-press flag instead of propagating.
                g.backPressed = true;
                if(!dummySentException) dummySentException = true;
            }

        }

        public override void Draw(TordeNoTime gt)
        {
            g.GraphicsDevice.Clear(Color.Black);
            Tools.beginGuiSpriteBatch(SpriteSortMode.Deferred, null);

            // Half-transparent black over the whole GUI area.
            RectangleDrawer.draw(g.guiSpriteBatch, new Rectangle(0, 0, g.guiWidth, g.guiHeight), new Color(0,0,0,128), -1f);

            MenuGenerator.RtDraw();
            renderOptions(gt);

            g.spriteBatch.End();
        }
    }
}
