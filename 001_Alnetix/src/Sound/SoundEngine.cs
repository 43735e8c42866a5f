/*
 * Plays sound effects and background music through two irrKlang engines, one for effects with a 3D
 * listener and one for music. Initialize must run first: it creates both engines and fills
 * per-category file lists from Content folders, and each Play or PlayBgm call picks a random file
 * from those lists. Update, called once per game tick, moves the listener to the player, disposes
 * finished effects every 50 ticks and fades out older music tracks once a newer one has been
 * appended. When no track is left, Update starts a new one. Uninitialize releases the engines and
 * empties the lists so that Initialize can run again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Alnetix.World;
using Alnetix.World.GameObjects;
using AlnetixUtil;
using VelraRix.Configs;
using IrrKlang;
using Microsoft.Xna.Framework;

namespace Alnetix.Sound
{
    internal static class SoundEngine
    {
        /// <summary>
        /// Name under which Initialize registers the embedded track from DefaultContent as a memory
        /// source, and under which PlayBgm later plays it.
        /// </summary>
        private const string RTWSoundFilename = "?RTW";

        /// <summary>
        /// Each category maps to the audio files found in its folder; an empty list means that
        /// category plays nothing.
        /// </summary>
        private static Dictionary<GameSoundEffect, List<string>> gameSoundEffects
            = new Dictionary<GameSoundEffect, List<string>>();

        private static Dictionary<WeaponType, List<string>> weaponSoundEffects
            = new Dictionary<WeaponType, List<string>>();

        private static Dictionary<UISoundEffect, List<string>> uiSoundEffects
            = new Dictionary<UISoundEffect, List<string>>();

        private static Dictionary<BGMType, List<string>> backgroundMusic
            = new Dictionary<BGMType, List<string>>();

        /// <summary>
        /// Effects returned by Play stay here until Update sees that they have finished and
        /// disposes them.
        /// </summary>
        private static List<ISound> playingSfx = new List<ISound>();
        /// <summary>
        /// Music tracks in the order they started; the last one plays at full volume and every
        /// earlier one is fading out.
        /// </summary>
        private static List<ISound> playingBgm = new List<ISound>();
        /// <summary>
        /// Fade progress from 0 to 1 for the track at the same index in playingBgm; the two lists
        /// are always added to and removed from together.
        /// </summary>
        private static List<float> playingBgmTransitionAmounts = new List<float>();

        /// <summary>
        /// Stays set while any older track is still fading, which makes Update run the music pass
        /// every tick instead of every tenth.
        /// </summary>
        private static bool inTransition = false;

        /// <summary>
        /// Countdowns in Update ticks; when one reaches 0 its pass runs and the counter is reset.
        /// </summary>
        private static int ticksUntilNextSfxCheck = 0;
        private static int ticksUntilNextBgmCheck = 0;

        private static float sfxVolume = 1.0f;
        private static float bgmVolume = 0.45f;

        /// <summary>
        /// Index of the last file chosen from prevBgmType's list, or -1 when there is no file to
        /// avoid repeating.
        /// </summary>
        private static int prevBgmIndex = -1;
        private static BGMType prevBgmType = BGMType.None;

        private static ISoundEngine sfxEngine;
        private static ISoundEngine bgmEngine;
        private static BgmRescheduler bgmRescheduler;

        private static bool initialized = false;

        public static void Initialize()
        {
            // This guard is needed because the dictionaries are filled with Add, which throws on a
            // key that is already present.
            if (initialized) return;

            // Single-threaded, so stop events arrive in the engines' Update, on the game's thread.
            var flags = SoundEngineOptionFlag.MuteIfNotFocused  |
                        SoundEngineOptionFlag.LoadPlugins       |
                        SoundEngineOptionFlag.Use3DBuffers;

            // Within 10 units an effect plays at full volume, and the low rolloff factor of 0.05
            // makes it fade only slowly with distance beyond that.
            sfxEngine = new ISoundEngine(SoundOutputDriver.AutoDetect, flags)
            {
                Default3DSoundMinDistance = 10.0f
            };
            sfxEngine.SetRolloffFactor(0.05f);
            sfxEngine.SoundVolume = sfxVolume;
            
            bgmEngine = new ISoundEngine(SoundOutputDriver.AutoDetect, flags);
            bgmEngine.SoundVolume = bgmVolume;

            // One list per enum value, read from a folder named after that value, so every key
            // exists afterwards and the Play overloads can index the dictionaries directly.
            foreach (UISoundEffect effect in Enum.GetValues(typeof(UISoundEffect)))
                uiSoundEffects.Add(effect, GetSoundFiles(@"Content/SFX/UI/" + effect.ToString()));
            foreach (GameSoundEffect effect in Enum.GetValues(typeof(GameSoundEffect)))
                gameSoundEffects.Add(effect, GetSoundFiles(@"Content/SFX/Game/" + effect.ToString()));
            foreach (WeaponType weapon in Enum.GetValues(typeof(WeaponType)))
                weaponSoundEffects.Add(weapon, GetSoundFiles(@"Content/SFX/Weapons/" + weapon.ToString()));
            foreach (BGMType bgm in Enum.GetValues(typeof(BGMType)))
                backgroundMusic.Add(bgm, GetSoundFiles(@"Content/BGM/" + bgm.ToString()));

            bgmEngine.AddSoundSourceFromMemory(DefaultContent.RagtimeWarfare, RTWSoundFilename);
            bgmRescheduler = new BgmRescheduler();

            initialized = true;
        }

        /// <summary>
        /// Collects the files of each supported extension, grouped by extension; a missing folder
        /// gives an empty list instead of an exception.
        /// </summary>
        static List<string> GetSoundFiles(string directory)
        {
            var files = new List<string>();
            try
            {
                files.AddRange(Directory.GetFiles(directory, @"*.mp3"));
                files.AddRange(Directory.GetFiles(directory, @"*.wav"));
                files.AddRange(Directory.GetFiles(directory, @"*.ogg"));
                files.AddRange(Directory.GetFiles(directory, @"*.mod"));
                files.AddRange(Directory.GetFiles(directory, @"*.it"));
                files.AddRange(Directory.GetFiles(directory, @"*.s3m"));
                files.AddRange(Directory.GetFiles(directory, @"*.xm"));
            }
            catch (DirectoryNotFoundException) {}
            return files;
        }

        /// <summary>
        /// Clearing the dictionaries lets a later Initialize add the same keys again.
        /// </summary>
        public static void Uninitialize()
        {
            sfxEngine.StopAllSounds();
            sfxEngine.RemoveAllSoundSources();
            sfxEngine.Dispose();
            sfxEngine = null;

            bgmEngine.StopAllSounds();
            bgmEngine.RemoveAllSoundSources();
            bgmEngine.Dispose();
            bgmEngine = null;

            uiSoundEffects.Clear();
            gameSoundEffects.Clear();
            weaponSoundEffects.Clear();
            backgroundMusic.Clear();

            initialized = false;
        }

        /// <summary>
        /// The engines' own Update calls at the end also deliver the stop events that
        /// BgmRescheduler handles.
        /// </summary>
        public static void Update()
        {
            if (GameWorld.IsInitialized)
            {
                ControllerObject playerObject = GameWorld.Player.PlayerObject;
                Vector3 position = playerObject.Position;
                // The listener faces along the negated ForwardDirection of the player object.
                Vector3 forward = -playerObject.ForwardDirection;
                Vector3 velocity = playerObject.LinearVelocity;
                Vector3 upward = playerObject.UpDirection;
                sfxEngine.SetListenerPosition(
                    position.X, position.Y, position.Z,
                    forward.X, forward.Y, forward.Z,
                    velocity.X, velocity.Y, velocity.Z,
                    upward.X, upward.Y, upward.Z);
            }
            
            // The counter starts at 0, so the first Update runs this check; after the reset to 50
            // and the decrement, the next check comes 50 Updates later.
            if (ticksUntilNextSfxCheck == 0)
            {
                // Walks backwards so that RemoveAt does not shift entries that have not been
                // visited yet.
                for (int i = playingSfx.Count - 1; i >= 0; i--)
                {
                    ISound sound = playingSfx[i];
                    if (sound.Finished)
                    {
                        playingSfx.RemoveAt(i);
                        sound.Dispose();
                    }
                }
                ticksUntilNextSfxCheck = 50;
            }
            ticksUntilNextSfxCheck--;

            // Crossfade example: with tracks A then B, A is not last, so each pass adds 0.05 to
            // A's amount and sets its volume by SmoothStep from 1 down to 0. The pass runs every
            // tick while inTransition stays set. After about 20 passes the amount reaches 1 and A
            // is removed.
            if (inTransition || ticksUntilNextBgmCheck == 0)
            {
                inTransition = false;
                for (int i = playingBgm.Count - 1; i >= 0; i--)
                {
                    ISound sound = playingBgm[i];
                    if (sound.Finished || playingBgmTransitionAmounts[i] >= 1.0f)
                    {
                        // Takes care of actual transitions
                        playingBgm.RemoveAt(i);
                        playingBgmTransitionAmounts.RemoveAt(i);
                        // Disposing releases the sound but does not stop a faded-out track.
                        sound.Stop();
                        sound.Dispose();
                    }
                    else if (i < playingBgm.Count - 1)
                    {
                        // Takes care of overlapping BGM
                        sound.Volume = MathHelper.SmoothStep(1.0f, 0.0f, playingBgmTransitionAmounts[i] += 0.05f);
                        inTransition = true;
                    }
                }
                // Reached when every track has finished or faded away, so music continues without
                // a caller asking for it.
                if (playingBgm.Count == 0)
                    PlayNextBgm();
                // The reset here also keeps the counter from going below zero while inTransition
                // forces the pass every tick.
                ticksUntilNextBgmCheck = 10;
            }
            ticksUntilNextBgmCheck--;

            sfxEngine.Update();
            bgmEngine.Update();
        }
        
        /// <summary>
        /// Each overload returns null when its category has no files, sounds are turned off or the
        /// file fails to play.
        /// </summary>
        public static ISound Play(GameSoundEffect effect)
        {
            // The file is taken at an index that RandomHelper.Random draws for the list's count,
            // then played through the private string overload.
            if (gameSoundEffects[effect].Count == 0) return null;
            return Play(gameSoundEffects[effect][RandomHelper.Random(gameSoundEffects[effect].Count)]);
        }
        /// <summary>
        /// The positioned overloads play in 3D, so the effect is attenuated relative to the
        /// listener that Update sets.
        /// </summary>
        public static ISound Play(GameSoundEffect effect, Vector3 position, Vector3 velocity)
        {
            if (gameSoundEffects[effect].Count == 0) return null;
            return Play(gameSoundEffects[effect][RandomHelper.Random(gameSoundEffects[effect].Count)], position, velocity);
        }
        public static ISound Play(WeaponType weapon)
        {
            if (weaponSoundEffects[weapon].Count == 0) return null;
            return Play(weaponSoundEffects[weapon][RandomHelper.Random(weaponSoundEffects[weapon].Count)]);
        }

        public static ISound Play(WeaponType weapon, Vector3 position, Vector3 velocity)
        {
            if (weaponSoundEffects[weapon].Count == 0) return null;
            return Play(weaponSoundEffects[weapon][RandomHelper.Random(weaponSoundEffects[weapon].Count)], position, velocity);
        }
        public static ISound Play(UISoundEffect effect)
        {
            if (uiSoundEffects[effect].Count == 0) return null;
            return Play(uiSoundEffects[effect][RandomHelper.Random(uiSoundEffects[effect].Count)]);
        }

        public static ISound Play(UISoundEffect effect, Vector3 position, Vector3 velocity)
        {
            if (uiSoundEffects[effect].Count == 0) return null;
           return Play(uiSoundEffects[effect][RandomHelper.Random(uiSoundEffects[effect].Count)], position, velocity);
        }

        /// <summary>
        /// The returned sound is also kept in playingSfx, so Update disposes it once it has
        /// finished.
        /// </summary>
        static ISound Play(string file)
        {
            if (!StartupConfig.CurrentConfig.PlaySounds) return null;
            var sound = sfxEngine.Play2D(file);
            if (sound != null) playingSfx.Add(sound);
            return sound;
        }

        static ISound Play(string file, Vector3 position, Vector3 velocity)
        {
            if (!StartupConfig.CurrentConfig.PlaySounds) return null;
            var sound = sfxEngine.Play3D(file, position.X, position.Y, position.Z);
            if (sound == null) return null;
            playingSfx.Add(sound);
            // irrKlang uses this velocity, together with the listener velocity set in Update, for
            // its Doppler effect.
            sound.Velocity = new Vector3D(velocity.X, velocity.Y, velocity.Z);
            return sound;
        }
        
        /// <summary>
        /// Appends a track without stopping the current one; Update then fades the older track out,
        /// which gives a crossfade.
        /// </summary>
        public static void PlayBgm(BGMType type)
        {
            // Switching type resets the no-repeat index, so the first pick of a new type may be
            // any file.
            if (type != prevBgmType)
            {
                prevBgmIndex = -1;
                prevBgmType = type;
            }
            ISound sound = null;
            // In ImpossibleMode the game music is the embedded track, and the index is cleared
            // because no file from the list was used.
            if (type == BGMType.Game && StartupConfig.CurrentConfig.ImpossibleMode)
            {
                sound = bgmEngine.Play2D(RTWSoundFilename);
                prevBgmIndex = -1;
            }
            else
            {
                var bgms = backgroundMusic[type];

                if (bgms.Count == 0 || !StartupConfig.CurrentConfig.PlayBGM) return;

                int maxRandomValue = bgms.Count;

                int randomize = RandomHelper.Random(maxRandomValue);
                // With only one file, the only index equals prevBgmIndex, so redrawing would never
                // end. With 3 files and a previous index of 1, it redraws until 0 or 2 comes up.
                if (maxRandomValue > 1) // To avoid infinite loop!!!!!!!
                    while (randomize == prevBgmIndex)
                    randomize = RandomHelper.Random(maxRandomValue);

                sound = bgmEngine.Play2D(bgms[randomize]);
                prevBgmIndex = randomize;
            }
            if (sound == null) return;
            // When this track ends, the receiver starts the next one.
            sound.setSoundStopEventReceiver(bgmRescheduler);
            // A new track starts with a fade amount of 0 and, being last, is not faded.
            playingBgm.Add(sound);
            playingBgmTransitionAmounts.Add(0.0f);
        }

        /// <summary>
        /// Used by Update when no track is left and by BgmRescheduler when a track finishes; it
        /// replays the last requested type.
        /// </summary>
        static void PlayNextBgm()
        {
            PlayBgm(prevBgmType);
        }

        static bool bgmPaused = false;

        /// <summary>
        /// Pauses only the newest track; older tracks that are still fading keep playing until they
        /// are removed.
        /// </summary>
        public static void PauseBgm()
        {
            if (bgmPaused) return;
            if (playingBgm.Count > 0)
            {
                var lastBgm = playingBgm[playingBgm.Count - 1];;
                bgmPaused = lastBgm.Paused = true;
            }
        }

        public static void ResumeBgm()
        {
            if (!bgmPaused) return;
            // If nothing is playing, a new track is started first; with music off or no file there
            // is none, and nothing is left paused.
            if (playingBgm.Count == 0) PlayBgm(prevBgmType);
            bgmPaused = false;
            if (playingBgm.Count > 0) playingBgm[playingBgm.Count - 1].Paused = false;
        }

        /// <summary>
        /// Reports the last type passed to PlayBgm, even when nothing of that type is playing.
        /// </summary>
        public static BGMType CurrentBgmType
        {
            get { return prevBgmType; }
        }

        public static float SfxVolume
        {
            get { return sfxVolume; }
            // Writes through to sfxEngine, so Initialize must have run first.
            set { sfxEngine.SoundVolume = sfxVolume = value; }
        }
        public static float BgmVolume
        {
            get { return bgmVolume; }
            // Sets the music engine's master volume; the per-track fade volumes from Update apply
            // beneath it.
            set { bgmEngine.SoundVolume = bgmVolume = value; }
        }

        /// <summary>
        /// Registered on each music track in PlayBgm, so a track that plays to its end is followed
        /// by another track of the same type.
        /// </summary>
        class BgmRescheduler : ISoundStopEventReceiver
        {
            public void OnSoundStopped(ISound sound, StopEventCause reason, object userData)
            {
                // A track stopped by the game (faded out, or every sound stopped) starts none.
                if (reason == StopEventCause.SoundFinishedPlaying)
                    SoundEngine.PlayNextBgm();
            }
        }
    }
}
