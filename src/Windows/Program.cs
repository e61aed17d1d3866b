/*
 * Reads the reel window and the stake from the command line. When they don't fit, it prints the
 * usage text and returns 2; otherwise it runs the game until it closes and returns 0.
 */
using System;
using System.Collections.Generic;
using Fruits.Logic;

namespace Fruits.Windows
{
    public static class Program
    {
        public const string Usage = "usage: Fruits SYMBOL x15 [STAKE]\n"
            + "  the reel window, top row first, left to right; symbols: Seven Bell Melon Plum Orange Lemon Cherry;\n"
            + "  STAKE, the stake on each line, a whole number above 0 (default 1)";

        [STAThread]
        public static int Main(string[] args)
        {
            List<SlotLine> slotLines;
            int stake;
            if (!ParseArguments(args, out slotLines, out stake))
            {
                Console.Error.WriteLine(Usage);
                return 2;
            }
            using (FruitsGame game = new FruitsGame(slotLines, stake))
            {
                game.Run();
            }
            return 0;
        }

        /// <summary>
        /// Reads 15 symbol names, top row first, then an optional stake.
        /// </summary>
        public static bool ParseArguments(string[] args, out List<SlotLine> slotLines, out int stake)
        {
            slotLines = new List<SlotLine>();
            stake = 1;
            // There must be exactly 15 or 16 arguments; a 16th must be a whole number of at least
            // 1, and without one the stake stays 1.
            if (args.Length < 15 || args.Length > 16
                || (args.Length == 16 && (!int.TryParse(args[15], out stake) || stake < 1)))
            {
                return false;
            }
            // Arguments run row by row at index row*5+reel, so the 8th argument (index 7) is row
            // 1, reel 2.
            for (int row = 0; row < 3; row++)
            {
                SlotSymbol[] symbols = new SlotSymbol[5];
                for (int reel = 0; reel < 5; reel++)
                {
                    // Names match case-insensitively, so cherry gives Cherry; a number such as 3
                    // matches no name and is refused, though Enum.Parse alone would take it.
                    string name = Array.Find(Enum.GetNames(typeof(SlotSymbol)),
                        n => n.Equals(args[row * 5 + reel], StringComparison.OrdinalIgnoreCase));
                    if (name == null)
                    {
                        return false;
                    }
                    symbols[reel] = Enum.Parse<SlotSymbol>(name);
                }
                slotLines.Add(new SlotLine(symbols));
            }
            return true;
        }
    }
}
