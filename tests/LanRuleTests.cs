using System.Linq;
using Assets.Game.Scripts;
using Assets.Game.Scripts.LANGame;
using Assets.Game.Scripts.LANGame.LANMap;
using Assets.Game.Scripts.LANGame.LANPlayer;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

namespace Tests
{
    public class LanRuleTests : LanTestBase
    {
        private static void fallOut()
        {
            Assert.True(me.active);
            me.controller.myRigidbody.position = new Vector3(30f, 1f, 0f);
            for (int i = 0; i < 100 && me.active; i++)
            {
                Do("wait 0.1");
            }
            Assert.False(me.active);
        }

        private static float flatDistance(Vector3 a, Vector3 b)
        {
            return Vector2.Distance(new Vector2(a.x, a.z), new Vector2(b.x, b.z));
        }

        [Fact]
        public void AListedGameStaysOnceWhileItBroadcastsAndIsDroppedAboutFourSecondsAfterItStops()
        {
            Boot();
            openLanScreen();
            Do("peer host Alice", "peer host Bob", "wait 8");
            LANDiscovery discovery = LANNetwork.Instance.discovery;
            Assert.Equal(new[] { "Alice", "Bob" }, discovery.receivedDatas.Select(d => d.address).OrderBy(a => a));
            string shown = Do("show");
            Assert.Equal(2, shown.Split("UILANBlock(Clone)").Length - 1);
            Do("peer stop Alice", "wait 2.5");
            Assert.True(discovery.GetReceivedDatasIndex("Alice") >= 0);
            Assert.Contains("lab_Address=\"Alice\"", Do("show"));
            shown = Do("wait 5", "show");
            Assert.Equal(-1, discovery.GetReceivedDatasIndex("Alice"));
            Assert.DoesNotContain("Alice", shown);
            Assert.Contains("lab_Address=\"Bob\"", shown);
        }

        [Fact]
        public void CancellingCreationListensAgainAndLeavingTheBrowserReturnsToTheArenaMenu()
        {
            Boot();
            openLanScreen();
            Assert.Contains("lab_Title=\"CREATING...\"", Do("press but_Create", "show"));
            string shown = Do("press but_Exit", "wait 2", "peer host Alice", "wait 1", "show");
            Assert.Contains("scene lobby", shown);
            Assert.Contains("lab_Address=\"Alice\"", shown);
            Assert.False(NetworkServer.active);
            Assert.False(LANNetwork.Instance.discovery.hook.isServer);
            shown = Do("press but_Exit", "wait 2", "show");
            Assert.Contains("scene arena", shown);
            Assert.Contains("UIStart:", shown);
            Assert.Null(LANNetwork.Instance);
        }

        [Fact]
        public void AHitPushesBothCarsAndMarksEachAsTheOthersLastHitterThroughTheRpcBytes()
        {
            hostMatch("Bob");
            LANPlayerObject bob = car("Bob");
            bob.controller.myRigidbody.position = me.transform.position + me.transform.forward * 4f;
            Vector3 bobStart = bob.transform.position;
            Do("hold but_Up", "wait 1", "release but_Up");
            Assert.Same(me, bob.lastCollisionPlayer);
            Assert.Same(bob, me.lastCollisionPlayer);
            Assert.True(flatDistance(bobStart, bob.transform.position) > 1f);
            bob.CallRpc_SetLastCollisionPlayer(null, 3);
            Assert.Null(bob.lastCollisionPlayer);
            Vector3 velocity = bob.controller.myRigidbody.velocity;
            bob.CallRpc_AddForce(new Vector3(0f, 0f, 500f));
            Engine.Step(0.02f);
            Assert.True(bob.controller.myRigidbody.velocity.z - velocity.z > 5f);
        }

        [Fact]
        public void AFallenCarCreditsOnlyAnActiveLastHitterAndRespawnsOnAFreePointTwoSecondsLater()
        {
            hostMatch("Bob", "Carol");
            LANPlayerObject bob = car("Bob");
            LANPlayerObject carol = car("Carol");
            me.CallRpc_SetLastCollisionPlayer(carol.gameObject, 3);
            Do("wait 3.5");
            Assert.Null(me.lastCollisionPlayer);
            me.CallRpc_SetLastCollisionPlayer(bob.gameObject, 3);
            fallOut();
            Assert.Equal(1, bob.score);
            Do("wait 1.5");
            Assert.False(me.active);
            Do("wait 1");
            Assert.True(me.active);
            Assert.Null(me.lastCollisionPlayer);
            Vector3 at = me.transform.position;
            Assert.Contains(LANMapManager.Instance.brushPlayerPoints, p => flatDistance(p.position, at) < 0.5f);
            Assert.True(flatDistance(at, bob.transform.position) > 3f && flatDistance(at, carol.transform.position) > 3f);
            Do("wait 2");
            fallOut();
            Do("wait 3");
            me.CallRpc_SetLastCollisionPlayer(carol.gameObject, 3);
            carol.Dispose();
            fallOut();
            Assert.Equal(1, bob.score);
            Assert.Equal(0, carol.score);
            Assert.Equal(0, me.score);
        }

        [Fact]
        public void AtZeroTheMatchStopsAndRanksBestFirstWithYourRowMarkedThenExitLeaves()
        {
            hostMatch("Bob", "Carol");
            car("Bob").Networkscore = 3;
            car("Carol").Networkscore = 1;
            me.Networkscore = 2;
            string shown = Do("wait 180", "show");
            Assert.Contains("lab_Ranking=\"1. Bob  3 / [FFFF00]2. " + data.nickname + "  2[-] / 3. Carol  1\"", shown);
            Assert.DoesNotContain("UILANGame:", shown);
            Assert.Equal(GameFlow.Over, LANGameManager.Instance.flow);
            Do("wait 3");
            Assert.Equal(0, LANGameManager.GetGameTime());
            Assert.True(LANGameManager.IsPause());
            shown = Do("press but_Exit", "wait 2", "show");
            Assert.Contains("scene arena", shown);
            Assert.Contains("UIStart:", shown);
            Assert.False(NetworkServer.active || NetworkClient.active);
        }

        [Fact]
        public void AFarOffCarIsCountedOutByTheFiveSecondCheckAndCreditsItsLastHitter()
        {
            hostMatch("Bob");
            LANPlayerObject bob = car("Bob");
            bob.CallRpc_SetLastCollisionPlayer(me.gameObject, 3);
            bob.controller.myRigidbody.position = new Vector3(0f, -1100f, 0f);
            for (int i = 0; i < 60 && bob.active; i++)
            {
                Do("wait 0.1");
            }
            Assert.False(bob.active);
            Assert.Equal(1, me.score);
            Do("wait 2.5");
            Assert.True(bob.active);
            Assert.True(bob.transform.position.y > -10f);
        }

        [Fact]
        public void AFifthDeviceWaitsForAFreePointAndATakenArenaKeepsTheFallenCarOut()
        {
            hostMatch("Bob", "Carol", "Dave", "Eve");
            Assert.Equal(4, LANGameManager.players.Count);
            fallOut();
            Do("wait 0.5");
            Assert.Equal(5, LANGameManager.players.Count);
            Assert.True(car("Eve").active);
            Do("wait 3");
            Assert.False(me.active);
            car("Eve").Dispose();
            Do("wait 1.5");
            Assert.True(me.active);
        }

        [Fact]
        public void ACarLyingStillOffTheGroundBlinksAndRespawnsUprightAfterThreeSeconds()
        {
            hostMatch("Bob");
            Vector3 start = me.transform.position + Vector3.up;
            me.controller.myRigidbody.position = start;
            me.controller.myRigidbody.rotation = Quaternion.Euler(0f, 0f, 180f);
            Do("wait 1.1");
            Assert.True(me.isFlip);
            bool blinked = false;
            for (int i = 0; i < 18; i++)
            {
                Do("wait 0.1");
                blinked |= me.controller.carRenderer.material.shader != me.controller.carShader;
            }
            Assert.True(blinked);
            Assert.Equal(start, me.transform.position);
            Do("wait 1.5");
            Assert.False(me.isFlip);
            Assert.True(me.transform.up.y > 0.9f);
            Assert.Same(me.controller.carShader, me.controller.carRenderer.material.shader);
        }

        [Fact]
        public void SyncVarsRoundTripInFullAndADeltaCarriesOnlyTheDirtyOnes()
        {
            Boot();
            LANPlayerObject[] cars = Enumerable.Range(0, 4).Select(i => Object.Instantiate(GlobalRes.Instance.LAN_Cars[0]).GetComponent<LANPlayerObject>()).ToArray();
            cars[0].Networkactive = true;
            cars[0].Networknickname = "Bob";
            cars[0].Networkscore = 300;
            cars[0].NetworkisOnTheGround = true;
            NetworkWriter full = new NetworkWriter();
            Assert.True(cars[0].OnSerialize(full, true));
            cars[1].OnDeserialize(new NetworkReader(full.ToArray()), true);
            Assert.True(cars[1].active && cars[1].isOnTheGround);
            Assert.Equal("Bob", cars[1].nickname);
            Assert.Equal(300, cars[1].score);

            NetworkWriter empty = new NetworkWriter();
            Assert.False(cars[2].OnSerialize(empty, false));
            cars[1].OnDeserialize(new NetworkReader(empty.ToArray()), false);
            Assert.Equal(300, cars[1].score);

            cars[2].Networkscore = 7;
            cars[2].NetworkisOnTheGround = true;
            NetworkWriter delta = new NetworkWriter();
            Assert.True(cars[2].OnSerialize(delta, false));
            cars[3].Networknickname = "Carol";
            cars[3].OnDeserialize(new NetworkReader(delta.ToArray()), false);
            Assert.Equal(7, cars[3].score);
            Assert.True(cars[3].isOnTheGround);
            Assert.Equal("Carol", cars[3].nickname);
            Assert.False(cars[3].active);
        }
    }
}
