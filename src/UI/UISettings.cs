/*
 * Runs the settings screen, which toggles sound, shadows, language and nickname on the saved
 * player data, and swaps between a settings panel and a help panel. Changes are written into
 * GameLocalDataHelper.Instance.data as they happen. They are saved to storage only when Close is
 * pressed from the settings panel, which then reopens UIStart. Picking a language rewrites the
 * data and calls Reset to redraw every label in that language.
 */
using UnityEngine;
using ELROREL.Core.Manager;
using ELROREL.Core.Tool;
using static ELROREL.Core.gbb;
using Assets.Game.Scripts.Data;

namespace Assets.Game.Scripts.UI
{
	[AddComponentMenu ("Game/UI/UISettings")]
	public class UISettings : UIBase
	{
		public GameObject but_Close;
		public GameObject but_Sound;
		public GameObject but_Help;
		public GameObject but_Shadow;

		public UILabel lab_Sound;
		public UILabel lab_Help;
		public UILabel lab_Shadow;
		public UILabel lab_Language;
		public UILabel lab_PopList;
		public UILabel lab_Nickname;
		public UIInput inp_Nickname;

		public UIButton uibut_Sound;
		public UIButton uibut_Shadow;
		public UIPopupList pop_Language;
		public GameObject con_Settings;
		public GameObject con_Help;

		public override void Init ()
		{
			UIEventListener.Get (but_Close).onPress += onCloseButtonPressHandler;
			UIEventListener.Get (but_Sound).onPress += onSoundButtonPressHandler;
			UIEventListener.Get (but_Help).onPress += onHelpButtonPressHandler;
			UIEventListener.Get (but_Shadow).onPress += onShadowButtonPressHandler;

			inp_Nickname.onSubmit.Add (new EventDelegate (onInputNicknameSubmit));
			pop_Language.onChange.Add (new EventDelegate (onLanguagePopupListChangeHandler));
		}

		public override void Reset ()
		{
			lab_Sound.text = LanguageHelper.Instance.GetString ("SOUND");
			lab_Help.text = LanguageHelper.Instance.GetString ("HELP");
			lab_Shadow.text = LanguageHelper.Instance.GetString ("SHADOW");
			lab_Language.text = LanguageHelper.Instance.GetString ("LANGUAGE");

			// Language 2 maps to the Chinese entry and any other value to ENGLISH; the popup value
			// is then set to the same text so the two agree.
			lab_PopList.text = GameLocalDataHelper.Instance.data.language == 2 ? "中文" : "ENGLISH";
			lab_Nickname.text = LanguageHelper.Instance.GetString ("NICKNAME");
			inp_Nickname.value = GameLocalDataHelper.Instance.data.nickname;
			pop_Language.value = lab_PopList.text;

			con_Settings.SetActive (true);
			con_Help.SetActive (false);

			// Shadow toggling depends on having exactly two quality levels; with any other count
			// the button is disabled.
			if (QualitySettings.names.Length != 2) {
				uibut_Shadow.isEnabled = false;
			}

			setSoundButton ();
			setShadowButton ();
		}

		public override void Dispose ()
		{
			UIEventListener.Get (but_Close).onPress -= onCloseButtonPressHandler;
			UIEventListener.Get (but_Sound).onPress -= onSoundButtonPressHandler;
			UIEventListener.Get (but_Help).onPress -= onHelpButtonPressHandler;
			UIEventListener.Get (but_Shadow).onPress -= onShadowButtonPressHandler;

			inp_Nickname.onSubmit.Clear ();
			pop_Language.onChange.Clear ();
		}

		void setSoundButton ()
		{
			if (GameLocalDataHelper.Instance.data.isEnableListener) {
				uibut_Sound.normalSprite = "but_sound_open";
			} else {
				uibut_Sound.normalSprite = "but_sound_close";
			}
		}

		void setShadowButton ()
		{
			if (GameLocalDataHelper.Instance.data.isEnableShadow) {
				uibut_Shadow.normalSprite = "but_shadow_open";
			} else {
				uibut_Shadow.normalSprite = "but_shadow_close";
			}
		}

		void onCloseButtonPressHandler (GameObject go, bool state)
		{
			if (!state) {
				// While help is showing, Close only switches back to the settings panel instead of
				// leaving.
				if (con_Settings.activeSelf) {
					GameLocalDataHelper.Instance.Save ();
					GetUIManager.CloseUI (myGameObject);
					GetUIManager.OpenUI ("UIStart").GetComponent<UIStart> ().Reset ();
				} else {
					con_Settings.SetActive (true);
					con_Help.SetActive (false);
				}
			}
		}

		void onSoundButtonPressHandler (GameObject go, bool state)
		{
			if (!state) {
				// Sound is muted through the global AudioListener volume: 1 when enabled and 0
				// when not.
				GameLocalDataHelper.Instance.data.isEnableListener = !GameLocalDataHelper.Instance.data.isEnableListener;
				if (GameLocalDataHelper.Instance.data.isEnableListener) {
					AudioListener.volume = 1.0f;
				} else {
					AudioListener.volume = 0.0f;
				}
				setSoundButton ();
			}
		}

		void onHelpButtonPressHandler (GameObject go, bool state)
		{
			if (!state) {
				con_Settings.SetActive (false);
				con_Help.SetActive (true);
			}
		}

		void onShadowButtonPressHandler (GameObject go, bool state)
		{
			if (!state) {
				// The flag flips only with two quality levels, moving one level up to enable and
				// one level down to disable; the sprite is refreshed either way.
				if (QualitySettings.names.Length == 2) {
					GameLocalDataHelper.Instance.data.isEnableShadow = !GameLocalDataHelper.Instance.data.isEnableShadow;
					if (GameLocalDataHelper.Instance.data.isEnableShadow) {
						QualitySettings.IncreaseLevel ();
					} else {
						QualitySettings.DecreaseLevel ();
					}
				}
				setShadowButton ();
			}
		}

		void onLanguagePopupListChangeHandler ()
		{
			// Values other than the two listed leave language unchanged, but Reset still runs.
			switch (pop_Language.value) {
			case "ENGLISH":
				GameLocalDataHelper.Instance.data.language = 1;
				break;
			case "中文":
				GameLocalDataHelper.Instance.data.language = 2;
				break;
			}
			Reset ();
		}

		void onInputNicknameSubmit ()
		{
			// An empty submission puts the stored nickname back into the field instead of clearing
			// it.
			if (string.IsNullOrEmpty (inp_Nickname.value)) {
				inp_Nickname.value = GameLocalDataHelper.Instance.data.nickname;
			} else {
				GameLocalDataHelper.Instance.data.nickname = inp_Nickname.value;
			}
		}
	}
}
