// Stand-in for UNet's NetworkClient and ClientScene (joining runs the remote game here: its server, this client, the host as a connection).
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    public class NetworkClient
    {
        public static bool active { get; internal set; }

        public void Connect(string serverIp, int serverPort)
        {
            NetworkServer.Listen(serverPort);
            ClientScene.ConnectLocalServer();
            NetworkServer.AddPeerConnection(serverIp);
        }

        public static void ShutdownAll()
        {
            active = false;
        }
    }

    public class ClientScene
    {
        private static readonly Dictionary<string, GameObject> _Prefabs = new Dictionary<string, GameObject>();

        // Keyed by the prefab's name (UNet keys them by asset id).
        public static Dictionary<string, GameObject> prefabs
        {
            get { return _Prefabs; }
        }

        public static void RegisterPrefab(GameObject prefab)
        {
            if (prefab.GetComponent<NetworkIdentity>() == null)
            {
                Debug.LogError("Could not register '" + prefab.name + "' since it contains no NetworkIdentity component");
                return;
            }
            _Prefabs[prefab.name] = prefab;
        }

        public static NetworkClient ConnectLocalServer()
        {
            NetworkServer.addLocalConnection();
            NetworkClient.active = true;
            return new NetworkClient();
        }
    }
}
