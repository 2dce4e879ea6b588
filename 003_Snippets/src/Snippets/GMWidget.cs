/*
 * Base for menu widgets, where a rectangle decides which screen points belong to the widget.
 * Gestures routed through receiveGesture reach the subclass's OnGesture relative to that
 * rectangle's top-left corner. Subclasses supply Update, Draw and the gesture handling, and must
 * set hitRegion, which starts as an all-zero rectangle that contains no point.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

using System;

namespace Snippets
{
    abstract class GMWidget
    {
        public String id = "";

        protected Rectangle hitRegion;

        public abstract void Update(TordeNoTime gameTime);
        public abstract void Draw(TordeNoTime gameTime);
        public abstract void OnGesture(GestureType gs,int x,int y);

        public string getID()
        {
            return id;
        }

        /// <summary>
        /// Left and top edges are inside, right and bottom are not: for Left 10 and Width 20, x
        /// from 10 to 29 hits.
        /// </summary>
        public bool hitInside(float x, float y)
        {
            if (x < hitRegion.Left)
            {
                return false;
            }
            if (x >= hitRegion.Right)
            {
                return false;
            }
            if (y < hitRegion.Top)
            {
                return false;
            }

            if (y >= hitRegion.Bottom)
            {
                return false;
            }
            return true;
        }

        public void receiveGesture(GestureType type, int x, int y)
        {
            x -= hitRegion.Left;
            y -= hitRegion.Top;
            OnGesture(type, x, y);
        }
    }
}
