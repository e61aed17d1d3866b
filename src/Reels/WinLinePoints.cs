/*
 * Draws a marker for each of five win lines at both the left and right reel edges, cut from one
 * vertical strip texture, and dims the markers of lines that are not enabled. SwitchEnabled lights
 * single lines, and ResetEnabled returns all five to full brightness. The public Enabled field
 * dims all ten markers at once. WinLinePointsCanClickArgs is an event argument carrying a click
 * flag and a line count.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using RENNONEX.Core;
using RENNONEX.Core.Widgets;
using RENNONEX.Core.Interfaces;
using Fruits.Widgets;
using Fruits.Windows;

namespace Fruits.Reels
{
    public class WinLinePointsCanClickArgs : System.EventArgs
    {
        public bool CanClick;
        public int Lines;
    }

    public class WinLinePoints : Widget
    {
        Texture2D texture;

        /// <summary>
        /// Size of one marker in the strip texture.
        /// </summary>
        const int itemWidth = 44;
        const int itemHeight = 36;
        const int leftX = 6;
        /// <summary>
        /// leftX plus the 1224 offset used for the right column equals rightX, 1230.
        /// </summary>
        const int rightX = 1230;

        Rectangle[] srcRects = new Rectangle[5];
        /// <summary>
        /// Entries 0 to 4 are the left markers and 5 to 9 the right ones at the same heights.
        /// </summary>
        Vector2[] drawPositions = new Vector2[10];
        bool[] enabled = new bool[5];
        public bool Enabled = true;
        public WinLinePoints(IWidgetManager manager, IWidget parent)
            : base(manager, parent)
        {
            InitSrcRects();
            InitDrawPositions();
            ResetEnabled();
        }

        public override void LoadContent(ContentManager content)
        {
            texture = content.Load<Texture2D>("Games/Fruits/Textures/Winlines/winlinepoints");
            base.LoadContent(content);
        }

        /// <summary>
        /// With reset, only index stays enabled; without it, index is switched on and the others
        /// keep their state. An index outside 0 to 4 disables every line with reset and changes
        /// nothing without it.
        /// </summary>
        public void SwitchEnabled(int index, bool reset)
        {
            for (int i = 0; i < 5;i++)
            {
                if (reset)
                {
                    enabled[i] = i == index;
                }
                else
                {
                    if (i == index)
                    {
                        enabled[i] = true;
                    }
                }
            }
        }

        public void ResetEnabled()
        {
            for (int i = 0; i < 5; i++)
            {
                enabled[i] = true;
            }
        }

        public override void UnLoadContent()
        {
            texture = null;
            base.UnLoadContent();
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Begin();
            try
            {
                for (int i = 0; i < 5; i++)
                {
                    // Disabled markers are drawn at 30 percent of the fade color rather than
                    // skipped.
                    spriteBatch.Draw(texture, drawPositions[i], srcRects[i], (!Enabled || !enabled[i]) ? FadeColor * 0.3f : FadeColor);
                }
                for (int i = 5; i < 10; i++)
                {
                    // Right markers reuse the source rectangle and enabled flag of the left marker
                    // five places earlier.
                    spriteBatch.Draw(texture, drawPositions[i], srcRects[i - 5], (!Enabled || !enabled[i - 5]) ? FadeColor * 0.3f : FadeColor);
                }
            }
            finally
            {
                spriteBatch.End();
            }
            base.Draw(spriteBatch);
        }

        protected void InitSrcRects()
        {
            int x = 0;
            int y = 0;
            for (int i = 0; i < 5; i++)
            {
                // The strip is stacked vertically, so line i is read from y = 36 × i; for example,
                // index 4 starts at y = 144.
                srcRects[i] = new Rectangle(x, y, itemWidth, itemHeight);
                y += itemHeight;
            }
        }

        protected void InitDrawPositions()
        {
            // The index is the line number minus one, and every position is moved by the reel
            // offset.
            drawPositions[0] = new Vector2(leftX, 310) + ReelInfo.ReelOffset;
            drawPositions[1] = new Vector2(leftX, 123) + ReelInfo.ReelOffset;
            drawPositions[2] = new Vector2(leftX, 497) + ReelInfo.ReelOffset;
            drawPositions[3] = new Vector2(leftX,  57) + ReelInfo.ReelOffset;
            drawPositions[4] = new Vector2(leftX, 563) + ReelInfo.ReelOffset;
            drawPositions[5] = drawPositions[0] + new Vector2(1224, 0);
            drawPositions[6] = drawPositions[1] + new Vector2(1224, 0);
            drawPositions[7] = drawPositions[2] + new Vector2(1224, 0);
            drawPositions[8] = drawPositions[3] + new Vector2(1224, 0);
            drawPositions[9] = drawPositions[4] + new Vector2(1224, 0);
        }

    }
}
