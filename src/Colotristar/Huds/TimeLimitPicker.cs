/*
 * Shows a centred dialog for choosing a time limit in seconds and copies the chosen value into
 * GameClass.DualTimeLeft1 and DualTimeLeft2. MoveUp and MoveDown step the limit by 15 seconds and
 * play the "move" sound. Draw also writes the limit into both fields on every call, sizes the
 * panel to fit the title text and centres it on a 1280 by 720 screen.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Colotristar.Huds
{
    class TimeLimitPicker : HudPanel
    {
        private ITextWriter textWriter;
        /// <summary>
        /// Starts at 0 until TimeLimit is set; the 15-second floor is applied only inside MoveDown.
        /// </summary>
        private int limit;

        public bool Visible = true;

        public TimeLimitPicker(ITextWriter textWriter)
            : base()
        {
            this.textWriter = textWriter;

            this.Left = 30;
            this.Top = 20;
            this.Width = 300;
            this.Height = 77;
            this.ColorFrame = Color.White;
            this.OpacityFrame = 100;
            this.ColorPanel = Color.Black;
            this.OpacityPanel = 150;
        }

        public int TimeLimit
        {
            set { this.limit = value; }
            get { return limit; }
        }

        public override void Draw()
        {
            if (Visible)
            {
                GameClass.DualTimeLeft1 = limit;
                GameClass.DualTimeLeft2 = limit;

                int textWidth = textWriter.MeasureText("Arial28", "Choose time limit");
                int padding = 40;
                // The width fits the title text, the frame on both sides and 40 pixels of padding.
                Width = textWidth + 2 * (int)FrameWidth + padding;
                // Three paddings and the frame leave room for two lines of text.
                Height = 3 * padding + 2 * (int)FrameWidth;
                // These centre the panel on screen; for example, a height of 140 gives Top = (720
                // - 140) / 2 = 290.
                Top = (720 - (int)Height) / 2;
                Left = (1280 - (int)Width) / 2;

                base.Draw();

                int offsetY = (int)Top + (int)FrameWidth + 10;
                // The text is centred on x = 640, the screen's middle, which matches the panel's
                // middle because the panel is centred too.
                textWriter.WriteText("Arial28", 640 - textWidth / 2 - 2, offsetY,
                    Color.White, "Choose time limit");


                offsetY += padding;
                int minutes = limit / 60;
                int restOfSeconds = limit - minutes * 60;
                string time = string.Format("{0:00}:{1:00}", minutes, restOfSeconds);
                int textWidth2 = textWriter.MeasureText("Arial28", time);
                textWriter.WriteText("Arial28", 640 - textWidth2 / 2 - 2, offsetY, Color.White, time);
            }
        }

        public void MoveUp()
        {
            this.limit += 15;
            GameClass.PlaySound("move");

            
            GameClass.DualTimeLeft1 = limit;
            GameClass.DualTimeLeft2 = limit;
        }

        public void MoveDown()
        {
            this.limit -= 15;
            // The limit is clamped to at least 15 seconds, so stepping down from 20 gives 5, which
            // is raised to 15. MoveUp has no upper bound.
            if (this.limit < 15) this.limit = 15;
            GameClass.PlaySound("move");

            GameClass.DualTimeLeft1 = limit;
            GameClass.DualTimeLeft2 = limit;
        }
    }
}
