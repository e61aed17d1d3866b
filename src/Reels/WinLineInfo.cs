/*
 * Draws the five win-line overlays, loading its three textures on a thread-pool worker from a
 * content manager named "winlineinfo" and releasing them after the out transition. StartLoading
 * sets the manager's in-game loading flag and the static IsLoading flag, and the worker clears
 * both once ManualLoadContent returns. Lines one to three share one texture, and lines four and
 * five each have their own.
 */
using System;
using System.Threading;
using RENNONEX.Core;
using RENNONEX.Core.Interfaces;
using RENNONEX.Core.Widgets;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Fruits.Reels
{
    public class WinLineInfo : Widget
    {
        private Texture2D[] texture = new Texture2D[3];
        /// <summary>
        /// Static and volatile because the worker thread writes it while the game thread reads it,
        /// and every instance shares it.
        /// </summary>
        private static volatile bool isLoading;

        public static bool IsLoading
        {
            get
            {
                return WinLineInfo.isLoading;
            }
        }
        public WinLineInfo(IWidgetManager manager, IWidget parent)
            : base(manager, parent)
        {
                // Content is loaded only through ManualLoadContent, not during normal widget
                // loading.
                this.ManualLoading = true;
                manager.CreateContent("winlineinfo", "Content");
        }

        public void StartLoading()
        {
            manager.InGameLoading = true;
            isLoading = true;
            // Returns at once; callers poll IsLoading to know when the textures are ready.
            ThreadPool.QueueUserWorkItem(new WaitCallback(ThreadLoadContent));
        }

        protected void ThreadLoadContent(Object stateInfo)
        {
            ManualLoadContent(manager.ContentByName("winlineinfo"));
            manager.InGameLoading = false;
            isLoading = false;
        }

        protected override void DoAfterOutTransition()
        {
            // References are cleared before the named content manager unloads, and the collection
            // runs only after both are released.
            UnLoadContent();
            manager.ContentByName("winlineinfo").Unload();
            GC.Collect();
            base.DoAfterOutTransition();
        }

        public override void LoadContent(ContentManager content)
        {
            // The base LoadContent runs even when loading is not allowed.
            if (CanLoadContent)
            {
                texture[0] = content.Load<Texture2D>("Games/Fruits/Textures/Winlines/winline123");
                texture[1] = content.Load<Texture2D>("Games/Fruits/Textures/Winlines/winline4");
                texture[2] = content.Load<Texture2D>("Games/Fruits/Textures/Winlines/winline5");
            }
            base.LoadContent(content);
        }

        public override void UnLoadContent()
        {
            for (int i = 0; i < 3; i++)
            {
                texture[i] = null;
            }
            base.UnLoadContent();
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // The finally block ends the batch even when a draw throws, so the batch is not left
            // open for the next caller.
            spriteBatch.Begin();
            try
            {
                spriteBatch.Draw(texture[0], LinePositions.Position(1), FadeColor);
                spriteBatch.Draw(texture[0], LinePositions.Position(2), FadeColor);
                spriteBatch.Draw(texture[0], LinePositions.Position(3), FadeColor);
                spriteBatch.Draw(texture[1], LinePositions.Position(4), FadeColor);
                spriteBatch.Draw(texture[2], LinePositions.Position(5), FadeColor);
            }
            finally
            {
                spriteBatch.End();
            }
            base.Draw(spriteBatch);
        }

        protected override void DoInitWidget()
        {
            base.DoInitWidget();
        }
    }
}
