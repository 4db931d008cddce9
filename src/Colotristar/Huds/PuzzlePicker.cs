/*
 * Holds a puzzle number and which of its three decimal digits is being edited. The up and down
 * moves change that digit, and the left and right moves change which digit it is. StepDigit alters
 * only the selected decimal place, so no carry or borrow reaches the other digits. Draw sizes a
 * centred panel from the title, then writes the title and the zero-padded number piece by piece.
 */
using System;
using Microsoft.Xna.Framework;

namespace Colotristar.Huds
{
    /// <summary>
    /// Picks one of the 1000 puzzles, 000 to 999, one digit at a time. Left and right choose the
    /// digit; up and down step it, wrapping from 9 to 0 within that digit, so the number never
    /// leaves the range.
    /// </summary>
    class PuzzlePicker : HudPanel
    {
        private ITextWriter textWriter;
        /// <summary>
        /// This is the number being picked. The setter stores any value as given.
        /// </summary>
        private int currentId = 0;
        // 0 is the hundreds, 1 the tens, 2 the ones.
        private int selectedDigit = 2;

        public bool Visible = true;

        public PuzzlePicker(ITextWriter textWriter)
            : base()
        {
            this.textWriter = textWriter;
            this.ColorFrame = Color.White;
            this.OpacityFrame = 100;
            this.ColorPanel = Color.Black;
            this.OpacityPanel = 150;
        }

        public int CurrentId
        {
            get { return this.currentId; }
            set { this.currentId = value; }
        }

        private int DigitWeight
        {
            // The weight is 100, 10 or 1, picking the decimal place of the selected digit.
            get { return this.selectedDigit == 0 ? 100 : (this.selectedDigit == 1 ? 10 : 1); }
        }

        private void StepDigit(int step)
        {
            // With 042 and the tens selected, digit is 4. A step of +1 gives (4 + 1 + 10) % 10 =
            // 5, so 10 is added and the number becomes 052.
            int digit = (this.currentId / this.DigitWeight) % 10;
            // The +10 keeps % non-negative when stepping down from 0. For 040 with the ones
            // selected, a step of -1 turns 0 into 9, giving 049 with no borrow from the tens.
            this.currentId += (((digit + step + 10) % 10) - digit) * this.DigitWeight;
        }

        public void MoveUp()
        {
            this.StepDigit(1);
        }

        public void MoveDown()
        {
            this.StepDigit(-1);
        }

        public void MoveLeft()
        {
            // The selection stops at the hundreds and does not wrap.
            this.selectedDigit = Math.Max(0, this.selectedDigit - 1);
        }

        public void MoveRight()
        {
            // The selection stops at the ones and does not wrap.
            this.selectedDigit = Math.Min(2, this.selectedDigit + 1);
        }

        public override void Draw()
        {
            if (!this.Visible) { return; }

            string title = "Choose puzzle";
            // Zero-padding to three characters lines up string index 0 to 2 with selectedDigit.
            string number = String.Format("{0:000}", this.currentId);
            int textWidth = this.textWriter.MeasureText("Arial28", title);
            // The panel's width follows the title alone, plus 20-pixel margins.
            this.Width = textWidth + 2 * (int)this.FrameWidth + 40;
            this.Height = 120 + 2 * (int)this.FrameWidth;
            this.Top = (720 - (int)this.Height) / 2;
            this.Left = (1280 - (int)this.Width) / 2;
            base.Draw();

            int offsetY = (int)this.Top + (int)this.FrameWidth + 10;
            this.textWriter.WriteText("Arial28", 640 - textWidth / 2, offsetY, Color.White, title);

            // "Puzzle 042" with the digit that up and down step drawn in yellow.
            string label = "Puzzle ";
            // The whole "Puzzle NNN" line is centred first. The pieces are then written left to
            // right, moving x on by each piece's measured width.
            int x = 640 - this.textWriter.MeasureText("Arial28", label + number) / 2;
            offsetY += 50;
            this.textWriter.WriteText("Arial28", x, offsetY, Color.White, label);
            x += this.textWriter.MeasureText("Arial28", label);
            for (int index = 0; index < 3; index++)
            {
                string digit = number.Substring(index, 1);
                this.textWriter.WriteText("Arial28", x, offsetY, index == this.selectedDigit ? Color.Yellow : Color.White, digit);
                x += this.textWriter.MeasureText("Arial28", digit);
            }
        }
    }
}
