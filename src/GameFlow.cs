namespace Assets.Game.Scripts
{
    public enum GameFlow
    {
        Init,
        Start,
        Game,
        Over
    }
}
