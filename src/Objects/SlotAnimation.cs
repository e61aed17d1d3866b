/*
 * Holds the state and timing of a frame-based symbol animation and advances it in milliseconds in
 * Update, while drawing and content loading are left to subclasses through virtual methods.
 * Changing Enabled resets the frame to StartIndex, clears the elapsed time and starts the optional
 * start-delay timer. Update waits out the start delay and any loop wait, then advances one frame
 * each time 1000/fps milliseconds have accumulated. A Loop animation jumps back to LoopAt after
 * its last frame, while any other type stops on its last frame and raises OnFinished. Once a
 * one-shot has finished, the next Update clears the enabled flag directly, so the frame reset in
 * the setter does not run.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using RENNONEX.Core.Timer;
using RENNONEX.Core.Widgets;
using RENNONEX.Core.Interfaces;

namespace Fruits.Objects
{
    public class SlotAnimation
    {
        internal int animationIndex;
        internal int animationFrameCount;
        internal int animationFramesPerSecond;
        internal float elapsedTime;
        private bool enabled;
        internal bool isLoaded;
        private bool loop;
        internal bool animating;
        /// <summary>
        /// Frame that a looping animation restarts from after its last frame.
        /// </summary>
        public int LoopAt;
        public int Width;
        public int Height;
        public int StartIndex;

        public float Rotation;

        private float scale = 1.0f;
        /// <summary>
        /// Shifts the draw position so that a scaled image stays centred on its unscaled Width by
        /// Height box.
        /// </summary>
        internal Vector2 scaleOffset = Vector2.Zero;

        internal SimpleTimer loopwait = new SimpleTimer();
        internal SimpleTimer startWait = new SimpleTimer();

        public float Scale
        {
            get
            {
                return scale;
            }
            set
            {
                if (scale != value)
                {
                    scale = value;
                    // Both branches give Width/2 - Width×Scale/2: Width 100 at Scale 0.5 gives 50
                    // - 25 = 25, and at Scale 2 gives 50 - 100 = -50. The offset is computed only
                    // when Scale changes, so set Width and Height first.
                    if (scale != 1.0f)
                    {
                        if (scale < 1.0f)
                        {
                            scaleOffset.X = Width / 2 - Width * Scale / 2f;
                            scaleOffset.Y = Height / 2 - Height * Scale / 2f;
                        }
                        else
                        {
                            scaleOffset.X = -(Width * Scale / 2f - Width / 2);
                            scaleOffset.Y = -(Height * Scale / 2f - Height / 2);
                        }
                    }
                    else
                    {
                        scaleOffset = Vector2.Zero;
                    }
                }
            }
        }

        /// <summary>
        /// Pause inserted each time a looping animation restarts at LoopAt.
        /// </summary>
        public TimeSpan LoopWait = TimeSpan.Zero;

        public TimeSpan StartDelay = TimeSpan.Zero;

        public int DrawOffsetX { get; set; }
        public int DrawOffsetY { get; set; }

        public AnimationType Type { get; set; }

        public virtual bool Enabled
        {
            get
            {
                return enabled;
            }
            set
            {
                if (enabled != value)
                {
                    enabled = value;
                    animationIndex = StartIndex;
                    elapsedTime = 0f;
                    loop = false;
                    animating = value;
                    // This runs on both enabling and disabling whenever a start delay is set.
                    if (StartDelay != TimeSpan.Zero) startWait.Start(StartDelay);
                }
            }
        }

        public bool IsLoaded
        {
            get
            {
                return isLoaded;
            }
        }

        public bool IsAnimating
        {
            get
            {
                return animating;
            }
        }

        public event EventHandler OnFinished;

        public SlotAnimation(int frameCount)
        {
            // At the default 12 fps the frame threshold is 1000/12 = 83 ms with integer division.
            animationFramesPerSecond = 12;
            animationFrameCount = frameCount;
            Type = AnimationType.Loop;
        }

        public virtual void Update(GameTime gameTime)
        {
            if (Enabled)
            {
                if (animating)
                {
                    // wenn wir einen StartTimeyout haben, so berücksichtigen wir dies
                    if (StartDelay != TimeSpan.Zero)
                    {
                        startWait.Update(gameTime);
                        // so lange der timer für den Start noch läuft sind wir noch nicht an animieren
                        if (startWait.Enabled)
                        {
                            // Returning here keeps elapsedTime from accruing, so the delay does
                            // not count toward the first frame.
                            return;
                        }
                    }

                    // wenn wir aktiv auf einen aktiven loop warten so tuen wir nix
                    loopwait.Update(gameTime);
                    if (loopwait.Enabled)
                    {
                        return;
                    }

                    elapsedTime += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                    // Integer division: an fps of 0 throws DivideByZeroException, and an fps above
                    // 1000 gives a threshold of 0, so the frame advances on every update.
                    if (elapsedTime >= 1000 / animationFramesPerSecond)
                    {
                        animationIndex++;

                        // A looping animation shows the last frame and then goes back to LoopAt; a
                        // one-shot stops on the last frame.
                        if (animationIndex >= animationFrameCount - (Type == AnimationType.Loop ? 0 : 1))
                        {
                            // With 15 frames, a Loop animation wraps when the index reaches 15,
                            // after frame 14 has been shown; a one-shot stops when it reaches 14,
                            // leaving frame 14 in place.
                            if (Type == AnimationType.Loop)
                            {
                                if (!loop)
                                {
                                    loop = true;
                                }

                                if (loop)
                                {
                                    animationIndex = LoopAt;

                                    // aktive Wartezeit einlege, wenn wir auf das Endlesschleifen warten sollen
                                    if (LoopWait > TimeSpan.Zero)
                                    {
                                        // While loopwait runs, the early return above holds the
                                        // animation on the LoopAt frame.
                                        loopwait.Start(LoopWait);
                                    }
                                }
                                else
                                {
                                    animationIndex = 0;
                                }
                            }
                            else
                            {
                                // Update clears the enabled field on the next call, skipping the
                                // setter, so animationIndex stays on the last frame.
                                animating = false;
                                if (OnFinished != null)
                                {
                                    OnFinished(this, System.EventArgs.Empty);
                                }
                            }
                        }

                        // Time beyond the threshold is dropped rather than carried over, so the
                        // effective rate is at most fps.
                        elapsedTime = 0f;
                    }
                }
                else
                {
                    enabled = false;
                }
            }
        }

        public virtual void LoadContent(ContentManager content)
        {
        }

        public virtual void ReleaseContent()
        {
            // Only the flag is cleared; subclasses release their own resources.
            isLoaded = false;
        }

        public virtual void Draw(SpriteBatch spriteBatch, Vector2 drawPosition, bool batch)
        {
        }
    }
}
