using System.Collections.Generic;
using System.Reflection;
using Alnetix.Sound;
using VelraRix.Configs;
using Xunit;

namespace Alnetix.Tests
{
    /// <summary>
    /// Music switched off and on as the options screen does, the resume each active frame makes
    /// when no track is left, and a track's fade into the next.
    /// </summary>
    public class SoundEngineTests
    {
        [Fact]
        public void MusicOffThenOnPlaysAgainAndResumeWithNothingPlayingStaysQuiet()
        {
            GameFixture.Start();
            StartupConfig.CurrentConfig.PlayBGM = true;
            SoundEngine.PlayBgm(BGMType.MainMenu);

            // Off pauses the track; on starts a new one, which the next frame's resume leaves playing.
            SoundEngine.PauseBgm();
            SoundEngine.PlayBgm(BGMType.MainMenu);
            SoundEngine.ResumeBgm();
            Assert.False(NewestTrack().Paused);

            // Paused, then every track stopped while music is off: nothing is left to resume.
            SoundEngine.PauseBgm();
            StartupConfig.CurrentConfig.PlayBGM = false;
            SoundEngine.Uninitialize();
            SoundEngine.Initialize();
            for (int i = 0; i < 12; ++i)
                SoundEngine.Update();
            SoundEngine.ResumeBgm();
            Assert.Null(NewestTrack());

            StartupConfig.CurrentConfig.PlayBGM = true;
            SoundEngine.PlayBgm(BGMType.MainMenu);
            Assert.False(NewestTrack().Paused);

            // A newer track fades the older one out, which is then stopped and starts no other.
            // Paused, no track can end by itself meanwhile.
            Playing().ForEach(track => track.Paused = true);
            SoundEngine.PlayBgm(BGMType.MainMenu);
            IrrKlang.ISound older = NewestTrack();
            older.Paused = true;
            SoundEngine.PlayBgm(BGMType.MainMenu);
            IrrKlang.ISound newer = NewestTrack();
            newer.Paused = true;
            for (int i = 0; i < 40; ++i)
                SoundEngine.Update();
            Assert.True(older.Finished);
            Assert.Same(newer, Assert.Single(Playing()));
            newer.Paused = false;
        }

        private static List<IrrKlang.ISound> Playing()
        {
            return (List<IrrKlang.ISound>)typeof(SoundEngine)
                .GetField("playingBgm", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        }

        private static IrrKlang.ISound NewestTrack()
        {
            var playing = Playing();
            return playing.Count == 0 ? null : playing[playing.Count - 1];
        }
    }
}
