/*
 * Holds every brick of the level in brickList, which Ball and Bullet scan directly. Bricks are
 * added either from a level character or ready-made, are counted while in play, and can be looked
 * up by area.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TordeNo
{
    class BrickContainer
    {
        public List<Brick> brickList = new List<Brick>();
        int brickWidth = 20;
        int brickHeight = 12;

        public BrickContainer()
        {
            for (var i = 0; i < brickList.Count(); i++)
            {
                brickList[i] = new Brick();
            }
        }

        /// <summary>
        /// Counts bricks still in play; Ball.setMegaBall stores this number.
        /// </summary>
        public int getIngameBricks()
        {
            int i;
            int cnt = 0;
            Brick br;

            for (i = 0; i < brickList.Count(); i++)
            {
                br = brickList[i];
                if(br.used)
                {
                    cnt++;
                }             
            }
            return cnt;
        }

        /// <summary>
        /// Adds a ready-made brick, marking it in play with no pending flash.
        /// </summary>
        public void addBrick(Brick br)
        {
            br.requireRepaint = 0;
            br.used = true;
            brickList.Add(br);
        }

        /// <summary>
        /// Digits '2' to '9' give a strong brick with that many lives ('5' - 48 = 5). 'i' or 'I'
        /// gives an indestructible brick with life 1. Any other character gives a one-life normal
        /// brick whose colour index comes from the switch, with unlisted characters getting colour
        /// 1.
        /// </summary>
        public void addBrick(int x, int y, char type)
        {
            Brick br = new Brick();
            br.x = x;
            br.y = y;
            br.life = 1;
            br.used = true;
            br.type = BrickType.BT_NORMAL;
            br.requireRepaint = 0;


            if (type >= '2' && type <= '9')
            {
                br.type = BrickType.BT_STRONG;
                br.life = type;
                br.life -= 48;
            }
            else if (type == 'i' || type == 'I')
            {
                br.type = BrickType.BT_INDESTRUCTIBLE;
            }
            else
            {
                switch (type)
                {
                    case 'G':
                    case 'g':
                        br.color = 3; break;
                    case 'B':
                    case 'b':
                        br.color = 6; break;
                    case 'Y':
                    case 'y':
                        br.color = 7; break;
                    case 'W':
                    case 'w':
                        br.color = 0; break;
                    case 'O':
                    case 'o':
                        br.color = 2; break;
                    case 'L':
                    case 'l':
                        br.color = 4; break;
                    case 'K':
                    case 'k':
                        br.color = 5; break;
                    default:
                        br.color = 1; break;

                }
            }

            // initialLife lets Brick.render work out the damage stage.
            br.initialLife = br.life;

            brickList.Add(br);
        }

        public void reset()
        {
            brickList.Clear();
        }

        /// <summary>
        /// Returns the first brick whose 20 by 12 rectangle overlaps the given one, whether or not
        /// it is still used, or null if none does; edges that only touch do not count.
        /// </summary>
        public Brick getBrickAt(int left, int top, int width, int height)
        {
            int i;
            Brick br;
            int right = left + width;
            int bottom = top + height;

            for (i = 0; i < brickList.Count(); i++)
            {
                br = brickList[i];
                if (br.x < right && br.x + brickWidth > left && br.y < bottom && br.y + brickHeight > top)
                {
                    return br;
                }
            }

            return null;
        }
    }
}
