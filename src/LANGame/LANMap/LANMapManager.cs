using UnityEngine;
using Assets.Game.Scripts.Map;

namespace Assets.Game.Scripts.LANGame.LANMap
{
    /// <summary>
    /// The LAN arena's setup: where cars spawn and the camera that follows the local car.
    /// </summary>
    [AddComponentMenu("Game/LANGame/LANMap/LANMapManager")]
    public class LANMapManager : MonoBehaviour
    {
        private static LANMapManager _Instance;
        public static LANMapManager Instance
        {
            get { return _Instance; }
        }

        public LANCameraManager lanMainCamera;
        public BrushPoint[] brushPlayerPoints;

        private void Awake()
        {
            _Instance = this;
        }
    }
}
