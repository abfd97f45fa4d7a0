// Stand-in for UNet's NetworkWriter and NetworkInstanceId (a real little-endian byte buffer).
using System;
using System.IO;
using System.Text;

namespace UnityEngine.Networking
{
    public struct NetworkInstanceId
    {
        /// <summary>
        /// Here Invalid is 0, the same value IsEmpty tests for. UNet's Invalid is uint.MaxValue,
        /// and 0 is its separate zero id.
        /// </summary>
        public static readonly NetworkInstanceId Invalid = new NetworkInstanceId(0);

        private readonly uint _value;

        public NetworkInstanceId(uint value)
        {
            _value = value;
        }

        public uint Value
        {
            get { return _value; }
        }

        public bool IsEmpty()
        {
            return _value == 0;
        }
    }

    public class NetworkWriter
    {
        private readonly MemoryStream _stream = new MemoryStream();
        private readonly BinaryWriter _writer;

        public NetworkWriter()
        {
            _writer = new BinaryWriter(_stream, Encoding.UTF8);
        }

        public byte[] ToArray()
        {
            _writer.Flush();
            return _stream.ToArray();
        }

        // 7 bits a byte, low bits first; the high bit says another byte follows.
        public void WritePackedUInt32(uint value)
        {
            while (value >= 0x80)
            {
                _writer.Write((byte)(value | 0x80));
                value >>= 7;
            }
            _writer.Write((byte)value);
        }

        public void Write(NetworkInstanceId value)
        {
            WritePackedUInt32(value.Value);
        }

        public void Write(short value)
        {
            _writer.Write(value);
        }

        public void Write(bool value)
        {
            _writer.Write(value);
        }

        public void Write(float value)
        {
            _writer.Write(value);
        }

        public void Write(string value)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(value ?? string.Empty);
            // UNet throws for strings over its length limit. This stub has no check, so the ushort
            // cast wraps past 65535 bytes and the written length no longer matches the bytes.
            _writer.Write((ushort)bytes.Length);
            _writer.Write(bytes);
        }

        public void Write(Vector3 value)
        {
            _writer.Write(value.x);
            _writer.Write(value.y);
            _writer.Write(value.z);
        }

        public void Write(Quaternion value)
        {
            _writer.Write(value.x);
            _writer.Write(value.y);
            _writer.Write(value.z);
            _writer.Write(value.w);
        }

        // A GameObject travels as the netId of its NetworkIdentity; null (or no identity) as 0.
        public void Write(GameObject value)
        {
            NetworkIdentity identity = value == null ? null : value.GetComponent<NetworkIdentity>();
            Write(identity == null ? NetworkInstanceId.Invalid : identity.netId);
        }
    }
}
