using System;
using System.Linq;
using Snippets;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;

namespace TordeNo
{
    /// <summary>
    /// Holds the single background song; only one is loaded into g.song at a time, and currentSong
    /// records its index.
    /// </summary>
    class Music
    {
        static string[] songList = { "music/arkSong"};

        static float musicVolume = 0.75f;


        static int currentSong = -1;

        public static void loadSong(int nSong)
        {
            if (Tools.gameHasMediaPlayerControl() == false) return;

            // -1 asks for a random entry; any other value must be a valid index into songList.
            if (nSong == -1)
                nSong = cpp.randBetween(0, songList.Length);

            try
            {
                // Asking for the song already loaded skips stop and reload, so playback keeps its
                // position.
                if (currentSong != nSong)
                {
                    stopSong();

                    g.song = Tools.safeLoadSong(songList[nSong]);
                }
            }

            catch 
            {
                return;     //user has not configured songs
            }
            
            // This runs even when nothing was reloaded, so the volume is reapplied on every
            // successful call.
            changeSongVolume(false);
            // Reached only after a successful load, so a failed load leaves currentSong unchanged.
            currentSong = nSong;
        }

        
        public static void stopSong()
        {
            try
            {
                MediaPlayer.Stop();
            }
            catch
            {
                //nothing to do, it's likely that the song is not playing :)
            }
        }


        static void playCurrentSong(bool noStop = false)
        {
            if (Tools.gameHasMediaPlayerControl() == false) return;

            if(noStop == false && g.cfg.musicVol <= 0)      //stop music if not desired
            {
                stopSong();
                return;
            }

            try
            {
                TimeSpan span = MediaPlayer.PlayPosition;
                // Play is issued only while the position reads zero, so calls during playback
                // don't restart the song.
                if(span.Milliseconds == 0 && span.Seconds == 0)     //we are playing from loop
                {
                    MediaPlayer.Play(g.song);
                    MediaPlayer.IsRepeating = true;
                }
            }
            catch(Exception e)      //The song hasn't been loaded
            {
                cpp.unused(e);
            }
        }


        //This overworked function plays current song and can :
        //volumeToZero -> use volume 0 (for transitions)
        public static void changeSongVolume(bool volumeToZero = false)
        {
            try
            {
                // For example, musicVol 2 gives 0.75 * 2 * 0.334 ≈ 0.50; musicVol 4 gives 1.002,
                // which is clamped to 1.
                float volume = Tools.clampF(musicVolume * g.cfg.musicVol * 0.334f, 0f, 1f);

                if (volumeToZero)
                    volume = 0;

                // Passing true skips the musicVol <= 0 stop check, so this path never stops the
                // music.
                playCurrentSong(true);

                MediaPlayer.Volume = volume;
            }
            catch
            {
                //Song couldn't be played :-(
            }
        }

    }
}
