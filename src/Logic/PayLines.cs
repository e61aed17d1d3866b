using System.Collections.Generic;
using System.Linq;

namespace Fruits.Logic
{
    /// <summary>
    /// One pay line of the round: the symbol on its left reel, how many of it stand in a row from
    /// there, and the win.
    /// </summary>
    public class PayLine
    {
        /// <summary>
        /// the line number, 1 to 5
        /// </summary>
        public int Line;
        /// <summary>
        /// the row of the reel window on each reel, 0 top to 2 bottom
        /// </summary>
        public int[] Rows;
        public SlotSymbol Symbol;
        public int Count;
        public int Win;

        public bool LineWon
        {
            get
            {
                return Win > 0;
            }
        }
    }

    /// <summary>
    /// The five pay lines over the reel window and what they won
    /// </summary>
    public class PayLines
    {
        private static int[][] rows =
        {
            new int[] { 1, 1, 1, 1, 1 },
            new int[] { 0, 0, 0, 0, 0 },
            new int[] { 2, 2, 2, 2, 2 },
            new int[] { 0, 1, 2, 1, 0 },
            new int[] { 2, 1, 0, 1, 2 }
        };

        /// <summary>
        /// The factor of the stake for 3, 4 and 5 in a row, rows indexed by SlotSymbol.
        /// </summary>
        private static int[,] paytable =
        {
            { 20, 50, 100 },
            { 10, 20, 50 },
            { 8, 15, 40 },
            { 6, 12, 30 },
            { 5, 10, 25 },
            { 4, 8, 20 },
            { 2, 5, 10 }
        };

        private List<PayLine> lines = new List<PayLine>();

        /// <summary>
        /// the stake on each line
        /// </summary>
        public int Einsatz { get; private set; }

        public PayLines(List<SlotLine> slotLines, int einsatz)
        {
            Einsatz = einsatz;
            Evaluate(slotLines);
        }

        /// <summary>
        /// Evaluates the lines over a new reel window, top row first.
        /// </summary>
        public void Evaluate(List<SlotLine> slotLines)
        {
            lines.Clear();
            for (int i = 0; i < rows.Length; i++)
            {
                SlotSymbol symbol = slotLines[rows[i][0]].Symbols[0];
                int count = 1;
                while (count < 5 && slotLines[rows[i][count]].Symbols[count] == symbol)
                {
                    count++;
                }
                int win = (count >= 3) ? Einsatz * paytable[(int)symbol, count - 3] : 0;
                lines.Add(new PayLine { Line = i + 1, Rows = rows[i], Symbol = symbol, Count = count, Win = win });
            }
        }

        public int Count
        {
            get
            {
                return lines.Count;
            }
        }

        public PayLine this[int index]
        {
            get
            {
                return lines[index];
            }
        }

        public List<PayLine> GetWinLines()
        {
            return lines.FindAll(l => l.LineWon);
        }

        public int WinCount
        {
            get
            {
                return GetWinLines().Count;
            }
        }

        public int CalcTotalWin()
        {
            return lines.Sum(l => l.Win);
        }

        /// <summary>
        /// a big win: the total reaches 50 times the stake
        /// </summary>
        public bool WinAlert
        {
            get
            {
                return CalcTotalWin() >= 50 * Einsatz;
            }
        }
    }
}
