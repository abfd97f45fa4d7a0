// Stand-in for UNet's NetworkCRC (script registration has nothing to check in one process).
namespace UnityEngine.Networking
{
    public class NetworkCRC
    {
        public static void RegisterBehaviour(string name, int channel)
        {
        }
    }
}
