/*
 * Names two repeat modes, Loop and PingPong; Loop is the default.
 */
namespace Assets.Game.Scripts.Map.Group.Steering
{
    public enum LoopMode
    {
        Loop,
        PingPong
    }
}
