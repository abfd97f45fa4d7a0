/*
 * Shows a short expression bubble that tracks a player on screen. SetExpression attaches the
 * bubble under the game UI, picks a random sprite for the expression type and plays a tween. When
 * the tween finishes, the bubble destroys itself. Meanwhile FixedUpdate keeps it at the screen
 * position of the player's rigidbody.
 */
using ELROREL.Core.Manager;
using Assets.Game.Scripts.Player;

using UnityEngine;

namespace Assets.Game.Scripts.UI
{
    [AddComponentMenu("Game/UI/UIBubble")]
    public class UIBubble : UIBase
    {

        [HideInInspector]
        public PlayerObject playerObject;

        public UIPlayTween playTween;

        public UISprite spr_Expression;

        public override void Init()
        {
            playTween.resetOnPlay = true;
            // The finish callback destroys the bubble, so each bubble is shown only once.
            playTween.onFinished.Add(new EventDelegate(onUIPlayTweenFinished));
        }

        public override void Reset()
        {

        }

        public override void Dispose()
        {
            playTween.onFinished.Clear();
        }

        void FixedUpdate()
        {
            // Following runs on every physics step, which keeps the bubble in step with the
            // rigidbody it tracks.
            setFollow();
        }

        public void SetExpression(UIGame uiGame, PlayerObject player, ExpressionType type)
        {
            playerObject = player;
            // Setting parent keeps the world scale, so the local scale is forced back to one right
            // afterwards.
            myTransform.parent = uiGame.myTransform;
            myTransform.localScale = Vector3.one;
            setFollow();

            string[] spriteNames = null;
            switch (type)
            {
                case ExpressionType.Bored:
                    spriteNames = UIGame.BOREDS;
                    break;
                case ExpressionType.Angry:
                    spriteNames = UIGame.ANGRES;
                    break;
                case ExpressionType.Panic:
                    spriteNames = UIGame.PANICS;
                    break;
            }
            // Random.Range with int bounds excludes the upper bound, so any index from 0 to Length
            // - 1 can be chosen.
            spr_Expression.spriteName = spriteNames[Random.Range(0, spriteNames.Length)];
            spr_Expression.MakePixelPerfect();
            playTween.Play(true);
        }

        void setFollow()
        {
            if (playerObject !=null)
            {
                // Projects the rigidbody's world position through the main camera into UI space.
                myTransform.position = UIManager.WorldPositionToUIPosition(playerObject.controller.myRigidbody.position, GameManager.MainCamera);
            }
        }

        void onUIPlayTweenFinished()
        {
            Destroy(myGameObject);
        }
    }
}
