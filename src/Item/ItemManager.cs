/*
 * Runs the item pickups of a match. While the game is not paused, it spawns a pickup prefab at a
 * free map point every 30 seconds, applies one of four random effects when GetItem is called, and
 * paces gold jars for computer players. Access goes through Instance, which on first use adds the
 * component to the GameManager object so Awake seeds the gold-jar countdown. Gold jars take two
 * calls in order: CreateGoldJarCounter counts down and arms a flag, and CreateGoldJar consumes
 * that flag to attach one jar. The spawn timer, the flag and the counter are per-instance state
 * kept across frames.
 */
using System.Collections.Generic;
using UnityEngine;
using ELROREL.Core;
using Assets.Game.Scripts.UI;
using Assets.Game.Scripts.Data;
using Assets.Game.Scripts.Player;
using Assets.Game.Scripts.Player.Computer;

namespace Assets.Game.Scripts.Item
{
    /// <summary>
    /// Item manager.
    /// </summary>
    public class ItemManager : MonoBehaviour
    {
        /// <summary>
        /// Seconds between item spawns.
        /// </summary>
        public const float BRUSH_ITEM_INTERVAL = 30.0f;

        /// <summary>
        /// Single shared instance, filled lazily by Regist; it stays null until Instance or Regist
        /// is first used.
        /// </summary>
        private static ItemManager _Instance;

        /// <summary>
        /// Spawning in brushItem runs only while this is null; the prefab spawned there is not
        /// assigned to it.
        /// </summary>
        public Item item;

        /// <summary>
        /// The brush item timer.
        /// </summary>
        private float _brushItemTimer = 0f;
        /// <summary>
        /// Set when the countdown reaches zero and cleared when CreateGoldJar uses it, so one
        /// countdown allows at most one jar.
        /// </summary>
        private bool _isCanCreateGoldJar;
        /// <summary>
        /// Calls left before the next jar is allowed; it is always re-seeded to a value from 4 to
        /// 11.
        /// </summary>
        private int _createGoldJarCounter;

        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <value>The instance.</value>
        public static ItemManager Instance { get {
                Regist();
                return _Instance;
            } }

        /// <summary>
        /// Regist instance.
        /// </summary>
        public static void Regist ()
        {
            if (_Instance == null) {
                // AddComponent runs Awake at once, so the gold-jar counter is seeded before the
                // instance is returned.
                _Instance = GameManager.GameManagerObject.AddComponent<ItemManager> ();
            }
        }

        void Awake ()
        {
            _isCanCreateGoldJar = false;
            resetCreateGoldJarCounter ();
        }

        // Update is called once per frame
        void Update ()
        {
            // While paused, the spawn timer does not advance, so paused time does not count toward
            // the 30 seconds.
            if (GameManager.Instance.isPause) {
                return;
            }
            brushItem ();
        }

        private void resetCreateGoldJarCounter ()
        {
            // Integer Random.Range excludes its upper bound, so the countdown is 4 to 11 calls.
            _createGoldJarCounter = Random.Range (4, 12);
        }

        public void CreateGoldJarCounter ()
        {
            _createGoldJarCounter--;
            // Example: a counter of 4 arms the flag on the fourth call. The counter is re-seeded
            // right away, so counting goes on even before the jar is made.
            if (_createGoldJarCounter <= 0) {
                _isCanCreateGoldJar = true;
                resetCreateGoldJarCounter ();
            }
        }

        public void CreateGoldJar (Computer computer)
        {
            if (_isCanCreateGoldJar) {
                _isCanCreateGoldJar = false;
                var goldJar = GameObject.Instantiate (GlobalRes.Instance.Prefab_GoldJar).GetComponent<GoldJar> ();
                goldJar.computer = computer;
                // The jar follows the computer's rigidbody. Zero local position and unit local
                // scale place it at the rigidbody's origin at its parent's scale.
                goldJar.myTransform.parent = computer.controller.myRigidbody.transform;
                goldJar.myTransform.localPosition = Vector3.zero;
                goldJar.myTransform.localScale = Vector3.one;
                // Links the jar and the computer in both directions.
                computer.goldJar = goldJar;
            }
        }

        /// <summary>
        /// Brushs the item.
        /// </summary>
        private void brushItem ()
        {
            if (item == null) {
                // The timer resets on the frame it passes 30 seconds even when no point turns out
                // to be free, so a failed attempt waits a full interval before the next one.
                if (_brushItemTimer > BRUSH_ITEM_INTERVAL) {
                    _brushItemTimer = 0;
                    List<Vector3> freeBrushItemPoints = new List<Vector3> ();
                    for (int i = 0; i < GameManager.Instance.mapManager.brushItemPoints.Length; i++) {
                        // Points that GameManager reports as having a player within range 3 are
                        // left out of the candidates.
                        if (!GameManager.Instance.ContainsPlayerInThePointRange (GameManager.Instance.mapManager.brushItemPoints [i], 3)) {
                            freeBrushItemPoints.Add (GameManager.Instance.mapManager.brushItemPoints [i]);
                        }
                    }
                    if (freeBrushItemPoints.Count > 0) {
                        // Integer Random.Range picks an index from 0 to Count-1, so each free
                        // point has an equal chance.
                        GameObject.Instantiate (GlobalRes.Instance.Prefab_Item, freeBrushItemPoints [Random.Range (0, freeBrushItemPoints.Count)], Quaternion.identity);
                        gbb.GetSoundManager.PlayEF (GlobalRes.Instance.Sound_BrushItem, 1f);
                    }
                } else {
                    _brushItemTimer += Time.deltaTime;
                }
            }
        }

        /// <summary>
        /// Gets the item.
        /// </summary>
        public void GetItem (PlayerObject playerObject)
        {
            // Yields 0 to 3 inclusive, so each of the four effects has an equal chance.
            switch (Random.Range (0, 4)) {
                case 0:
                    getPower (playerObject);
                    break;
                case 1:
                    getFrozen (playerObject);
                    break;
                case 2:
                    getGiant (playerObject);
                    break;
                case 3:
                    getReverse (playerObject);
                    break;
            }
        }

        private void getPower (PlayerObject playerObject)
        {
            Debuger.Log ("[ItemManager]:GetPower");
            UIGame.CreateUIItemTips (LanguageHelper.Instance.GetString ("POWER"), Color.red, playerObject);
            gbb.GetSoundManager.PlayEF (GlobalRes.Instance.Sound_Power, 1f);
            new Buff.Power (playerObject);
        }

        private void getFrozen (PlayerObject playerObject)
        {
            Debuger.Log ("[ItemManager]:GetFrozen");
            UIGame.CreateUIItemTips (LanguageHelper.Instance.GetString ("FROZEN"), Color.blue, playerObject);
            gbb.GetSoundManager.PlayEF (GlobalRes.Instance.Sound_Frozen, 1f);
            List<PlayerObject> playerObjects = GameManager.Instance.GetCanCollisionPlayers ();
            // The collector is dropped so that only the other collidable players are frozen.
            if (playerObjects.Contains (playerObject)) {
                playerObjects.Remove (playerObject);
            }
            for (int i = playerObjects.Count - 1; i >= 0; i--) {
                new Buff.Frozen (playerObjects [i]);
            }
        }

        private void getGiant (PlayerObject playerObject)
        {
            Debuger.Log ("[ItemManager]:GetGiant");
            UIGame.CreateUIItemTips (LanguageHelper.Instance.GetString ("LARGER"), Color.green, playerObject);
            gbb.GetSoundManager.PlayEF (GlobalRes.Instance.Sound_Giant, 1f);
            new Buff.Giant (playerObject);
        }

        private void getReverse (PlayerObject playerObject)
        {
            Debuger.Log ("[ItemManager]:GetReverse");
            UIGame.CreateUIItemTips (LanguageHelper.Instance.GetString ("REVERSE"), Color.yellow, playerObject);
            gbb.GetSoundManager.PlayEF (GlobalRes.Instance.Sound_Reverse, 1f);
            List<PlayerObject> playerObjects = GameManager.Instance.GetCanCollisionPlayers ();
            if (playerObjects.Contains (playerObject)) {
                playerObjects.Remove (playerObject);
            }
            for (int i = playerObjects.Count - 1; i >= 0; i--) {
                new Buff.Reverse (playerObjects [i]);
                // Each affected player records the collector as its last collision player, with 6
                // passed through to SetLastCollisionPlayer.
                playerObjects [i].SetLastCollisionPlayer (playerObject, 6);
            }
        }
    }
}
