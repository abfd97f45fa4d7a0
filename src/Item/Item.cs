/*
 * A pickup that records itself in ItemManager as the current item and is taken by the first player
 * to enter its trigger.
 */
using UnityEngine;
using Assets.Game.Scripts.Player;

namespace Assets.Game.Scripts.Item{
	//道具
	[RequireComponent(typeof(Collider))]
	[AddComponentMenu("Game/Item/Item")]
	public class Item : InteractiveObject {
		public override void Init (){
			ItemManager.Instance.item = this;
		}

		void OnTriggerEnter(Collider col){
			PlayerObject player = PlayerObject.GetPlayerObjectFromCollider(col);
			if(player == null){
				return;
			}
			// Turning the collider off stops a second trigger in the same frame before Destroy
			// takes effect.
			GetComponent<Collider>().enabled = false;
			GameObject.Destroy(myGameObject);
			ItemManager.Instance.GetItem(player);
			ItemManager.Instance.item = null;
		}
	}
}
