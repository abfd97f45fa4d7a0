/*
 * A jar tied to one computer that lasts 20 seconds of unpaused time. It destroys itself sooner
 * once that computer is gone.
 */
using UnityEngine;
using Assets.Game.Scripts.Player.Computer;

namespace Assets.Game.Scripts.Item{
	//金币罐子
	[AddComponentMenu("Game/Item/GoldJar")]
	public class GoldJar : InteractiveObject{

		[HideInInspector]
		public Computer computer;
		private float _lifeTimer;

		public override void Init ()
		{
			_lifeTimer = 0;
		}

		void FixedUpdate(){
			if(GameManager.Instance.isPause){
				return;
			}
			if(computer == null){
				GameObject.Destroy(myGameObject);
				return;
			}
			// On expiry it clears the computer's goldJar link before destroying itself.
			if(_lifeTimer > 20f){
				computer.goldJar = null;
				GameObject.Destroy(myGameObject);
			}
			else{
				_lifeTimer += Time.deltaTime;
			}
		}

		public void CreateOneGold(Assets.Game.Scripts.Player.Person.Person person){
			GameObject.Instantiate(GlobalRes.Instance.Prefab_Gold,myTransform.position,Quaternion.identity).GetComponent<Gold>().person = person;
			// Each coin spawned adds 2 seconds to the timer, so a jar yields at most about ten
			// coins before expiring.
			_lifeTimer += 2;
		}
	}
}
