/*
 * Shows a one-time warning graphic once the remaining time drops below a threshold taken from the
 * total time. Init must run first to set that threshold and reset the state. Until it does,
 * triggerLimit is TimeSpan.MinValue and Check can never fire. Check starts the effect at most once
 * per Init. Draw both advances and renders the 3.5-second animation, so the effect only ages on
 * frames where Draw runs.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Colotristar.Content;

namespace Colotristar
{
    class TimeWarning
    {
        private const float LimitFraction = 0.20f;  // Past which you get the fire as proportion of total time.
        private const float MaxLimit = 60;  // And it never gets later than this.

        private const float FireLifeTime = 3.5f;  // Seconds

        private TimeSpan triggerLimit = TimeSpan.MinValue;
        private TimeSpan fireAge = TimeSpan.MinValue;
        private bool hasFired = false;
        private bool onFire = false;

        private SpriteBatch spriteBatch;

        public TimeWarning(GraphicsDevice graphicsDevice)
        {
            spriteBatch = new SpriteBatch(graphicsDevice);
        }

        public void Init(TimeSpan totalTime)
        {
            hasFired = false;
            onFire = false;
            fireAge = new TimeSpan(0);

            // For example, 120 s total gives 24 s, and 600 s gives 120 s, which the next check
            // caps to 60. 45 s gives zero, so Check fires only if timeLeft goes negative.
            if (totalTime.TotalSeconds > MaxLimit)
            {
                triggerLimit = TimeSpan.FromMilliseconds(TimeWarning.LimitFraction * totalTime.TotalMilliseconds);
            }
            else
            {
                triggerLimit = new TimeSpan(0);
            }
            if (triggerLimit.TotalSeconds > MaxLimit)
            {
                triggerLimit = TimeSpan.FromSeconds(MaxLimit);
            }
        }

        public void Check(TimeSpan timeLeft)
        {
            // hasFired limits it to one warning, even though Check is called repeatedly.
            if (!hasFired && timeLeft < triggerLimit)
            {
                hasFired = true;
                onFire = true;
                fireAge = new TimeSpan(0);
            }
        }

        public void Draw(GameTime gametime)
        {
            if (onFire)
            {
                fireAge += gametime.ElapsedGameTime;
                // Once the age passes 3.5 s the effect ends and nothing is drawn from then on.
                if (fireAge.TotalSeconds > FireLifeTime)
                {
                    onFire = false;
                }
                if (onFire)
                {
                    float fireProgress = (float)fireAge.TotalSeconds / FireLifeTime;
                    Texture2D texture = Manager.Instance.Get<Texture2D>(Definition.Texture.TimeWarning);
                    spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
                    // Alpha follows a half sine: 0.05 at the start and end, and 0.95 at the 1.75 s
                    // midpoint.
                    Color color = new Color(1.0f, 1.0f, 1.0f, 0.05f + 0.9f * (float)Math.Sin(fireProgress * (float)Math.PI));
                    Point center = new Point(640, 320);
                    // Scale grows from 0.1 to 2.6. At the midpoint it is 1.35, which gives a
                    // 938x57 rectangle centered on (640,320).
                    float scale = 0.1f + fireProgress * 2.5f;
                    Point size = new Point((int)Math.Round(695 * scale), (int)Math.Round(42 * scale));
                    Rectangle dest = new Rectangle(center.X - (int)Math.Round(size.X * 0.5f), center.Y - (int)Math.Round(size.Y * 0.5f), size.X, size.Y);
                    spriteBatch.Draw(texture, dest, color);
                    spriteBatch.End();
                }
            }
        }
    }
}
