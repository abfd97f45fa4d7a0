/*
 * Forwards the gold box's open-animation-finished event to its UIGoldBox, and does nothing when
 * none is assigned.
 */
using UnityEngine;

namespace Assets.Game.Scripts.UI
{
    [AddComponentMenu("Game/UI/AnimationEventGoldBox")]
    public class AnimationEventGoldBox : MonoBehaviour
    {
        public UIGoldBox uiGoldBox;

        public void OpenAnimationFinished()
        {
            if (uiGoldBox != null)
                uiGoldBox.OnOpenAnimationFinishedHandler();
        }
    }
}
