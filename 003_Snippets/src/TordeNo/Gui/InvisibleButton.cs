/*
 * Registers a tap area with MenuGenerator without drawing a button. With draw set, it also fills
 * the area with a translucent magenta rectangle so the area can be seen on screen.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using Snippets;
using Microsoft.Xna.Framework.Graphics;

namespace TordeNo.Gui
{
    class InvisibleButton
    {
        public static void place(string menuID, Rectangle rect, bool draw = false)
        {
            place(menuID, rect.X, rect.Y, rect.Width, rect.Height, draw);
        }

        public static void place(string menuID, int x, int y, int width, int height, bool draw = false)
        {
            MenuGenerator.addRectangle(new Rectangle(x, y, width, height), menuID);
            if (draw) {
                RectangleDrawer.draw(g.spriteBatch, new Rectangle(x, y, width, height),
                    new Color(255, 0, 255, 192));
            }
        }
    }
}
