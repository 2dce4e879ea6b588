/*
 * Loads game assets into the global g in two stages. firstLoadObj synchronously creates the font
 * and the rectangle texture, and secondLoadObj is an iterator that loads textures, the song and
 * sounds in batches. Each yield in secondLoadObj ends a batch, which lets MainFSM run one batch
 * per drawn frame while showing a progress bar. The static entry points forward to a single shared
 * instance. playMusic starts the loaded song, respecting the music volume setting and whether the
 * game controls the media player.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Audio;
using Snippets;
namespace TordeNo
{
    class ThreadLoading
    {
        /// <summary>
        /// The single instance that backs the static entry points.
        /// </summary>
        static ThreadLoading thisObj = new ThreadLoading();
        public static void firstLoadObject()
        {
            thisObj.firstLoadObj();
        }
        public static void playMusic()
        {
            // When the user's own music is playing, the game does not take over playback.
            if (!MediaPlayer.GameHasControl)
            {
                return;
            }
            // A volume of zero or below stops playback instead of playing silently.
            if (g.cfg.musicVol <=0)
            {
                MediaPlayer.Stop();
                return;
            }
            // MediaPlayer exceptions are swallowed so that a music failure does not stop the game.
            try
            {
                MediaPlayer.Volume = g.cfg.musicVol;
                if (g.song != null)
                {
                    MediaPlayer.Play(g.song);
                }
                MediaPlayer.IsRepeating = true;
            }
            catch
            {
            }
        }
        Texture2D loadTextureFromFile(string fn)
        {
            return Tools.safeLoadRawTexture2D(fn);
        }
        /// <summary>
        /// Copies one base-size tile from src into dst at (x, y), rotating its hue by hueShift
        /// degrees and keeping the source alpha. Example: hue 300 plus a shift of 90 gives 390,
        /// which wraps to 30. Only one 360 is subtracted, so sums must stay below 720. Rows in dst
        /// use g.megapower.Width as the stride.
        /// </summary>
        void blitToMegaPower(Color [] dst,Color [] src,int x,int y,int hueShift)
        {
            for (int yp = 0; yp < g.megapowerBaseHeight; yp++)
            {
                for (int xp = 0; xp < g.megapowerBaseWidth; xp++)
                {
                    Color sc = src[xp + yp * g.megapowerBaseWidth];
                    Vector3 v = ColorRGB.rgbToHsv(sc);
                    v.X = v.X + hueShift;
                    if (v.X >= 360)
                    {
                        v.X -= 360;
                    }
                    Color dc = ColorRGB.hsvToRgb(v);
                    dc.A = sc.A;
                    dst[x + xp + (y + yp) * g.megapower.Width] = dc;
                }
            }
        }

        void loadMegaPower()
        {
            g.megapower = Tools.safeLoadTexture2D("gfx/megapowerHued");
            // The base tile size that blitToMegaPower iterates over.
            g.megapowerBaseWidth = 64;
            g.megapowerBaseHeight = 32;
        }
        public static IEnumerable<bool> secondLoadObject()
        {
            try
            {
                return thisObj.secondLoadObj();
            }
            catch (Exception ex)
            {
                // A loading failure ends the game with the exception message and returns no
                // iterator.
                Tools.forceExit(ex.Message, null);
                return null;
            }
        }
        public void firstLoadObj()
        {
            g.ingameFont = new KFont2(4);
            g.ingameFont.loadDorrarenFont(g.Content, "gfx/font3", -1, 20, -1);
            g.ingameFont.setScale(2f, 2f);
            RectangleDrawer.createTexture(g.GraphicsDevice);
        }

        /// <summary>
        /// Each yield returns true only to end a step; the end of the iterator itself is what
        /// signals that loading is finished.
        /// </summary>
        IEnumerable<bool> secondLoadObj()
        {
            g.superBackground = loadTextureFromFile("Content/lightBlue.png");
            g.gfx.backButton = Snippets.Tools.safeLoadTexture2D("gfx/backButton");


            // The first batch loads the background and the back button before the first pause.
            yield return true;
            loadMegaPower();
            yield return true;
            Music.loadSong(-1);
            yield return true;
            g.gfxPack1 = Snippets.Tools.safeLoadTexture2D("gfx/gfxpack1");
            g.spriteSheet = Snippets.Tools.safeLoadTexture2D("gfx/sprite");
            g.marcDret = Tools.safeLoadTexture2D("gfx/partDreta");
            g.marcEsquerre = Tools.safeLoadTexture2D("gfx/partEsquerra");
            g.marcDalt = Tools.safeLoadTexture2D("gfx/partDalt");

            g.menuBackground = Tools.safeLoadTexture2D("gfx/bgSmall");
            g.menuButton = Tools.safeLoadTexture2D("gfx/button_6");
            g.menuButtonOn = Tools.safeLoadTexture2D("gfx/button_6_on");
            g.menuMiniButtonOn = Tools.safeLoadTexture2D("gfx/minibutton_6");
            yield return true;
            // Sounds get their own batch, separate from the texture batches around them.
            Sound.loadSounds();
            
            yield return true;
            // The last batch loads the in-app purchase screen graphics, and the final yield ends
            // that step.
            g.gfx.inapp.fondo = Snippets.Tools.safeLoadTexture2D("gfx/inapp/bg.png");
            g.gfx.inapp.getMore1 = Snippets.Tools.safeLoadTexture2D("gfx/inapp/boto1.png");
            g.gfx.inapp.getMore2 = Snippets.Tools.safeLoadTexture2D("gfx/inapp/boto2.png");
            g.gfx.inapp.t25x = Snippets.Tools.safeLoadTexture2D("gfx/inapp/25x.png");
            g.gfx.inapp.t50x = Snippets.Tools.safeLoadTexture2D("gfx/inapp/50x.png");
            yield return true;
        }
    }
}
