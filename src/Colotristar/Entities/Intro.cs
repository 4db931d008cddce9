using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Colotristar.Content;

namespace Colotristar.Entities
{
    /// <summary>
    /// The intro picture, shown until GameClass ends it. It may be interrupted once it has been
    /// shown for a second.
    /// </summary>
    class Intro
    {
        private const double ShownBeforeInterrupt = 1.0;

        private SpriteBatch spriteBatch;
        private double age = 0;

        public bool Active = true;

        public Intro(GraphicsDevice graphicsDevice)
        {
            spriteBatch = new SpriteBatch(graphicsDevice);
        }

        public bool Interuptable
        {
            get { return age >= ShownBeforeInterrupt; }
        }

        public void Update(GameTime gameTime)
        {
            age += gameTime.ElapsedGameTime.TotalSeconds;
        }

        public void Draw()
        {
            Texture2D texture = Manager.Instance.Get<Texture2D>(Definition.Texture.Intro);
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            spriteBatch.Draw(texture, new Rectangle(240, 135, 800, 450), Color.White);
            spriteBatch.End();
        }
    }
}
