/*
 * Maps font names to BitmapFont instances and forwards the ITextWriter calls to the font
 * registered under the given name.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Colotristar;

namespace XNAExtras
{
    public class TextWriterImplementation
        : ITextWriter
    {
        private Dictionary<string, BitmapFont> dictionary = new Dictionary<string, BitmapFont>();
        public void AddFont(string name, BitmapFont font)
        {
            // Dictionary.Add throws if the name is already registered.
            this.dictionary.Add(name, font);
        }


        #region ITextWriter Members

        public void WriteText(string fontName, int x, int y, Color color, string text)
        {
            // The indexer throws KeyNotFoundException for a name never passed to AddFont.
            // MeasureText behaves the same way.
            dictionary[fontName].DrawString(x, y, color, text);
        }
        public int MeasureText(string fontName, string text)
        {
            return dictionary[fontName].MeasureString(text);
        }
        #endregion
    }
}
