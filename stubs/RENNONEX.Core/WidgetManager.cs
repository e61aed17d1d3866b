// Stand-in for the maker's framework RENNONEX.Core: the manager of named content, timers, sound and top-level widgets.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using RENNONEX.Core.Interfaces;
using RENNONEX.Core.Sound;
using RENNONEX.Core.Timer;
using RENNONEX.Core.Widgets;

namespace RENNONEX.Core
{
    public class WidgetManager : DrawableGameComponent, IWidgetManager
    {
        private Dictionary<string, ContentManager> contents = new Dictionary<string, ContentManager>();
        private List<Widget> widgets = new List<Widget>();
        private TimerController timers = new TimerController();
        private SpriteBatch spriteBatch;
        private volatile bool inGameLoading;

        public ITimerController Timer
        {
            get { return timers; }
        }

        public SoundManager SoundManager { get; } = new SoundManager();

        public bool InGameLoading
        {
            get { return inGameLoading; }
            set { inGameLoading = value; }
        }

        public WidgetManager(Game game)
            : base(game)
        {
        }

        public ContentManager ContentByName(string name)
        {
            return contents[name];
        }

        public void CreateContent(string name, string rootDirectory)
        {
            contents[name] = new ContentManager(Game.Services, rootDirectory);
        }

        public void Add(Widget widget)
        {
            widgets.Add(widget);
        }

        /// <summary>
        /// Sets a widget up once and loads it with the game's content; a manually loading widget loads nothing here.
        /// </summary>
        private void SetUp(Widget widget)
        {
            if (widget.InitWidget())
            {
                widget.LoadContent(Game.Content);
            }
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            widgets.ForEach(SetUp);
        }

        public override void Update(GameTime gameTime)
        {
            timers.Update(gameTime);
            if (InGameLoading)
            {
                return;
            }
            foreach (Widget widget in widgets.ToArray())
            {
                SetUp(widget);
                if (widget.Visible)
                {
                    widget.Update(gameTime);
                }
            }
            // a widget whose out-transition has ended is closed
            widgets.RemoveAll(w => w.State == WidgetState.Hidden);
        }

        public override void Draw(GameTime gameTime)
        {
            if (InGameLoading)
            {
                return;
            }
            foreach (Widget widget in widgets)
            {
                if (widget.Visible)
                {
                    widget.Draw(spriteBatch);
                }
            }
        }
    }
}
