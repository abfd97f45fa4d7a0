/*
 * Builds the end-of-run results screen from GameManager's score and the saved player data. It
 * shows score, best and gold, reports the score to the leaderboard and records a new best. It also
 * offers a rewarded-video gold box on a cooldown, and a gift box once 200 gold is held. Init wires
 * the buttons, Dispose unwires them and drops the banner ad, and Reset fills the screen and saves.
 * Leaving for the gold box or car box closes this screen and passes a callback that reopens
 * UIResult and calls Reset again.
 */
using System;
using UnityEngine;
using ELROREL.Core.Manager;
using ELROREL.Core.Tool;
using static ELROREL.Core.gbb;
using Assets.Game.Scripts.Data;
using Assets.Game.Scripts.Map;

namespace Assets.Game.Scripts.UI
{
	[AddComponentMenu ("Game/UI/UIResult")]
	public class UIResult : UIBase
	{
		public UILabel lab_Score;
		public UILabel lab_BestScore;
		public UILabel lab_Gold;
		public UILabel lab_NewBestScore_BestScore;
		public UILabel lab_NewBestScore_Title;
		public UILabel lab_NewBestScore_Tips;
		public UILabel lab_GetGoldBox_Text;
		public UILabel lab_BuyCarBox_Text;

		public GameObject but_Exit;
		public GameObject but_RankingList;
		public GameObject but_PlayAd;
		public GameObject but_CarBox;
		public GameObject but_Back;
		public GameObject pan_GetGoldBox;
		public GameObject pan_BuyCarBox;
		public GameObject pan_NewBestScore;

		public UIPlayTween ptw_Menu;
		public UIPlayTween ptw_NewBestScore;
		public UIPlayTween ptw_GetGoldBox;
		public UIPlayTween ptw_BuyCarBox;

		/// <summary>
		/// Sets resetOnPlay so each Play(true) in Reset restarts its tween from the beginning every
		/// time the screen is shown again.
		/// </summary>
		public override void Init ()
		{
			UIEventListener.Get (but_Exit).onPress += onExitButtonPressHandler;
			UIEventListener.Get (but_RankingList).onPress += onRankingListButtonPressHandler;
			UIEventListener.Get (but_PlayAd).onPress += onPlayAdButtonPressHandler;
			UIEventListener.Get (but_CarBox).onPress += onCarBoxButtonPressHandler;
			UIEventListener.Get (but_Back).onPress += onBackButtonPressHandler;

			ptw_Menu.resetOnPlay = true;
			ptw_NewBestScore.resetOnPlay = true;
			ptw_GetGoldBox.resetOnPlay = true;
			ptw_BuyCarBox.resetOnPlay = true;
		}

		public override void Reset ()
		{
			lab_Score.text = GameManager.Instance.score.ToString ();
			// The best label is filled before the comparison below, so on a new record it still
			// shows the previous best while the popup shows the new one.
			lab_BestScore.text = "BEST " + GameLocalDataHelper.Instance.data.bestScore.ToString ();
			lab_Gold.text = GameLocalDataHelper.Instance.data.gold.ToString ();
			ptw_Menu.Play (true);

			SocialHelper.Instance.ReportScore (GameManager.Instance.score, "YOUR_LEADERBOARD_ID");

			// Only a strictly higher score counts. Reopening this screen after the gold box or car
			// box runs Reset again with the same score, which now equals the stored best, so the
			// popup is not shown twice.
			if (GameManager.Instance.score > GameLocalDataHelper.Instance.data.bestScore) {
				GameLocalDataHelper.Instance.data.bestScore = GameManager.Instance.score;
				lab_NewBestScore_Title.text = LanguageHelper.Instance.GetString ("NEW BEST");
				lab_NewBestScore_Tips.text = LanguageHelper.Instance.GetString ("YOU REALLY TERRIBLE !");
				lab_NewBestScore_BestScore.text = GameLocalDataHelper.Instance.data.bestScore.ToString ();
				pan_NewBestScore.SetActive (true);
				ptw_NewBestScore.Play (true);
				GetSoundManager.PlayEF (GlobalRes.Instance.Sound_NewBestScore, 1f);
			} else {
				pan_NewBestScore.SetActive (false);
			}

			ptw_GetGoldBox.Play (true);

			// nextGetGoldBoxTime is stored as DateTime ticks. Otherwise the remaining time is
			// shown in whole minutes: 130 seconds left gives 2.17 minutes, rounded to 2.
			if (DateTime.Now.Ticks >= GameLocalDataHelper.Instance.data.nextGetGoldBoxTime) {
				lab_GetGoldBox_Text.text = LanguageHelper.Instance.GetString ("FREE GOLD");
				but_PlayAd.SetActive (true);
			} else {
				TimeSpan ts = new DateTime (GameLocalDataHelper.Instance.data.nextGetGoldBoxTime) - DateTime.Now;
				lab_GetGoldBox_Text.text = LanguageHelper.Instance.GetString ("FREE GOLD IN ") + Mathf.RoundToInt ((float)ts.TotalMinutes) + LanguageHelper.Instance.GetString (" MINUTES LATER");
				but_PlayAd.SetActive (false);
			}
			
			if (GameLocalDataHelper.Instance.data.gold >= 200) {
				lab_BuyCarBox_Text.text = LanguageHelper.Instance.GetString ("BUY GIFT");
				pan_BuyCarBox.SetActive (true);
				ptw_BuyCarBox.Play (true);
			} else {
				pan_BuyCarBox.SetActive (false);
			}

			AdsHelper.Instance.RequestBannerView ();
			// Persists the new best score written above, together with the rest of the data.
			GameLocalDataHelper.Instance.Save ();
		}

		public override void Dispose ()
		{
			UIEventListener.Get (but_Exit).onPress -= onExitButtonPressHandler;
			UIEventListener.Get (but_RankingList).onPress -= onRankingListButtonPressHandler;
			UIEventListener.Get (but_PlayAd).onPress -= onPlayAdButtonPressHandler;
			UIEventListener.Get (but_CarBox).onPress -= onCarBoxButtonPressHandler;
			UIEventListener.Get (but_Back).onPress -= onBackButtonPressHandler;

			AdsHelper.Instance.DestroyBannerView ();
		}

		void onExitButtonPressHandler (GameObject go, bool state)
		{
			// NGUI reports true on press and false on release; this handler and the others below
			// act only on release.
			if (!state) {
				GetUIManager.CloseUIAndClearUIBuffer (myGameObject);
				GameManager.LoadScene ();
			}
		}

		void onRankingListButtonPressHandler (GameObject go, bool state)
		{
			if (!state) {
				SocialHelper.Instance.ShowLeaderBoard ();
			}
		}

		void onPlayAdButtonPressHandler (GameObject go, bool state)
		{
			if (!state) {
				// Loop music is stopped for the video and restarted in the callback whatever the
				// result.
				LoopAudioManager.Stop ();
				AdsHelper.Instance.ShowRewardBasedVideoAd (delegate(bool result, string message) {
					LoopAudioManager.Play ();
					if (result) {
						GameLocalDataHelper.Instance.data.getGoldBoxNumber++;
						// Each successful view raises getGoldBoxNumber, and the next free gold
						// time becomes now plus the interval, in minutes, that this count maps to.
						TimeSpan ts = new TimeSpan (0, ConstValue.GetNextIntervalMinute (GameLocalDataHelper.Instance.data.getGoldBoxNumber), 0);
						GameLocalDataHelper.Instance.data.nextGetGoldBoxTime = DateTime.Now.Ticks + ts.Ticks;
						GetUIManager.CloseUIAndClearUIBuffer (myGameObject);
						GetUIManager.OpenUI ("UIGoldBox").GetComponent<UIGoldBox> ().Reset (200, delegate {
							GetUIManager.OpenUI ("UIResult").GetComponent<UIResult> ().Reset ();
						});
					} else {
						GetUIManager.Alert ().Show (message, null);
					}
				});
			}
		}

		void onCarBoxButtonPressHandler (GameObject go, bool state)
		{
			if (!state) {
				GetUIManager.CloseUIAndClearUIBuffer (myGameObject);
				GetUIManager.OpenUI ("UICarBox").GetComponent<UICarBox> ().Reset (delegate {
					GetUIManager.OpenUI ("UIResult").GetComponent<UIResult> ().Reset ();
				});
			}
		}

		void onBackButtonPressHandler (GameObject go, bool state)
		{
			if (!state) {
				// Hides only the new-best popup; the rest of the results screen stays.
				pan_NewBestScore.SetActive (false);
			}
		}
	}
}
