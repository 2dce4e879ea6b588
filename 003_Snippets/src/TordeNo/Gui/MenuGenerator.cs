using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using Snippets;

namespace TordeNo.Gui
{

    /**
     * Generate menus with finger push areas
     */
    class MenuGenerator
    {
        // Call this from Draw.
        // When drawing a button (for example in DrawMainMenu) must call MenuGenerator.addRectangle
        public static void RtDraw()
        {
            // Only rectangles added since the last clear can be tapped, so every button must be
            // added again each frame.
            optionList.Clear();
        }


        public static void addRectangle(Rectangle rect, string id)
        {
            RtMenuOption options = new RtMenuOption();

            options.rect = rect;
            options.id = id;

            optionList.Add(options);
        }

        // Check if one of the installed menus have been pressed
        // Returns true if the user has pressed it, and gives the selected menu on the value
        // of "choosenOption"
        public static bool RtUpdate(out string choosenOption)
        {
            // Stays null when no tap lands inside an option.
            choosenOption = null;

            // Only Tap gestures count. The first hit returns at once, and any later gestures in
            // the list are ignored.
            foreach (var gesture in GestureManager.gestureList) {
                // loop through all gestures
                if (gesture.GestureType == GestureType.Tap) {

                    // Options are checked in the order they were added, so where areas overlap the
                    // earliest one wins.
                    foreach (RtMenuOption options in optionList) {
                        // tap pressed. Check if we're inside "rect".
                        if (options.rect.X <= gesture.Position.X && options.rect.Y <= gesture.Position.Y &&
                            options.rect.X + options.rect.Width >= gesture.Position.X &&
                            options.rect.Y + options.rect.Height >= gesture.Position.Y) {
                            choosenOption = options.id;
                            return true;

                        }

                    }
                }
            }
            return false;
        }

        private static List<RtMenuOption> optionList = new List<RtMenuOption>();

        /**
         * selectable area of the screen corresponding to one option.
         */
        [DebuggerDisplayAttribute("id={id} {rect}")]
        class RtMenuOption
        {
            public Rectangle rect;
            public string id;
        }
     }
}
