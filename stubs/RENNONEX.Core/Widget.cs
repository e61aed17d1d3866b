// Stand-in for the maker's framework RENNONEX.Core: the widget base with manual loading and the in/out transition.
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using RENNONEX.Core.Interfaces;

namespace RENNONEX.Core.Widgets
{
    public enum WidgetState
    {
        TransitionOn,
        Active,
        TransitionOff,
        Hidden
    }

    public class Widget : IWidget
    {
        private static readonly TimeSpan transitionTime = TimeSpan.FromMilliseconds(250);

        protected IWidgetManager manager;
        private bool initialized;
        private bool manualLoad;
        private float transition;

        public bool Visible { get; set; } = true;

        public WidgetState State { get; private set; }

        public bool ManualLoading { get; set; }

        /// <summary>
        /// A manually loading widget loads only inside ManualLoadContent.
        /// </summary>
        public bool CanLoadContent
        {
            get { return !ManualLoading || manualLoad; }
        }

        /// <summary>
        /// White, faded by the in/out transition.
        /// </summary>
        public Color FadeColor
        {
            get { return Color.White * transition; }
        }

        public Widget(IWidgetManager manager, IWidget parent)
        {
            this.manager = manager;
            if (parent == null)
            {
                manager.Add(this);
            }
        }

        /// <summary>
        /// Runs DoInitWidget the first time; true then.
        /// </summary>
        internal bool InitWidget()
        {
            if (initialized)
            {
                return false;
            }
            initialized = true;
            DoInitWidget();
            return true;
        }

        public void ManualLoadContent(ContentManager content)
        {
            manualLoad = true;
            try
            {
                LoadContent(content);
            }
            finally
            {
                manualLoad = false;
            }
        }

        public void StartOutTransition()
        {
            State = WidgetState.TransitionOff;
        }

        public virtual void LoadContent(ContentManager content)
        {
        }

        public virtual void UnLoadContent()
        {
        }

        public virtual void Update(GameTime gameTime)
        {
            float step = (float)(gameTime.ElapsedGameTime / transitionTime);
            if (State == WidgetState.TransitionOn)
            {
                transition = Math.Min(1f, transition + step);
                if (transition == 1f) State = WidgetState.Active;
            }
            else if (State == WidgetState.TransitionOff)
            {
                transition = Math.Max(0f, transition - step);
                if (transition == 0f)
                {
                    State = WidgetState.Hidden;
                    Visible = false;
                    DoAfterOutTransition();
                }
            }
        }

        public virtual void Draw(SpriteBatch spriteBatch)
        {
        }

        protected virtual void DoInitWidget()
        {
        }

        protected virtual void DoAfterOutTransition()
        {
        }
    }
}
