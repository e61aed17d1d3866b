using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Fruits.Logic;

namespace Fruits.Objects
{
    /// <summary>
    /// An animation from a strip of frames, each Width wide, side by side in one texture.
    /// </summary>
    public class SymbolMovieAnimation : SlotAnimation
    {
        private string assetName;
        private Texture2D texture;

        public SymbolMovieAnimation(string assetName, int frameCount, int framesPerSecond)
            : base(frameCount)
        {
            this.assetName = assetName;
            animationFramesPerSecond = framesPerSecond;
        }

        public override void LoadContent(ContentManager content)
        {
            texture = content.Load<Texture2D>(assetName);
            isLoaded = true;
        }

        public override void ReleaseContent()
        {
            texture = null;
            base.ReleaseContent();
        }

        /// <summary>
        /// Draws the current frame; with batch false the sprite batch is begun and ended here.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch, Vector2 drawPosition, bool batch)
        {
            if (!Enabled || texture == null)
            {
                return;
            }
            if (!batch) spriteBatch.Begin();
            spriteBatch.Draw(texture, drawPosition + new Vector2(DrawOffsetX, DrawOffsetY) + scaleOffset,
                new Rectangle(animationIndex * Width, 0, Width, Height), Color.White, Rotation, Vector2.Zero,
                Scale, SpriteEffects.None, 0f);
            if (!batch) spriteBatch.End();
        }
    }

    /// <summary>
    /// The win animation of a symbol, at the default frame rate.
    /// </summary>
    public class SymbolWinAnimation : SymbolMovieAnimation
    {
        public SymbolWinAnimation(SlotSymbol symbol)
            : base(AnimationHelper.AnimationAssetName((SlotAnimationType)symbol),
                AnimationHelper.AnimationFrameCount((SlotAnimationType)symbol), 12)
        {
        }
    }
}
