/*
 * Scatters 400 star positions once and keeps them. Update slides every star along X each frame and
 * wraps it back to the far side. Draw rebuilds two triangles per star into one shared vertex array
 * and sends them in a single call per effect pass. Update alone moves the stars; Draw only turns
 * the current positions into geometry.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Colotristar.Entities
{
    /// <summary>
    /// Small stars far behind the board, drifting slowly sideways and wrapping around. Each star is
    /// a flat square in vertex colours, so no art is needed. The camera looks up from below the
    /// board, so the field reaches higher than it reaches down.
    /// </summary>
    class StarField
    {
        private const int StarCount = 400;
        private const float StarSize = 15f;
        private const float Spread = 16000f;
        private const float Speed = 150f;

        private GraphicsDeviceManager graphics;
        private BasicEffect effect;
        private Vector3[] positions = new Vector3[StarCount];
        private VertexPositionColor[] vertices = new VertexPositionColor[StarCount * 6];

        public StarField(GraphicsDeviceManager graphics)
        {
            this.graphics = graphics;
            effect = new BasicEffect(graphics.GraphicsDevice);
            effect.VertexColorEnabled = true;

            // The fixed seed gives the same sky on every run.
            Random random = new Random(1);
            for (int index = 0; index < StarCount; index++)
            {
                // X spans -8000 to 8000, Y spans -4000 to 12000, and Z spans -2000 to -8000.
                positions[index] = new Vector3(
                    Spread * ((float)random.NextDouble() - 0.5f),
                    Spread * ((float)random.NextDouble() - 0.25f),
                    -2000f - 6000f * (float)random.NextDouble());
            }
        }

        public void Update(GameTime gameTime)
        {
            // Speed is in units per second, so at 60 frames a second the step is 2.5.
            float step = Speed * (float)gameTime.ElapsedGameTime.TotalSeconds;
            for (int index = 0; index < StarCount; index++)
            {
                positions[index].X += step;
                // Subtracting the whole Spread keeps the star's offset, so a star at 8001
                // reappears at -7999.
                if (positions[index].X > Spread / 2f)
                    positions[index].X -= Spread;
            }
        }

        public void Draw(Matrix view, Matrix projection)
        {
            for (int index = 0; index < StarCount; index++)
            {
                // Farther stars are dimmer.
                float brightness = 1.2f + positions[index].Z / 8000f;
                // Z = -2000 gives brightness 0.95, and Z = -8000 gives 0.2.
                Color color = new Color(brightness, brightness, brightness);
                Vector3 p = positions[index];
                // The corners run top-left, top-right, bottom-right, bottom-left in the XY plane,
                // making a square 30 units wide around the star.
                Vector3 a = p + new Vector3(-StarSize, StarSize, 0);
                Vector3 b = p + new Vector3(StarSize, StarSize, 0);
                Vector3 c = p + new Vector3(StarSize, -StarSize, 0);
                Vector3 d = p + new Vector3(-StarSize, -StarSize, 0);
                int v = index * 6;
                // The two triangles a-b-c and a-c-d share the diagonal a-c and are wound the same
                // way.
                vertices[v] = new VertexPositionColor(a, color);
                vertices[v + 1] = new VertexPositionColor(b, color);
                vertices[v + 2] = new VertexPositionColor(c, color);
                vertices[v + 3] = new VertexPositionColor(a, color);
                vertices[v + 4] = new VertexPositionColor(c, color);
                vertices[v + 5] = new VertexPositionColor(d, color);
            }

            // The positions are already in world space, so no world transform is applied.
            effect.World = Matrix.Identity;
            effect.View = view;
            effect.Projection = projection;
            foreach (EffectPass pass in effect.CurrentTechnique.Passes)
            {
                pass.Apply();
                // The count is in triangles: 400 stars times 2 gives 800, which uses all 2400
                // vertices.
                graphics.GraphicsDevice.DrawUserPrimitives(PrimitiveType.TriangleList, vertices, 0, StarCount * 2);
            }
        }
    }
}
