/*
 * Shows the car picker. Reset builds a fresh 3D scroll view from a prefab, placed at the saved
 * car, and each selection the view reports updates the name, lock sprite and confirm button
 * through onChangeSelectHandler. The chosen id lives in _currentSelectCarID until Confirm. Confirm
 * returns to UIStart if the id is unchanged, or saves it and reloads the scene otherwise.
 */
using UnityEngine;
using ELROREL.Core.Manager;
using ELROREL.Core.Tool;
using static ELROREL.Core.gbb;
using Assets.Game.Scripts.Data;
using Assets.Game.Scripts.Map;

namespace Assets.Game.Scripts.UI
{
	[AddComponentMenu ("Game/UI/UISelectCar")]
	public class UISelectCar : UIBase
	{
		public GameObject prefab_ScrollView3D;
		ScrollView3D _scrollView3D;

		public UILabel lab_CarName;
		public UILabel lab_Tips;

		public GameObject but_Close;
		public GameObject but_CarBox;
		public GameObject but_Confirm;
		public UIButton uibut_Confirm;
		public GameObject spr_Lock;

		public GameObject eff_CarBox;

		/// <summary>
		/// Id currently shown; starts as the saved selectCarID. Values outside the Cars array
		/// display as RANDOM.
		/// </summary>
		int _currentSelectCarID;

		public override void Init ()
		{
			UIEventListener.Get (but_Close).onPress += onCloseButtonPressHandler;
			UIEventListener.Get (but_CarBox).onPress += onCarBoxButtonPressHandler;
			UIEventListener.Get (but_Confirm).onPress += onConfirmButtonPressHandler;
		}

		public override void Reset ()
		{
			_currentSelectCarID = GameLocalDataHelper.Instance.data.selectCarID;
			// Shows owned over total; for example, 3 owned of 10 cars gives 3/10.
			lab_Tips.text = GameLocalDataHelper.Instance.data.ownedCarIDs.Count + "/" + GlobalRes.Instance.Cars.Length;
			eff_CarBox.SetActive (GameLocalDataHelper.Instance.data.gold >= 200);
			// The old scroll view is destroyed first so that repeated Reset calls, such as after
			// returning from the car box, do not leave a second one in the scene.
			destroyScrollView3D ();
			_scrollView3D = Instantiate (prefab_ScrollView3D).GetComponent <ScrollView3D> ();
			_scrollView3D.Reset (_currentSelectCarID);
			_scrollView3D.onChangeSelectIdHandler += onChangeSelectHandler;
			// Called directly once so the labels match the starting car, which is treated as
			// unlocked.
			onChangeSelectHandler (_currentSelectCarID, true);
		}

		public override void Dispose ()
		{
			UIEventListener.Get (but_Close).onPress -= onCloseButtonPressHandler;
			UIEventListener.Get (but_CarBox).onPress -= onCarBoxButtonPressHandler;
			UIEventListener.Get (but_Confirm).onPress -= onConfirmButtonPressHandler;
			destroyScrollView3D ();
		}

		void destroyScrollView3D ()
		{
			if (_scrollView3D != null) {
				Destroy (_scrollView3D.myGameObject);
			}
		}

		void onChangeSelectHandler (int selectCarID, bool isUnLock)
		{
			if (selectCarID != _currentSelectCarID) {
				_currentSelectCarID = selectCarID;
			}
			if (selectCarID >= 0 && selectCarID < GlobalRes.Instance.Cars.Length) {
				lab_CarName.text = LanguageHelper.Instance.GetString (GlobalRes.Instance.Cars [selectCarID].name);
			} else {
				lab_CarName.text = LanguageHelper.Instance.GetString ("RANDOM");
			}
			// Locked cars are greyed out and cannot be confirmed.
			spr_Lock.SetActive (!isUnLock);
			uibut_Confirm.isEnabled = isUnLock;
			lab_CarName.color = isUnLock ? Color.white : Color.gray;
		}

		void onCloseButtonPressHandler (GameObject go, bool state)
		{
			if (!state) {
				GetUIManager.CloseUI (myGameObject);
				destroyScrollView3D ();
				GetUIManager.OpenUI ("UIStart").GetComponent<UIStart> ().Reset ();
			}
		}

		void onCarBoxButtonPressHandler (GameObject go, bool state)
		{
			if (!state) {
				GetUIManager.CloseUI (myGameObject);
				destroyScrollView3D ();
				// Only this UI is closed, so the scroll view is destroyed by hand. The car box
				// reopens this screen through the callback, which builds a new view.
				GetUIManager.OpenUI ("UICarBox").GetComponent<UICarBox> ().Reset (delegate {
					GetUIManager.OpenUI ("UISelectCar").GetComponent <UISelectCar> ().Reset ();
				});
			}
		}

		void onConfirmButtonPressHandler (GameObject go, bool state)
		{
			if (!state) {
				GetUIManager.CloseUI (myGameObject);
				destroyScrollView3D ();

				if (_currentSelectCarID == GameLocalDataHelper.Instance.data.selectCarID) {
					GetUIManager.OpenUI ("UIStart").GetComponent<UIStart> ().Reset ();
				} else {
					GameLocalDataHelper.Instance.data.selectCarID = _currentSelectCarID;
					GameLocalDataHelper.Instance.Save ();
					GameManager.LoadScene ();
				}
			}
		}
	}
}
