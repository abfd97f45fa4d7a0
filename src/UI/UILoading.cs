/*
 * Wraps two play-tweens behind one pending callback, which runs on the next finish of either
 * tween. Init has to run before Play, or the callback is never called. Dispose empties both finish
 * lists.
 */
using System;
using UnityEngine;

namespace Assets.Game.Scripts.UI
{
    /// <summary>
    /// Loading curtain: Play(0, cb) covers the screen, Play(1, cb) uncovers it; cb runs when the
    /// tween ends.
    /// </summary>
    [AddComponentMenu("Game/UI/UILoading")]
    public class UILoading : UIBase
    {
        public UIPlayTween twe_Enter;
        public UIPlayTween twe_Exit;

        private Action _callback;

        public override void Init()
        {
            twe_Enter.resetOnPlay = true;
            twe_Exit.resetOnPlay = true;
            twe_Enter.onFinished.Add(new EventDelegate(onUIPlayTweenFinished));
            twe_Exit.onFinished.Add(new EventDelegate(onUIPlayTweenFinished));
        }

        public override void Reset()
        {
        }

        public void Play(int index, Action callback)
        {
            _callback = callback;
            // Any index other than 0 plays the exit tween; for example, Play(2) also uncovers.
            if (index == 0)
                twe_Enter.Play(true);
            else
                twe_Exit.Play(true);
        }

        private void onUIPlayTweenFinished()
        {
            // The field is cleared before the call, so a callback that calls Play again keeps its
            // new callback.
            Action callback = _callback;
            _callback = null;
            if (callback != null)
                callback();
        }

        public override void Dispose()
        {
            twe_Enter.onFinished.Clear();
            twe_Exit.onFinished.Clear();
        }
    }
}
