using Microsoft.Xna.Framework;

namespace Colotristar
{
    /// <summary>
    /// Writes text in a named font at a screen position, and measures its width in pixels.
    /// </summary>
    public interface ITextWriter
    {
        void WriteText(string fontName, int x, int y, Color color, string text);
        int MeasureText(string fontName, string text);
    }
}
