/*
 * Shows a revive offer with a three-step countdown. Reset writes the tip, plays the intro tween
 * and builds a countdown timer without starting it. When the tween finishes, the timer is
 * registered, so counting begins only after the intro. Pressing Confirm stops the timer and
 * reports success, and the timer reaching zero reports failure. Either way the UI is closed before
 * the matching callback runs.
 */
using System;
using System.Text;
using UnityEngine;
using Assets.Game.Scripts.Data;

namespace Assets.Game.Scripts.UI
{
    [AddComponentMenu("Game/UI/UIGoldResurrection")]
    public class UIGoldResurrection : UIBase
    {
        public UIPlayTween twe_main;
        public UILabel lab_Tips;
        public UILabel lab_Countdown;
        public GameObject but_Confirm;
        public System.Action successCallback;
        public System.Action failCallback;

        private int _count;
        private ELROREL.Core.Manager.Timer _timer;

        public override void Init()
        {
            twe_main.resetOnPlay = true;
            twe_main.onFinished.Add(new EventDelegate(onUIPlayTweenFinishedHandler));
            UIEventListener.Get(but_Confirm).onPress += onConfirmButtonPressHandler;
        }

        public override void Reset()
        {
            // The amount 100 is fixed in the text.
            lab_Tips.text = 100 + " " + LanguageHelper.Instance.GetString("GOLD RESURRECT");
            twe_main.Play(true);
            _count = 3;
            lab_Countdown.text = _count.ToString();
            // Starting from 3, calls that bring the count to 2 and 1 show the number and play the
            // sound. The call that reaches 0 stops the timer and reports failure, so failure comes
            // on the third call after registration.
            _timer = new ELROREL.Core.Manager.Timer(t =>
            {
                _count--;

                if (_count > 0)
                {
                    lab_Countdown.text = _count.ToString();
                    ELROREL.Core.gbb.GetSoundManager.PlayEF(GlobalRes.Instance.Sound_Countdown);
                }
                else
                {
                    t.state = ELROREL.Core.Manager.TimerStateType.Stop;
                    setFail();
                }
            }, 1, -1);
        }

        /// <summary>
        /// Base Reset runs first, and then both callbacks are cleared so the += leaves exactly the
        /// ones passed in.
        /// </summary>
        public void Reset(System.Action success, System.Action fail)
        {
            Reset();

            if (successCallback != null)
            {
                successCallback = null;
            }
            if (failCallback != null)
            {
                failCallback = null;
            }

            successCallback += success;
            failCallback += fail;
        }

        public override void Dispose()
        {
            twe_main.onFinished.Clear();
            UIEventListener.Get(but_Confirm).onPress -= onConfirmButtonPressHandler;
        }

        private void setSuccess()
        {
            ELROREL.Core.gbb.GetUIManager.CloseUI(myGameObject);

            if (successCallback != null)
            {
                successCallback();
            }
        }

        private void setFail()
        {
            ELROREL.Core.gbb.GetUIManager.CloseUI(myGameObject);

            if (failCallback != null)
            {
                failCallback();
            }
        }

        private void onUIPlayTweenFinishedHandler()
        {
            ELROREL.Core.gbb.GetSoundManager.PlayEF(GlobalRes.Instance.Sound_Countdown);
            // Registering the timer here, not in Reset, keeps the countdown from running during
            // the intro tween.
            ELROREL.Core.gbb.GetTimeManager.timerManager.Regist(_timer);
        }

        /// <summary>
        /// Stopping the timer before reporting success keeps a later timer call from also reporting
        /// failure.
        /// </summary>
        private void onConfirmButtonPressHandler(GameObject go, bool state)
        {
            if (!state)
            {
                if (_timer != null)
                {
                    _timer.state = ELROREL.Core.Manager.TimerStateType.Stop;
                }
                setSuccess();
            }
        }
    } 
}
