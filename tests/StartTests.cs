using Assets.Game.Scripts;
using Xunit;

namespace Tests
{
    public class StartTests : GameTest
    {
        [Fact]
        public void StartLoadsAnArenaWithFourCarsAndTheStartMenu()
        {
            Boot();
            string shown = Do("wait 2", "show");
            Assert.Equal(GameFlow.Start, GameManager.Instance.flow);
            Assert.Equal(4, GameManager.Instance.players.Count);
            Assert.Contains("UIStart", shown);
        }
    }
}
