/*
 * Turns tap gestures delivered to a widget into an OnTap event carrying the widget-relative
 * coordinates, while every other gesture type is ignored and Update does nothing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;

namespace Snippets
{
    abstract class GMButton : GMWidget
    {
        public delegate void ButtonCallback(int x, int y);
        public event ButtonCallback OnTap;

        public override void Update(TordeNoTime gameTime)
        {

        }


        public override void OnGesture(GestureType gs, int x, int y)
        {
            if (gs == GestureType.Tap)
            {
                if (OnTap != null)
                {
                    OnTap(x, y);
                }
            }
        }


    }
}
