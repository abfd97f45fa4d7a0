/*
 * Names four game phases, numbered 1 (Init) through 4 (Over).
 */
namespace Assets.Game.Scripts
{
    public enum GameFlow
    {
        Init = 1,
        Start,
        Game,
        Over
    }
}
