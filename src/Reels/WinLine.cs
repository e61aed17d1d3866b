using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using RENNONEX.Core.Interfaces;
using RENNONEX.Core.Widgets;
using Fruits.Logic;
using Fruits.Objects;

namespace Fruits.Reels
{
    /// <summary>
    /// Die Anzeige einer Gewinnlinie über den Walzen mit den Animationen ihrer Gewinnsymbole
    /// </summary>
    public class WinLine : Widget
    {
        private const int lineWidth = 8;
        private const int borderWidth = 4;

        private WinLines winLines;
        /// <summary>
        /// the animation of each winning cell, left to right
        /// </summary>
        private List<SlotAnimation> animations = new List<SlotAnimation>();
        /// <summary>
        /// the winning cells of the line
        /// </summary>
        private Rectangle[] cells;
        /// <summary>
        /// the points the line runs through, from the left edge of the reels to the right one
        /// </summary>
        private Vector2[] points;
        private bool summary;

        public PayLine PayLine { get; private set; }

        public WinLine(IWidgetManager manager, IWidget parent, WinLines winLines,
            PayLine payLine, PayLines payLines, List<SlotLine> slotLines)
            : base(manager, parent)
        {
            this.winLines = winLines;
            PayLine = payLine;
        }

        public override void LoadContent(ContentManager content)
        {
            SlotAnimationType type = AnimationHelper.WinPatternToType(PayLine.Symbol, PayLine.Count);
            animations.Clear();
            for (int reel = 0; reel < PayLine.Count && type != SlotAnimationType.None; reel++)
            {
                SlotAnimation animation = AnimationFactory.CreateAnimation(type, manager);
                animation.Width = ReelInfo.CellWidth;
                animation.Height = ReelInfo.CellHeight;
                animation.LoadContent(content);
                animations.Add(animation);
            }
            base.LoadContent(content);
        }

        public override void UnLoadContent()
        {
            animations.ForEach(a => a.ReleaseContent());
            animations.Clear();
            base.UnLoadContent();
        }

        public void Start()
        {
            animations.ForEach(a => a.Enabled = true);
        }

        public void Stop()
        {
            animations.ForEach(a => a.Enabled = false);
        }

        public override void Update(GameTime gameTime)
        {
            animations.ForEach(a => a.Update(gameTime));
            base.Update(gameTime);
        }

        /// <summary>
        /// bereitet die Darstellung für die einzelne Linie (false) oder die Zusammenfassung (true) vor;
        /// in der Zusammenfassung wird die Linie halb durchsichtig gezeichnet, damit sich überlagernde Linien sichtbar bleiben
        /// </summary>
        public void PreProcessLine(bool summary)
        {
            this.summary = summary;
            cells = new Rectangle[PayLine.Count];
            for (int reel = 0; reel < cells.Length; reel++)
            {
                cells[reel] = ReelInfo.Cell(reel, PayLine.Rows[reel]);
            }
            points = new Vector2[7];
            for (int reel = 0; reel < 5; reel++)
            {
                points[reel + 1] = ReelInfo.Cell(reel, PayLine.Rows[reel]).Center.ToVector2();
            }
            points[0] = new Vector2(ReelInfo.Cell(0, 0).Left, points[1].Y);
            points[6] = new Vector2(ReelInfo.Cell(4, 0).Right, points[5].Y);
        }

        /// <summary>
        /// Zeichnet die Linie über die Walzen; die Gewinnfelder werden über den Stencil ausgespart
        /// </summary>
        public void DrawEx(SpriteBatch batch, bool drawBorder)
        {
            Texture2D texture = winLines.textureLight;
            Color color = Color.Gold * (winLines.slotMachine.FadeColor.A / 255f) * (summary ? 0.6f : 1f);

            // die Gewinnfelder werden unsichtbar in den Stencil geschrieben
            batch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, winLines.stencilMask, null);
            foreach (Rectangle cell in cells)
            {
                batch.Draw(texture, cell, Color.Transparent);
            }
            batch.End();

            // die Linie nur ausserhalb der Gewinnfelder
            batch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, winLines.stencilTexture, null);
            for (int i = 1; i < points.Length; i++)
            {
                Vector2 delta = points[i] - points[i - 1];
                batch.Draw(texture, points[i - 1], null, color, (float)Math.Atan2(delta.Y, delta.X),
                    new Vector2(0f, 0.5f), new Vector2(delta.Length(), lineWidth), SpriteEffects.None, 0f);
            }
            batch.End();

            batch.Begin();
            for (int i = 0; i < animations.Count; i++)
            {
                animations[i].Draw(batch, cells[i].Location.ToVector2(), true);
            }
            for (int i = 0; drawBorder && i < cells.Length; i++)
            {
                Rectangle cell = cells[i];
                batch.Draw(texture, new Rectangle(cell.Left, cell.Top, cell.Width, borderWidth), color);
                batch.Draw(texture, new Rectangle(cell.Left, cell.Bottom - borderWidth, cell.Width, borderWidth), color);
                batch.Draw(texture, new Rectangle(cell.Left, cell.Top, borderWidth, cell.Height), color);
                batch.Draw(texture, new Rectangle(cell.Right - borderWidth, cell.Top, borderWidth, cell.Height), color);
            }
            batch.End();
        }
    }
}
