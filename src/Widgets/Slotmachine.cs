/*
 * Draws the reel window as a grid of 3 rows by 5 reels of cell lights, then the win lines and the
 * line markers over it. Which cells are lit is kept in lights, indexed by row and reel. The
 * constructor lights every cell, SwitchLight sets all cells at once, and SwitchLightByLine lights
 * the winning cells of one pay line. Update and Draw pass on to WinLinePoints every frame, and to
 * WinLines only once it has been assigned.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using RENNONEX.Core.Interfaces;
using RENNONEX.Core.Widgets;
using Fruits.Logic;
using Fruits.Reels;

namespace Fruits.Widgets
{
    /// <summary>
    /// Die Walzen mit einem Licht je Feld, den Gewinnlinien und den Linienmarkierungen
    /// </summary>
    public class Slotmachine : Widget
    {
        private Texture2D texture;
        /// <summary>
        /// the light of each cell, by row and reel
        /// </summary>
        private bool[,] lights = new bool[3, 5];

        public List<SlotLine> SlotLines { get; private set; }

        public WinLinePoints WinLinePoints { get; private set; }

        /// <summary>
        /// die Gewinnlinien, die über den Walzen gezeichnet werden
        /// </summary>
        public WinLines WinLines { get; set; }

        public Slotmachine(IWidgetManager manager, IWidget parent, List<SlotLine> slotLines)
            : base(manager, parent)
        {
            SlotLines = slotLines;
            WinLinePoints = new WinLinePoints(manager, this);
            // The window starts fully lit; a line shown with reset then darkens every cell but its
            // own.
            SwitchLight(true);
        }

        public void SwitchLight(bool on)
        {
            for (int row = 0; row < 3; row++)
            {
                for (int reel = 0; reel < 5; reel++)
                {
                    lights[row, reel] = on;
                }
            }
        }

        /// <summary>
        /// Lights the winning cells of the line; with reset the others go off.
        /// </summary>
        public void SwitchLightByLine(PayLine payLine, bool reset)
        {
            if (reset)
            {
                SwitchLight(false);
            }
            for (int reel = 0; reel < payLine.Count; reel++)
            {
                lights[payLine.Rows[reel], reel] = true;
            }
        }

        public override void LoadContent(ContentManager content)
        {
            texture = content.Load<Texture2D>("Core/Textures/blank");
            WinLinePoints.LoadContent(content);
            manager.SoundManager.LoadMusic(content, "Core/Sounds/stop");
            base.LoadContent(content);
        }

        public override void Update(GameTime gameTime)
        {
            WinLinePoints.Update(gameTime);
            // WinLines is set from outside after construction, so it may still be null here.
            if (WinLines != null)
            {
                WinLines.Update(gameTime);
            }
            base.Update(gameTime);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Begin();
            for (int row = 0; row < 3; row++)
            {
                for (int reel = 0; reel < 5; reel++)
                {
                    Rectangle cell = ReelInfo.Cell(reel, row);
                    // Shrinking by 3 px on each side turns a 236 x 187 cell into 230 x 181, which
                    // leaves a 6 px dark gap between neighbouring lights.
                    cell.Inflate(-3, -3);
                    // Lit and unlit cells both scale FadeColor, so the whole grid fades with the
                    // widget's transition.
                    spriteBatch.Draw(texture, cell, lights[row, reel] ? FadeColor * 0.6f : FadeColor * 0.2f);
                }
            }
            spriteBatch.End();
            if (WinLines != null)
            {
                // The lines are drawn after the lights so they lie on top of them, and before the
                // markers.
                WinLines.DrawEx(spriteBatch, true);
            }
            WinLinePoints.Draw(spriteBatch);
            base.Draw(spriteBatch);
        }
    }
}
