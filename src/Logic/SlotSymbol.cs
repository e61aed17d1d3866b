namespace Fruits.Logic
{
    /// <summary>
    /// The symbols on the reels, in the order and with the values of SlotAnimationType.
    /// </summary>
    public enum SlotSymbol
    {
        Seven,
        Bell,
        Melon,
        Plum,
        Orange,
        Lemon,
        Cherry
    }

    /// <summary>
    /// One row of the visible reel window, its five symbols left to right.
    /// </summary>
    public class SlotLine
    {
        public SlotSymbol[] Symbols;

        public SlotLine(params SlotSymbol[] symbols)
        {
            Symbols = symbols;
        }
    }
}
