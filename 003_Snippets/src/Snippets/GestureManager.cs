/*
 * Collects each frame's input into gestureList and a current TouchCollection, merging real
 * touch-panel gestures with gestures and touches simulated from the mouse. Update clears the list,
 * runs the mouse simulation, then reads the touch panel. Both append to the same list, with
 * positions converted to GUI coordinates by CoordConv. The mouse code compares against lastMS, the
 * state from the previous Update, so lastMS may only be replaced after both simulation steps have
 * used it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

using System;
using System.Collections.Generic;
using System.Linq;

namespace Snippets
{
    static class GestureManager
    {
        public static void setupOffsetWindowsPhone(string screenType, int majorVersion)
        {
        }


        /// <summary>
        /// Holds only the gestures of the latest Update; cleared at its start.
        /// </summary>
        public static List<GestureSample> gestureList = new List<GestureSample>();

        static MouseState lastMS = Mouse.GetState();

        private static bool dragging = false;
        /// <summary>
        /// Incremented on each simulated press, so every press-to-release sequence gets its own
        /// touch id.
        /// </summary>
        private static int currentTouchID = 0;

        private static bool _hasTouchPanelBeenUsed = false;
        private static int extraYOffset = 0;

        /// <summary>
        /// Subtracting the converted origin removes whatever the conversion yields for point zero,
        /// leaving a distance in GUI units rather than a position.
        /// </summary>
        private static Vector2 screenDeltaToGame(Vector2 screenPos)
        {
            var a0 = CoordConv.screenToGUI(Vector2.Zero);
            var a1 = CoordConv.screenToGUI(screenPos);

            return a1 - a0;
        }

        public static bool hasTouchPanelBeenUsed()
        {
            return _hasTouchPanelBeenUsed;
        }

        /// <summary>
        /// Drains pending touch-panel gestures without recording them, so they never reach
        /// gestureList.
        /// </summary>
        public static void ClearGestures()
        {
            while (TouchPanel.IsGestureAvailable)
            {
                TouchPanel.ReadGesture();
            }
        }

        private static void receiveTouchPanelGestures()
        {
            while (TouchPanel.IsGestureAvailable)
            {
                var gesture = TouchPanel.ReadGesture();
                // Position is rebuilt in GUI coordinates; Position2 keeps the panel's value plus
                // the Y offset.
                gesture = new GestureSample(gesture.GestureType, gesture.Timestamp,
                    CoordConv.screenToGUI(new Vector2(gesture.Position.X, gesture.Position.Y)) + new Vector2(0, extraYOffset),
                    gesture.Position2 + new Vector2(0, extraYOffset), gesture.Delta, gesture.Delta2);

                gestureList.Add(gesture);

                _hasTouchPanelBeenUsed = true;
            }
        }


        private static void windowsGestureSimulation(MouseState ms)
        {
            // Starts from an empty collection; updateTouchPanelStateWindows replaces it only when
            // the left button is or was down.
            currentTouchCollection = new TouchCollection();

            // Press edge (released last frame, pressed now) gives one Tap at the press point;
            // Position2 keeps the raw screen point.
            if (ms.LeftButton == ButtonState.Pressed && lastMS.LeftButton == ButtonState.Released)
            {
                var pt = new GestureSample(GestureType.Tap, TimeSpan.Zero,
                    CoordConv.screenToGUI(new Vector2(ms.X, ms.Y)),
                    new Vector2(ms.X, ms.Y),
                   Vector2.Zero, Vector2.Zero);

                gestureList.Add(pt);
            }

            if (ms.LeftButton == ButtonState.Pressed && lastMS.LeftButton == ButtonState.Pressed)
            {
                // Set on any held frame even without movement, so a press held for two frames and
                // then released yields DragComplete.
                dragging = true;

                var delta = new Vector2(ms.X - lastMS.X, ms.Y - lastMS.Y);
                if (delta != Vector2.Zero)
                {
                    var dr = new GestureSample(GestureType.FreeDrag, TimeSpan.Zero,
                        CoordConv.screenToGUI(new Vector2(ms.X, ms.Y)),
                        new Vector2(ms.X, ms.Y),
                       screenDeltaToGame(delta), Vector2.Zero);

                    gestureList.Add(dr);
                }
            }

            // Release edge after a hold; the delta covers only the last frame's movement.
            if (dragging && ms.LeftButton == ButtonState.Released && lastMS.LeftButton == ButtonState.Pressed)
            {
                dragging = false;

                var delta = new Vector2(ms.X - lastMS.X, ms.Y - lastMS.Y);
                var ds = new GestureSample(GestureType.DragComplete, TimeSpan.Zero,
                              CoordConv.screenToGUI(new Vector2(ms.X, ms.Y)),
                              new Vector2(ms.X, ms.Y),
                             screenDeltaToGame(delta), Vector2.Zero);

                gestureList.Add(ds);
            }


            // Holding the right button stands in for a pinch, emitted on every held frame even
            // with zero delta.
            if (ms.RightButton == ButtonState.Pressed && lastMS.RightButton == ButtonState.Pressed)
            {
                var delta = new Vector2(ms.X - lastMS.X, ms.Y - lastMS.Y);
                var dr = new GestureSample(GestureType.Pinch, TimeSpan.Zero,
                     CoordConv.screenToGUI(new Vector2(ms.X, ms.Y)), Vector2.Zero,
                    screenDeltaToGame(delta), Vector2.Zero);

                gestureList.Add(dr);
            }
        }


        private static TouchCollection currentTouchCollection;

        static void updateForMouseControl()
        {
            MouseState ms = Mouse.GetState();

            windowsGestureSimulation(ms);

            updateTouchPanelStateWindows(ms);

            lastMS = ms;
        }

        static void updateForTouchControl()
        {
            receiveTouchPanelGestures();
            currentTouchCollection = TouchPanel.GetState();
        }

        public static void Update(TordeNoTime gt)
        {//Exceptions here make no sense because its update. But I know is problematic in some phone models.
            // An exception ends the frame's collection early; gestures already added stay in the
            // list.
            try
            {
                gestureList.Clear();

                #region External Touch Controls (Keyboard, Pad, etc.)
                updateForMouseControl();

                // The mouse result is kept so that an empty touch-panel state does not wipe out
                // the simulated touches.
                var oldtc = currentTouchCollection;
                updateForTouchControl();

                if (currentTouchCollection.Count <= 0)
                {
                    currentTouchCollection = oldtc;
                }
                #endregion
            }
            catch
            { }
        }

        // Simulating windows phone touch panel
        private static void updateTouchPanelStateWindows(MouseState ms)
        {
            List<TouchLocation> tlc = new List<TouchLocation>();


            bool leftButton = ms.LeftButton == ButtonState.Pressed;

            bool lastLeftButton = lastMS.LeftButton == ButtonState.Pressed;

            Vector2 pos = new Vector2(ms.X, ms.Y);

            if (!leftButton && !lastLeftButton)
            {
                return;
            }

            // On the press frame only Pressed is emitted, since Moved needs the button down in the
            // previous frame too.
            if (leftButton && !lastLeftButton)
            {//Pressed
                tlc.Add(new TouchLocation(
                           ++currentTouchID, TouchLocationState.Pressed, pos));
            }

            if (leftButton)
            {
                if (lastLeftButton)
                {//Moved
                    tlc.Add(new TouchLocation(currentTouchID,
                        TouchLocationState.Moved, pos));
                }
            }


            if (!leftButton)
            {
                if (lastLeftButton)
                {//Released
                    tlc.Add(new TouchLocation(currentTouchID,
                        TouchLocationState.Released, pos));
                }
            }

            currentTouchCollection = new TouchCollection(tlc.ToArray());

        }

        public static TouchCollection getTouchState()
        {
            return currentTouchCollection;
        }


    }

}
