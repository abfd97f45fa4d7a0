/*
 * Drives whole play sessions by sending command strings through Do and checks game state, saved
 * data and the text that "show" returns. MenuTestBase holds the helpers shared with the save
 * tests, and each test starts from Play or Boot with an optional edit of the local data. From
 * there a test presses buttons and waits for timed transitions in a fixed order. ToResults ends a
 * run on the results screen, and Reread rereads the stored data so the asserts check what was
 * persisted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Game.Scripts;
using Assets.Game.Scripts.Data;
using Assets.Game.Scripts.GameLogicSystem;
using Assets.Game.Scripts.Player.Computer;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

namespace Tests
{
    public abstract class MenuTestBase : GameTest
    {
        /// <summary>
        /// The person's object name; tests compare it with "Car_N(Clone)" to see which car prefab
        /// was spawned.
        /// </summary>
        protected static string yourCar
        {
            get { return game.person.name; }
        }

        /// <summary>
        /// Moves the player's car to x 100, which the tests treat as leaving the arena; the 2.5 s
        /// wait lets the loss of a life be handled before the next step.
        /// </summary>
        protected static void FallOut()
        {
            game.person.controller.myRigidbody.position = new Vector3(100f, 0f, 0f);
            Do("wait 2.5");
        }

        /// <summary>
        /// Play runs first so the edit applies to the session's data. Setting life to 1 makes the
        /// following fall the last one, and the extra 2 s wait lets the results screen appear
        /// before callers press its buttons.
        /// </summary>
        protected void ToResults(int score, Action<GameLocalData> edit = null)
        {
            Play(edit);
            game.life = 1;
            game.lifeAD = 0;
            game.score = score;
            FallOut();
            Do("wait 2");
        }

        /// <summary>
        /// Reads the local data again through GameLocalDataHelper before returning it, so asserts
        /// see saved values rather than only in-memory ones.
        /// </summary>
        protected static GameLocalData Reread()
        {
            GameLocalDataHelper.Instance.Read();
            return data;
        }

        /// <summary>
        /// AdService.Fill is static and outlives the test, so it is switched off here for tests
        /// that turned ad fill on.
        /// </summary>
        public override void Dispose()
        {
            AdService.Fill = false;
            base.Dispose();
        }
    }

    public class MenuTests : MenuTestBase
    {
        [Fact]
        public void RageAtFullOpensTheTappingPanelThenTheExplosionPushesTheHitComputers()
        {
            Play();
            Do("wait 0.5");
            // The loop stops as soon as the rage value reaches 100, which is what opens the
            // tapping panel.
            while (AngrySystem.Instance.currentAngryValue < 100)
            {
                AngrySystem.Instance.AngryValueUp();
            }
            Computer[] rivals = game.players.OfType<Computer>().ToArray();
            // One rival is placed 2 units ahead of the player on z and one 2 units behind, so both
            // are near enough to be hit.
            rivals[0].controller.myRigidbody.position = game.person.controller.myRigidbody.position + new Vector3(0f, 0f, 2f);
            rivals[1].controller.myRigidbody.position = game.person.controller.myRigidbody.position - new Vector3(0f, 0f, 2f);
            Do("wait 0.2");
            Assert.True(game.isPause);
            // Twenty left clicks are sent before "show", so the panel text must report exactly 20
            // hits.
            string panel = Do(Enumerable.Repeat("press but_LeftClick", 20).Append("show").ToArray());
            Assert.Contains("20 [ff0000]HIT[-]", panel);
            // After 6.5 s the panel has closed, the game is running again, the rage is reset to 0,
            // and the asserts check where each rival ends up on z.
            Do("wait 6.5");
            Assert.False(game.isPause);
            Assert.Equal(0, AngrySystem.Instance.currentAngryValue);
            Assert.True(rivals[0].controller.myRigidbody.position.z > -5.5f);
            Assert.True(rivals[1].controller.myRigidbody.position.z < -10.5f);
        }

        [Fact]
        public void FallingOutCostsALifeAndRespawnsThenTheLastLifeOffersAPaidRevival()
        {
            // With 150 gold and a revival costing 100, the paid revival leaves 50, as asserted
            // below.
            Play(d => d.gold = 150);
            FallOut();
            Assert.Equal(2, game.life);
            Assert.Equal(1, data.deaths);
            // With two lives left, the sprite named spr_heart2 no longer appears.
            Assert.DoesNotContain("spr_heart2", Do("show"));
            Do("wait 2");
            Assert.True(game.person.gameObject.activeSelf);
            // Forcing the last life makes the next fall offer the gold revival instead of a plain
            // respawn.
            game.life = 1;
            FallOut();
            Assert.Contains("UIGoldResurrection", Do("show"));
            Do("press but_Confirm", "wait 2.5");
            Assert.Equal(50, data.gold);
            Assert.Equal(GameFlow.Game, game.flow);
            Assert.False(game.isPause);
            Assert.True(game.person.gameObject.activeSelf);
        }

        [Fact]
        public void GameOverShowsTheResultsAndSavesTheNewBestThenExitReplays()
        {
            // A score of 7 against a stored best of 3 must show NEW BEST, and Reread then confirms
            // that 7 was saved.
            ToResults(7, d => d.bestScore = 3);
            string shown = Do("show");
            Assert.Contains("lab_Score=\"7\"", shown);
            Assert.Contains("lab_BestScore=\"BEST 3\"", shown);
            Assert.Contains("lab_NewBestScore_Title=\"NEW BEST\"", shown);
            Assert.Equal(7, Reread().bestScore);
            Assert.Equal(1, data.games);
            // Exit followed by a 3 s wait returns to the start flow and the UIStart menu.
            Do("press but_Exit", "wait 3");
            Assert.Equal(GameFlow.Start, game.flow);
            Assert.Contains("UIStart", Do("show"));
        }

        [Fact]
        public void GoldBoxAddsItsGoldOnlyWhenOpenedAndContinueReturns()
        {
            // Ad fill has to be on before the run so the results screen can offer the ad.
            Do("ad fill");
            ToResults(0);
            Assert.Contains("lab_GetGold=\"200\"", Do("press but_PlayAd", "show"));
            Do("press but_Open");
            // Gold is still 0 at 1.5 s after opening and reaches 200 only after another second, so
            // the grant comes at the end of the opening sequence.
            Do("wait 1.5");
            Assert.Equal(0, data.gold);
            Do("wait 1");
            Assert.Equal(200, Reread().gold);
            string back = Do("press but_Continue", "show");
            Assert.Contains("UIResult", back);
            Assert.DoesNotContain("UIGoldBox", back);
        }

        [Fact]
        public void CarBoxBuysAnUnownedCarAndContinueDrivesIt()
        {
            // Starting with exactly 200 gold and ending with 0 means the car box costs all 200.
            ToResults(0, d => d.gold = 200);
            Do("press but_CarBox", "press but_Buy", "wait 1.5");
            Assert.Equal(0, data.gold);
            // The won car is the single owned ID other than the starting car 1.
            int won = data.ownedCarIDs.Single(id => id != 1);
            Assert.Contains("lab_CarName=\"" + Example.Prefabs.CarNames[won] + "\"", Do("show"));
            Do("press but_Get_Continue", "wait 3");
            Assert.Equal(won, Reread().selectCarID);
            Assert.Equal("Car_" + won + "(Clone)", yourCar);
        }

        [Fact]
        public void CarChoiceSavesTheSwipedCarAndReloadsWithIt()
        {
            Boot(d => d.ownedCarIDs = new List<int> { 1, 2 });
            Assert.Contains("sounds: Sound_ChangeSelect", Do("press but_SelectCar", "show"));
            // Two swipes of -200 move the selection from car 1 to the green car, which is saved as
            // ID 2.
            Do("swipe -200", "swipe -200");
            Assert.Contains("lab_CarName=\"GREEN CAR\"", Do("show"));
            Do("press but_Confirm", "wait 3");
            Assert.Equal(2, Reread().selectCarID);
            Assert.Equal("Car_2(Clone)", yourCar);
            Assert.Equal(GameFlow.Start, game.flow);
        }

        [Fact]
        public void SettingsToggleSoundAndShadowSwitchLanguageRenameAndSaveOnClose()
        {
            Boot();
            // Toggling Sound mutes the listener to volume 0, and toggling Shadow drops the quality
            // level to 0.
            Do("press but_Sets", "press but_Sound", "press but_Shadow");
            Assert.Equal(0f, AudioListener.volume);
            Assert.Equal(0, QualitySettings.GetQualityLevel());
            string chinese = Do("select pop_Language 中文", "input inp_Nickname Bob", "show");
            Assert.Contains("lab_Sound=\"声音\"", chinese);
            // Help replaces the settings panel, the first Close brings it back, and the second
            // Close returns to the start menu. Closing the menu saves the settings, which Reread
            // checks.
            Assert.DoesNotContain("but_Sound", Do("press but_Help", "show"));
            Assert.Contains("but_Sound", Do("press but_Close", "show"));
            Assert.Contains("spr_Logo[logo-chinese]", Do("press but_Close", "show"));
            GameLocalData saved = Reread();
            Assert.False(saved.isEnableListener);
            Assert.False(saved.isEnableShadow);
            Assert.Equal(2, saved.language);
            Assert.Equal("Bob", saved.nickname);
        }

        [Fact]
        public void RankingListShowsTheReportedBestFromResultsAndStartMenu()
        {
            ToResults(12);
            // The score reported at the results screen appears in the ranking list from there and
            // again from the start menu after Exit.
            Assert.Contains("Local User 12", Do("press but_RankingList"));
            Do("press but_Exit", "wait 3");
            Assert.Contains("Local User 12", Do("press but_RankingList"));
        }

        [Fact]
        public void SavedProgressAndSettingsSurviveARestart()
        {
            // The edit is applied before Boot, so every asserted value has to come from the loaded
            // save.
            Boot(d =>
            {
                d.gold = 321;
                d.ownedCarIDs = new List<int> { 1, 3 };
                d.selectCarID = 3;
                d.isEnableListener = false;
                d.nickname = "Ann";
            });
            Assert.Contains("lab_Gold=\"321\"", Do("show"));
            Assert.Equal("Car_3(Clone)", yourCar);
            Assert.Equal(new List<int> { 1, 3 }, data.ownedCarIDs);
            Assert.Equal("Ann", data.nickname);
            Assert.Equal(0f, AudioListener.volume);
        }
    }
}
