using System;
using System.Collections.Generic;
using System.Linq;
using Snippets;

namespace TordeNo
{
    /// <summary>
    /// Draws sprites from g.spriteSheet. Entries are indexed by SpriteEnum value, and positions are
    /// in unscaled game pixels.
    /// </summary>
    class SpriteManager
    {
        #region Sprite Management

        List<SpriteInfo> spriteList = new List<SpriteInfo>();


        /// <summary>
        /// Posar en cache la llista de sprites a utilitzar (agafada dels recursos, es un array de enters)
        /// </summary>
        /// <param name="llistaEnters"></param>
        public void setupSpriteList(int[] llistaEnters)
        {
            int i;
            SpriteInfo si = new SpriteInfo();

            // Clearing first makes a second setup replace the list instead of appending to it.
            spriteList.Clear();

			// Six ints per sprite: px, py, width, height, rpx, rpy. The array length must be a
			// multiple of 6, or the last partial record reads past the end.
			for ( i = 0; i < llistaEnters.Count(); i+=6)
			{
                si = new SpriteInfo();
                si.px = llistaEnters[i];
                si.py = llistaEnters[i + 1];
                si.width = llistaEnters[i + 2];
                si.height = llistaEnters[i + 3];
                si.rpx = llistaEnters[i + 4];
                si.rpy = llistaEnters[i + 5];

                spriteList.Add(si);
            }
        }


        /// <summary>
        /// Treure un sprite del spriteSheet per la posicio indicada de la pantalla de joc
        /// </summary>
        /// <param name="px">Posicio de la baldosa en pixels relatius a la pantalla de joc</param>
        /// <param name="py"></param>
        /// <param name="eSprite">Sprite a dibuixar</param>
        public void blitSprite(int px, int py, SpriteEnum eSprite, float depth)
        {
            int spindex = (int)eSprite;
            // Enum values beyond the loaded list draw nothing.
            if (spindex >= spriteList.Count()) return;

            Microsoft.Xna.Framework.Rectangle originalSprite = new Microsoft.Xna.Framework.Rectangle(0, 0, 0, 0);
            Microsoft.Xna.Framework.Rectangle displayRectangle = new Microsoft.Xna.Framework.Rectangle(0, 0, 0, 0);


            SpriteInfo spriteInfo = spriteList[spindex];
            originalSprite.X = spriteInfo.px;
            originalSprite.Y = spriteInfo.py;
            originalSprite.Width = spriteInfo.width;
            originalSprite.Height = spriteInfo.height;

            // The anchor is subtracted before scaling. For example, px 100, rpx 8 and scale 2 give
            // X = 184.
            displayRectangle.X = (px - spriteInfo.rpx) * g.scale;
            displayRectangle.Y = (py - spriteInfo.rpy) * g.scale;
            displayRectangle.Width = spriteInfo.width * g.scale;
            displayRectangle.Height = spriteInfo.height * g.scale;

            // renderYStart is added after scaling, so it is in screen pixels.
            displayRectangle.Y += g.renderYStart;

            g.spriteBatch.Draw(g.spriteSheet, displayRectangle, originalSprite, Microsoft.Xna.Framework.Color.White);
        }

        /// <summary>
        /// Treure un sprite del spriteSheet per la posicio indicada de la pantalla de joc aplicant un alpha
        /// </summary>
        /// <param name="px">Posicio de la baldosa en pixels relatius a la pantalla de joc</param>
        /// <param name="py"></param>
        /// <param name="eSprite">Sprite a dibuixar</param>
        public void blitSpriteAlpha(int px, int py, SpriteEnum eSprite, int alpha, float depth)
        {
            int spindex = (int)eSprite;
            if (spindex >= spriteList.Count()) return;

            Microsoft.Xna.Framework.Rectangle originalSprite = new Microsoft.Xna.Framework.Rectangle(0, 0, 0, 0);
            Microsoft.Xna.Framework.Rectangle displayRectangle = new Microsoft.Xna.Framework.Rectangle(0, 0, 0, 0);


            SpriteInfo spriteInfo = spriteList[spindex];
            originalSprite.X = spriteInfo.px;
            originalSprite.Y = spriteInfo.py;
            originalSprite.Width = spriteInfo.width;
            originalSprite.Height = spriteInfo.height;

            displayRectangle.X = (px - spriteInfo.rpx) * g.scale;
            displayRectangle.Y = (py - spriteInfo.rpy) * g.scale;
            displayRectangle.Width = spriteInfo.width * g.scale;
            displayRectangle.Height = spriteInfo.height * g.scale;

            displayRectangle.Y += g.renderYStart;

            // RGB equals alpha to suit premultiplied blending, so alpha 128 (range 0 to 255) draws
            // the sprite at about half strength.
            g.spriteBatch.Draw(g.spriteSheet, displayRectangle, originalSprite, new Microsoft.Xna.Framework.Color(alpha, alpha, alpha, alpha));

        }

        /// <summary>
        /// Treure un sprite del spriteSheet per la posicio indicada de la pantalla de joc aplicant un alpha
        /// </summary>
        /// <param name="px">Posicio de la baldosa en pixels relatius a la pantalla de joc</param>
        /// <param name="py"></param>
        /// <param name="eSprite">Sprite a dibuixar</param>
        public void blitSpriteAlphaColorize(int px, int py, SpriteEnum eSprite, Microsoft.Xna.Framework.Color colorWithAlpha, float depth, bool vibrate)
        {
            int spindex = (int)eSprite;
            if (spindex >= spriteList.Count()) return;

            Microsoft.Xna.Framework.Rectangle originalSprite = new Microsoft.Xna.Framework.Rectangle(0, 0, 0, 0);
            Microsoft.Xna.Framework.Rectangle displayRectangle = new Microsoft.Xna.Framework.Rectangle(0, 0, 0, 0);


            SpriteInfo spriteInfo = spriteList[spindex];
            originalSprite.X = spriteInfo.px;
            originalSprite.Y = spriteInfo.py;
            originalSprite.Width = spriteInfo.width;
            originalSprite.Height = spriteInfo.height;

            displayRectangle.X = (px - spriteInfo.rpx) * g.scale;
            displayRectangle.Y = (py - spriteInfo.rpy) * g.scale;
            displayRectangle.Width = spriteInfo.width * g.scale;
            displayRectangle.Height = spriteInfo.height * g.scale;

            displayRectangle.Y += g.renderYStart;

            // With vibrate, a random rotation in radians is applied about the top-left origin.
            // Layer depth is 1 - depth / 64, so depth 0 gives 1, 32 gives 0.5 and 64 gives 0,
            // which means depth must stay within 0 to 64.
            g.spriteBatch.Draw(g.spriteSheet, displayRectangle, originalSprite, colorWithAlpha, vibrate ? cpp.fRand() : 0, new Microsoft.Xna.Framework.Vector2(0, 0),
                Microsoft.Xna.Framework.Graphics.SpriteEffects.None, 1 - depth / 64);

        }

        #endregion
    }
}
