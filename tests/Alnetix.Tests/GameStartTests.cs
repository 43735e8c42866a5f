using System.IO;
using System.Linq;
using Alnetix.UI;
using Alnetix.UI.Screens;
using Xunit;

namespace Alnetix.Tests
{
    /// <summary>
    /// The game's start: the engine loads its content and shows the main menu.
    /// </summary>
    public class GameStartTests
    {
        [Fact]
        public void EngineStartsOnTheMainMenu()
        {
            GameFixture.Start();
            GameFixture.Step(2);
            Assert.IsType<MainMenu>(UIEngine.Screens.Last());
        }
    }
}
