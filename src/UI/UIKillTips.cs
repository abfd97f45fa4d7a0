/*
 * Shows a kill text that starts at a random point inside a box and tweens in world space to a
 * target; when the tween finishes it adds one to the game score and destroys itself.
 */
using System;
using UnityEngine;

namespace Assets.Game.Scripts.UI
{
    [AddComponentMenu("Game/UI/UIKillTips")]
    public class UIKillTips : UIBase
    {
        public UIPlayTween playTween;
        public TweenPosition tween;
        public UILabel lab_Text;

        public override void Init()
        {
            playTween.resetOnPlay = true;
            playTween.onFinished.Add(new EventDelegate(onUIPlayTweenFinished));
            // World space matches the positions Reset computes from world-space transforms.
            tween.worldSpace = true;
        }

        public override void Reset()
        {

        }

        /// <summary>
        /// Sets from and to before playing, because resetOnPlay restarts the tween at those values.
        /// </summary>
        public void Reset(string text, Transform parent, Transform leftTop, Transform rightBottom, Vector3 to)
        {
            lab_Text.text = text;
            myTransform.parent = parent;
            myTransform.localScale = Vector3.one;
            // z stays 0. x lies between the two corners' x values and y between the bottom and top
            // y values, so with corners at (-2, 1) and (2, -1), a start of (0.5, -0.3) is
            // possible.
            Vector3 from = Vector3.zero;
            from.x = UnityEngine.Random.Range(leftTop.position.x, rightBottom.position.x);
            from.y = UnityEngine.Random.Range(rightBottom.position.y, leftTop.position.y);
            tween.from = from;
            tween.to = to;
            playTween.Play(true);
        }

        public override void Dispose()
        {
            playTween.onFinished.Clear();
        }

        /// <summary>
        /// The score is raised here and not at the kill, so it grows only as each tip arrives.
        /// </summary>
        private void onUIPlayTweenFinished()
        {
            GameManager.Instance.score++;
            Destroy(myGameObject);
        }
    } 
}
