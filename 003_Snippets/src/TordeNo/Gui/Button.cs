/*
 * Draws a menu button texture with centred black text and registers its rectangle with
 * MenuGenerator under menuID, so a tap inside it can be matched later. The static customColor, set
 * by setCustomColor, tints the texture only when useCustomColor is true, and one value is shared
 * by every call.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Snippets;
using Microsoft.Xna.Framework.Input.Touch;

namespace TordeNo.Gui
{
    /// <summary>
    /// Botó + text.
    /// </summary>
    class Button
    {
        static Color customColor;

        public static void setCustomColor(Color col)
        {
            customColor = col;

        }

        public static void drawButton(string menuID, string text, SpriteBatch spr, int x, int y, int forcedSize = 0, bool useCustomColor = false)
        {
            KFont2 FontMenu = g.ingameFont;

            int width = 280; // width

            if (forcedSize > 0)
                width = forcedSize;

            // Centred on x with its top at y and 60 pixels high; with x = 240 and the default
            // width of 280, the left edge is 100.
            Rectangle rect = new Rectangle(x - width / 2, y, width, 60);
            Color color = Color.White;

            if (useCustomColor)
                color = customColor;
           
            spr.Draw(g.menuButton, rect, color);

            x -= width / 2;

            // Integer arithmetic: with a font height of 15, (29 - 15) / 2 + 6 gives a text offset
            // of 13 pixels below y.
            int yText = (29 - FontMenu.getFontHeight()) / 2 + 5 + 1;
            FontMenu.setDefaultColor(Color.Black);
            FontMenu.print(spr, x + width / 2, y + yText, text, PrintFlags.JustifyXCenter | PrintFlags.JustifyYCenter);

            MenuGenerator.addRectangle(rect, menuID);
        }
    }
}
