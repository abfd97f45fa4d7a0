// Stand-in for UNet's NetworkIdentity (one world: every networked object lives where the server runs).
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    public sealed class NetworkIdentity : MonoBehaviour
    {
        private static uint _NextId = 1;
        private static readonly Dictionary<uint, NetworkIdentity> _Objects = new Dictionary<uint, NetworkIdentity>();

        private NetworkInstanceId _netId;
        internal bool _isLocalPlayer;

        // Given on first use (spawn or first message); the id stays with this object.
        public NetworkInstanceId netId
        {
            get
            {
                if (_netId.IsEmpty())
                {
                    _netId = new NetworkInstanceId(_NextId++);
                    _Objects[_netId.Value] = this;
                }
                return _netId;
            }
        }

        public bool isServer
        {
            get { return NetworkServer.active; }
        }

        public bool isLocalPlayer
        {
            get { return _isLocalPlayer; }
        }

        internal static NetworkIdentity Find(NetworkInstanceId id)
        {
            NetworkIdentity identity;
            if (id.IsEmpty() || !_Objects.TryGetValue(id.Value, out identity) || identity == null)
            {
                return null;
            }
            return identity;
        }

        internal static void ClearAll()
        {
            _Objects.Clear();
        }
    }
}
