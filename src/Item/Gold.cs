/*
 * A coin that flies toward the person's car each unpaused physics step. Its speed grows by 20 per
 * second, and a rising lift decays by 20 per second: starting at 40, the lift lasts 2 seconds.
 * Within 1 unit of the car it adds one gold, plays its effect and sound, and destroys itself.
 */
using UnityEngine;
using Assets.Game.Scripts.Player.Person;
using Assets.Game.Scripts.Data;
using Time = UnityEngine.Time;

namespace Assets.Game.Scripts.Item{
	//金币
	[AddComponentMenu("Game/Item/Gold")]
	public class Gold : InteractiveObject{

		[HideInInspector]
		public Person person;

		public float speed = 20f;
		public float upward = 40f;

		private Vector3 _position;

		public override void Init (){
		}

		void FixedUpdate(){
			if(GameManager.Instance.isPause){
				return;
			}

			speed += Time.deltaTime * 20f;

			_position = Vector3.MoveTowards(myTransform.position,person.controller.myRigidbody.position,speed * Time.deltaTime);

			if(upward > 0f){
				upward -= Time.deltaTime * 20f;
				_position.y += upward * Time.deltaTime;
			}

			myTransform.position = _position;

			if(Vector3.Distance(myTransform.position,person.controller.myRigidbody.position) < 1f){
				GameLocalDataHelper.Instance.data.gold++;
				GameObject.Instantiate(GlobalRes.Instance.Effect_GetGold,myTransform.position,Quaternion.identity);
				ELROREL.Core.gbb.GetSoundManager.PlayEF(GlobalRes.Instance.Sound_GetGold,ELROREL.Core.gbb.GetRandomPitch(0.2f));
				GameObject.Destroy(myGameObject);
			}
		}
	}
}
