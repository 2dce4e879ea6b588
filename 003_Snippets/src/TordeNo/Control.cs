/*
 * Turns mouse and touch input into a horizontal target xPos on a 240-unit scale, plus pause and
 * doubleClick flags. update reads the mouse first and touch second, so a touch in the same frame
 * overrides the mouse position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Snippets;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Input;

namespace TordeNo
{
    static class Control
    {
        public static int xPos = -1;
        public static bool doubleClick = false;

        static int lastWindowsMouseX = -1;
        static double lastClickTick = 0;

        static MouseState lastMouseState;
        static void controlMouseWindows()
        {
            MouseState currentMouseState = Mouse.GetState();
            // On the press edge of the left button, a press less than 400 after the previous one
            // on g.tordeNoTime.totalMilis sets doubleClick. Any press while paused resumes the
            // game with a 3.0 countdown.
            if (currentMouseState.LeftButton == ButtonState.Pressed && lastMouseState.LeftButton == ButtonState.Released)
            {
                if (g.tordeNoTime.totalMilis - Control.lastClickTick < 400)
                {
                    doubleClick = true;
                }
                Control.lastClickTick = g.tordeNoTime.totalMilis;

                if (g.pauseMode)
                {
                    g.pauseMode = false;
                    g.pauseCountBack = 3.0f;
                }

            }

            Vector2 v1 = Snippets.Tools.screenToGui(new Vector2(currentMouseState.X, currentMouseState.Y));
            // The GUI-space x is rescaled to 0..240, so a point halfway across g.guiWidth gives
            // 120.
            int x = (int)(240.0f * v1.X / g.guiWidth);
            // xPos follows the mouse only when it moves, so a still mouse does not override touch
            // input.
            if (x != lastWindowsMouseX)
            {
                xPos = x;
            }
            
            lastMouseState = currentMouseState;
            lastWindowsMouseX = x;
        }

        static List<int> llistaTemporalX = new List<int>();
        static int lastTouchPosX = -1;
        /// <summary>
        /// With several touches, the one nearest the last used touch x is taken; no touches returns
        /// -1, which touchControl ignores.
        /// </summary>
        static int decideixX(TouchCollection coll)
        {
            int x;
            
            llistaTemporalX.Clear();

            foreach (TouchLocation tl in coll)
            {
                var v2 = Snippets.Tools.screenToGui(tl.Position);
                x = (int)(240.0f * v2.X / g.guiWidth);
                llistaTemporalX.Add(x);
            }

            if (llistaTemporalX.Count() == 0)
                return -1;

            if (llistaTemporalX.Count() == 1)
                return llistaTemporalX[0];

            int dist;
            int index = -1;
            int minDist = 9999;
            for (int i = 0; i < llistaTemporalX.Count(); i++)
            {
                dist = System.Math.Abs(llistaTemporalX[i] - lastTouchPosX);
                if (index == -1 || dist < minDist)
                {
                    index = i;
                    minDist = dist;
                }
            }
            return llistaTemporalX[index];
        }

        /// <summary>
        /// Tap positions are raw screen coordinates, not converted to GUI space. While paused, any
        /// tap resumes with a 3.0 countdown. Otherwise a tap with Y below 400 toggles pause and one
        /// with Y above 700 sets doubleClick. disablePauseTopScreenCheck blocks both pause changes.
        /// </summary>
        static void checkTaps()
        {
            foreach (var gesture in GestureManager.gestureList)
            {
                if (gesture.GestureType == GestureType.Tap)
                {
                    if (g.pauseMode)
                    {
                        if (!g.disablePauseTopScreenCheck)
                        {
                            g.pauseMode = false;
                            g.pauseCountBack = 3.0f;
                        }
                    }
                    else
                    {
                        if (gesture.Position.Y < 400)
                        {
                            if (!g.disablePauseTopScreenCheck)
                            {
                                g.pauseMode = !g.pauseMode;
                            }
                        }
                        else if (gesture.Position.Y > 700)
                        {
                            doubleClick = true;
                        }
                    }
                }
            }

        }

        static void touchControl()
        {
            // Touch is ignored on the purchase and boost screens and when no touch panel is
            // connected.
            if (g.gameStatus == GameStatus.PURCHASE_DIAMONDS_MODE || g.gameStatus == GameStatus.SHOW_BOOST_MODE)
            {
                return;
            }


            if (TouchPanel.GetState().IsConnected==false)
            {
                return;
            }

            TouchCollection touchPanel = GestureManager.getTouchState();

            int x = decideixX(touchPanel);
            if (x != -1)
            {
                xPos = x;
                lastTouchPosX = x;
            }

            checkTaps();

        }

        public static void update()
        {
            controlMouseWindows();
            touchControl();
        }
    }
}
