/*
 * Boots with edited save data and checks the starting scene: the start flow, four players with the
 * person first at the first spawn point, the start menu's logo and gold, and the menu camera.
 */
using Assets.Game.Scripts;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class StartTests : GameTest
    {
        [Fact]
        public void StartLoadsAnArenaWithFourCarsAndTheStartMenu()
        {
            Boot(d =>
            {
                d.gold = 42;
                // Language 1 is expected to show the English logo.
                d.language = 1;
            });
            string shown = Do("wait 2", "show");
            Assert.Equal(GameFlow.Start, GameManager.Instance.flow);
            Assert.Equal(4, GameManager.Instance.players.Count);
            Assert.Same(GameManager.Instance.person, GameManager.Instance.players[0]);
            // The person must stand within 0.1 units of the first spawn point.
            Assert.True(Vector3.Distance(GameManager.Instance.mapManager.brushPlayerPoints[0].position, GameManager.Instance.person.transform.position) < 0.1f);
            Assert.Contains("UIStart: spr_Logo[logo-english] lab_Gold=\"42\"", shown);
            Assert.Contains("camera RotateAround", shown);
        }
    }
}
