/*
 * Checks the command-line parser and Main's exit code: fifteen symbol names with an optional
 * trailing stake parse, while an unknown name, too few words or a stake of 0 make Main return 2.
 */
using System.Collections.Generic;
using Fruits.Logic;
using Fruits.Windows;
using Xunit;

namespace Fruits.Tests
{
    public class StartTests
    {
        [Fact]
        public void WrongArgumentsExitBeforeAnyWindowOpens()
        {
            List<SlotLine> slotLines;
            int stake;
            Assert.True(Program.ParseArguments((GameFixture.Example + " 5").Split(' '), out slotLines, out stake));
            // Symbols come five to a row, so slotLines[2] starts at the eleventh word, Orange.
            Assert.Equal(SlotSymbol.Orange, slotLines[2].Symbols[0]);
            Assert.Equal(5, stake);

            // Banana is not a symbol name.
            Assert.Equal(2, Program.Main(GameFixture.Example.Replace("Bell", "Banana").Split(' ')));
            Assert.Equal(2, Program.Main(new[] { "Seven", "Bell" }));
            Assert.Equal(2, Program.Main((GameFixture.Example + " 0").Split(' ')));
        }
    }
}
