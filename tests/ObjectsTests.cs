/*
 * Tests the slot animation types: the static lookups and the factory, the frame stepping of the
 * Animation base through a recording subclass, and the delay, loop, finish and scale rules of
 * SlotAnimation. Work that loads content or draws goes through the shared fixture's Do, so it runs
 * on the graphics device's thread. Pure frame stepping is called directly, with game times made by
 * Step. The base-class test uses the fixture's manager and slot machine only as the manager and
 * parent the constructor takes.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Fruits.Logic;
using Fruits.Objects;
using RENNONEX.Core.Interfaces;
using Xunit;

namespace Fruits.Tests
{
    [Collection("game")]
    public class ObjectsTests
    {
        private GameFixture f;

        public ObjectsTests(GameFixture fixture)
        {
            f = fixture;
        }

        /// <summary>
        /// Only the elapsed part is set, so each Update call below advances by exactly ms, and the
        /// expected frame lists follow from that.
        /// </summary>
        private static GameTime Step(int ms)
        {
            return new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(ms));
        }

        [Fact]
        public void AnimationHelperLooksUpAssetFramesAndType()
        {
            Assert.Equal("Games/Fruits/Symbols/animation_bell", AnimationHelper.AnimationAssetName(SlotAnimationType.Bell));
            Assert.Equal("Games/Fruits/Symbols/animation_cherry", AnimationHelper.AnimationAssetName(SlotAnimationType.Cherry));
            // The None type has no asset and no frames, and the lookups give an empty name and a
            // count of 0.
            Assert.Equal("", AnimationHelper.AnimationAssetName(SlotAnimationType.None));
            Assert.Equal(15, AnimationHelper.AnimationFrameCount(SlotAnimationType.Cherry));
            Assert.Equal(0, AnimationHelper.AnimationFrameCount(SlotAnimationType.None));
            Assert.Equal(SlotAnimationType.Lemon, AnimationHelper.WinPatternToType(SlotSymbol.Lemon, 3));
            Assert.Equal(SlotAnimationType.Seven, AnimationHelper.WinPatternToType(SlotSymbol.Seven, 5));
            Assert.Equal(SlotAnimationType.None, AnimationHelper.WinPatternToType((SlotSymbol)7, 3));
        }

        [Fact]
        public void AnimationFactoryMakesTheSevenMovieAndTheOtherWinAnimations()
        {
            SlotAnimation seven = AnimationFactory.CreateAnimation(SlotAnimationType.Seven, f.Game.manager);
            // The Seven gets its own animation class rather than the shared symbol win animation:
            // 15 frames at 15 fps, one second per run.
            Assert.IsNotType<SymbolWinAnimation>(seven);
            Assert.Equal(15, seven.animationFrameCount);
            Assert.Equal(15, seven.animationFramesPerSecond);

            SlotAnimation plum = AnimationFactory.CreateAnimation(SlotAnimationType.Plum, f.Game.manager);
            Assert.IsType<SymbolWinAnimation>(plum);
            Assert.Equal(12, plum.animationFramesPerSecond);
            // Loading content and rendering need the graphics device, which belongs to the
            // fixture's thread.
            f.Do(() =>
            {
                // The size is set before loading. Drawn at (100, 100), the animation spans x 100
                // to 336 and y 100 to 287. So (300, 250) falls inside it, and (340, 250) lies just
                // to its right, on the black that the render cleared to.
                plum.Width = 236;
                plum.Height = 187;
                plum.LoadContent(f.Game.manager.ContentByName("winanimation"));
                Assert.True(plum.IsLoaded);
                plum.Enabled = true;
                f.Render(batch => plum.Draw(batch, new Vector2(100, 100), false));
                Assert.Equal(Color.White, f.Pixel(300, 250));
                Assert.Equal(Color.Black, f.Pixel(340, 250));
                plum.ReleaseContent();
                Assert.False(plum.IsLoaded);
            });
        }

        /// <summary>
        /// Records each frame number the base class passes to UpdateAnimation and, on draw, the
        /// animationIndex reached, so the stepping can be checked without textures.
        /// </summary>
        private class FrameAnimation : Animation
        {
            public List<int> Frames = new List<int>();
            public int Drawn = -1;

            public FrameAnimation(IWidgetManager manager, IWidget parent)
                : base(manager, parent)
            {
            }

            protected override void UpdateAnimation(GameTime gameTime, int animationFrame)
            {
                Frames.Add(animationFrame);
            }

            protected override void DrawAnimation(SpriteBatch spriteBatch)
            {
                Drawn = animationIndex;
            }
        }

        /// <summary>
        /// Three frames at 4 fps give one frame per 250 ms step. In five steps the loop goes 1, 2,
        /// wraps to 0, goes on to 1 and 2, and stays enabled.
        /// </summary>
        [Theory]
        [InlineData(AnimationType.Loop, -1, "1 2 0 1 2", true)]
        // a one-shot stops at the wrap on its last frame; StopAt stops on reaching its frame; both keep it drawn
        [InlineData(AnimationType.OnceFinish, -1, "1 2 2", false)]
        [InlineData(AnimationType.Loop, 2, "1 2", false)]
        public void AnimationStepsItsFramesByTime(AnimationType type, int stopAt, string frames, bool enabled)
        {
            FrameAnimation animation = new FrameAnimation(f.Game.manager, f.Game.slotmachine);
            animation.AnimationFrameCount = 3;
            animation.AnimationFramesPerSecond = 4;
            animation.AnimationType = type;
            animation.Enabled = true;
            if (stopAt >= 0) animation.StopAt(stopAt);
            for (int i = 0; i < 5; i++)
            {
                animation.Update(Step(250));
            }
            Assert.Equal(frames, string.Join(" ", animation.Frames));
            Assert.Equal(enabled, animation.Enabled);
            // Draw still runs after the animation has disabled itself. Null serves as the batch
            // because DrawAnimation here never uses it. All three cases end on frame 2.
            animation.Draw(null);
            Assert.Equal(2, animation.Drawn);
        }

        [Fact]
        public void SlotAnimationStepsByFrameRateDelayAndLoop()
        {
            // 12 fps steps a frame every 83 ms; the loop shows the last frame, goes back to LoopAt and waits there
            SlotAnimation loop = new SlotAnimation(5) { StartDelay = TimeSpan.FromMilliseconds(200), LoopAt = 2, LoopWait = TimeSpan.FromMilliseconds(250) };
            loop.Enabled = true;
            List<int> frames = new List<int>();
            for (int i = 0; i < 9; i++)
            {
                loop.Update(Step(100));
                frames.Add(loop.animationIndex);
            }
            // With 100 ms steps each call moves at most one frame. The first step lies inside the
            // 200 ms delay, and the next four reach the last frame, 4. Then the animation jumps to
            // LoopAt 2, where the 250 ms wait holds it for three readings before it moves on to 3.
            Assert.Equal(new[] { 0, 1, 2, 3, 4, 2, 2, 2, 3 }, frames);

            // After the first 50 ms step the one-shot is still on frame 0. Finishing raises
            // OnFinished once and clears IsAnimating before Enabled drops on later updates, which
            // raise nothing more.
            SlotAnimation once = new SlotAnimation(3) { Type = AnimationType.OnceFinish };
            int finished = 0;
            once.OnFinished += (s, e) => finished++;
            once.Enabled = true;
            once.Update(Step(50));
            Assert.Equal(0, once.animationIndex);
            once.Update(Step(50));
            once.Update(Step(100));
            Assert.Equal(1, finished);
            Assert.False(once.IsAnimating);
            once.Update(Step(100));
            once.Update(Step(100));
            Assert.False(once.Enabled);
            Assert.Equal(1, finished);

            // scaleOffset is half the size lost by scaling, which keeps the scaled image centred.
            // At 0.8 that is (100 − 80) / 2 = 10 and (50 − 40) / 2 = 5; at 1.5, which makes the
            // image larger, it is −25 and −12.5.
            SlotAnimation scaled = new SlotAnimation(3) { Width = 100, Height = 50 };
            scaled.Scale = 0.8f;
            Assert.Equal(new Vector2(10, 5), scaled.scaleOffset);
            scaled.Scale = 1.5f;
            Assert.Equal(new Vector2(-25, -12.5f), scaled.scaleOffset);
        }
    }
}
