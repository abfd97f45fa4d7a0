/*
 * Debug overlay that stays alive across scene loads and, on every GUI pass, draws in red the
 * number of registered client prefabs and whether the network server and client are active.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Assets.Game.Scripts.Debug
{
    [AddComponentMenu("Game/Debug/NetworkMonitor")]
    public class NetworkMonitor : MonoBehaviour
    {
        private void Awake()
        {
            DontDestroyOnLoad(gameObject);
        }

        private void OnGUI()
        {
            GUI.color = Color.red;
            GUILayout.Label("RegisterPrefab " + ClientScene.prefabs.Count);
            GUILayout.Label("Server active = " + NetworkServer.active);
            GUILayout.Label("Client active = " + NetworkClient.active);
        }
    }
}
