using System;
using System.IO;
using System.Linq;
using Alnetix.Persistence;
using Alnetix.UI;
using Alnetix.UI.Screens;
using Alnetix.World;
using AlnetixUtil;
using Xunit;
using Xunit.Abstractions;

namespace Alnetix.Tests
{
    public class PlayPart1Tests
    {
        private readonly ITestOutputHelper mOut;
        public PlayPart1Tests(ITestOutputHelper o) { mOut = o; }

        [Fact]
        public void Scratch()
        {
            GameFixture.Start();
            UIEngine.RemoveAllScreens();
            UIEngine.AddScreen(new GameplayScreen(DifficultyLevel.Hard, 1, null));
            UIEngine.Draw(); GameFixture.Step(3);
            mOut.WriteLine(string.Join(",", UIEngine.Screens.Select(s => s.GetType().Name)));
            UIEngine.Screens.OfType<PromptScreen>().First().ExitScreen();
            GameFixture.Step(3);
            var p = GameWorld.Player.PlayerObject;
            mOut.WriteLine("new: H " + p.Health + "/" + p.MaxHealth);
            GameWorld.Player.PlayerObject.Damaged += (a, r, d) => { if (r == GameWorld.Player.PlayerObject) mOut.WriteLine("new hit by " + a.ConfigType + " boss " + a.IsBoss + " dist " + a.DistanceTo(r) + " H " + r.Health); };
            GameFixture.Step(400);
            mOut.WriteLine("new: H " + p.Health + "/" + p.MaxHealth + " boss " + (GameWorld.Boss == null ? "none" : GameWorld.Boss.Position.ToString()));
            GameWorld.SaveGame();
            UIEngine.RemoveAllScreens();
            UIEngine.AddScreen(new GameplayScreen(DifficultyLevel.Normal, 1, SavedGame.Load(1)));
            UIEngine.Draw(); GameFixture.Step(2);
            mOut.WriteLine("boss " + (GameWorld.Boss == null ? "none" : GameWorld.Boss.Position.ToString()));
            GameWorld.Player.PlayerObject.Damaged += (a, r, d) => { if (r == GameWorld.Player.PlayerObject) mOut.WriteLine("hit by " + a.ConfigType + " boss " + a.IsBoss + " dist " + a.DistanceTo(r) + " H " + r.Health); };
            for (int i = 0; i < 20; i++)
            {
                UIEngine.Draw(); GameFixture.Step(15);
                p = GameWorld.Player.PlayerObject;
                mOut.WriteLine(i + " " + string.Join(",", UIEngine.Screens.Select(s => s.GetType().Name)) + " H " + p.Health + "/" + p.MaxHealth + " pos " + p.Position);
            }
            UIEngine.RemoveAllScreens();
            UIEngine.AddScreen(new MainMenu());
        }
    }
}
