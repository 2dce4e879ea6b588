/*
 * Drives a menu screen. update first runs the shared MenuManager menu update, then passes the
 * position of every tap gesture from GestureManager to buttonChecker. init, buttonChecker and
 * render have empty bodies, so taps currently produce no visible effect here.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;

using Snippets;

namespace TordeNo
{
    class MenuOptionsSound
    {

        public static void init() {
        }

        /// <summary>
        /// Returns true when pos.Y lies in the half-open band y1 &lt;= Y &lt; y2. The X coordinate
        /// is not tested, so a band spans the full width.
        /// </summary>
        static bool tapInside(int y1, int y2, Vector2 pos) {
            if (pos.Y < y1) return false;
            if (pos.Y >= y2) return false;
            return true;
        }

        public static void buttonChecker(Vector2 pos) {
        }

        public static void update(TordeNoTime gameTime) {
            MenuManager.updateMenu(gameTime);

            foreach (GestureSample gesture in GestureManager.gestureList) {
                if (gesture.GestureType == GestureType.Tap) {
                    buttonChecker(gesture.Position);
                }
            }
        }


        public static void render(TordeNoTime gameTime) {
        }
    }
}
