/*
 * Shows a framed box of text lines. AddItem and Clear edit the list of lines. On each Draw, the
 * panel is resized to fit the widest line and centred, the HudPanel base draws the frame, and each
 * line is written centred around x 640 using the injected text writer. Nothing is drawn while
 * Visible is false.
 */
using Microsoft.Xna.Framework;
using System.Collections.Generic;
using System;

namespace Colotristar.Huds
{
    class InfoText : HudPanel
    {
        private ITextWriter textWriter;
        public bool Visible = true;
        private List<string> items = new List<string>();

        public InfoText(ITextWriter textWriter)
            :base()
        {
            // These bounds hold only until the first Draw, which recomputes all four of them.
            this.textWriter = textWriter;
            this.Left = 300;
            this.Top = 100;
            this.Width = 800;
            this.Height = 400;
            this.ColorFrame = Color.White;
            this.OpacityFrame = 150;
            this.ColorPanel = Color.Black;
            this.OpacityPanel = 200;

        }
        public void AddItem(string text)
        {
            // Each newline starts a separate item, so "a\nb" adds two items and a trailing newline
            // adds an empty one.
            foreach (var item in text.Split('\n'))
            {
                this.items.Add(item);
            }
        }
        public void Clear()
        {
            this.items.Clear();
        }
        #region Overrides
        public override void Draw()
        {
            if (!this.Visible) { return; }
            const int Spacing = 40;

            int maxLength = 0;
            foreach (var item in items)
            {
                maxLength = Math.Max(maxLength,textWriter.MeasureText("Arial28",item));
            }
            // For example, a widest line of 500, a FrameWidth of 5 and three items give Width 550,
            // Height 170, Left 365 and Top 275. Top is then raised to 160 if it is lower.
            this.Width = maxLength + 2 * (int)this.FrameWidth + 40;
            this.Height = items.Count * Spacing + 2 * (int)this.FrameWidth + 40;

            this.Top = (720 - (int)this.Height) / 2;
            this.Left = (1280 - (int)this.Width) / 2;
            this.Top = Math.Max(this.Top, 160);

            base.Draw();
            int textVerticalPos = (int)Top + (int)this.FrameWidth + 10;
            foreach (var item in items)
            {
                Color color = Color.White;
                int left = textWriter.MeasureText("Arial28", item) / 2;
                textWriter.WriteText("Arial28", 640 - left - 2, textVerticalPos, color, item);
                textVerticalPos += Spacing;
            }
        }
        #endregion
    }
}
