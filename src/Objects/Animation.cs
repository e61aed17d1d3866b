/*
 * Maps slot symbols and animation types to content asset paths, frame counts and animation
 * objects, and provides a widget base class that turns elapsed game time into a frame index.
 * AnimationHelper indexes its static tables with the enum value plus one, so index 0 corresponds
 * to an enum value of -1. AnimationFactory builds a movie animation for Seven and a symbol win
 * animation for every other type. The Animation widget accumulates time in Update, derives the
 * current frame, handles one-shot and stop-at endings, and calls the virtual UpdateAnimation
 * whenever the frame changes. Draw calls the virtual DrawAnimation only while a frame is set, so
 * subclasses supply the actual content through these two hooks.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using RENNONEX.Core;
using RENNONEX.Core.Animation;
using RENNONEX.Core.Widgets;
using RENNONEX.Core.Sound;
using RENNONEX.Core.Timer;
using RENNONEX.Core.Interfaces;
using Fruits.Logic;

namespace Fruits.Objects
{
    public class AnimationHelper
    {
        /// <summary>
        /// Ten asset paths indexed by SlotAnimationType value plus one; the empty entries give no
        /// asset path for those types.
        /// </summary>
        private static string[] names =
        {
            "",
            "Games/Fruits/Symbols/animation_seven",
            "Games/Fruits/Symbols/animation_bell",
            "Games/Fruits/Symbols/animation_melon",
            "Games/Fruits/Symbols/animation_plum",
            "Games/Fruits/Symbols/animation_orange",
            "Games/Fruits/Symbols/animation_lemon",
            "Games/Fruits/Symbols/animation_cherry",
            "",
            ""
        };

        /// <summary>
        /// Rows are indexed by SlotSymbol value and columns by size, 0 for a normal win and 1 for a
        /// large one; each row holds the same type in both columns, so the size flag does not
        /// change the result here. A symbol value outside 0 to 10 throws IndexOutOfRangeException.
        /// </summary>
        private static SlotAnimationType[,] symbolMap =
        {
            { SlotAnimationType.Seven, SlotAnimationType.Seven },
            { SlotAnimationType.Bell, SlotAnimationType.Bell },
            { SlotAnimationType.Melon, SlotAnimationType.Melon },
            { SlotAnimationType.Plum, SlotAnimationType.Plum },
            { SlotAnimationType.Orange, SlotAnimationType.Orange },
            { SlotAnimationType.Lemon, SlotAnimationType.Lemon },
            { SlotAnimationType.Cherry, SlotAnimationType.Cherry },
            { SlotAnimationType.None, SlotAnimationType.None },
            { SlotAnimationType.None, SlotAnimationType.None },
            { SlotAnimationType.None, SlotAnimationType.None },
            { SlotAnimationType.None, SlotAnimationType.None },
        };

        /// <summary>
        /// Nine frame counts indexed by type value plus one: 0 at index 0 and 15 at indices 1 to 8.
        /// </summary>
        private static int[] frames =
        {
            0, 15, 15, 15, 15, 15, 15, 15, 15
        };

        public static string AnimationAssetName(SlotAnimationType type)
        {
            // A type with value 0 reads names[1], the animation_seven path.
            return names[(int)type + 1];
        }

        public static int AnimationFrameCount(SlotAnimationType type)
        {
            // The frames table has one entry fewer than names, so a type value of 8 reads an asset
            // path but throws here.
            return frames[(int)type + 1];
        }

        public static SlotAnimationType WinPatternToType(SlotSymbol symbol, bool large)
        {
            return symbolMap[(int)symbol, (large) ? 1 : 0];
        }

        public static SlotAnimationType WinPatternToType(SlotSymbol symbol, int winCount)
        {
            // More than four winning symbols count as large: a win count of 5 selects column 1, a
            // count of 4 selects column 0.
            return WinPatternToType(symbol, winCount > 4);
        }
    }

    public class AnimationFactory
    {
        public static SlotAnimation CreateAnimation(SlotAnimationType type, IWidgetManager manager)
        {
            if (type == SlotAnimationType.Seven)
            {
                return new SymbolMovieAnimation("Games/Fruits/Symbols/animation_seven", 15, 15);
            }
            else
            {
                // Casts by numeric value, so this relies on SlotAnimationType and SlotSymbol using
                // the same value for the same symbol.
                return new SymbolWinAnimation((SlotSymbol)type);
            }
        }
    }

    public class Animation : Widget
    {
        private bool enabled;
        private int animationFrameCount;
        private int animationFramesPerSecond;
        /// <summary>
        /// -1 means no frame has been computed yet; Draw skips drawing in that state.
        /// </summary>
        internal int animationIndex = -1;
        private AnimationType animationType = AnimationType.Loop;
        private int totalAnimationFrames;
        private int stopAtIndex;
        private bool stoppingAt;
        private float time;

        public int AnimationFrameCount 
        {
            get
            {
                return animationFrameCount;
            }
            set
            {
                animationFrameCount = value;
            }
        }

        public int AnimationFramesPerSecond
        {
            get
            {
                return animationFramesPerSecond;
            }
            set
            {
                animationFramesPerSecond = value;
            }
        }

        public AnimationType AnimationType
        {
            get
            {
                return animationType;
            }
            set
            {
                animationType = value;
            }
        }

        public bool Enabled
        {
            get
            {
                return enabled;
            }
            set
            {
                // The reset runs only when the value actually changes, so setting Enabled to its
                // current value keeps the running state.
                if (enabled != value)
                {
                    enabled = value;
                    totalAnimationFrames = 0;
                    animationIndex = -1;
                    stopAtIndex = 0;
                    stoppingAt = false;
                    time = 0f;
                }
            }
        }

        public int X { get; set; }
        public int Y { get; set; }

        public Animation(IWidgetManager manager, IWidget parent)
            : base(manager, parent)
        {
        }

        public override void Update(GameTime gameTime)
        {
            if (Enabled)
            {
                // Time is the total in seconds since the last enable, not the time since the
                // previous frame.
                time += (float)gameTime.ElapsedGameTime.TotalSeconds;
                int oldIndex = animationIndex;
                // Frame = floor(time × fps) mod count; at 1.3 s, 10 fps and 8 frames this gives 13
                // mod 8 = 5. A frame count of zero throws DivideByZeroException.
                animationIndex = ((int)(time * animationFramesPerSecond)) % animationFrameCount;
                totalAnimationFrames += (int)((time * animationFramesPerSecond) / AnimationFrameCount);

                if (animationType == AnimationType.OnceFinish)
                {
                    // For a one-shot animation, a wrap is detected when the index goes backwards.
                    // Setting Enabled to false then resets the index to -1, so it is set to the
                    // last frame straight afterwards.
                    Enabled = oldIndex <= animationIndex;
                    if (!Enabled)
                    {
                        // den letzten frame anzeigen
                        animationIndex = AnimationFrameCount - 1;
                        UpdateAnimation(gameTime, animationIndex);
                    }
                }

                if (stoppingAt)
                {
                    // StopAt disables the animation once it reaches the requested frame. That
                    // disable also resets the index to -1 and stopAtIndex to 0 through the Enabled
                    // setter, so the index is set back to the frame it reached.
                    int reachedIndex = animationIndex;
                    // The frame is derived from time, so at a low update rate the requested frame
                    // can be skipped and is only matched when a later cycle lands on it.
                    Enabled = animationIndex != stopAtIndex;
                    if (!Enabled) animationIndex = reachedIndex;
                }

                // Several updates within one frame time call the hook only once, when the index
                // moves on.
                if (oldIndex != animationIndex)
                {
                    UpdateAnimation(gameTime, animationIndex);
                }
            }
            // The base update runs whether the animation is enabled or not.
            base.Update(gameTime);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // An index of -1 means nothing is shown, so nothing is drawn. A finished or stopped
            // animation keeps showing the frame it ended on.
            if (animationIndex >= 0)
            {
                DrawAnimation(spriteBatch);
            }
            base.Draw(spriteBatch);
        }

        protected virtual void UpdateAnimation(GameTime gameTime, int animationFrame)
        {
        }

        protected virtual void DrawAnimation(SpriteBatch spriteBatch)
        {
        }

        /// <summary>
        /// StopAt only arms the stop; it takes effect on later updates while Enabled is true, and
        /// an index outside 0 to AnimationFrameCount - 1 never matches.
        /// </summary>
        public void StopAt(int animationIndex)
        {
            stoppingAt = true;
            stopAtIndex = animationIndex;
        }
    }
}
