/*
 * Base for pickups: caches the GameObject and Transform in Awake, then calls Init so subclasses
 * set themselves up after the cache exists.
 */
using UnityEngine;

namespace Assets.Game.Scripts.Item{
	//可交互的物体
	public abstract class InteractiveObject : MonoBehaviour {

		private GameObject _myGameObject;
		public GameObject myGameObject{
			get{
				return _myGameObject;
			}
		}

		private Transform _myTransform;
		public Transform myTransform{
			get{
				return _myTransform;
			}
		}

		public abstract void Init();

		void Awake(){
			_myGameObject = gameObject;
			_myTransform = GetComponent<Transform>();
			Init();
		}
	}
}
