/*
 * Draws filled rectangles by stretching one shared 8x8 all-white texture over the target rectangle
 * and tinting it with the given color; createTexture must run with a non-null device before any
 * draw.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Snippets
{
    public static class RectangleDrawer
    {
        public static Texture2D rectTex;

        // crea un quadradet blanc de 8x8 per després poder dibuixar rectangles a diferents escales
        public static void createTexture(GraphicsDevice dev)
        {
            if (dev == null)
            {
                return;
            }
            rectTex = new Texture2D(dev, 8, 8);
            Color[] pixels = new Color[8 * 8];
            for (int i = 0; i < 8 * 8; i++)
            {
                pixels[i] = Color.White;
            }
            rectTex.SetData(pixels);
        }

        /// <summary>
        /// A depth of -1 selects the overload without layer depth; any other value goes to the full
        /// overload with no rotation or origin.
        /// </summary>
        public static void draw(SpriteBatch batch, Rectangle rect, Color col, float depth = -1f)
        {
            if (depth == -1f)
            {
                batch.Draw(rectTex, rect, col);
            }
            else
            {
                batch.Draw(rectTex, rect, null, col, 0, Vector2.Zero, SpriteEffects.None, depth);
            }
        }
    }
}
