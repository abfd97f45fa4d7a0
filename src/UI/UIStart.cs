/*
 * Drives the start menu. Reset sets the logo for the saved language, the gold count and the hint
 * effects. Update keeps an arrow over the player's car by projecting the car's world position into
 * UI space each frame. The buttons close this menu and open the car picker, the settings, the
 * in-game UI, or a loading screen leading to the lobby scene.
 */
using UnityEngine;
using ELROREL.Core.Manager;
using ELROREL.Core.Tool;
using static ELROREL.Core.gbb;
using Assets.Game.Scripts.Data;
using Assets.Game.Scripts.Player;
using Assets.Game.Scripts.Map;
using Assets.Game.Scripts.Moudel;


namespace Assets.Game.Scripts.UI
{
	[AddComponentMenu ("Game/UI/UIStart")]
	public class UIStart : UIBase
	{
		/// <summary>
		/// Hidden from the Inspector and assigned through Reset(PlayerObject); while it is null the
		/// arrow is not moved.
		/// </summary>
		[HideInInspector]
		public PlayerObject player;
		public Transform trans_Arrow;
		public UISprite spr_Logo;
		public UILabel lab_Gold;
		public GameObject but_SelectCar;
		public GameObject but_RankingList;
		public GameObject but_Sets;
		public GameObject but_Multiplayer;
		public GameObject but_Play;
		public GameObject eff_SelectCar;
		public GameObject guid_Arrow;

		int _gold;

		public override void Init ()
		{
			UIEventListener.Get (but_SelectCar).onPress += onSelectCarButtonPressHandler;
			UIEventListener.Get (but_RankingList).onPress += onRankingListButtonPressHandler;
			UIEventListener.Get (but_Sets).onPress += onSetsButtonPressHandler;
			UIEventListener.Get (but_Multiplayer).onPress += onMultiplayerButtonPressHandler;
			UIEventListener.Get (but_Play).onPress += onPlayButtonPressHandler;
		}

		public override void Reset ()
		{
			spr_Logo.spriteName = GameLocalDataHelper.Instance.data.language == 2 ? "logo-chinese" : "logo-english";
			spr_Logo.MakePixelPerfect ();
			_gold = GameLocalDataHelper.Instance.data.gold;
			lab_Gold.text = _gold.ToString ();
			// The select-car hint appears only when the saved car id is -1 and more than one car
			// is owned.
			eff_SelectCar.SetActive (GameLocalDataHelper.Instance.data.selectCarID == -1 && GameLocalDataHelper.Instance.data.ownedCarIDs.Count > 1);
			// The guide arrow shows until guid reaches 1, which the Play button sets on first use.
			guid_Arrow.SetActive (GameLocalDataHelper.Instance.data.guid < 1);

			if (player != null) {
				trans_Arrow.position = UIManager.WorldPositionToUIPosition (player.controller.myTransform.position, GameManager.MainCamera);
			}
		}

		public void Reset (PlayerObject player)
		{
			this.player = player;
			Reset ();
		}

		void Update ()
		{
			if (player != null) {
				trans_Arrow.position = UIManager.WorldPositionToUIPosition (player.controller.myTransform.position, GameManager.MainCamera);
			}
		}

		void onSelectCarButtonPressHandler (GameObject go, bool state)
		{
			if (!state) {
				GetUIManager.CloseUI (myGameObject);
				GetUIManager.OpenUI ("UISelectCar").GetComponent<UISelectCar> ().Reset ();
			}
		}

		void onRankingListButtonPressHandler (GameObject go, bool state)
		{
			if (!state) {
				SocialHelper.Instance.ShowLeaderBoard ();
			}
		}

		void onSetsButtonPressHandler (GameObject go, bool state)
		{
			if (!state) {
				GetUIManager.CloseUI (myGameObject);
				GetUIManager.OpenUI ("UISettings").GetComponent<UISettings> ().Reset ();
			}
		}

		void onMultiplayerButtonPressHandler (GameObject go, bool state)
		{
			if (!state) {
				// The lobby flags are set and the menu closed only after the loading screen calls
				// back, just before the lobby scene loads.
				GetUIManager.OpenUI ("UILoading").GetComponent <UILoading> ().Play (0, delegate {
					LobbyMoudel.IsNeedLoadingPlayExit = true;
					LobbyMoudel.IsNeedRunUILogic = true;
					GetUIManager.CloseUI (myGameObject);
					LoadHelper.LoadScene ("lobby", null);
				});
			}
		}

		void onPlayButtonPressHandler (GameObject go, bool state)
		{
			if (!state) {
				// Marks the guide as seen. The value is changed in memory here and not saved by
				// this method.
				if (GameLocalDataHelper.Instance.data.guid < 1) {
					GameLocalDataHelper.Instance.data.guid = 1;
				}

				// Switches the game flow to Game before the in-game UI opens.
				if (GameManager.Instance.flow != GameFlow.Game) {
					GameManager.Instance.flow = GameFlow.Game;
				}

				GetUIManager.CloseUI (myGameObject);
				GetUIManager.OpenUI ("UIGame").GetComponent<UIGame> ().Reset ();
			}
		}

		public override void Dispose ()
		{
			UIEventListener.Get (but_SelectCar).onPress -= onSelectCarButtonPressHandler;
			UIEventListener.Get (but_RankingList).onPress -= onRankingListButtonPressHandler;
			UIEventListener.Get (but_Sets).onPress -= onSetsButtonPressHandler;
			UIEventListener.Get (but_Multiplayer).onPress -= onMultiplayerButtonPressHandler;
			UIEventListener.Get (but_Play).onPress -= onPlayButtonPressHandler;
		}
	}
}
