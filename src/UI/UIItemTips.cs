/*
 * Shows a short-lived coloured label over a player. Reset parents it under the HUD, places it at
 * the player's rigidbody position converted into UI space and plays its tween. FixedUpdate keeps
 * it tracking that position, and the tween's end destroys the object.
 */
using UnityEngine;

namespace Assets.Game.Scripts.UI
{
    [AddComponentMenu("Game/UI/UIItemTips")]
    public class UIItemTips : UIBase
    {
        public UIPlayTween playTween;
        public UILabel lab_Text;
        [HideInInspector]
        public Player.PlayerObject playerObject;

        public override void Init()
        {
            playTween.resetOnPlay = true;
            playTween.onFinished.Add(new EventDelegate(onUIPlayTweenFinished));
        }

        public override void Reset()
        {

        }

        /// <summary>
        /// Reset must run before the label is visible, because it sets the parent and the starting
        /// position; it reads playerObject without a null check.
        /// </summary>
        public void Reset(string text, Color color, UIGame uiGame, Player.PlayerObject playerObject)
        {
            this.playerObject = playerObject;
            myTransform.parent = uiGame.myTransform;
            myTransform.localScale = Vector3.one;
            myTransform.position = ELROREL.Core.Manager.UIManager.WorldPositionToUIPosition(playerObject.controller.myRigidbody.position, GameManager.MainCamera);
            lab_Text.text = text;
            lab_Text.color = color;
            playTween.Play(true);
        }

        /// <summary>
        /// Follows the rigidbody in the fixed-step loop, the same loop that moves rigidbodies.
        /// </summary>
        void FixedUpdate()
        {
            if (playerObject != null)
            {
                myTransform.position = ELROREL.Core.Manager.UIManager.WorldPositionToUIPosition(playerObject.controller.myRigidbody.position, GameManager.MainCamera);
            }
        }

        public override void Dispose()
        {
            playTween.onFinished.Clear();
        }

        /// <summary>
        /// The tween end is the only place this object is destroyed.
        /// </summary>
        private void onUIPlayTweenFinished()
        {
            Destroy(myGameObject);
        }
    } 
}
