/*
 * Keeps one static instance, which Init sets and Dispose or DestroyUILANGame clears. The static
 * helpers open the HUD through the UI manager the first time any of them runs. Update polls
 * LANGameManager each frame for the game time and the player rows. setKey writes the direction
 * buttons into the local LANPlayerObject's key flags.
 */
using System.Text;
using UnityEngine;
using ELROREL.Core;
using Assets.Game.Scripts.LANGame;
using Assets.Game.Scripts.LANGame.LANPlayer;

namespace Assets.Game.Scripts.UI
{
    /// <summary>
    /// LAN HUD: the match countdown, every player's nickname and score, the direction buttons that
    /// drive the local car, and Exit back to the menu. One live instance, reached through the static
    /// helpers; it opens with the first car.
    /// </summary>
    [AddComponentMenu("Game/UI/UILANGame")]
    public class UILANGame : UIBase
    {
        private static UILANGame _Instance;

        public UILabel lab_Time;
        public UILabel lab_Players;
        public GameObject but_Exit;
        public GameObject but_Left;
        public GameObject but_Right;
        public GameObject but_Up;
        public GameObject but_Down;

        private LANPlayerObject _player;
        private int _time;
        private string _players;

        public override void Init()
        {
            _Instance = this;
            UIEventListener.Get(but_Exit).onPress += onExitButtonPressHandler;
            foreach (GameObject but in new GameObject[] { but_Left, but_Right, but_Up, but_Down })
            {
                UIEventListener.Get(but).onPress += onDirectionButtonPressHandler;
                UIEventListener.Get(but).onDragOver += onDirectionButtonDragOverHandler;
                UIEventListener.Get(but).onDragOut += onDirectionButtonDragOutHandler;
            }
        }

        public override void Reset()
        {
            // These values make the next Update rewrite both labels, and Update is called at once
            // so the HUD shows correct text when it opens.
            _time = -1;
            _players = null;
            Update();
        }

        /// <summary>
        /// Polls the countdown and the players, rewriting a label only when its text changed.
        /// </summary>
        void Update()
        {
            if (_time != LANGameManager.GetGameTime())
            {
                _time = LANGameManager.GetGameTime();
                lab_Time.text = _time.ToString();
            }

            // Each player gives one row, "nickname  score", and the last newline is trimmed: two
            // players give "A  3\nB  0".
            StringBuilder sb = new StringBuilder();
            foreach (LANPlayerObject player in LANGameManager.players)
            {
                sb.Append(player.nickname).Append("  ").Append(player.score).Append('\n');
            }
            string players = sb.ToString().TrimEnd('\n');
            // The string is rebuilt every frame, but the label is assigned only when the text
            // differs.
            if (players != _players)
            {
                _players = players;
                lab_Players.text = players;
            }
        }

        public override void Dispose()
        {
            UIEventListener.Get(but_Exit).onPress -= onExitButtonPressHandler;
            foreach (GameObject but in new GameObject[] { but_Left, but_Right, but_Up, but_Down })
            {
                UIEventListener.Get(but).onPress -= onDirectionButtonPressHandler;
                UIEventListener.Get(but).onDragOver -= onDirectionButtonDragOverHandler;
                UIEventListener.Get(but).onDragOut -= onDirectionButtonDragOutHandler;
            }
            if (_Instance == this)
            {
                _Instance = null;
            }
        }

        private static UILANGame getOrOpen()
        {
            if (_Instance == null)
            {
                // getOrOpen returns _Instance after OpenUI, so it depends on Init having set
                // _Instance while the HUD opened.
                gbb.GetUIManager.OpenUI("UILANGame").GetComponent<UILANGame>().Reset();
            }
            return _Instance;
        }

        public static void SetPlayerObject(LANPlayerObject player)
        {
            getOrOpen()._player = player;
        }

        public static void CreateUILANPlayer(LANPlayerObject player)
        {
            // Clearing the cached rows makes the next Update rewrite the player list.
            getOrOpen()._players = null;
        }

        public static void DestroyUILANGame()
        {
            if (_Instance == null)
            {
                return;
            }
            if (_Instance._player != null)
            {
                // Releasing the held keys first stops the car from driving on after the HUD
                // closes.
                _Instance._player.ResetKey();
            }
            gbb.GetUIManager.CloseUIAndClearUIBuffer(_Instance.myGameObject);
            // The static is cleared right away, so a helper called next opens a fresh HUD.
            _Instance = null;
        }

        private void setKey(GameObject go, bool state)
        {
            // Until SetPlayerObject supplies the local car, button input is ignored.
            if (_player == null)
            {
                return;
            }
            if (go == but_Left)
            {
                _player.keyLeft = state;
            }
            else if (go == but_Right)
            {
                _player.keyRight = state;
            }
            else if (go == but_Up)
            {
                _player.keyUp = state;
            }
            else if (go == but_Down)
            {
                _player.keyDown = state;
            }
        }

        /// <summary>
        /// A direction key mirrors its button: held while pressed, released with it.
        /// </summary>
        private void onDirectionButtonPressHandler(GameObject go, bool state)
        {
            setKey(go, state);
        }

        /// <summary>
        /// Drag over and drag out let a finger slide between buttons: entering a button presses its
        /// key, and leaving releases it.
        /// </summary>
        private void onDirectionButtonDragOverHandler(GameObject go)
        {
            setKey(go, true);
        }

        private void onDirectionButtonDragOutHandler(GameObject go)
        {
            setKey(go, false);
        }

        private void onExitButtonPressHandler(GameObject go, bool state)
        {
            // Exit acts on release only. It leaves the LAN session, which destroys the manager,
            // then closes the HUD, then loads the scene.
            if (!state)
            {
                LANNetwork.Instance.Leave();
                DestroyUILANGame();
                GameManager.LoadScene();
            }
        }
    }
}
