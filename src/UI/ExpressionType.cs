/*
 * Names the three expressions a car can play.
 */
namespace Assets.Game.Scripts.UI
{
    public enum ExpressionType
    {
        Bored,
        Angry,
        Panic
    }
}
