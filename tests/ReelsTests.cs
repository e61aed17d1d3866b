/*
 * Drives the win-line presentation of the shared game on the fixture's thread, stepping time in 50
 * ms ticks with Run. Each test checks two records: the fixture's Log of printed sound lines and
 * event notes, each stamped with the time since Start or Begin, and View's reading of drawn lines
 * and lit markers from rendered pixels. All tests share one game, so each presentation is
 * restarted with Start. Any test that changes the slot window or the markers puts them back in a
 * finally block. The last test pumps the framework's queued UI-thread work by hand, because the
 * fixture calls the manager's Update directly instead of running the game loop.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Fruits.Logic;
using Fruits.Reels;
using Xunit;

namespace Fruits.Tests
{
    [Collection("game")]
    public class ReelsTests
    {
        private GameFixture f;

        public ReelsTests(GameFixture fixture)
        {
            f = fixture;
        }

        [Fact]
        public void TheWonLinesShowOneByOneThenTheSummaryAndTheLoop()
        {
            List<string> views = new List<string>();
            f.Do(() =>
            {
                f.Start();
                foreach (int ms in new[] { 50, 500, 500, 450, 3300, 1050 })
                {
                    f.Run(ms);
                    views.Add(f.View());
                }
            });
            // Each won line shows alone with its marker for 500 ms. At 1500 all three show with
            // their markers. After the loop starts, lines show again one second apart. At the end
            // no line is drawn, while all five markers are lit.
            Assert.Equal(new[] { "lines:1 markers:0", "lines:2 markers:1", "lines:3 markers:2",
                "lines:123 markers:012", "lines:1 markers:0", "lines: markers:01234" }, views);
            // Each line's sound is logged 50 ms before its line event. Sound 3 is also what
            // WinSound plays at 20 times the stake, below the 40 that switches to Sound 16; the
            // example wins 30.
            Assert.Equal(new[] { "0 play winline1", "50 line 1", "500 play winline2", "550 line 2",
                "1000 play winline5", "1050 line 3", "1500 play Sound 3", "1500 win", "4750 loop",
                "4800 line 1 loop", "5800 line 2 loop", "5850 finished" }, f.Log);
            // Finishing leaves no stencil mask set.
            Assert.Null(f.Game.winLines.stencilMask);
        }

        [Theory]
        [InlineData(false, "750 finished")]
        [InlineData(true, "1100 finished")]
        public void ATapStopsTheSoundsAndFinishes(bool autostart, string finish)
        {
            f.Do(() =>
            {
                f.Start();
                f.Run(700);
                // Only what the tap causes is kept.
                f.Log.Clear();
                f.Game.winLines.AbortAnimation(autostart);
                // Flushing here stamps the stop lines at 700. Left to Run, they would be stamped
                // 750, since Run adds its step before it flushes.
                f.Flush();
                f.Run(500);
            });
            // Without autostart the presentation finishes on the next 50 ms step; with autostart
            // it finishes 400 ms after the tap.
            Assert.Equal(new[] { "700 stop Sound 3", "700 stop winline2", "700 play stop", finish }, f.Log);
        }

        [Fact]
        public void ShowFalseHidesAndPausesTheLinesShowTrueBringsThemBack()
        {
            f.Do(() =>
            {
                f.Start();
                f.Run(600);
                f.Game.winLines.Show(false);
                // While hidden, no line is drawn, but marker 1 stays lit.
                Assert.Equal("lines: markers:1", f.View());
                f.Log.Clear();
                f.Run(1000);
                // Hidden, the presentation is paused: a whole second passes with no sound and no
                // event.
                Assert.Empty(f.Log);
                f.Game.winLines.Show(true);
                Assert.Equal("lines:2 markers:1", f.View());
                f.Run(50);
                Assert.Equal(new[] { "1650 line 3" }, f.Log);
            });
        }

        [Fact]
        public void UpdateWinLinesShowsTheNewResultOfThePayLines()
        {
            f.Do(() =>
            {
                f.Game.winLines.StopAnimation();
                try
                {
                    Renew(GameFixture.Window("Seven Seven Seven Bell Seven Cherry Seven Plum Seven Lemon Orange Plum Seven Cherry Melon"));
                    f.Start();
                    f.Run(600);
                    Assert.Equal(new[] { "0 play winline1", "50 line 2", "500 play winline5", "550 line 4" }, f.Log);
                }
                finally
                {
                    f.Game.winLines.StopAnimation();
                    // The example window is put back for the tests that follow, even when an
                    // assertion fails.
                    Renew(GameFixture.Window(GameFixture.Example));
                }
            });
        }

        /// <summary>
        /// The slot machine's own list is changed in place, so the game reads the new window. The
        /// pay lines are evaluated before UpdateWinLines takes them.
        /// </summary>
        private void Renew(List<SlotLine> window)
        {
            List<SlotLine> slotLines = f.Game.slotmachine.SlotLines;
            slotLines.Clear();
            slotLines.AddRange(window);
            f.Game.payLines.Evaluate(slotLines);
            f.Game.winLines.UpdateWinLines(f.Game.payLines, slotLines);
        }

        [Fact]
        public void WinSoundPicksTheJingleByTheWinMultiplier()
        {
            List<string> played = new List<string>();
            f.Do(() =>
            {
                WinSound winSound = new WinSound(f.Game.manager);
                winSound.OnPlayFinal += (s, e) => f.Note("final");
                // Pairs just below and at 4 and at 20 pin the points where the jingle changes.
                // Each call logs the sound and OnPlayFinal at time 0, with no game time passing.
                foreach (float multiplier in new[] { 3.9f, 4f, 19.9f, 20f, 40f, 50f, 200f })
                {
                    f.Begin();
                    winSound.LoadContent(f.Game.manager.ContentByName("winanimation"), 1, multiplier, false);
                    double ms = winSound.PlayWinSound();
                    f.Flush();
                    played.Add(string.Join(", ", f.Log) + " " + ms);
                }
            });
            // The returned length grows with the jingle, from 758 ms below 4 times the stake to
            // 28500 at 200 times.
            Assert.Equal(new[] { "0 play Sound 2, 0 final 758", "0 play Sound 5, 0 final 1855",
                "0 play Sound 4, 0 final 3056", "0 play Sound 3, 0 final 3709", "0 play Sound 16, 0 final 6008",
                "0 play Sound 1, 0 final 12617", "0 play Sound 19, 0 final 28500" }, played);
        }

        [Fact]
        public void WinLinePointsDimMarkersTo30Percent()
        {
            f.Do(() =>
            {
                WinLinePoints points = f.Game.slotmachine.WinLinePoints;
                try
                {
                    // Only marker 1 is switched on.
                    points.SwitchEnabled(1, true);
                    f.Render();
                    Assert.Equal(255, f.Marker(1).R);
                    // A dimmed marker keeps 30% of its red: 255 × 0.3 = 76.5, read back as 76.
                    Assert.Equal(76, f.Marker(0).R);
                    points.Enabled = false;
                    f.Render();
                    // Disabling the points dims even the marker that is switched on.
                    Assert.Equal(76, f.Marker(1).R);
                }
                finally
                {
                    points.Enabled = true;
                    // The points are re-enabled and reset for the other tests.
                    points.ResetEnabled();
                }
            });
        }

        [Fact]
        public void TheInfoScreenLoadsOnAWorkerDrawsTheLinesAndReleasesAllOnClosing()
        {
            f.Do(() =>
            {
                f.Game.winLines.StopAnimation();
                f.Render();
                byte reels = f.Pixel(1150, 181).R;
                f.Game.ToggleWinLineInfo();
                Stopwatch watch = Stopwatch.StartNew();
                // the worker's textures are made on this thread, by what the game loop runs each frame
                MethodInfo runUIThreadWork = typeof(Game).Assembly.GetType("Microsoft.Xna.Framework.Threading")
                    .GetMethod("Run", BindingFlags.NonPublic | BindingFlags.Static);
                // The 10 s cap keeps a stuck load from hanging the run; such a load then fails the
                // assert below.
                while (WinLineInfo.IsLoading && watch.ElapsedMilliseconds < 10000)
                {
                    runUIThreadWork.Invoke(null, null);
                    Thread.Sleep(10);
                }
                Assert.False(WinLineInfo.IsLoading);
                // Loading is over, so the manager's in-game loading flag is off again and its
                // Update and Draw reach the widgets.
                Assert.False(f.Game.manager.InGameLoading);
                f.Run(300);
                f.Render();
                // The info screen drawn over the reels brightens the sampled point.
                Assert.True(f.Pixel(1150, 181).R > reels);

                const string asset = "Games/Fruits/Textures/Winlines/winline4";
                // The texture is loaded now, while the screen is open, to compare it with a load
                // made after closing.
                Texture2D texture = f.Game.manager.ContentByName("winlineinfo").Load<Texture2D>(asset);
                f.Game.ToggleWinLineInfo();
                f.Run(300);
                // Closing takes effect within the 300 ms run.
                Assert.False(f.Game.winLineInfo.Visible);
                // the named content was unloaded: it loads anew
                Assert.NotSame(texture, f.Game.manager.ContentByName("winlineinfo").Load<Texture2D>(asset));
                f.Render();
                // With the screen gone, the sampled point is back to the reels' red.
                Assert.Equal(reels, f.Pixel(1150, 181).R);
            });
        }
    }
}
