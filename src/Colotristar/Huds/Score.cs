using System;
using Microsoft.Xna.Framework;

namespace Colotristar.Huds
{
    /// <summary>
    /// Player 1's score and clock: the match time alone, or the time left in a duel, where the
    /// panel keeps to the left half.
    /// </summary>
    class Score : HudPanel
    {
        private ITextWriter textWriter;

        public Score(ITextWriter textWriter)
            : base()
        {
            this.textWriter = textWriter;
            this.Top = 40f;
            this.Width = 250f;
            this.Height = 120f;
            this.ColorFrame = Color.White;
            this.OpacityFrame = 100;
            this.ColorPanel = Color.Black;
            this.OpacityPanel = 150;
        }

        public override void Draw()
        {
            if (GameClass.SplitScreen)
                DrawScore(30f, GameClass.Score, GameClass.DualTimeLeft1);
            else
                DrawScore(50f, GameClass.Score, GameClass.ElapsedMatchTime);
        }

        /// <summary>
        /// The time is shown as minutes and seconds, so 135.7 seconds reads "02:15".
        /// </summary>
        protected void DrawScore(float left, int score, float time)
        {
            this.Left = left;
            base.Draw();

            int seconds = (int)time;
            string scoreString = String.Format("Score {0}", score);
            string timeString = String.Format("{0:00}:{1:00}", seconds / 60, seconds % 60);
            int middle = (int)Left + (int)Width / 2;
            textWriter.WriteText("Arial28", middle - textWriter.MeasureText("Arial28", scoreString) / 2,
                (int)Top + (int)FrameWidth, Color.White, scoreString);
            textWriter.WriteText("Arial28", middle - textWriter.MeasureText("Arial28", timeString) / 2,
                40 + (int)Top + (int)FrameWidth, Color.White, timeString);
        }
    }
}
