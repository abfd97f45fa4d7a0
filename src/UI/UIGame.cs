/*
 * Drives the in-game HUD: score, gold, hearts, a best-score marker, a pause menu with a resume
 * countdown, a first-play guide and four on-screen direction buttons. Init stores the instance in
 * a static field and hooks the button listeners, and Dispose unhooks exactly the same set. Reset
 * rebuilds the labels from saved data and may pause the game to show the guide, while Update polls
 * the score and saved gold and rewrites a label only when its value changed. The static helpers
 * act through the stored instance and return silently when there is none, so other code can call
 * them before the HUD exists.
 */
using DG.Tweening;
using System;
using System.Text;
using UnityEngine;
using Assets.Game.Scripts.Data;
using Assets.Game.Scripts.Player.Person;

namespace Assets.Game.Scripts.UI
{
    [AddComponentMenu("Game/UI/UIGame")]
    public class UIGame : UIBase
    {
        /// <summary>
        /// CreateUIKillTips picks one of these at random for each kill tip, so adding an entry adds
        /// it to the draw.
        /// </summary>
        public static string[] KILL_TIPS_TEXTS = new string[] { "[b]NICE KILL ![/b]", "[b]GOOD GAME ![/b]", "[b]SHOOT DOWN ![/b]" };
        public static string[] BOREDS = new string[] { "0-0", "0-1", "0-2", "0-3", "0-4"};
        public static string[] ANGRES = new string[] { "1-0", "1-1", "1-2" };
        public static string[] PANICS = new string[] { "2-0", "2-1", "2-2" };

        /// <summary>
        /// Set in Init; every static helper below returns early while it is still null.
        /// </summary>
        private static UIGame _Instance;

        public Transform pos_Tips_LEFTTOP;
        public Transform pos_Tips_RIGHTBOTTOM;
        public GameObject pre_UIBubble;
        public GameObject pre_UIItemTips;
        public GameObject pre_UIKillTips;
        public GameObject[] spr_hearts;
        public GameObject gam_BestScore;
        public UILabel lab_Score;
        public UILabel lab_BestScore;
        public UILabel lab_Gold;
        public UILabel lab_Countdown;
        //guid
        public UILabel lab_Guid_Tips00;
        public UILabel lab_Guid_Tips01;
        public UILabel lab_Guid_Button_Start;
        //button
        public GameObject but_Pause;
        public GameObject but_Continue;
        public GameObject but_Exit;
        public GameObject but_Start;
        public GameObject but_Left;
        public GameObject but_Right;
        public GameObject but_Up;
        public GameObject but_Down;
        public GameObject pan_Menu;
        public GameObject pan_Menu_Buttons;
        public GameObject pan_Menu_Countdown;
        public GameObject pan_Guid;
        public GameObject bg_Guid;
            
        /// <summary>
        /// Last values written to the score and gold labels, kept so Update touches a label only
        /// when GameManager or the saved data changes.
        /// </summary>
        private int _score;
        private int _gold;

        /// <summary>
        /// Each += here has a matching -= in Dispose; adding a listener in one place without the
        /// other leaves a handler attached after disposal.
        /// </summary>
        public override void Init()
        {
            _Instance = this;

            // The press handlers receive state true on press and false on release, and the menu
            // buttons act only on release.
            UIEventListener.Get(but_Pause).onPress += onPauseButtonPressHandler;
            UIEventListener.Get(but_Continue).onPress += onContinueButtonPressHandler;
            UIEventListener.Get(but_Exit).onPress += onExitButtonPressHandler;
            UIEventListener.Get(but_Start).onPress += onStartButtonPressHandler;
            // Direction buttons also listen to drag over and drag out, so a finger sliding onto a
            // button turns its key on and sliding off turns it off without a new press.
            UIEventListener.Get(but_Left).onPress += onLeftButtonPressHandler;
            UIEventListener.Get(but_Left).onDragOver += onLeftButtonDragOverHandler;
            UIEventListener.Get(but_Left).onDragOut += onLeftButtonDragOutHandler;
            UIEventListener.Get(but_Right).onPress += onRightButtonPressHandler;
            UIEventListener.Get(but_Right).onDragOver += onRightButtonDragOverHandler;
            UIEventListener.Get(but_Right).onDragOut += onRightButtonDragOutHandler;
            UIEventListener.Get(but_Up).onPress += onUpButtonPressHandler;
            UIEventListener.Get(but_Up).onDragOver += onUpButtonDragOverHandler;
            UIEventListener.Get(but_Up).onDragOut += onUpButtonDragOutHandler;
            UIEventListener.Get(but_Down).onPress += onDownButtonPressHandler;
            UIEventListener.Get(but_Down).onDragOver += onDownButtonDragOverHandler;
            UIEventListener.Get(but_Down).onDragOut += onDownButtonDragOutHandler;
                
        }

        /// <summary>
        /// Clears the score to 0, reloads best score and gold from saved data and turns every heart
        /// back on, so the HUD can be reused between runs.
        /// </summary>
        public override void Reset()
        {
            pan_Menu.SetActive(false);
            gam_BestScore.SetActive(false);
            _score = 0;
            lab_Score.text = "0";
            lab_BestScore.text = "BEST " + GameLocalDataHelper.Instance.data.bestScore.ToString();
            _gold = GameLocalDataHelper.Instance.data.gold;
            lab_Gold.text = _gold.ToString();
            for (int i = 0; i < spr_hearts.Length; i++)
            {
                spr_hearts[i].SetActive(true);
            }

            // A guide value below 2 (for example 0 or 1) shows the guide and pauses the game; the
            // Start button sets it to 2, so later Resets skip the guide and leave the game
            // running.
            if (GameLocalDataHelper.Instance.data.guid < 2)
            {
                lab_Guid_Tips00.text = LanguageHelper.Instance.GetString("CONTROL DIRECTION");
                lab_Guid_Tips01.text = LanguageHelper.Instance.GetString("ACCELERATOR");
                lab_Guid_Button_Start.text = LanguageHelper.Instance.GetString("START");
                bg_Guid.SetActive(true);
                pan_Guid.SetActive(true);
                GameManager.Instance.Pause();
            }
            else
            {
                bg_Guid.SetActive(false);
                pan_Guid.SetActive(false);
            }

            // Each Reset creates the angry system again; DestroyUIGame and the exit button are the
            // paths that destroy it.
            UIAngrySystem.CreateUIAngrySystem();
        }

        void Update()
        {
            // Polling keeps the label right even when the score is changed elsewhere, such as by
            // UIKillTips when its tween finishes.
            if (_score != GameManager.Instance.score)
            {
                _score = GameManager.Instance.score;
                lab_Score.text = _score.ToString();
            }

            // Gold can also change outside this class; UIGoldBox adds to the saved gold directly,
            // and this check picks that up on the next frame.
            if (_gold != GameLocalDataHelper.Instance.data.gold)
            {
                _gold = GameLocalDataHelper.Instance.data.gold;
                lab_Gold.text = _gold.ToString();
            }
        }

        /// <summary>
        /// Spawns a bubble prefab and hands it this HUD, the player and the expression; the
        /// bubble's placement and lifetime are handled by UIBubble.
        /// </summary>
        public static void CreateUIBubble(Player.PlayerObject player, ExpressionType type)
        {
            if (_Instance == null)
            {
                return;
            }
            GameObject go = Instantiate(_Instance.pre_UIBubble);
            UIBubble uiBubble = go.GetComponent<UIBubble>();
            uiBubble.SetExpression(_Instance, player, type);
        }

        /// <summary>
        /// Spawns a floating text that follows the given player; the UIItemTips instance parents
        /// itself under this HUD and destroys itself when its tween ends.
        /// </summary>
        public static void CreateUIItemTips(string text, Color color, Player.PlayerObject playerObject)
        {
            if (_Instance == null)
            {
                return;
            }
            GameObject go = Instantiate(_Instance.pre_UIItemTips);
            UIItemTips uiItemTips = go.GetComponent<UIItemTips>();
            uiItemTips.Reset(text, color, _Instance, playerObject);
        }

        /// <summary>
        /// Random.Range with int bounds excludes the upper bound, so with three texts the index is
        /// 0, 1 or 2. The tip starts at a random point inside the box spanned by the two corner
        /// transforms and flies to the score label's world centre, where it adds one point.
        /// </summary>
        public static void CreateUIKillTips()
        {
            if (_Instance == null)
            {
                return;
            }
            GameObject go = Instantiate(_Instance.pre_UIKillTips);
            UIKillTips uiKillTips = go.GetComponent<UIKillTips>();
            uiKillTips.Reset(KILL_TIPS_TEXTS[UnityEngine.Random.Range(0, KILL_TIPS_TEXTS.Length)], _Instance.myTransform, _Instance.pos_Tips_LEFTTOP, _Instance.pos_Tips_RIGHTBOTTOM, _Instance.lab_Score.worldCenter);
        }

        /// <summary>
        /// Hearts with index below life are shown and the rest hidden; with five hearts and life 2,
        /// hearts 0 and 1 show and 2 to 4 hide. A life of 0 or less hides all of them, and a life
        /// at or above the count shows all.
        /// </summary>
        public static void SetHearts(int life)
        {
            if (_Instance == null)
            {
                return;
            }

            for (int i = 0; i < _Instance.spr_hearts.Length; i++)
            {
                if (i < life)
                {
                    _Instance.spr_hearts[i].SetActive(true);
                }
                else
                {
                    _Instance.spr_hearts[i].SetActive(false);
                }
            }
        }

        /// <summary>
        /// The marker is shown at most once per run, because the check stops while it is active and
        /// only Reset hides it. It needs a nonzero score and a nonzero saved best. It appears once
        /// the score reaches the best or comes within 10 of it: with a best of 50, a score of 40
        /// shows it and 39 does not.
        /// </summary>
        public static void CheckBestScore(int score)
        {
            if (_Instance == null)
            {
                return;
            }

            if (score != 0 && !_Instance.gam_BestScore.activeSelf && GameLocalDataHelper.Instance.data.bestScore != 0)
            {
                if (GameLocalDataHelper.Instance.data.bestScore <= score || Mathf.Abs(GameLocalDataHelper.Instance.data.bestScore - score) <= 10)
                {
                    _Instance.gam_BestScore.SetActive(true);
                }
            }
        }

        public static void ShowUIGame()
        {
            if (_Instance == null)
            {
                return;
            }

            _Instance.Show();
        }

        /// <summary>
        /// Besides hiding the panel, calls Person.ResetKey, which is used alongside the key flags
        /// set by the direction handlers.
        /// </summary>
        public static void HideUIGame()
        {
            if (_Instance == null)
            {
                return;
            }

            _Instance.Hide();
            Person.ResetKey();
        }

        /// <summary>
        /// Performs the same close-and-destroy pair as the exit button, minus the scene load.
        /// </summary>
        public static void DestroyUIGame()
        {
            if (_Instance == null)
            {
                return;
            }
            ELROREL.Core.gbb.GetUIManager.CloseUIAndClearUIBuffer(_Instance.myGameObject);

            UIAngrySystem.DestroyUIAngrySystem();
        }

        /// <summary>
        /// Pauses on release and opens the menu with its buttons showing and the countdown hidden.
        /// </summary>
        private void onPauseButtonPressHandler(GameObject go, bool state)
        {
            if (!state)
            {
                GameManager.Instance.Pause();
                pan_Menu.SetActive(true);
                pan_Menu_Buttons.SetActive(true);
                pan_Menu_Countdown.SetActive(false);
            }
        }

        /// <summary>
        /// Swaps the buttons for a countdown that starts at 3. The count is a local captured by the
        /// timer callback, so each press gets its own counter. Calls with count 2 and 1 update the
        /// label and play the sound. The call that reaches 0 stops the timer, closes the menu and
        /// resumes play, so the game restarts on the third callback.
        /// </summary>
        private void onContinueButtonPressHandler(GameObject go, bool state)
        {
            if (!state)
            {
                pan_Menu_Buttons.SetActive(false);
                pan_Menu_Countdown.SetActive(true);
                int count = 3;
                lab_Countdown.text = count.ToString();
                ELROREL.Core.gbb.GetSoundManager.PlayEF(GlobalRes.Instance.Sound_Countdown);
                ELROREL.Core.gbb.GetTimeManager.timerManager.Regist(t =>
                {
                    count--;

                    if (count > 0)
                    {
                        lab_Countdown.text = count.ToString();
                        ELROREL.Core.gbb.GetSoundManager.PlayEF(GlobalRes.Instance.Sound_Countdown);
                    }
                    else
                    {
                        t.state = ELROREL.Core.Manager.TimerStateType.Stop;
                        pan_Menu.SetActive(false);
                        GameManager.Instance.Play();
                    }
                }, 1, -1);
            }
        }

        /// <summary>
        /// Closes the HUD and destroys the angry system before loading the scene, the same pair
        /// DestroyUIGame uses.
        /// </summary>
        private void onExitButtonPressHandler(GameObject go, bool state)
        {
            if (!state)
            {
                ELROREL.Core.gbb.GetUIManager.CloseUIAndClearUIBuffer(myGameObject);
                UIAngrySystem.DestroyUIAngrySystem();
                GameManager.LoadScene();
            }
        }

        /// <summary>
        /// Sets the guide value to 2 so the check in Reset skips the guide next time, then resumes
        /// the game that Reset paused.
        /// </summary>
        private void onStartButtonPressHandler(GameObject go, bool state)
        {
            if (!state)
            {
                GameLocalDataHelper.Instance.data.guid = 2;
                bg_Guid.SetActive(false);
                pan_Guid.SetActive(false);
                GameManager.Instance.Play();
            }
        }

        /// <summary>
        /// The key follows the press state, true while held and false on release.
        /// </summary>
        private void onLeftButtonPressHandler(GameObject go, bool state)
        {
            Person.KEY_LEFT = state;
        }

        private void onLeftButtonDragOverHandler(GameObject go)
        {
            Person.KEY_LEFT = true;
        }

        private void onLeftButtonDragOutHandler(GameObject go)
        {
            Person.KEY_LEFT = false;
        }

        private void onRightButtonPressHandler(GameObject go, bool state)
        {
            Person.KEY_RIGHT = state;
        }

        private void onRightButtonDragOverHandler(GameObject go)
        {
            Person.KEY_RIGHT = true;
        }

        private void onRightButtonDragOutHandler(GameObject go)
        {
            Person.KEY_RIGHT = false;
        }

        private void onUpButtonPressHandler(GameObject go, bool state)
        {
            Person.KEY_UP = state;
        }

        private void onUpButtonDragOverHandler(GameObject go)
        {
            Person.KEY_UP = true;
        }

        private void onUpButtonDragOutHandler(GameObject go)
        {
            Person.KEY_UP = false;
        }

        private void onDownButtonPressHandler(GameObject go, bool state)
        {
            Person.KEY_DOWN = state;
        }

        private void onDownButtonDragOverHandler(GameObject go)
        {
            Person.KEY_DOWN = true;
        }

        private void onDownButtonDragOutHandler(GameObject go)
        {
            Person.KEY_DOWN = false;
        }

        /// <summary>
        /// Mirrors Init exactly; keep both lists in step when a button or event is added.
        /// </summary>
        public override void Dispose()
        {
            UIEventListener.Get(but_Pause).onPress -= onPauseButtonPressHandler;
            UIEventListener.Get(but_Continue).onPress -= onContinueButtonPressHandler;
            UIEventListener.Get(but_Exit).onPress -= onExitButtonPressHandler;
            UIEventListener.Get(but_Start).onPress -= onStartButtonPressHandler;
            UIEventListener.Get(but_Left).onPress -= onLeftButtonPressHandler;
            UIEventListener.Get(but_Left).onDragOver -= onLeftButtonDragOverHandler;
            UIEventListener.Get(but_Left).onDragOut -= onLeftButtonDragOutHandler;
            UIEventListener.Get(but_Right).onPress -= onRightButtonPressHandler;
            UIEventListener.Get(but_Right).onDragOver -= onRightButtonDragOverHandler;
            UIEventListener.Get(but_Right).onDragOut -= onRightButtonDragOutHandler;
            UIEventListener.Get(but_Up).onPress -= onUpButtonPressHandler;
            UIEventListener.Get(but_Up).onDragOver -= onUpButtonDragOverHandler;
            UIEventListener.Get(but_Up).onDragOut -= onUpButtonDragOutHandler;
            UIEventListener.Get(but_Down).onPress -= onDownButtonPressHandler;
            UIEventListener.Get(but_Down).onDragOver -= onDownButtonDragOverHandler;
            UIEventListener.Get(but_Down).onDragOut -= onDownButtonDragOutHandler;
        }
    } 
}
