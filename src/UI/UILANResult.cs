/*
 * Reset builds the ranking text from the nickname and score arrays, in the order given, numbering
 * rows from 1. The row with this device's nickname is wrapped in NGUI color tags. Exit, on
 * release, leaves the LAN session, closes the panel and loads the scene through
 * GameManager.LoadScene.
 */
using System.Text;
using UnityEngine;
using ELROREL.Core;
using Assets.Game.Scripts.Data;
using Assets.Game.Scripts.LANGame;

namespace Assets.Game.Scripts.UI
{
    /// <summary>
    /// LAN match ranking, best first, with this device's row marked; Exit leaves the LAN game for
    /// the menu.
    /// </summary>
    [AddComponentMenu("Game/UI/UILANResult")]
    public class UILANResult : UIBase
    {
        public const string MY_ROW_COLOR = "[FFFF00]";

        public UILabel lab_Title;
        public UILabel lab_Ranking;
        public GameObject but_Exit;

        public override void Init()
        {
            UIEventListener.Get(but_Exit).onPress += onExitButtonPressHandler;
        }

        public override void Reset()
        {
        }

        public void Reset(string[] nicknames, string[] scores, string myNickname)
        {
            lab_Title.text = LanguageHelper.Instance.GetString("RANKING");
            StringBuilder sb = new StringBuilder();
            bool isMarked = false;
            // Both arrays are indexed by i, so scores needs at least as many entries as nicknames.
            for (int i = 0; i < nicknames.Length; i++)
            {
                // For i = 0, nickname "Ann" and score "12", the row is "1. Ann  12".
                string row = (i + 1) + ". " + nicknames[i] + "  " + scores[i];
                // Only the first row with this device's nickname is marked.
                if (!isMarked && nicknames[i] == myNickname)
                {
                    isMarked = true;
                    // [FFFF00] makes the row yellow, and [-] closes the color so later rows stay
                    // unchanged.
                    row = MY_ROW_COLOR + row + "[-]";
                }
                sb.Append(row).Append('\n');
            }
            // Trimming the last newline avoids an empty line at the bottom of the label.
            lab_Ranking.text = sb.ToString().TrimEnd('\n');
        }

        public override void Dispose()
        {
            UIEventListener.Get(but_Exit).onPress -= onExitButtonPressHandler;
        }

        private void onExitButtonPressHandler(GameObject go, bool state)
        {
            if (!state)
            {
                LANNetwork.Instance.Leave();
                gbb.GetUIManager.CloseUIAndClearUIBuffer(myGameObject);
                GameManager.LoadScene();
            }
        }
    }
}
