using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Snippets;

namespace TordeNo.Gui
{
    class OptionButton
    {
        /**
         * Return the width of the button/text
         */
        public static int drawButton(string menuID, string text, int x, int y)
        {
            return drawButton(menuID, text, x, y, Color.White);
        }

        /// <summary>
        /// Draws g.menuButton stretched to width by height, centred on x, and prints text at scale
        /// 1.8 in the given colour, with its centre 30 pixels below y. A width or height of -1
        /// means the texture's own size. Returns the drawn width.
        /// </summary>
        public static int drawButton(string menuID, string text, int x, int y, Color color, int width = -1, int height = -1)
        {
            Rectangle rect;

            KFont2 font = g.ingameFont;

            rect = new Rectangle(0, 0, g.menuButton.Width, g.menuButton.Height);

            if (width == -1)
                width = rect.Width;
            

            if (height == -1)
                height = rect.Height;

            x -= width / 2;

            g.spriteBatch.Draw(g.menuButton, new Rectangle(x, y, width, height), rect, Color.White);

            font.setDefaultColor(color);
            font.setScale(1.8f);
            font.print(g.spriteBatch, x + width / 2 + 1, y + 30, text, PrintFlags.JustifyXCenter | PrintFlags.JustifyYCenter);

            // The tap area keeps the drawn top-left corner but is 8 pixels narrower and shorter,
            // so a 280 by 60 button gets a 272 by 52 tap area.
            InvisibleButton.place(menuID, x, y, width - 8, height - 8, false);

            return width;
        }
    }
}
