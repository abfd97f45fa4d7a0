/*
 * Names four camera modes; None is the default value.
 */
namespace Assets.Game.Scripts.Map
{
    public enum CameraActiveMode
    {
        None,
        RotateAround,
        FollowPlayer,
        CloseObservation
    }
}
