/*
 * Shows a dimmed, framed panel holding one picture from the BuyPitch texture, and keeps two
 * caller-supplied callbacks for its owner to run. Show stores the callbacks, makes the panel
 * visible and can open a two-second window during which DelayActions reports true. ExecuteActionA
 * and ExecuteActionB do not check that window themselves. Draw recenters the panel every frame,
 * then draws the frame and the picture.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Colotristar.Content;

namespace Colotristar.Huds
{
    class BuyPicture : HudPanel
    {
        public bool Visible = true;
        /// <summary>
        /// MinValue means no delay, so DelayActions stays false until Show sets a later time.
        /// </summary>
        private DateTime delayUntil = DateTime.MinValue;

        private Image image;
        private SpriteBatch spriteBatch;

        public delegate void Action();
        private Action actionA;
        private Action actionB;

        public void Show(Action A, Action B, bool delayActions)
        {
            // Without delayActions this is the current time, so DelayActions turns false at once.
            // With it, the window ends two seconds after the call.
            delayUntil = DateTime.Now;
            if (delayActions)
            {
                delayUntil = delayUntil.AddSeconds(2);
            }
            actionA = A;
            actionB = B;
            Visible = true;
        }

        public void Show(Action A, Action B)
        {
            Show(A, B, false);
        }

        public bool DelayActions
        {
            get
            {
                return DateTime.Now < delayUntil;
            }
        }

        public void ExecuteActionA()
        {
            // Null until Show runs, or when Show was given null; in either case nothing happens.
            if (actionA != null)
            {
                actionA();
            }
        }

        public void ExecuteActionB()
        {
            if (actionB != null)
            {
                actionB();
            }
        }

        public BuyPicture(GraphicsDevice graphicsDevice)
        {
            spriteBatch = new SpriteBatch(graphicsDevice);
            image = new Image();
            // The picture keeps this fixed screen position, because Draw moves the panel but not
            // the picture.
            image.TextureSource = new Rectangle(0, 0, 750, 512);
            image.Opacity = 255;
            image.Position.X = 262;
            image.Position.Y = 161;
            image.Visible = true;
            Left = 240;
            Top = 153;
            Width = 790;
            Height = 521;
            ColorFrame = Color.White;
            OpacityFrame = 150;
            ColorPanel = Color.Black;
            OpacityPanel = 200;
        }

        public override void Draw()
        {
            if (Visible)
            {
                // Centers the panel on a 1280x720 screen and overrides the constructor's Left and
                // Top. For 790x521, Left becomes 245 and Top becomes 99, which the clamp raises to
                // 153.
                Top = (720 - (int)Height) / 2;
                Left = (1280 - (int)Width) / 2;
                Top = Math.Max(Top, 153);
                base.Draw();
                Texture2D texture = Manager.Instance.Get<Texture2D>(Definition.Texture.BuyPitch);
                spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
                if (image.Visible)
                {
                    image.Draw(spriteBatch, texture);
                }
                spriteBatch.End();
            }
        }

        private class Image
        {
            public float Opacity = 0;
            public bool Visible = true;
            public Rectangle TextureSource = Rectangle.Empty;
            public Vector2 Position = Vector2.Zero;

            public void Draw(SpriteBatch spriteBatch, Texture2D texture)
            {
                // Opacity is clamped to 255 before the byte cast so that larger values cannot
                // wrap. The tint is white, so only the alpha changes.
                spriteBatch.Draw(texture, Position, TextureSource, new Color((byte)255, (byte)255, (byte)255, (byte)Math.Min((long)Opacity, 255)));
            }
        }
    }
}
