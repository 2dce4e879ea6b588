/*
 * Renders the game at a fixed 480x800 logical resolution and scales it onto the real screen with
 * letterboxing. preConstructor publishes the instance for static access, and postConstructor sets
 * the allowed orientations and a fixed 30-per-second timestep. Each frame, Draw sets the logical
 * GUI size and calls letterboxRenderHelper2. That helper computes a uniform scale and centred
 * bars, configures the coordinate converter, renders Draw2 into an offscreen target, then draws
 * the background and that target onto the back buffer.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace TordeNo
{
    public class XNAMain : BaseXNAMain
    {
        public const int gameVersion = 12;

        /// <summary>
        /// Stays null until preConstructor runs, so getGameComponent returns null before then.
        /// </summary>
        public static XNAMain instance;

        //is run at startup constructor
        public override void preConstructor()
        {
            instance = this;
        }

        public override void postConstructor()
        {
            g.graphics.SupportedOrientations = DisplayOrientation.Portrait | DisplayOrientation.PortraitDown |
                                               DisplayOrientation.LandscapeLeft | DisplayOrientation.LandscapeRight;

            IsFixedTimeStep = true;
            IsMouseVisible = true;

            // Combined with IsFixedTimeStep, updates are scheduled at 30 per second.
            TargetElapsedTime = TimeSpan.FromSeconds(1.0 / 30.0);

           
        }



        public static Game getGameComponent()
        {
            return instance;
        }



        static public string getGoogleTrackerID()
        {
            return "UA-00000000-0";
        }



        protected override void Draw(GameTime gameTime)
        {
            int height = 0;
            if (g.cfg.noAdvertsPurchased) height = 00;

            // These values reach setGUITransformationParameters in the helper, so they must be set
            // before the call.
            g.guiWidth =  480;
            g.guiHeight =  800 ;

            letterboxRenderHelper2(gameTime, 2.0f / 3.0f, 1.0f / 1.7f, g.superBackground, new Rectangle(),Color.Black,height);
        }



        protected void letterboxRenderHelper2(GameTime gameTime, float minAspectRatio, float maxAspectRatio, Texture2D bgTex, Rectangle srcRect,Color clearColor,int spaceForTopAdvert=0)
        {
            // A zero-width source rectangle means the whole texture; the empty Rectangle passed
            // from Draw takes this path.
            if ( srcRect.Width == 0 && bgTex!=null) srcRect = new Rectangle(0, 0, bgTex.Width, bgTex.Height);

            if (maxAspectRatio < minAspectRatio)
            {
                Snippets.Tools.swap(ref minAspectRatio, ref maxAspectRatio);
            }

            // The offscreen target is built lazily and reused across frames, and is recreated only
            // when missing or disposed.
            if (rt2dLetterbox == null || rt2dLetterbox.IsDisposed)
            {
                rt2dLetterbox = new RenderTarget2D(g.GraphicsDevice, 480, 800);
            }


            int black_bar_x, black_bar_y; //the width of each black bar

            Viewport v = g.GraphicsDevice.Viewport;

            int screenWidth = v.Width;
            int workingScreenHeight = v.Height - spaceForTopAdvert;


            int innerWidth, innerHeight;
            black_bar_x = black_bar_y = 0;
            float factor_x, factor_y, factor;
            factor_x = screenWidth / 480f;
            factor_y = workingScreenHeight / 800f;
            // Taking the smaller factor keeps the aspect ratio; for example, on 1080x1920 with no
            // advert space, factor_x=2.25 and factor_y=2.4, so factor=2.25, giving inner
            // 1080x1800.
            factor = Math.Min(factor_x, factor_y);

            innerWidth = (int)Math.Round(480f * factor);
            innerHeight = (int)Math.Round(800f * factor);

            black_bar_x = (screenWidth  - innerWidth) / 2;
            // Continuing the example, the bars are x=0 and y=60; integer division drops an odd
            // leftover pixel, and adding spaceForTopAdvert keeps the area above free.
            black_bar_y = (workingScreenHeight - innerHeight) / 2 + spaceForTopAdvert;



            // Resize the viewport projection to match the black bars
            // Scale it on both X and Y axis to ensure a uniform look
            Snippets.CoordConv.setGUITransformationParameters(g.guiWidth,  g.guiHeight,
                new Rectangle(black_bar_x,  black_bar_y,
                    innerWidth,innerHeight));

            // Get all the normal elements up on a black rectangle
            g.GraphicsDevice.SetRenderTarget(rt2dLetterbox);

            Draw2(gameTime);


            g.GraphicsDevice.SetRenderTarget(null);

           g.GraphicsDevice.Clear(clearColor);

            g.guiSpriteBatch.Begin(SpriteSortMode.Deferred, null, null, null, null, null,null);

            if (bgTex != null)
            {
                // The background is stretched over the whole working area so it fills the bars.
                g.spriteBatch.Draw(bgTex, new Rectangle(0, 0, screenWidth, workingScreenHeight), srcRect, Color.White);
            }

            Rectangle dwrect = new Rectangle(black_bar_x, black_bar_y ,innerWidth, innerHeight);
            g.spriteBatch.Draw(rt2dLetterbox, dwrect, Color.White);

            g.spriteBatch.End();
        }

    }
}
