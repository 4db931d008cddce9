using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using XNAExtras;

namespace Colotristar
{
    /// <summary>
    /// Holds the game's one font. Text written during a frame is kept until End, which draws it
    /// over everything else.
    /// </summary>
    static class FontWrapper
    {
        private static BitmapFont font;
        private static SpriteBatch spriteBatch;

        public static BitmapFont Font
        {
            get { return font; }
        }

        public static void Init(ContentManager content, GraphicsDevice graphicsDevice)
        {
            using (Stream stream = TitleContainer.OpenStream(Path.Combine(content.RootDirectory, "Content", "Fonts", "DejaVuSans.ttf")))
            {
                font = new BitmapFont(stream, 28);
            }
            spriteBatch = new SpriteBatch(graphicsDevice);
        }

        public static void Begin()
        {
            font.Clear();
        }

        public static void End()
        {
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            font.Draw(spriteBatch);
            spriteBatch.End();
        }
    }
}
