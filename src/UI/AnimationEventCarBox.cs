/*
 * Forwards the car box's open-animation-finished event to its UICarBox, and does nothing when none
 * is assigned.
 */
using UnityEngine;

namespace Assets.Game.Scripts.UI
{
    [AddComponentMenu("Game/UI/AnimationEventCarBox")]
    public class AnimationEventCarBox : MonoBehaviour
    {
        public UICarBox uiCarBox;

        public void OpenAnimationFinished()
        {
            if (uiCarBox != null)
                uiCarBox.OnOpenAnimationFinishedHandler();
        }
    }
}
