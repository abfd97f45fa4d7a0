/*
 * Holds inspector-assigned shaders, car and map lists, prefabs, buff and effect objects and sounds
 * in one component that survives scene loads. Instance is set in Awake and stays null before that.
 * At Start, each LAN car prefab is registered with Unity's networking client scene so it can be
 * spawned over the network.
 */
using UnityEngine;
using Debuger = ELROREL.Core.Debuger;

namespace Assets.Game.Scripts{
	[AddComponentMenu("Game/GlobalRes")]
	public class GlobalRes : MonoBehaviour {

		public string IOS_LeaderboardID;

		public Shader Shader_HighLight;
		public Shader Shader_Decoloration;

		/// <summary>
		/// GameManager indexes this by selectCarID and picks from it at random. An out-of-range id
		/// falls back to an owned car.
		/// </summary>
		public CarData[] Cars;
		/// <summary>
		/// LoadScene picks one entry at random and loads its sceneName.
		/// </summary>
		public MapData[] Maps;

		public GameObject Prefab_Item;
		public GameObject Prefab_GoldJar;
		public GameObject Prefab_Gold;
		public GameObject Prefab_Dice;
		
		public GameObject[] LAN_Cars;

		public GameObject Buff_Frozen;
		public GameObject Buff_Frozen_Create;
		public GameObject Buff_Frozen_Broken;
		public GameObject Buff_Power;
		public GameObject Buff_Reverse;

		public GameObject Effect_Collision;
		public GameObject Effect_CollisionBig;
		public GameObject Effect_BrushPlayer;
		public GameObject Effect_HitGround;
		public GameObject Effect_GetGold;
		public GameObject Effect_Broken;

		public GameObject Effect_AngryExplosion;

		public AudioClip Sound_Countdown;
		public AudioClip Sound_NewBestScore;
		public AudioClip Sound_Frozen;
		public AudioClip Sound_Power;
		public AudioClip Sound_Reverse;
		public AudioClip Sound_Giant;
		public AudioClip Sound_Collision;
		public AudioClip Sound_BrushPlayer;
		public AudioClip Sound_HitGround;
		public AudioClip Sound_GetGold;
		public AudioClip Sound_BrushItem;
		public AudioClip[] Sound_Screams;

		public AudioClip Sound_Angry_Begin;
		public AudioClip Sound_Angry_Explosion;
		public AudioClip Sound_Angry_Click;

		static GlobalRes _Instance;
		static public GlobalRes Instance{
			get{
				return _Instance;
			}
		}

		void Awake(){
			DontDestroyOnLoad(gameObject);
			// A later instance overwrites this reference.
			_Instance = this;
		}

		void Start(){

			Debuger.Log("注册局域网预设");
			for(int i = 0; i < LAN_Cars.Length; ++i){
				UnityEngine.Networking.ClientScene.RegisterPrefab(LAN_Cars[i]);
			}
		}
	}

	[System.Serializable]
	public class CarData{
		public int id;
		public string name;
		public GameObject gameObject;
	}

	[System.Serializable]
	public class MapData{
		public string name;
		public string sceneName;
	}
}
