// Stand-in for UNet's NetworkDiscovery (broadcasts reach listening discoveries in this process; other devices are host-added peers).
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    public class NetworkDiscovery : MonoBehaviour
    {
        public const string LocalAddress = "localhost";

        private static readonly Dictionary<string, string> _Peers = new Dictionary<string, string>();
        private static readonly List<NetworkDiscovery> _Servers = new List<NetworkDiscovery>();

        public int broadcastInterval = 1000;
        public string broadcastData = "HELLO";

        private bool _initialized;
        private bool _running;
        private bool _isClient;
        private readonly Dictionary<string, float> _lastReceived = new Dictionary<string, float>();

        public bool running
        {
            get { return _running; }
        }

        public bool isClient
        {
            get { return _isClient; }
        }

        // Host-facing: another device starts offering a game; it broadcasts at once, then every interval.
        public static void AddPeer(string address, string data)
        {
            _Peers[address] = data;
        }

        // Host-facing: that device stops broadcasting.
        public static void RemovePeer(string address)
        {
            _Peers.Remove(address);
        }

        public bool Initialize()
        {
            if (_running)
            {
                return false;
            }
            _initialized = true;
            return true;
        }

        public bool StartAsServer()
        {
            if (!_initialized || _running)
            {
                return false;
            }
            _running = true;
            _Servers.Add(this);
            return true;
        }

        public bool StartAsClient()
        {
            if (!_initialized || _running)
            {
                return false;
            }
            _running = _isClient = true;
            _lastReceived.Clear();
            return true;
        }

        public void StopBroadcast()
        {
            _Servers.Remove(this);
            _initialized = _running = _isClient = false;
        }

        public virtual void OnReceivedBroadcast(string fromAddress, string data)
        {
        }

        /// <summary>
        /// Unlike Unity's NetworkDiscovery, which receives UDP broadcasts from other machines, this
        /// stub only passes a client two kinds of data: the data of peers the host has added, and
        /// the broadcastData of each running server discovery in this process, which arrives from
        /// "localhost". Each address is delivered at most once per the client's own
        /// broadcastInterval.
        /// </summary>
        private void Update()
        {
            if (!_running || !_isClient)
            {
                return;
            }
            foreach (KeyValuePair<string, string> peer in new List<KeyValuePair<string, string>>(_Peers))
            {
                receive(peer.Key, peer.Value);
            }
            foreach (NetworkDiscovery server in _Servers.ToArray())
            {
                receive(LocalAddress, server.broadcastData);
            }
        }

        private void receive(string address, string data)
        {
            float last;
            float now = Time.realtimeSinceStartup;
            if (_lastReceived.TryGetValue(address, out last) && now - last < broadcastInterval / 1000f)
            {
                return;
            }
            _lastReceived[address] = now;
            OnReceivedBroadcast(address, data);
        }

        private void OnDestroy()
        {
            _Servers.Remove(this);
        }
    }
}
