/*
 * A shot fired upward. live moves it 8 pixels per call and retires it by setting x to -1 when it
 * passes the top of the play field or hits a brick. render skips retired bullets.
 */
using System;
using System.Linq;
using Snippets;

namespace TordeNo
{
    class Bullet
    {
        public int x;
        public int y;

        public void render()
        {
            if (x < 0)
                return;
            g.spriteManager.blitSprite(x, y, SpriteEnum.DISPAR_1, 19);
        }
        public void live()
        {
            int i;
            int dy;
            int cnt;
            Brick br;


            Brick brIndes = null; //si en lloc de dispar al brick toco amb el dispar aixo s'havia de tenir en consideraci´

            y -= 8;
            if (y < g.ingameY1)
            {
                x = -1;
                return;
            }

            for (i = 0; i < g.brickContainer.brickList.Count(); i++)
            {
                br = g.brickContainer.brickList[i];
                if (br.used)
                {
                    // A brick is in range when the bullet's y + 5 lies 0 to 8 pixels below the
                    // brick top and its x is within 20 of the brick's centre.
                    dy = y + 5 - br.y;
                    if (dy <= 8 && dy >= 0)
                    {
                        if (Snippets.cpp.abs(br.x + 10 - x) < 20)
                        {
                            // The first breakable brick in range takes a silent hit at once. An
                            // indestructible brick in range is hit only after the scan finds no
                            // breakable brick.
                            if (br.type != BrickType.BT_INDESTRUCTIBLE)
                            {
                                br.hit(-1);
                                x = -1;
                                return;
                            }
                            else
                            {
                                if (brIndes == null)
                                {
                                    brIndes = br;
                                }
                            }
                        }
                    }
                }
            }
            if (brIndes != null)
            {
                brIndes.hit(-1);
                x = -1;
                return;
            }
        }
    }
}
