/*
 * Draws the Controls texture from the content Manager each frame, but only while Visible is set.
 * Manager.OnLoad must have run first, or Get throws.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Colotristar.Content;

namespace Colotristar.Huds
{
    /// <summary>
    /// Shows the controls picture, 800x450, centred on a 1280x720 screen.
    /// </summary>
    class InfoPicture
    {
        public bool Visible = true;
        private SpriteBatch spriteBatch;

        public InfoPicture(GraphicsDevice graphicsDevice)
        {
            spriteBatch = new SpriteBatch(graphicsDevice);
        }

        public void Draw()
        {
            if (Visible)
            {
                Texture2D texture = Manager.Instance.Get<Texture2D>(Definition.Texture.Controls);
                spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
                // 240 = (1280 - 800) / 2 and 135 = (720 - 450) / 2. The texture is stretched to
                // this rectangle whatever its own size.
                spriteBatch.Draw(texture, new Rectangle(240, 135, 800, 450), Color.White);
                spriteBatch.End();
            }
        }
    }
}
