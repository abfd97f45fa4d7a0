/*
 * Steering torque and forward force for one physics step of a car.
 */
namespace Assets.Game.Scripts.Player
{
    public struct ControlInfo
    {
        public float steering;
        public float forward;
    }
}
