/*
 * One 20 by 12 brick. ballCollision tests overlap with a round ball, and hit applies damage,
 * scoring, sound, particle effects and aid drops. render picks a cell of the gfxPack1 sheet from
 * the type, remaining life and requireRepaint value. used marks whether the brick is still in
 * play: hit clears it when the brick breaks, and render then draws nothing.
 */
using Microsoft.Xna.Framework;
using Snippets;

namespace TordeNo
{
    [System.Diagnostics.DebuggerDisplay("x={x} y={y}")]
    class Brick
    {
        public bool used;
        public BrickType type;
        public int color;
        public int life;
        public int initialLife;
        /// <summary>
        /// Aid letter dropped when the brick breaks, set through assignAid.
        /// </summary>
        public char premi;

        /// <summary>
        /// Set to 8 by every hit; render reads its value to flash damaged strong bricks and
        /// indestructible bricks.
        /// </summary>
        public int requireRepaint;

        public int x;
        public int y;

        public Brick()
        {
            used = false;
        }

        /// <summary>
        /// First rejects a ball whose radius-expanded box misses the brick. It accepts when the
        /// centre lies within the brick's vertical or horizontal span; otherwise the ball is in a
        /// corner region and hits only if a corner is within the radius. Example: brick at (0, 0),
        /// ball at (23, 14), radius 4: corner (20, 12) is 3 and 2 away, and 9 + 4 = 13 &lt; 16, so
        /// it hits.
        /// </summary>
        public bool ballCollision(int ballX, int ballY, int radii, int ballvx, int ballvy)
        {
            // moviments impossibles:
            if (ballY + radii <= y)
                return false;

            if (ballY - radii >= y + 12)
                return false;

            if (ballX + radii <= x)
                return false;

            if (ballX - radii >= x + 20)
                return false;

            if (ballY > y && ballY < y + 12)
                return true;

            if (ballX > x && ballX < x + 20)
                return true;

            var radiisquared= radii*radii;

            var d1x = x - ballX;
            var d1y = y - ballY;
            if (d1x * d1x + d1y * d1y < radiisquared)
                return true;

            d1x = (x + 20) - ballX;
            d1y = y - ballY;
            if (d1x * d1x + d1y * d1y < radiisquared)
                return true;

            d1x = x - ballX;
            d1y = (y + 12) - ballY;
            if (d1x * d1x + d1y * d1y < radiisquared)
                return true;

            d1x = (x + 20) - ballX;
            d1y = (y + 12) - ballY;
            if (d1x * d1x + d1y * d1y < radiisquared)
                return true;

            return false;
        }

        /// <summary>
        /// A negative hitValue means a silent hit of the same strength, as bullets use. Returns 0
        /// when life is already below zero and 1 otherwise.
        /// </summary>
        public int hit(int hitValue)
        {
            var noSound = false;

            if (hitValue < 0)
            {
                noSound = true;
                hitValue = -hitValue;
            }

            if (life < 0)
            {
                return 0;
            }

            requireRepaint = 8;

            // calcular vida
            if (type != BrickType.BT_INDESTRUCTIBLE)
            {
                life -= hitValue;
                g.tempsSenseTocarPal = 0;

                if (type == BrickType.BT_STRONG)
                {
                    g.score += 10;
                }
            }

            // A mega-ball hit (999) removes an indestructible brick even though its life is not
            // reduced.
            if (type == BrickType.BT_INDESTRUCTIBLE && hitValue == 999)
            {
                used = false;
                g.stats.indestructibleBrokenBricks++; 
            }

            // On breaking, the brick leaves play. Scoring is 20 for a silent hit, otherwise 110
            // for indestructible, 80 for strong, or 30 plus ten per colour index for normal;
            // colour 3, for example, scores 60.
            if (life <= 0)
            {
                g.stats.brokenBricks++;
                used = false;

                if (!noSound)
                {
                    // Sound panning follows the brick's x: x 120 gives 0 and x 320 gives 1.0.
                    Sound.playSfxPanning(Sound.hitBrick, (this.x - 120.0f) / 200.0f);
                }

                if (type != BrickType.BT_STRONG)
                {
                    FX.addRandFx(x + 10, y + 6, getBrickColorForEffect());
                }

                // marcadors

                if (noSound)
                {
                    g.score += 20;
                }
                else if (type == BrickType.BT_INDESTRUCTIBLE)
                {
                    g.score += 110;
                }
                else if (type == BrickType.BT_STRONG)
                {
                    g.score += 80;
                }
                else
                {
                    g.score += 30 + color * 10;
                }

            }
            else
            {
                // A surviving brick shows particles and plays the hard-hit sound only for audible,
                // non-zero hits. Indestructible bricks and mega-ball hits get no particles.
                if (!noSound && hitValue != 0)
                {
                    if (type != BrickType.BT_INDESTRUCTIBLE && hitValue != 999)
                    {
                        FX.addRandFx(x + 10, y + 6, getBrickColorForEffect());
                    }
                    Sound.playSfxPanning(Sound.sndHardHit, (this.x - 120.0f) / 200.0f);
                }
            }

            // An aid drops at (x + 2, y + 2) only when a breakable brick is destroyed by a hit
            // that is neither 0 nor 999. Fake and mega balls therefore never release aids, and
            // silent hits release only the '*' aid.
            if (hitValue != 999)
            {
                if (hitValue != 0)
                {
                    if (type != BrickType.BT_INDESTRUCTIBLE)
                    {
                        if (life <= 0)
                        {
                            if (!noSound || premi == '*')
                                g.game.addAid(x + 2, y + 2, premi);//10,6 es el centre del tile
                        }
                    }
                }
            }

            return 1;
        }

        /// <summary>
        /// On difficulty 0 the 'S' aid becomes 'E', and on any level divisible by 100 (including 0)
        /// the 'B' aid becomes '?'.
        /// </summary>
        public void assignAid(char aid)
        {
            if (g.dificultat == 0 && aid == 'S')
                aid = 'E';

            if (g.level % 100 == 0 && aid == 'B') // cada 100 nivells tal saps...
                aid = '?';

            premi = aid;
        }

        public Microsoft.Xna.Framework.Color getBrickColor()
        {
            if (color == 1)
                return new Color(240, 88, 0);
            else if (color == 2)
                return new Color(224, 200, 150);
            else if (color == 3)
                return new Color(24, 184, 80);
            else if (color == 4)
                return new Color(160, 128, 16);
            else if (color == 5)
                return new Color(80, 56, 80);
            else if (color == 6)
                return new Color(112, 208, 232);
            else if (color == 7)
                return new Color(208, 208, 0);
            else
                return new Color(200, 200, 200);
        }

        public Microsoft.Xna.Framework.Color getBrickColorForEffect()
        {
            // Strong bricks get a random particle colour; the others use a fixed colour per index,
            // which differs from getBrickColor for indices 1, 3, 5, 6 and 7.
            if (type == BrickType.BT_STRONG)
                return new Color(128 + cpp.rand() % 128, cpp.rand() % 255, cpp.rand() % 255);

            if (color == 1)
                return new Color(255, 0, 0);
            else if (color == 2)
                return new Color(224, 200, 150);
            else if (color == 3)
                return new Color(0, 255, 0);
            else if (color == 4)
                return new Color(160, 128, 16);
            else if (color == 5)
                return new Color(0, 0, 0);
            else if (color == 6)
                return new Color(0, 255, 255);
            else if (color == 7)
                return new Color(255, 255, 0);
            else
                return new Color(200, 200, 200);
        }


        public void render()
        {
            if (!used)
                return;

            int sx, sy;
            Rectangle r1 = new Rectangle();
            Rectangle r2 = new Rectangle();


            // Normal bricks use column 0, with the row equal to their colour index.
            if (type == BrickType.BT_NORMAL)
            {
                sx = 0;
                sy = color;
            }
            else if (type == BrickType.BT_STRONG)
            {
                sx = 1;

                // Strong bricks use column 1 and a row for their damage stage, starting at row 0
                // at full life. Two-life bricks then jump to row 3, three-life bricks show row 1
                // then row 3, and longer-lived ones step through rows 1, 2 and 3. For example,
                // initialLife 5 with life 2 gives row 3.
                if (life == initialLife)
                {
                    sy = 0;
                }
                else if (initialLife == 2)
                {
                    sy = 3;
                }
                else if (initialLife == 3)
                {
                    if (life == 1)
                    {
                        sy = 3;
                    }
                    else
                    {
                        sy = 1;
                    }
                }
                else
                {
                    if (life == initialLife - 1)
                    {
                        sy = 1;
                    }
                    else if (life == initialLife - 2)
                    {
                        sy = 2;
                    }
                    else if (life == initialLife - 3)
                    {
                        sy = 3;
                    }
                    else
                    {
                        // Beyond the third stage, the row switches to 4 whenever requireRepaint is
                        // odd.
                        sy = 3;

                        if ((requireRepaint & 1) != 0)
                            sy = 4;
                    }
                }
            }
            else // indestructible
            {
                // Indestructible bricks use row 5 and switch to rows 6 and 7 while requireRepaint
                // is between 6 and 3.
                sx = 1;
                sy = 5;

                if (requireRepaint == 6)
                {
                    sy = 6;
                }
                if (requireRepaint == 5)
                {
                    sy = 7;
                }
                if (requireRepaint == 4)
                {
                    sy = 7;
                }
                if (requireRepaint == 3)
                {
                    sy = 6;
                }
            }

            // The source cell is taken from the sheet in native pixels; the destination is scaled
            // by g.scale and offset by g.renderYStart.
            r1.X = sx * 20;
            r1.Y = sy * 12;
            r1.Width = 20;
            r1.Height = 12;

            r2.X = x * g.scale;
            r2.Y = (y * g.scale) + g.renderYStart;
            r2.Width = 20 * g.scale;
            r2.Height = 12 * g.scale;

            g.spriteBatch.Draw(g.gfxPack1, r2, r1, Color.White);
        }
    }
}
