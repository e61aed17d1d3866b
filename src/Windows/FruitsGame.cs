using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using RENNONEX.Core;
using Fruits.Logic;
using Fruits.Objects;
using Fruits.Reels;
using Fruits.Widgets;

namespace Fruits.Windows
{
    /// <summary>
    /// Das Spielfenster: die Walzen mit der Gewinnanzeige des übergebenen Walzenbilds
    /// </summary>
    public class FruitsGame : Game
    {
        internal WidgetManager manager;
        internal PayLines payLines;
        internal Slotmachine slotmachine;
        internal WinLines winLines;
        internal WinLineInfo winLineInfo;
        /// <summary>
        /// Last frame's input is kept so that a held key or button counts only once, on the frame
        /// it goes down.
        /// </summary>
        private KeyboardState lastKeys;
        private MouseState lastMouse;

        public FruitsGame(List<SlotLine> slotLines, int stake)
        {
            GraphicsDeviceManager graphics = new GraphicsDeviceManager(this);
            // 1280 px is the screen width that the reel layout in ReelInfo is laid out for.
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;
            // die Gewinnfelder werden über den Stencil ausgespart
            graphics.PreferredDepthStencilFormat = DepthFormat.Depth24Stencil8;
            Content.RootDirectory = "Content";
            IsMouseVisible = true;

            manager = new WidgetManager(this);
            Components.Add(manager);
            manager.CreateContent("winanimation", "Content");
            payLines = new PayLines(slotLines, stake);
            slotmachine = new Slotmachine(manager, null, slotLines);
            winLines = new WinLines(manager, slotmachine, payLines, new SlotAnimations(), slotmachine);
            // Slotmachine updates and draws its win lines only when this is set; without it no
            // line would show.
            slotmachine.WinLines = winLines;
            winLines.OnAnimationFinished += (sender, e) => winLines.StopAnimation();
        }

        protected override void LoadContent()
        {
            // WinCount counts the lines with a win above 0; with none, only the lit reel window is
            // shown.
            if (payLines.WinCount > 0)
            {
                StartPresentation();
            }
        }

        /// <summary>
        /// shows the won lines one by one with their sounds
        /// </summary>
        internal void StartPresentation()
        {
            winLines.StartLoading();
            winLines.PlayAnimation();
            winLines.PlayWinLineSound();
        }

        protected override void Update(GameTime gameTime)
        {
            KeyboardState keys = Keyboard.GetState();
            MouseState mouse = Mouse.GetState();
            if (keys.IsKeyDown(Keys.Escape))
            {
                Exit();
            }
            // A click counts on the press edge; a touch location is Pressed only on the frame it
            // begins.
            if ((mouse.LeftButton == ButtonState.Pressed && lastMouse.LeftButton == ButtonState.Released)
                || TouchPanel.GetState().Any(t => t.State == TouchLocationState.Pressed))
            {
                winLines.AbortAnimation(false);
            }
            if (keys.IsKeyDown(Keys.I) && lastKeys.IsKeyUp(Keys.I) && !WinLineInfo.IsLoading)
            {
                ToggleWinLineInfo();
            }
            lastKeys = keys;
            lastMouse = mouse;
            base.Update(gameTime);
        }

        /// <summary>
        /// opens the win line info screen, or closes an open one through its out-transition
        /// </summary>
        internal void ToggleWinLineInfo()
        {
            if (winLineInfo != null && winLineInfo.Visible)
            {
                winLineInfo.StartOutTransition();
            }
            else
            {
                winLineInfo = new WinLineInfo(manager, null);
                winLineInfo.StartLoading();
            }
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);
            base.Draw(gameTime);
        }
    }
}
