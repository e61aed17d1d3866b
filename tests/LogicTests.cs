/*
 * Checks pay-line evaluation on fixed fifteen-symbol windows, read five symbols to a row from top
 * to bottom, with no game running: which lines win, with which symbol, count and pay, and that a
 * later Evaluate replaces the earlier result.
 */
using System.Linq;
using Fruits.Logic;
using Xunit;

namespace Fruits.Tests
{
    public class LogicTests
    {
        [Fact]
        public void PayLinesFindTheWonLinesAndTheirWin()
        {
            // line 2 (top) holds three Sevens, line 4 (top-middle-bottom-middle-top) five
            PayLines payLines = new PayLines(GameFixture.Window(
                "Seven Seven Seven Bell Seven Cherry Seven Plum Seven Lemon Orange Plum Seven Cherry Melon"), 2);
            // Each entry reads line, symbol, count and win: at a stake of 2, three Sevens pay 40
            // and five pay 200, which is 20 and 100 times the stake.
            Assert.Equal(new[] { "2 Seven 3 40", "4 Seven 5 200" },
                payLines.GetWinLines().Select(l => l.Line + " " + l.Symbol + " " + l.Count + " " + l.Win));
            Assert.Equal(new[] { false, true, false, true, false }, Enumerable.Range(0, payLines.Count).Select(i => payLines[i].LineWon));
            // The total is the sum of the won lines, 40 + 200.
            Assert.Equal(240, payLines.CalcTotalWin());
            Assert.Equal(2, payLines.WinCount);
            Assert.True(payLines.WinAlert);

            // Evaluate reuses the same object, and on a window with no winning line every figure
            // from the first window must be cleared.
            payLines.Evaluate(GameFixture.Window(
                "Seven Bell Melon Plum Orange Lemon Cherry Seven Bell Melon Plum Orange Lemon Cherry Seven"));
            Assert.Empty(payLines.GetWinLines());
            Assert.Equal(0, payLines.CalcTotalWin());
            Assert.Equal(0, payLines.WinCount);
            Assert.False(payLines.WinAlert);

            // five Bells on the middle row pay exactly 50 times the stake: a big win
            Assert.True(new PayLines(GameFixture.Window(
                "Seven Bell Melon Plum Orange Bell Bell Bell Bell Bell Plum Orange Lemon Cherry Seven"), 1).WinAlert);
        }
    }
}
