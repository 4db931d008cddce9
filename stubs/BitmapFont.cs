// Stand-in for XNAExtras.BitmapFont, the bitmap font writer the game was built with, which can't
// be had. It draws real text through FontStashSharp from a TrueType font (DejaVu Sans); text
// written during a frame is queued and drawn when the game's FontWrapper ends the frame.
using System.Collections.Generic;
using System.IO;
using FontStashSharp;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace XNAExtras
{
    public class BitmapFont
    {
        private struct Line
        {
            public Vector2 Position;
            public Color Color;
            public string Text;
        }

        private SpriteFontBase font;
        private List<Line> lines = new List<Line>();

        public BitmapFont(Stream trueTypeFont, int pixelSize)
        {
            FontSystem fontSystem = new FontSystem();
            using (MemoryStream bytes = new MemoryStream())
            {
                trueTypeFont.CopyTo(bytes);
                fontSystem.AddFont(bytes.ToArray());
            }
            font = fontSystem.GetFont(pixelSize);
        }

        public void DrawString(int x, int y, Color color, string text)
        {
            lines.Add(new Line { Position = new Vector2(x, y), Color = color, Text = text });
        }

        public int MeasureString(string text)
        {
            return (int)font.MeasureString(text).X;
        }

        public void Clear()
        {
            lines.Clear();
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            foreach (Line line in lines)
            {
                spriteBatch.DrawString(font, line.Text, line.Position, line.Color);
            }
        }
    }
}
