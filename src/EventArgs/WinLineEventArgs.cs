using Fruits.Logic;

namespace Fruits.EventArgs
{
    /// <summary>
    /// The pay line whose animation is shown now, and where the presentation stands.
    /// </summary>
    public class WinLineEventArgs : System.EventArgs
    {
        public PayLine PayLine { get; private set; }
        public bool Loop { get; private set; }
        public bool Finished { get; private set; }

        public WinLineEventArgs(PayLine payLine, bool loop, bool finished)
        {
            PayLine = payLine;
            Loop = loop;
            Finished = finished;
        }
    }
}
