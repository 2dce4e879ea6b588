/*
 * Shows a scrollable single-column list of Time Attack level groups of five and starts the group
 * the player taps. init places the list around the last chosen group. update applies drag, flick
 * and wheel scrolling, clamps the offset, and hit-tests taps once momentum fades. render draws the
 * same rectangles from getItemRenderPosition under a scissor region that keeps them below the
 * title. Row j covers levels 5j to 5j+4, and selecting it sets g.level to 5j.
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
    class MenuSelectLevelTimeAttack
    {
        /// <summary>
        /// 40 rows of one column, covering levels 0 to 199 in groups of five.
        /// </summary>
        static int nColumns = 1;
        static int nLevels = 40;
        static int fullRowHeight = 40;


        static float renderPosY;
        static float speedY;

        static int lastMouseWheelValue;

        public static void init() {
            // Starts with the last chosen group 400 units down from the top of the scrolled view.
            // update clamps the offset on its first frame.
            renderPosY = getItemRenderPosition(g.lastLevelSelectedTA, true).Y - 400;
            speedY = 0;
            lastMouseWheelValue = Mouse.GetState().ScrollWheelValue;
        }

        /// <summary>
        /// Half-open test: the left and top edges count as inside and the right and bottom edges do
        /// not.
        /// </summary>
        static bool pointInside(Vector2 point, Rectangle rect) {
            if (point.X < rect.X) return false;
            if (point.Y < rect.Y) return false;
            if (point.X >= rect.Right) return false;
            if (point.Y >= rect.Bottom) return false;

            return true;
        }

        public static void updateMenuSelectLevel(TordeNoTime gameTime) {
            int i;

            bool tap = false;
            Vector2 tapPos = new Vector2();

            if (g.backPressed) {
                g.backPressed = false;

                GameMenu.setPreviousMenu();
                return;
            }

            foreach (GestureSample gesture in GestureManager.gestureList) {
                if (gesture.GestureType == GestureType.Flick) {
                    // Flick speed is scaled by 0.001 here, so a flick with a vertical delta of
                    // -2000 adds 2 to speedY.
                    speedY -= gesture.Delta.Y * 0.001f;

                }

                if (gesture.GestureType == GestureType.VerticalDrag) {
                    renderPosY -= gesture.Delta.Y;
                }

                if (gesture.GestureType == GestureType.Tap) {
                    tapPos = gesture.Position;
                    tap = true;
                }
            }

            {
                MouseState mouseState = Mouse.GetState();

                int scrollVal = lastMouseWheelValue - mouseState.ScrollWheelValue;
                lastMouseWheelValue = mouseState.ScrollWheelValue;

                renderPosY += scrollVal / 4;

                // Momentum uses totalMilis / 1000 as its time factor and decays by 5% per frame.
                // Taps are accepted only once the absolute value of speedY is below 0.01.
                renderPosY += (float)(speedY * gameTime.totalMilis / 1000);
                speedY *= 0.95f;

                if(renderPosY < 0) renderPosY = 0;

                Rectangle lastPos = getItemRenderPosition(nLevels - 1, true);
                // Scrolling stops when the last row's bottom is 32 units above the bottom of the
                // screen.
                if (renderPosY > lastPos.Bottom - g.guiHeight + 32) renderPosY = lastPos.Bottom - g.guiHeight + 32;


                if (System.Math.Abs(speedY) < 0.01f) {
                    if (tap && tapPos.Y > 150 && tapPos.Y < g.guiHeight) {
                        for (i = 0; i < nLevels; i++) {


                            Rectangle pos = getItemRenderPosition(i);

                            if (pointInside(tapPos, pos)) {
                                // Rows past the highest Time Attack group reached are locked, and
                                // tapping one only plays a sound.
                                if (i > g.maxLevelReachedTimeAttack) {
                                    Sound.playSfx(Sound.sndSmall);
                                } else {
                                    g.lastLevelSelectedTA = i;
                                    Sound.playSfx(Sound.sndGeneric);
                                    // Row i starts at level i * 5, so row 3 starts level 15. The
                                    // results screen later sends (level - 1) rounded down to such
                                    // a multiple of five.
                                    g.level = i * 5;
                                    g.status = FSMStatus.FSM_INIT_LEVEL;
                                }

                            }
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Draws the title, then the visible rows clipped to the area from y 152 down. Locked rows
        /// are red with white text.
        /// </summary>
        public static void renderSelectLevel() {
            int i, j;

            Rectangle pos = new Rectangle();
            pos.X = 24 * g.scale;
            pos.Y = 4 * g.scale + g.renderYStart;
            pos.Width = 192 * g.scale;
            pos.Height = 32 * g.scale;

            g.spriteBatch.Draw(g.menuButton, pos, null, Color.White);
            g.ingameFont.setDefaultColor(Color.Black);
            g.ingameFont.print(g.spriteBatch, pos.X + pos.Width / 2,
                                              pos.Y + 14, "Select level"
                                              , PrintFlags.Center | PrintFlags.Middle);



            g.spriteBatch.End();
            Tools.beginGuiSpriteBatch(SpriteSortMode.Immediate, null, null, null, g.game.scissorState);


            string str;
            Color color, tc;

            
            int ScissorMargin = 152;
            g.GraphicsDevice.ScissorRectangle = CoordConv.guiToViewport(new Rectangle(0, ScissorMargin, g.guiWidth, g.guiHeight - ScissorMargin));


            for (j = 0; j < nLevels / nColumns; j++) {
                for (i = 0; i < nColumns; i++) {
                    
                    pos = getItemRenderPosition(i + j * nColumns);


                    if (pos.Bottom < 0 || pos.Top > g.guiHeight) continue;

                    if (j > g.maxLevelReachedTimeAttack) {
                        color = Color.Red;
                        tc = Color.White;
                    } else {
                        color = Color.White;
                        tc = Color.Black;
                    }
                    
                    
                    // Labels show the level range of the row, so row 2 reads "10-14".
                    str = "" + (j * 5) + "-" + ((j + 1) * 5 - 1);

                    g.guiSpriteBatch.Draw(g.menuButton, pos, null, color);
                    g.ingameFont.setDefaultColor(tc);
                    g.ingameFont.print(g.guiSpriteBatch, pos.X + pos.Width / 2,
                                                      pos.Y + 10, str
                                                      , PrintFlags.Center | PrintFlags.Middle);
                }
            }
            g.guiSpriteBatch.End();
        }


        static Rectangle getItemRenderPosition(int nLevel) {
            return getItemRenderPosition(nLevel, false);
        }

        /// <summary>
        /// Every row is a 240-wide button centred horizontally, and only y depends on the index.
        /// Row 2 at scale 1 is at 48 + 80 = 128 plus renderYStart. The scroll offset is subtracted
        /// from that unless absoluteRenderPos is set.
        /// </summary>
        static Rectangle getItemRenderPosition(int nLevel, bool absoluteRenderPos) {
            Rectangle itemPos = new Rectangle();
            int nRow = nLevel / nColumns;

            itemPos.Width = 240;
            itemPos.X = (g.guiWidth - itemPos.Width) / 2;

            itemPos.Y = (48 + nRow * fullRowHeight) * g.scale + g.renderYStart;

            itemPos.Height = 28 * g.scale;

            if (!absoluteRenderPos) {
                itemPos.Y -= (int)renderPosY;
            }

            return itemPos;
        }
    }
}
