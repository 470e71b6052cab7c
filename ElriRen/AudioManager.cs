using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;

namespace ElriRen
{
    /// <summary>
    /// Holds one loaded sound effect together with the pool of playback instances that PlaySound
    /// reuses or grows for it.
    /// </summary>
    public class SoundLoaded
    {
        /// <summary>
        /// Holds the full content path passed in, including the Sounds/ prefix, not the short alias
        /// used as the soundBank key.
        /// </summary>
        public string Name;
        public SoundEffect soundEffect;
        /// <summary>
        /// Starts empty; PlaySound adds at most 64 instances to it, and PauseResumeSounds and
        /// Dispose walk it.
        /// </summary>
        public List<SoundEffectInstance> listSoundInstance;

        public SoundLoaded(AudioManager am, string name)
        {
            //Chargement des sons
            this.Name = name;
            // Loads through the game's ContentManager, so am must already be attached to a Game
            // with content available.
            this.soundEffect = am.Game.Content.Load<SoundEffect>(name);

            this.listSoundInstance = new List<SoundEffectInstance>();
        }
    }

    public class AudioManager : GameComponent
    {
        /// <summary>
        /// Prefixed to every asset name in soundNames and LPGNames to form the content path.
        /// </summary>
        private const string soundLocation = @"Sounds/";

        /// <summary>
        /// Set only by Initialize; Instance and all static helpers dereference it, so Initialize
        /// must run before any of them.
        /// </summary>
        private static AudioManager audioManager = null;
        /// <summary>
        /// Maps each alias from column 1 of soundNames to its loaded sound; null until LoadSounds
        /// runs and again after Dispose.
        /// </summary>
        private Dictionary<string, SoundLoaded> soundBank = null;

        /// <summary>
        /// Asset names for the looped sounds; LPGPlay(int) indexes this array directly.
        /// </summary>
        private string[] LPGNames;
        /// <summary>
        /// Each row is {asset name, alias}: column 0 is loaded from the Sounds folder, column 1
        /// becomes the lookup key.
        /// </summary>
        private string[,] soundNames;

        /// <summary>
        /// Remembered so RePlayMusic can start the same song again; stays null until PlayMusic
        /// loads one.
        /// </summary>
        private Song lastPlayed;
        
        //************************************************
        // PUBLIC FUNCTIONS
        public static AudioManager Instance 
        {
            get { return audioManager; }
        }

        /// <summary>
        /// Private so the only instance is the one Initialize creates.
        /// </summary>
        private AudioManager(Game game)
            : base(game)
        {
        }

        //************************************************
        // METHODS
        public static void Initialize(ElriRen game)
        {
            audioManager = new AudioManager(game);
            // Registers the singleton with the game's component collection.
            game.Components.Add(audioManager);
        }

        //************************************************
        // SOUNDS
        public static void LoadSounds()
        {
            // Assumes Initialize has already run; otherwise am is null and the assignments below
            // throw.
            AudioManager am = AudioManager.audioManager;

            am.LPGNames = new string[] {"7XV00249", "7XV00250", "7XV00251" };

            am.soundNames = new string[,]
            {
                {"1XVa0015","highscore"},
                {"7SW00125","start"},
                {"7XV00234","eat_pac"},
                {"8MX00048","shortcut"},
                {"8QX00050","lost"},
                {"8RX00018","eat_ghost"},
                {"8RX00019","win"},
                {"8RX00019","eat_attack"},
                {"attente","attente"},
                {"briefcase-lock-4","back"},
                {"Explosion6","explode"},
                {"handbag-lock-4","joystick"},
                {"MarbleHit","eat_life"},
                {"trap-door-1","wall"},
                {"whip-whoosh-03","eat_dot"},
            };

            // Replaces any earlier bank, so calling LoadSounds twice drops the previous entries
            // without disposing them.
            am.soundBank = new Dictionary<string, SoundLoaded>();

            // Keys must be unique: Dictionary.Add throws on a repeated alias. Two rows may share
            // an asset name as long as their aliases differ.
            for (int i = 0; i < am.soundNames.GetLength(0); i++)
            {
                am.soundBank.Add(am.soundNames[i, 1], new SoundLoaded(am,soundLocation + am.soundNames[i, 0]));
            }
        }

        public static void Vibrate(float duree)
        {
        }

        public static void PlaySound(string soundName)
        {
            // A pitch of 0 plays the sound unshifted.
            PlaySound(soundName, 0.0f);
        }

        public static void PlaySound(string soundName,float pitch)
        {
            // When music is disabled the call does nothing; unknown names are also ignored
            // silently.
            if (Global.UseMusic)
            {
                // Check the SoundLoaded Dictionnary ContainsKey
                if (audioManager.soundBank.ContainsKey(soundName))
                {
                    bool isPlaying = false;

                    SoundLoaded sl = audioManager.soundBank[soundName];
                    // Check the instances, if global state == stop => use it...

                    foreach (SoundEffectInstance sei in sl.listSoundInstance)
                    {
                        // Reuses the first finished instance so repeated calls do not keep
                        // allocating new ones.
                        if (sei.State == SoundState.Stopped)
                        {
                            sei.Pitch = pitch;
                            sei.Play();

                            isPlaying = true;
                            break;
                        }
                    }

                    // If not playing, create a new one
                    if (!isPlaying)
                    {
                        // Caps each sound at 64 simultaneous instances; if all 64 are still
                        // playing, the request is dropped without sound.
                        if (sl.listSoundInstance.Count < 64)
                        {
                            SoundEffectInstance sei = sl.soundEffect.CreateInstance();
                            sei.Pitch = pitch;
                            sei.Play();
                            sl.listSoundInstance.Add(sei);
                        }
                    }
                }
            }
        }

        //#LPG
        public static SoundEffectInstance LPGPlay(int index)
        {
            // Stays null when music is disabled; the other LPG methods accept null and do nothing.
            SoundEffectInstance sei = null;

            if (Global.UseMusic)
            {
                // index indexes LPGNames, so only 0 to 2 are valid.
                SoundEffect se = audioManager.Game.Content.Load<SoundEffect>(soundLocation + audioManager.LPGNames[index]);
                sei = se.CreateInstance();
                // Starts looped and silent, so the caller brings it in by raising the volume
                // through LPGUpdate.
                sei.IsLooped = true;
                sei.Volume = 0.0f;
                sei.Pitch = 0.0f;
                sei.Play();
            }

            return sei;
        }

        public static void LPGUpdate(SoundEffectInstance sei, float pitch, float volume)
        {
            if (Global.UseMusic)
            {
                if (sei != null)
                {
                    // Clamped to the ranges SoundEffectInstance accepts: pitch -1 to 1, volume 0
                    // to 1. For example, pitch 1.4 becomes 1 and volume -0.2 becomes 0.
                    sei.Pitch = MathHelper.Clamp(pitch, -1.0f, 1.0f);
                    sei.Volume = MathHelper.Clamp(volume, 0.0f, 1.0f);
                }
            }
        }

        public static void LPGPause(SoundEffectInstance sei)
        {
            if (Global.UseMusic)
            {
                if (sei != null)
                {
                    // Only pauses an instance that is not already paused.
                    if (sei.State != SoundState.Paused)
                    {
                        sei.Pause();
                    }
                }
            }
        }

        public static void LPGPlay(SoundEffectInstance sei)
        {
            if (Global.UseMusic)
            {
                if (sei != null)
                {
                    // Skips the call if the instance is already playing, so repeated calls don't
                    // restart it.
                    if (sei.State != SoundState.Playing)
                    {
                        sei.Play();
                    }
                }
            }
        }

        /// <summary>
        /// Callers must drop their reference afterwards, since the instance is disposed.
        /// </summary>
        public static void LPGClose(SoundEffectInstance sei)
        {
            // Not gated by UseMusic: a loop started before the music was turned off still plays.
            if (sei != null)
            {
                sei.Stop();
                // The instance is unusable after this call.
                sei.Dispose();
            }
        }

        //
        // MUSIC
        public static void PlayMusic(string soundName,float pitch)
        {
            if (Global.UseMusic)
            {
                try
                {
                    // A null or empty name falls back to the default track.
                    if (String.IsNullOrEmpty(soundName))
                    {
                        soundName = @"Music\Track1";
                    }

                    // If Load throws, lastPlayed keeps the previous song; if only Play throws,
                    // lastPlayed already holds the new one.
                    audioManager.lastPlayed = audioManager.Game.Content.Load<Song>(soundName);
                    MediaPlayer.Play(audioManager.lastPlayed);
                    // Set after Play on every call, giving a repeating song at half volume.
                    MediaPlayer.IsRepeating = true;
                    MediaPlayer.Volume = 0.5f;
                }
                catch (Exception)
                {
                }
            }
        }

        public static void RePlayMusic()
        {
            if (Global.UseMusic)
            {
                // We want to replay after pause only
                if (audioManager.lastPlayed != null)
                {
                    try
                    {
                        MediaPlayer.Play(audioManager.lastPlayed);
                        MediaPlayer.IsRepeating = true;
                        MediaPlayer.Volume = 0.5f;
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        public static void StopMusic()
        {
            // Not gated by UseMusic, so music can always be stopped after the option is switched
            // off.
            MediaPlayer.Stop();
        }

        // Play/Pause
        public static void PauseResumeSounds(SoundState soundState)
        {
            // Walks every pooled instance of every sound; requires LoadSounds to have built the
            // bank.
            foreach (KeyValuePair<string, SoundLoaded> kp in audioManager.soundBank)
            {
                foreach (SoundEffectInstance sei in kp.Value.listSoundInstance)
                {
                    // Playing resumes only instances that are paused, so finished instances are
                    // not replayed.
                    if (soundState == SoundState.Playing &&
                        sei.State == SoundState.Paused)
                    {
                        sei.Play();
                    }
                    else if (soundState == SoundState.Paused)
                    {
                        sei.Pause();
                    }
                    else if (soundState == SoundState.Stopped)
                    {
                        sei.Stop();
                    }
                }
            }
        }



        /// <summary>
        /// Releases each instance before the SoundEffect that created it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    if (soundBank != null)
                    {
                        foreach (KeyValuePair<string, SoundLoaded> kp in soundBank)
                        {
                            foreach (SoundEffectInstance sei in kp.Value.listSoundInstance)
                            {
                                sei.Dispose();
                            }

                            kp.Value.listSoundInstance.Clear();

                            kp.Value.soundEffect.Dispose();
                        }

                        soundBank.Clear();
                        // Nulling the bank makes a second Dispose skip this block.
                        soundBank = null;
                    }
                }
            }
            finally
            {
                // In finally so the base component is disposed even if releasing a sound throws.
                base.Dispose(disposing);
            }
        }
    }
}
