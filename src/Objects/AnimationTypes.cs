namespace Fruits.Objects
{
    /// <summary>
    /// The symbol animations, None = -1 then in SlotSymbol's order and values.
    /// </summary>
    public enum SlotAnimationType
    {
        None = -1,
        Seven,
        Bell,
        Melon,
        Plum,
        Orange,
        Lemon,
        Cherry
    }

    public enum AnimationType
    {
        Loop,
        OnceFinish
    }

    /// <summary>
    /// The animator of the winning symbols, handed to WinLines by the start.
    /// </summary>
    public class SlotAnimations
    {
    }
}
