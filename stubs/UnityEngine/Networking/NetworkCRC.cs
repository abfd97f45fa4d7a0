// Stand-in for UNet's NetworkCRC (keeps the registered script names and their channels).
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    public class NetworkCRC
    {
        private static readonly Dictionary<string, int> _Scripts = new Dictionary<string, int>();

        public static void RegisterBehaviour(string name, int channel)
        {
            _Scripts[name] = channel;
        }
    }
}
