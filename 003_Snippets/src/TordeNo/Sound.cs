/*
 * Loads the game's sound effects once through loadSounds and plays them at a volume scaled from
 * g.cfg.soundVol. Both play methods ignore a null effect. The brick-hit sound is limited to one
 * play until clearBrickFlag runs. stopAllIngameSounds, initSound and updateAudio have empty
 * bodies.
 */
using Snippets;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;


namespace TordeNo
{
    static class Sound
    {
        public static SoundEffect sndSmall;
        public static SoundEffect sndGeneric;
        public static SoundEffect sndGeneric2;
        public static SoundEffect sndBig;
        public static SoundEffect sndLive;
        public static SoundEffect endLevel;
        public static SoundEffect hitPal;
        public static SoundEffect sndDead;
        public static SoundEffect sndFire;
        public static SoundEffect expandSound;
        public static SoundEffect hitBrick;
        public static SoundEffect sndHardHit; //Data/Audio/asfx5
        public static SoundEffect accept;


        /// <summary>
        /// hitPal loads the same asset path as sndGeneric, and hitBrick the same as sndGeneric2.
        /// </summary>
        public static void loadSounds()
        {
            accept = Tools.safeLoadSoundEffect("audio/accept");

            sndSmall = Tools.safeLoadSoundEffect("audio/small");
            sndGeneric = Tools.safeLoadSoundEffect("audio/ark_sfx1");
            sndGeneric2 = Tools.safeLoadSoundEffect("audio/ark_sfx2");
            sndBig = Tools.safeLoadSoundEffect("audio/big");
            sndLive = Tools.safeLoadSoundEffect("audio/live");

            endLevel = Tools.safeLoadSoundEffect("audio/endlev");

            hitPal = Tools.safeLoadSoundEffect("audio/ark_sfx1");

            sndDead = Tools.safeLoadSoundEffect("audio/dead");

            sndFire = Tools.safeLoadSoundEffect("audio/asfx5b");

            expandSound = Tools.safeLoadSoundEffect("audio/expand2");

			hitBrick = Tools.safeLoadSoundEffect("audio/ark_sfx2");

            sndHardHit = Tools.safeLoadSoundEffect("audio/asfx5");
        }

        
        /// <summary>
        /// Set after hitBrick plays, so further brick hits are skipped until clearBrickFlag resets
        /// it.
        /// </summary>
        static bool brickSoundPlayedThisFrame = false;
        public static void clearBrickFlag()
        {
            brickSoundPlayedThisFrame = false;
        }

        
        public static void playSfx(SoundEffect effect)
        {
            if (effect == null) return;

            if (effect == hitBrick)
            {
                if (brickSoundPlayedThisFrame) return;
            }

            // 70% of the configured volume, clamped to 0..1; soundVol 1 gives 0.7.
            float vol = Tools.clampF(g.cfg.soundVol * 0.7f, 0f, 1f);
            effect.Play(vol, 0, 0);

            if (effect == hitBrick)
                brickSoundPlayedThisFrame = true;
        }

        public static void playSfxPanning(SoundEffect effect, float pan)
        {
            if (effect == null) return;

            if (effect == hitBrick)
            {
                if (brickSoundPlayedThisFrame) return;
            }

            // Panned effects are a third as loud again; soundVol 1 gives 0.231.
            float vol = Tools.clampF(g.cfg.soundVol * 0.7f * 0.33f, 0f, 1f);
            effect.Play(vol, 0, pan);

            if (effect == hitBrick)
                brickSoundPlayedThisFrame = true;
        }


        public static void stopAllIngameSounds()
        {
        }



        public static void initSound()
        {
        }


        public static void updateAudio(TordeNoTime gt)
        {
        }


    }

}
