// Stand-in for UNet's NetworkReader (reads what NetworkWriter wrote).
using System.IO;
using System.Text;

namespace UnityEngine.Networking
{
    public class NetworkReader
    {
        private readonly BinaryReader _reader;

        public NetworkReader(byte[] buffer)
        {
            _reader = new BinaryReader(new MemoryStream(buffer), Encoding.UTF8);
        }

        /// <summary>
        /// This reads the stub writer's 7-bit groups, low bits first. UNet packs uint values in a
        /// different layout, so bytes written by real UNet would not read back correctly here.
        /// </summary>
        public uint ReadPackedUInt32()
        {
            uint value = 0;
            int shift = 0;
            byte b;
            do
            {
                b = _reader.ReadByte();
                value |= (uint)(b & 0x7F) << shift;
                shift += 7;
            }
            while ((b & 0x80) != 0);
            return value;
        }

        public NetworkInstanceId ReadNetworkId()
        {
            return new NetworkInstanceId(ReadPackedUInt32());
        }

        public short ReadInt16()
        {
            return _reader.ReadInt16();
        }

        public bool ReadBoolean()
        {
            return _reader.ReadBoolean();
        }

        public float ReadSingle()
        {
            return _reader.ReadSingle();
        }

        public string ReadString()
        {
            int length = _reader.ReadUInt16();
            return Encoding.UTF8.GetString(_reader.ReadBytes(length));
        }

        public Vector3 ReadVector3()
        {
            return new Vector3(_reader.ReadSingle(), _reader.ReadSingle(), _reader.ReadSingle());
        }

        public Quaternion ReadQuaternion()
        {
            return new Quaternion(_reader.ReadSingle(), _reader.ReadSingle(), _reader.ReadSingle(), _reader.ReadSingle());
        }

        public GameObject ReadGameObject()
        {
            NetworkIdentity identity = NetworkIdentity.Find(ReadNetworkId());
            return identity == null ? null : identity.gameObject;
        }
    }
}
