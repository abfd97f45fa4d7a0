/*
 * Reset(isHost, address) sets the title and address, then hosts or joins through LANNetwork and
 * passes onStarted. LANNetwork's begin calls onStarted just before it requests the arena load, so
 * the panel closes at that point. Exit, on release, stops networking but keeps the manager, and
 * reopens the UILAN browser.
 */
using UnityEngine;
using ELROREL.Core;
using Assets.Game.Scripts.Data;
using Assets.Game.Scripts.LANGame;

namespace Assets.Game.Scripts.UI
{
    /// <summary>
    /// Shown while this device creates or joins a LAN game; it closes when the arena starts
    /// loading, and Exit cancels back to the game browser.
    /// </summary>
    [AddComponentMenu("Game/UI/UILANLobby")]
    public class UILANLobby : UIBase
    {
        public UILabel lab_Title;
        public UILabel lab_Address;
        public GameObject but_Exit;

        public override void Init()
        {
            UIEventListener.Get(but_Exit).onPress += onExitButtonPressHandler;
        }

        /// <summary>
        /// The overload without arguments does nothing; the panel is set up only by Reset(isHost,
        /// address).
        /// </summary>
        public override void Reset()
        {
        }

        public void Reset(bool isHost, string address)
        {
            lab_Title.text = LanguageHelper.Instance.GetString(isHost ? "CREATING..." : "JOINING...");
            lab_Address.text = address;
            if (isHost)
            {
                LANNetwork.Instance.Host(onStarted);
            }
            else
            {
                LANNetwork.Instance.Join(address, onStarted);
            }
        }

        public override void Dispose()
        {
            UIEventListener.Get(but_Exit).onPress -= onExitButtonPressHandler;
        }

        private void onStarted()
        {
            gbb.GetUIManager.CloseUIAndClearUIBuffer(myGameObject);
        }

        private void onExitButtonPressHandler(GameObject go, bool state)
        {
            if (!state)
            {
                LANNetwork.Instance.Stop();
                gbb.GetUIManager.CloseUIAndClearUIBuffer(myGameObject);
                // The browser is reset as it opens, so it starts from a fresh list.
                gbb.GetUIManager.OpenUI("UILAN").GetComponent<UILAN>().Reset();
            }
        }
    }
}
