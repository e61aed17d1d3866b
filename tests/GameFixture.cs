using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Fruits.Logic;
using Fruits.Windows;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Fruits.Tests
{
    [CollectionDefinition("game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }

    /// <summary>
    /// The one game of the test run, started with the README's example window (lines 1, 2 and 3
    /// win, 30 times the stake). Its GraphicsDevice belongs to one thread, so every test runs its
    /// steps there through Do; the game time is stepped by hand, 50 ms a step.
    /// </summary>
    public class GameFixture : IDisposable
    {
        public const string Example = "Melon Melon Melon Seven Bell Plum Plum Plum Plum Cherry Orange Orange Orange Orange Lemon";

        private BlockingCollection<Action> queue = new BlockingCollection<Action>();
        private StringWriter output = new StringWriter();
        private RenderTarget2D target;
        private SpriteBatch batch;
        private Color[] pixels = new Color[1280 * 720];
        private int now;
        private int time;

        public FruitsGame Game;
        public List<string> Log = new List<string>();

        public GameFixture()
        {
            Console.SetOut(output);
            new Thread(() => { foreach (Action action in queue.GetConsumingEnumerable()) action(); }) { IsBackground = true }.Start();
            Do(() =>
            {
                Game = new FruitsGame(Window(Example), 1);
                Game.RunOneFrame();
                target = new RenderTarget2D(Game.GraphicsDevice, 1280, 720, false, SurfaceFormat.Color, DepthFormat.Depth24Stencil8);
                batch = new SpriteBatch(Game.GraphicsDevice);
                Game.winLines.OnWinLineAnimation += (s, e) => Note("line " + e.PayLine.Line + (e.Loop ? " loop" : ""));
                Game.winLines.OnPlayWin += (s, e) => Note("win");
                Game.winLines.OnAnimationStartLoop += (s, e) => Note("loop");
                Game.winLines.OnAnimationFinished += (s, e) => Note("finished");
                Run(1000);
            });
        }

        public static List<SlotLine> Window(string symbols)
        {
            List<SlotLine> slotLines;
            int stake;
            Assert.True(Program.ParseArguments(symbols.Split(' '), out slotLines, out stake));
            return slotLines;
        }

        public void Do(Action action)
        {
            Exception error = null;
            ManualResetEventSlim done = new ManualResetEventSlim();
            queue.Add(() =>
            {
                try { action(); } catch (Exception e) { error = e; }
                done.Set();
            });
            done.Wait();
            if (error != null) ExceptionDispatchInfo.Throw(error);
        }

        /// <summary>
        /// starts the presentation anew as the game does, at time 0 of a new log
        /// </summary>
        public void Start()
        {
            Game.winLines.StopAnimation();
            Begin();
            Game.StartPresentation();
            Flush();
        }

        /// <summary>
        /// a new log, from time 0
        /// </summary>
        public void Begin()
        {
            Flush();
            Log.Clear();
            time = 0;
        }

        public void Run(int ms)
        {
            for (int end = time + ms; time < end; )
            {
                time += 50;
                now += 50;
                Game.manager.Update(new GameTime(TimeSpan.FromMilliseconds(now), TimeSpan.FromMilliseconds(50)));
                Flush();
            }
        }

        /// <summary>
        /// logs what the sound stand-in printed
        /// </summary>
        public void Flush()
        {
            foreach (string line in output.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries))
            {
                Log.Add(time + " " + line);
            }
            output.GetStringBuilder().Clear();
        }

        public void Note(string what)
        {
            Flush();
            Log.Add(time + " " + what);
        }

        /// <summary>
        /// draws into a back buffer of the screen's size, the manager's widgets when draw is null
        /// </summary>
        public void Render(Action<SpriteBatch> draw = null)
        {
            Game.GraphicsDevice.SetRenderTarget(target);
            Game.GraphicsDevice.Clear(Color.Black);
            (draw ?? (b => Game.manager.Draw(null)))(batch);
            Game.GraphicsDevice.SetRenderTarget(null);
            target.GetData(pixels);
        }

        public Color Pixel(int x, int y)
        {
            return pixels[y * 1280 + x];
        }

        public Color Marker(int index)
        {
            return Pixel(28, (new[] { 310, 123, 497, 57, 563 })[index] + 58);
        }

        /// <summary>
        /// which of lines 1 to 3 are drawn (gold right of the won cells), and which markers are lit
        /// </summary>
        public string View()
        {
            Render();
            string view = "lines:";
            for (int line = 1; line <= 3; line++)
            {
                Color c = Pixel(1150, 181 + (new[] { 187, 0, 374 })[line - 1]);
                if (c.R > 100 && c.B < 50) view += line;
            }
            view += " markers:";
            for (int i = 0; i < 5; i++)
            {
                if (Marker(i).R > 128) view += i;
            }
            return view;
        }

        public void Dispose()
        {
            Do(() => Game.Dispose());
            queue.CompleteAdding();
        }
    }
}
