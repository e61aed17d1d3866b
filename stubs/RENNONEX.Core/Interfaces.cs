// Stand-in for the maker's framework RENNONEX.Core: the interfaces the game's widgets are built with.
using System;
using Microsoft.Xna.Framework.Content;
using RENNONEX.Core.Sound;
using RENNONEX.Core.Widgets;

namespace RENNONEX.Core.Interfaces
{
    /// <summary>
    /// The parent handle a widget is built with; null makes it a top-level widget of the manager.
    /// </summary>
    public interface IWidget
    {
    }

    public interface IWidgetManager
    {
        ITimerController Timer { get; }
        SoundManager SoundManager { get; }
        bool InGameLoading { get; set; }
        ContentManager ContentByName(string name);
        void CreateContent(string name, string rootDirectory);
        void Add(Widget widget);
    }

    public interface ITimerController
    {
        void AddTimer(string name, TimeSpan duration);
        void StartTimer(string name);
        void StartTimer(string name, TimeSpan duration);
        void StopTimer(string name);
        bool CheckTimer(string name);
        bool CheckTimerState(string name);
        void SetTimerState(string name);
    }
}
