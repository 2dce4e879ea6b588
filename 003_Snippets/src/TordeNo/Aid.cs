/*
 * Falling bonus pickup. live moves it down 2 pixels per frame until it passes y 340. At that point
 * x is set to 0, and render draws nothing while x is 0. A non-zero disappearing value stops the
 * fall and makes render play the bepast frames through renderDisappear instead of the letter icon.
 * The type letter picks the icon, and letters without a sprite draw nothing.
 */
using System;
using System.Linq;
using Snippets;

namespace TordeNo
{
    class Aid
    {
        public int x;
        public int y;
        public char type;
        public int disappearing;

        /// <summary>
        /// Seven frames of the vanish animation, indexed by the disappearing counter after
        /// renderDisappear has incremented it.
        /// </summary>
        SpriteEnum[] bepast = { SpriteEnum.PAST_DESF00,SpriteEnum.PAST_DESF00,SpriteEnum.PAST_DESF01,SpriteEnum.PAST_DESF02,SpriteEnum.PAST_DESF03,SpriteEnum.PAST_DESF04,SpriteEnum.PAST_DESF05};

        public void live()
        {
            if (disappearing == 0)
            {
                y += 2;
            }
            if (y > 340)
            {
                x = 0;
            }
        }

        public void renderDisappear()
        {
            disappearing++;
            // Once the counter runs past the last frame it is set to -1 and nothing is drawn for
            // that frame.
            if (disappearing >= bepast.Count())
            {
                disappearing = -1;
                return;
            }
            var sprite = bepast[disappearing];
            g.spriteManager.blitSprite(x, y, sprite, 18);
        }

        public void render()
        {
            // x of 0 marks a pickup that has fallen off the bottom, so it is skipped entirely.
            if (x == 0)
                return;

            if (disappearing != 0)
            {
                renderDisappear();
                return;
            }

            SpriteEnum spriteEnum;
            switch (type)
            {
                case 'C': spriteEnum = SpriteEnum.PAST_C; break;
                case 'R': spriteEnum = SpriteEnum.PAST_R; break;
                case 'E': spriteEnum = SpriteEnum.PAST_E; break;
                case 'D': spriteEnum = SpriteEnum.PAST_D; break;
                case 'S': spriteEnum = SpriteEnum.PAST_S; break;
                case 'M': spriteEnum = SpriteEnum.PAST_M; break;
                case 'P': spriteEnum = SpriteEnum.PAST_P; break;
                case 'L': spriteEnum = SpriteEnum.PAST_L; break;
                case 'B': spriteEnum = SpriteEnum.PAST_B; break;
                case '?': spriteEnum = SpriteEnum.PAST_INT; break;
                case 'O': spriteEnum = SpriteEnum.PAST_O; break;
                case '*': spriteEnum = SpriteEnum.OUT_00; break;

                // These letters, and any character not listed above, have no sprite, so render
                // returns without drawing.
                case '@':
                case 'A':
                case 'F':
                case 'G':
                case 'H':
                case 'I':
                case 'J':
                case 'K':
                case 'N':
                case 'Q':
                default: return; 

            }
            //icons 20*12 p'r'o aid han de ser 16*10.
            if (type == '*')
            {
                // The '*' pickup is drawn as a diamond from g.megapower rather than through the
                // sprite manager. Its position is scaled by g.scale and shifted by g.renderYStart,
                // while its 36 by 20 size is used as given.
                var rg = DiamondTools.getDiamondRectangle(-1);
                Microsoft.Xna.Framework.Rectangle rb;
                rb.X = (x - 1) * g.scale;
                rb.Y = (y - 1) * g.scale;
                rb.Width = 20 + 16;
                rb.Height = 20;
                rb.Y += g.renderYStart;

                g.spriteBatch.Draw(g.megapower, rb, rg, Microsoft.Xna.Framework.Color.White);
            }
            else
            {
                var x2 = x;
                var y2 = y;
                g.spriteManager.blitSprite(x2, y2, spriteEnum, 18);
            }
        }
    }
}
