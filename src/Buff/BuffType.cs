/*
 * Buff identifiers; each buff class passes its own one to BuffBase.
 */
namespace Assets.Game.Scripts.Buff
{
    public enum BuffType
    {
        None,
        Power,
        Frozen,
        Giant,
        Reverse
    }
}
