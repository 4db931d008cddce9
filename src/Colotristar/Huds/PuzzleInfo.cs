/*
 * Draws a panel with the current puzzle number and its saved record score, plus a best time once
 * that record equals 81. Each Draw first recomputes the panel's size and position from the record
 * and the platform flags, then draws the base panel, then centres each text line over it using
 * measured widths. Record and time are read from SaveData.Data, keyed by
 * GameClass.CurrentPuzzleId.
 */
using System;
using Microsoft.Xna.Framework;

namespace Colotristar.Huds
{
    class PuzzleInfo : HudPanel
    {
        private ITextWriter textWriter;

        private bool Visible = true;

        public PuzzleInfo(ITextWriter textWriter)
            : base()
        {
            this.textWriter = textWriter;

            this.ColorFrame = Color.White;
            this.OpacityFrame = 100;
            this.ColorPanel = Color.Black;
            this.OpacityPanel = 150;
        }


        public override void Draw()
        {
            if (Visible)
            {
                int record = SaveData.Data.GetRecord(GameClass.CurrentPuzzleId);
                // A record of 81 gets a taller panel (155 instead of 120) to make room for a third
                // line with the record time; otherwise both branches set the same values.
                if (record == 81)
                {
                    if (GameClass.XBOX360)
                        this.Top = 40f;
                    else
                        this.Top = 20f;
                    this.Width = 250f;
                    this.Height = 155f;
                    this.ColorFrame = Color.White;
                    this.OpacityFrame = 100;
                    this.ColorPanel = Color.Black;
                    this.OpacityPanel = 150;
                }
                else
                {
                    if (GameClass.XBOX360)
                        this.Top = 40f;
                    else
                        this.Top = 20f;
                    this.Width = 250f;
                    this.Height = 120f;
                    this.ColorFrame = Color.White;
                    this.OpacityFrame = 100;
                    this.ColorPanel = Color.Black;
                    this.OpacityPanel = 150;
                }

                // In split screen the panel is centred on a 1280-wide screen, so a width of 250
                // gives Left = 640 - 125 = 515; otherwise it sits at a fixed offset on the right.
                if (GameClass.SplitScreen)
                    this.Left = 1280f / 2f - Width / 2f;
                else if (GameClass.XBOX360)
                    this.Left = 980f;
                else
                    this.Left = 1000f;

                // The 000 format pads the id to three digits, so puzzle 7 reads "Puzzle 007".
                string puzzleNo = String.Format("Puzzle {0:000}", GameClass.CurrentPuzzleId);
                string recordString = String.Format("Record {0}", record);

                int textPuzzleNo = textWriter.MeasureText("Arial28", puzzleNo);
                int textRecord = textWriter.MeasureText("Arial28", recordString);
                
                
                // The base panel is drawn before the text so the text lands on top of it.
                base.Draw();

                // Each line is centred by subtracting half its measured width from the panel's
                // midpoint, and the lines are stacked 40 pixels apart below the frame.
                int middle = (int)Left + (int)Width / 2;
                textWriter.WriteText("Arial28", middle - textPuzzleNo / 2,
                     (int)Top + (int)FrameWidth, Color.White, puzzleNo);

                textWriter.WriteText("Arial28", middle - textRecord / 2,
                    40 + (int)Top + (int)FrameWidth, Color.White, recordString);

                if (record == 81)
                {
                    int seconds = SaveData.Data.GetRecordTime(GameClass.CurrentPuzzleId);

                    // The stored seconds are split into minutes and remainder, so 125 gives 2 and
                    // 5, shown as "02:05".
                    int minutes = seconds / 60;
                    int restOfSeconds = seconds - minutes * 60;
            
                    string time = string.Format("{0:00}:{1:00}", minutes, restOfSeconds);
                    int textRecordTime = textWriter.MeasureText("Arial28", time);

                    textWriter.WriteText("Arial28", middle - textRecordTime / 2, 
                        80 + (int)Top + (int)FrameWidth, Color.White, time);
                }
            }
        }
    }
}
