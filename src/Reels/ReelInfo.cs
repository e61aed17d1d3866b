using Microsoft.Xna.Framework;

namespace Fruits.Reels
{
    /// <summary>
    /// Where the reel window sits on the 1280 px wide screen: five reels of 236 px between x 50
    /// and 1230, three rows of 187 px whose centres are at y 141, 328 and 515 from ReelOffset.
    /// </summary>
    public static class ReelInfo
    {
        public static readonly Vector2 ReelOffset = new Vector2(0, 40);
        public const int Left = 50;
        public const int Top = 48;
        public const int CellWidth = 236;
        public const int CellHeight = 187;

        public static Rectangle Cell(int reel, int row)
        {
            return new Rectangle((int)ReelOffset.X + Left + reel * CellWidth,
                (int)ReelOffset.Y + Top + row * CellHeight, CellWidth, CellHeight);
        }
    }

    /// <summary>
    /// Where the win line info screen draws the picture of each line over the reels.
    /// </summary>
    public static class LinePositions
    {
        /// <summary>
        /// Lines 1 to 3 are straight 20 px bands through their row; lines 4 and 5 span all rows.
        /// </summary>
        public static Vector2 Position(int line)
        {
            int row = (line == 1) ? 1 : (line == 3) ? 2 : 0;
            return new Vector2(ReelInfo.Cell(0, row).X, ReelInfo.Cell(0, row).Center.Y - 10);
        }
    }
}
