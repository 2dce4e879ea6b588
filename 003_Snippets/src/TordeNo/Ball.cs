/*
 * Simulates one ball in 16.16 fixed point: x, y, vx and vy hold pixels shifted left by 16, so
 * every pixel test uses x >> 16. Each live call splits the frame's movement into four substeps.
 * After each substep it resolves brick hits, wall bounces and the paddle through
 * g.pal.processOneBall. processBrickCollision gathers brick overlaps and passes them to the one-
 * or two-brick handlers, which reflect the ball and call Brick.hit with a strength set by the
 * fake-ball and mega-ball states. While the mega-ball state is on, live also records a position
 * trail that render draws behind the ball.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Snippets;

namespace TordeNo
{
    class Ball
    {
        public int x;
        public int y;
        public int vx;
        public int vy;
        /// <summary>
        /// Above zero, fakeBall counts up: each brick hit and each unpaused rendered frame
        /// increments it, and render clears it once it passes 500.
        /// </summary>
        public int fakeBall;
        public bool attached;
        /// <summary>
        /// Above zero, the ball passes through bricks without bouncing and hits them with strength
        /// 999. live also sets it to 2 when g.tempsSenseTocarPal exceeds 900.
        /// </summary>
        public int megaBall;
        public int radi = 4;

        public int lastX;
        public int lastY;
        /// <summary>
        /// Maximum number of trail positions kept in lastPositionList.
        /// </summary>
        public const int rastreLen = 11;
        /// <summary>
        /// Trail of raw fixed-point positions, oldest first, added once per live call while
        /// megaBall is positive.
        /// </summary>
        public List<Vector2> lastPositionList = new List<Vector2>();
        /// <summary>
        /// Rolling record of the last four brick checks: the single brick hit, or null for no hit
        /// or a double hit.
        /// </summary>
        private List<Brick> lastFrameTouch = new List<Brick>();

        public Ball()
        {
            x = y = vx = vy = 0;
            // A new ball starts attached; live keeps it in place only while g.pal.sticky is also
            // true.
            attached = true;
            megaBall = 0;
            fakeBall = 0;
        }
         /// <summary>
         /// Zero turns the mega ball off and drops its trail. Any other value restarts it, clearing
         /// the trail only if it was already active, and stores how many bricks are in play at that
         /// moment.
         /// </summary>
         public void setMegaBall(int value)
        {
            if (value == 0)
            {
                lastPositionList.Clear();
                megaBall = 0;
            }
            else
            {
                if (megaBall > 0)
                {
                    lastPositionList.Clear();
                }

                megaBall = value;
                this.megaBallBricks = g.brickContainer.getIngameBricks();
            }
        }

        public int megaBallBricks;

        void process1BrickCollision(Brick br)
        {
            int dx, dy;
            bool leftrightHit = false;
            // Classifies the hit by which quarter of the 20 by 12 brick the ball centre lies in,
            // relative to the brick's centre. In each quarter, dx is the gap to the nearer side
            // edge and dy the gap to the nearer top or bottom edge, and a larger dx means the ball
            // came from the side.
            var ix = x >> 16;
            var iy = y >> 16;
            var x2 = br.x + 10; // 20/2
            var y2 = br.y + 6; // 12/2

            if (ix < x2 && iy < y2)
            {
                dx = br.x - ix;
                dy = br.y - iy;
                if (dx > dy)
                {
                    leftrightHit = true;
                }
                else
                {
                    leftrightHit = false;
                }
            }
            else if (ix >= x2 && iy < y2)
            {
                dx = ix - (br.x + 20); // ix - x2
                dy = br.y - iy;
                if (dx > dy)
                {
                    leftrightHit = true;
                }
                else
                {
                    leftrightHit = false;
                }
            }
            else if (ix < x2 && iy >= y2)
            {
                dx = br.x - ix;
                dy = iy - (br.y + 12);
                if (dx > dy)
                {
                    leftrightHit = true;
                }
                else
                {
                    leftrightHit = false;
                }
            }
            else if (ix >= x2 && iy >= y2)
            {
                dx = ix - (br.x + 20);
                dy = iy - (br.y + 12);
                if (dx > dy)
                {
                    leftrightHit = true;
                }
                else
                {
                    leftrightHit = false;
                }
            }

            // Overrides the guess when the velocity rules it out, using the brick's top-left
            // corner. For example, a top-or-bottom verdict while moving up (vy < 0) with the brick
            // top below the ball centre (dy > 0) becomes a side hit. A side verdict while moving
            // left with the brick's left edge to the right of the ball becomes a top-or-bottom
            // hit.
            dx = br.x - (x >> 16);
            dy = br.y - (y >> 16);
            if (!leftrightHit)
            {
                if (vy < 0 && dy > 0)
                {
                    leftrightHit = true;
                }
                if (vy > 0 && dy < 0)
                {
                    leftrightHit = true;
                }
            }
            else
            {
                if (vx < 0 && dx > 0)
                {
                    leftrightHit = false;
                }
                if (vx > 0 && dx < 0)
                {
                    leftrightHit = false;
                }
            }

            // Only a non-mega ball bounces. The chosen velocity component is flipped and the ball
            // is placed radi pixels outside the face it now moves away from. Example: brick y 100
            // with vy now positive gives y = (100 + 12 + 4) << 16.
            if (megaBall <= 0)
            {
                if (!leftrightHit)
                {
                    vy = -vy;
                    if (vy > 0)
                    {
                        y = (br.y + 12 + radi) << 16;
                    }
                    else
                    {
                        y = (br.y - radi) << 16;
                    }
                }
                else
                {
                    vx = -vx;
                    if (vx > 0)
                    {
                        x = (br.x + 20 + radi) << 16;
                    }
                    else
                    {
                        x = (br.x - radi) << 16;
                    }
                }
            }

            // Hit strength is 1 normally and 0 for a fake ball, which takes no life in Brick.hit
            // and advances the fake counter. A mega ball uses 999, which overrides the fake value.
            var explodeType = 1;
            if (fakeBall > 0)
            {
                explodeType = 0;
                fakeBall++;
            }

            if (megaBall > 0)
            {
                explodeType = 999;
            }

            br.hit(explodeType);
        }

        void process2BrickCollision(Brick b1, Brick b2)
        {
            int dx, dy;

            // distx 0 means the bricks share a column, so the ball struck their common side and
            // bounces horizontally. disty 0 means they share a row, so it bounces vertically.
            // Otherwise they touch diagonally and both components flip.
            var distx = cpp.abs(b1.x - b2.x);
            var disty = cpp.abs(b1.y - b2.y);
            if (megaBall <= 0)
            {
                if (distx == 0)
                {
                    vx = -vx;

                    if (vx > 0)
                    {
                        x = (b1.x + 20 + radi) << 16;
                    }
                    else
                    {
                        x = (b1.x - radi) << 16;
                    }
                }
                else if (disty == 0)
                {
                    vy = -vy;

                    if (vy > 0)
                    {
                        y = (b1.y + 12 + radi) << 16;
                    }
                    else
                    {
                        y = (b1.y - radi) << 16;
                    }
                }
                else
                {
                    vy = -vy;
                    vx = -vx;
                }
            }

            // Squared distances from the ball centre to each brick's top-left corner decide which
            // brick of an aligned pair takes the hit.
            dx = (x >> 16) - b1.x;
            dy = (y >> 16) - b1.y;
            var d = dx * dx + dy * dy;

            var dx2 = (x >> 16) - b2.x;
            var dy2 = (y >> 16) - b2.y;
            var d2 = dx2 * dx2 + dy2 * dy2;

            var explodeType = 1;
            if (fakeBall > 0)
            {
                explodeType = 0;
                fakeBall++;
            }

            if (megaBall > 0)
            {
                explodeType = 999;
            }

            // A diagonal pair both take the hit. An aligned pair hits only the brick whose corner
            // is nearer, with b1 winning a tie.
            if (distx != 0 && disty != 0)
            {
                b1.hit(explodeType);
                b2.hit(explodeType);
            }
            else
            {
                if (d > d2)
                {
                    b2.hit(explodeType);
                }
                else
                {
                    b1.hit(explodeType);
                }
            }
        }

        void processBrickCollision()
        {
            int i;
            int cnt = 0;
            Brick br;
            Brick br1 = null;
            Brick br2 = null;

            // Counts every used brick the ball overlaps but keeps only the first as br1 and the
            // last as br2, so a third overlap replaces the second.
            for (i = 0; i < g.brickContainer.brickList.Count(); i++)
            {
                br = g.brickContainer.brickList[i];
                if (br.used)
                {
                    if (br.ballCollision(x >> 16, y >> 16, radi, vx, vy))
                    {
                        if (cnt == 0)
                        {
                            br1 = br;
                        }
                        else
                        {
                            br2 = br;
                        }

                        cnt++;
                    }
                }
            }

            if (cnt > 0)
            {
                if (cnt == 1)
                {
                    process1BrickCollision(br1);
                    lastFrameTouch.Add(br1);
                    if (lastFrameTouch.Count() > 4)
                    {
                        lastFrameTouch.RemoveAt(0);
                    }
                }
                else
                {
                    process2BrickCollision(br1, br2);
                    lastFrameTouch.Add(null);
                    if (lastFrameTouch.Count() > 4)
                    {
                        lastFrameTouch.RemoveAt(0);
                    }
                }
            }
            else
            {
                lastFrameTouch.Add(null);
                if (lastFrameTouch.Count() > 4)
                {
                    lastFrameTouch.RemoveAt(0);
                }
            }
        }

        /// <summary>
        /// Clamps the ball inside the left, right and top play-field edges and reverses the
        /// matching velocity; the bottom edge is not handled here.
        /// </summary>
        void processWallCollision()
        {
            if (x >> 16 < radi + g.ingameX1)
            {
                x = (radi + g.ingameX1) << 16;
                vx = -vx;
            }

            if (x >> 16 > g.ingameX2 - radi)
            {
                x = (g.ingameX2 - radi) << 16;
                vx = -vx;
            }

            if (y >> 16 < radi + g.ingameY1)
            {
                y = (radi + g.ingameY1) << 16;
                vy = -vy;
            }
        }

        public void live()
        {
            lastX = x;
            lastY = y;
            // g.tempsSenseTocarPal is reset by Brick.hit whenever a breakable brick is hit. Once
            // it passes 900, the ball becomes a mega ball and the counter restarts.
            if (g.tempsSenseTocarPal > 900)
            {
                megaBall = 2;
                g.tempsSenseTocarPal = 0;
            }
            // An attached ball on a sticky paddle does not move here; it is only kept inside the
            // play-field bounds.
            if (attached && g.pal.sticky)
            {
                if ((x >> 16) - radi < g.ingameX1) // no s'surt per la esquerra del joc.
                {
                    x = (g.ingameX1 + radi) << 16;
                }
                if ((x >> 16) + radi > g.ingameX2) // no s'surt per la dreta del joc.
                {
                    x = (g.ingameX2 - radi) << 16;
                }
            }
            else
            {

                // Enforces a minimum horizontal speed of 8192, an eighth of a pixel in fixed
                // point. For example, vx 100 becomes 8192 and vx -100 becomes -8192, while exactly
                // zero is left alone.
                if (vx > 0 && vx < 8192)
                {
                    vx = 8192;
                }
                if (vx < 0 && vx > -8192)
                {
                    vx = -8192;
                }

                // Clearing attached releases a ball whose paddle is not sticky.
                attached = false;

                // Four substeps, each moving a quarter of vx and vy scaled by g.effectiveSpeed,
                // with brick, wall and paddle checks after every one. Once attached is true, later
                // substeps stop moving but still run the checks.
                for (var i = 0; i < 4; i++)
                {
                    if (!attached)
                    {
                        x += (int)(vx * g.effectiveSpeed / 4.0f);
                        y += (int)(vy * g.effectiveSpeed / 4.0f);
                    }

                    processBrickCollision();
                    processWallCollision();
                    g.pal.processOneBall(this);
                }

                // One trail point is recorded per frame, not per substep, and the oldest is
                // dropped beyond rastreLen.
                if (megaBall > 0)
                {
                    lastPositionList.Add(new Vector2(x, y));
                    if (lastPositionList.Count() > Ball.rastreLen)
                    {
                        lastPositionList.RemoveAt(0);
                    }
                }
            }
        }

        public void render()
        {
            if (megaBall > 0)
            {
                // Trail points are drawn oldest first with alpha i * 256 / 22, so the 11 points
                // rise from 0 to 116, each jittered by cpp.rand.
                for (int i = 0; i < lastPositionList.Count(); i++)
                {
                    var pixX = (int)lastPositionList[i].X >> 16;
                    var pixY = (int)lastPositionList[i].Y >> 16;
                    pixX += 1 - (cpp.rand() % 2);
                    pixY += 1 - (cpp.rand() % 2);
                    var alpha = (i * 256) / 22;
                    g.spriteManager.blitSpriteAlpha(pixX, pixY, SpriteEnum.BALL_INCAN00, alpha, 5);
                }

                g.spriteManager.blitSprite(x >> 16, y >> 16, SpriteEnum.BALL_INCAN00, 20);
            }
            else if (fakeBall > 0)
            {
                // The fake-ball counter also advances once per rendered frame unless paused, and
                // the ball reverts to the normal sprite after 500.
                if (!g.pauseMode)
                {
                    fakeBall++;
                }
                g.spriteManager.blitSprite(x >> 16, y >> 16, SpriteEnum.FAKE_BALL, 20);
                if (fakeBall > 500)
                {
                    fakeBall = 0;
                }
            }
            else
            {
                g.spriteManager.blitSprite(x >> 16, y >> 16, SpriteEnum.BALL_2, 20);
            }

        }
        public void renderShadow()
        {
            // The shadow is offset 10 pixels right and 12 down, at alpha 96 (256 * 3 / 8).
            g.spriteManager.blitSpriteAlpha((x >> 16) + 10, (y >> 16) + 12, SpriteEnum.BALL_SHADOW, 256 * 3 / 8, 5);

        }

    }
}
