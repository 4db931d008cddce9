using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Colotristar.Huds
{
    /// <summary>
    /// A see-through panel in screen pixels: a frame FrameWidth wide around the inner panel. The
    /// opacities run from 0 to 255. Init must run before the first Draw.
    /// </summary>
    class HudPanel
    {
        private static SpriteBatch spriteBatch;
        private static Texture2D pixel;

        public float Left = 0;
        public float Top = 0;
        public float Width = 0;
        public float Height = 0;
        public float FrameWidth = 3;

        public Color ColorFrame = Color.White;
        public Color ColorPanel = Color.Black;
        public float OpacityFrame = 255;
        public float OpacityPanel = 255;

        public static void Init(GraphicsDevice graphicsDevice)
        {
            spriteBatch = new SpriteBatch(graphicsDevice);
            pixel = new Texture2D(graphicsDevice, 1, 1);
            pixel.SetData(new Color[] { Color.White });
        }

        public virtual void Draw()
        {
            Rectangle outer = new Rectangle((int)Left, (int)Top, (int)Width, (int)Height);
            Rectangle inner = outer;
            inner.Inflate(-(int)FrameWidth, -(int)FrameWidth);

            Color frame = ColorFrame * (OpacityFrame / 255f);

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            // Four bars make the frame, so the panel shows through only its own colour.
            spriteBatch.Draw(pixel, new Rectangle(outer.Left, outer.Top, outer.Width, inner.Top - outer.Top), frame);
            spriteBatch.Draw(pixel, new Rectangle(outer.Left, inner.Bottom, outer.Width, outer.Bottom - inner.Bottom), frame);
            spriteBatch.Draw(pixel, new Rectangle(outer.Left, inner.Top, inner.Left - outer.Left, inner.Height), frame);
            spriteBatch.Draw(pixel, new Rectangle(inner.Right, inner.Top, outer.Right - inner.Right, inner.Height), frame);
            spriteBatch.Draw(pixel, inner, ColorPanel * (OpacityPanel / 255f));
            spriteBatch.End();
        }
    }
}
