// Stand-in for UNet's NetworkTransform (one world in one process: there is nothing to synchronise).
namespace UnityEngine.Networking
{
    public class NetworkTransform : NetworkBehaviour
    {
    }
}
