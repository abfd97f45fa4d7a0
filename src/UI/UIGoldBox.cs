/*
 * Runs a gold reward chest popup. Reset with an amount and a callback shows the current saved gold
 * and a closed box. Pressing Open plays a sound and the "open" animation, and
 * OnOpenAnimationFinishedHandler then starts particles and a tween. When the tween finishes, the
 * reward is added to the saved gold and saved, and the Continue button appears. Continue closes
 * the popup and calls the callback, so the gold is credited only after the tween has run.
 */
using System;
using UnityEngine;

namespace Assets.Game.Scripts.UI
{
    [AddComponentMenu("Game/UI/UIGoldBox")]
    public class UIGoldBox : UIBase
    {
        public AudioClip sound_GoldBox;
        public Animator ani_GoldBox;
        public UILabel lab_Gold;
        public UILabel lab_GetGold;
        public GameObject but_Open;
        public GameObject but_Continue;
        public ParticleSystem par_GetGold;
        public UIPlayTween twn_GetGold;
        public int getGold;
        public System.Action onContinueHandler;

        public override void Init()
        {
            // resetOnPlay lets the same tween replay from its start each time the box is reused.
            twn_GetGold.resetOnPlay = true;
            twn_GetGold.onFinished.Add(new EventDelegate(onUIPlayTweenFinished));
            UIEventListener.Get(but_Open).onPress += onOpenButtonPressHandler;
            UIEventListener.Get(but_Continue).onPress += onContinueButtonPressHandler;
        }

        public override void Reset()
        {
            // Clearing the callback here makes the += in the two-argument Reset replace any
            // callback left from an earlier use instead of stacking a second one.
            if (onContinueHandler != null)
            {
                onContinueHandler = null;
            }

            // Shows the balance before the reward; the label is refreshed again once the gold is
            // credited.
            lab_Gold.text = Data.GameLocalDataHelper.Instance.data.gold.ToString();
            but_Open.SetActive(true);
            but_Continue.SetActive(false);
            par_GetGold.Stop();
            ani_GoldBox.Play("create");
        }

        /// <summary>
        /// Runs the base Reset first, so the handler is cleared before the new one is added and
        /// only one callback remains.
        /// </summary>
        public void Reset(int getGold, System.Action onContinueHandler)
        {
            Reset();
            this.getGold = getGold;
            lab_GetGold.text = getGold.ToString();
            this.onContinueHandler += onContinueHandler;
        }

        public override void Dispose()
        {
            UIEventListener.Get(but_Open).onPress -= onOpenButtonPressHandler;
            UIEventListener.Get(but_Continue).onPress -= onContinueButtonPressHandler;
        }

        /// <summary>
        /// Public so it can be invoked when the open animation finishes; it starts the effects that
        /// end in crediting the gold.
        /// </summary>
        public void OnOpenAnimationFinishedHandler()
        {
            par_GetGold.Play();
            twn_GetGold.Play(true);
        }

        /// <summary>
        /// The only place the reward is applied: the amount is added to the saved gold, the data is
        /// saved and the label is refreshed before Continue is shown.
        /// </summary>
        private void onUIPlayTweenFinished()
        {
            Data.GameLocalDataHelper.Instance.data.gold += getGold;
            Data.GameLocalDataHelper.Instance.Save();
            lab_Gold.text = Data.GameLocalDataHelper.Instance.data.gold.ToString();
            but_Continue.SetActive(true);
        }

        private void onOpenButtonPressHandler(GameObject go, bool state)
        {
            if (!state)
            {
                but_Open.SetActive(false);
                ELROREL.Core.gbb.GetSoundManager.PlayEF(sound_GoldBox);
                ani_GoldBox.Play("open");
            }
        }

        /// <summary>
        /// Closes the popup first and then runs the callback, so the callback can open other UI.
        /// </summary>
        private void onContinueButtonPressHandler(GameObject go, bool state)
        {
            if (!state)
            {
                ELROREL.Core.gbb.GetUIManager.CloseUIAndClearUIBuffer(myGameObject);

                if (onContinueHandler != null)
                {
                    onContinueHandler();
                }
            }
        }
    } 
}
