using UnityEngine;
using Assets.Game.Scripts.Data;

namespace Assets.Game.Scripts
{
    /// <summary>
    /// Boot scene entry: prepares the save, language, ads and sign-in, then loads an arena.
    /// </summary>
    [AddComponentMenu("Game/Launcher")]
    public class Launcher : MonoBehaviour
    {
        private void Awake()
        {
            GameLocalDataHelper.Instance.Read();
            LanguageHelper.Instance.Init();
            AdsHelper.Instance.Init(false);
            SocialHelper.Instance.Authenticate(false);
        }

        private void Start()
        {
            GameManager.LoadScene();
        }
    }
}
