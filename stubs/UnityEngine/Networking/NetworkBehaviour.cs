// Stand-in for UNet's NetworkBehaviour: SyncVar bookkeeping, and commands/RPCs dispatched from their bytes.
using System;
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    [RequireComponent(typeof(NetworkIdentity))]
    public class NetworkBehaviour : MonoBehaviour
    {
        public delegate void CmdDelegate(NetworkBehaviour obj, NetworkReader reader);

        private struct Invoker
        {
            public Type type;
            public CmdDelegate call;
        }

        private static readonly Dictionary<int, Invoker> _Commands = new Dictionary<int, Invoker>();
        private static readonly Dictionary<int, Invoker> _Rpcs = new Dictionary<int, Invoker>();

        private NetworkIdentity _identity;
        private uint _syncVarDirtyBits;

        private NetworkIdentity identity
        {
            get
            {
                if (_identity == null)
                {
                    _identity = GetComponent<NetworkIdentity>();
                }
                return _identity;
            }
        }

        public bool isServer
        {
            get { return identity.isServer; }
        }

        public bool isLocalPlayer
        {
            get { return identity.isLocalPlayer; }
        }

        protected uint syncVarDirtyBits
        {
            get { return _syncVarDirtyBits; }
        }

        protected bool syncVarHookGuard { get; set; }

        public void SetDirtyBit(uint dirtyBit)
        {
            _syncVarDirtyBits |= dirtyBit;
        }

        protected void SetSyncVar<T>(T value, ref T fieldValue, uint dirtyBit)
        {
            if (!EqualityComparer<T>.Default.Equals(value, fieldValue))
            {
                SetDirtyBit(dirtyBit);
                fieldValue = value;
            }
        }

        public virtual bool OnSerialize(NetworkWriter writer, bool initialState)
        {
            return false;
        }

        public virtual void OnDeserialize(NetworkReader reader, bool initialState)
        {
        }

        protected static void RegisterCommandDelegate(Type invokeClass, int cmdHash, CmdDelegate func)
        {
            _Commands[cmdHash] = new Invoker { type = invokeClass, call = func };
        }

        protected static void RegisterRpcDelegate(Type invokeClass, int rpcHash, CmdDelegate func)
        {
            _Rpcs[rpcHash] = new Invoker { type = invokeClass, call = func };
        }

        // The client's command reaches the server, which runs here.
        protected void SendCommandInternal(NetworkWriter writer, int channelId, string cmdName)
        {
            if (!isLocalPlayer)
            {
                Debug.LogWarning("Trying to send command " + cmdName + " for an object not owned by this client.");
                return;
            }
            dispatch(_Commands, writer, cmdName);
        }

        // The server's RPC reaches the one client of this process, if it runs.
        protected void SendRPCInternal(NetworkWriter writer, int channelId, string rpcName)
        {
            // Only NetworkClient.active is checked; UNet's SendRPCInternal refuses with an error
            // when NetworkServer is not active, a check this stub lacks.
            if (NetworkClient.active)
            {
                dispatch(_Rpcs, writer, rpcName);
            }
        }

        // Message layout as the callers write it: short size, short msgType, packed hash, netId, arguments.
        private static void dispatch(Dictionary<int, Invoker> table, NetworkWriter writer, string name)
        {
            NetworkReader reader = new NetworkReader(writer.ToArray());
            reader.ReadInt16();
            reader.ReadInt16();
            int hash = (int)reader.ReadPackedUInt32();
            NetworkIdentity target = NetworkIdentity.Find(reader.ReadNetworkId());
            Invoker invoker;
            if (!table.TryGetValue(hash, out invoker))
            {
                Debug.LogWarning("No handler registered for " + name + " (" + hash + ").");
                return;
            }
            if (target == null)
            {
                Debug.LogWarning("Target object of " + name + " not found.");
                return;
            }
            NetworkBehaviour behaviour = target.GetComponent(invoker.type) as NetworkBehaviour;
            if (behaviour != null)
            {
                invoker.call(behaviour, reader);
            }
        }
    }
}
