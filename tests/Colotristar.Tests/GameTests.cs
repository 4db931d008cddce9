/*
 * Scenarios of the game in the trial it starts in, covering the intro, the buy offer, the menus
 * and their screens, solo play on puzzle 0, the panels, music, purchase, exit, the trial's time
 * limit, saved records and leaving the trial. Each [Fact] runs one scenario method in its own game
 * process through GameRun.Play, with one pad unless a count is given. The scenario drives the game
 * through the Driver and asserts on its fields and statics between steps. SwapOfThree builds
 * boards in memory to choose a swap, which PlaySwap then performs through the pads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GameLogic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Media;
using Colotristar.Huds;
using Xunit;
using Button = VirtualPads.VirtualPads.Button;

namespace Colotristar.Tests
{
    /// <summary>
    /// What the running game does, one scenario each, in the trial as it starts.
    /// </summary>
    public class GameTests
    {
        [Fact]
        public void StartShowsTheIntroUntilAnyPadEndsIt() { GameRun.Play(Start, 2); }

        static IEnumerable<object> Start(Driver d)
        {
            // The size is checked at the first step, before any frame is waited for.
            Assert.Equal(1280, d.Game.GraphicsDevice.PresentationParameters.BackBufferWidth);
            Assert.Equal(720, d.Game.GraphicsDevice.PresentationParameters.BackBufferHeight);
            yield return 10;
            Assert.True(d.Get<Entities.Intro>("intro").Active);
            // Pad 2 ends the intro, and the pad that does so becomes the primary pad.
            yield return d.EndIntro(2);
            Assert.False(d.Get<Entities.Intro>("intro").Active);
            Assert.Same(Velvevo.GameInput.Instance.Pad2, PadFacade.PrimaryPad);
        }

        [Fact]
        public void TrialOfferShowsAsTheIntroEndsAndClosesAfterTwoSeconds() { GameRun.Play(TrialOffer); }

        static IEnumerable<object> TrialOffer(Driver d)
        {
            yield return d.EndIntro();
            Assert.True(d.Visible("buyPicture"));
            Assert.False(d.Visible("menuMain"));
            // A pressed this early is ignored while the buy picture delays its actions.
            yield return d.Press(Button.A);
            Assert.True(d.Visible("buyPicture"));
            yield return (Func<bool>)(() => !d.Get<BuyPicture>("buyPicture").DelayActions);
            yield return d.Press(Button.A);
            Assert.False(d.Visible("buyPicture"));
            Assert.True(d.Visible("menuMain"));
        }

        [Fact]
        public void MainMenuMovesWithPadAndStickAndTriggers() { GameRun.Play(MainMenu); }

        static IEnumerable<object> MainMenu(Driver d)
        {
            yield return d.ToTrialMenu();
            // Five Downs reach item 5, and one push of the stick up returns to item 4, the help
            // screen, so the stick moves the selection as the D-pad does.
            yield return d.Presses(Button.DPadDown, 5);
            yield return d.Stick(new Vector2(0, 1));
            yield return d.Press(Button.A);
            Assert.True(d.Visible("infoHelp"));
            Assert.False(d.Visible("menuMain"));
        }

        [Fact]
        public void InfoScreensOpenFromTheMenuAndReturn() { GameRun.Play(InfoScreens); }

        static IEnumerable<object> InfoScreens(Driver d)
        {
            yield return d.ToTrialMenu();
            // Item 4 opens infoHelp, which closes with A. Choose then counts from where the
            // selection was left, so Choose(1) reaches infoHelp2 and then infoCredit, both closed
            // with B.
            int item = 4;
            foreach (string screen in new[] { "infoHelp", "infoHelp2", "infoCredit" })
            {
                yield return d.Choose(item);
                Assert.True(d.Visible(screen));
                yield return d.Press(item == 4 ? Button.A : Button.B);
                Assert.False(d.Visible(screen));
                Assert.True(d.Visible("menuMain"));
                item = 1;
            }
        }

        [Fact]
        public void TrialStartPlaysPuzzleZeroAtOnce() { GameRun.Play(SoloTrial); }

        static IEnumerable<object> SoloTrial(Driver d)
        {
            yield return d.ToTrialMenu();
            yield return d.Choose(0);
            Assert.False(d.Visible("menuMain"));
            // In the trial, Solo skips the puzzle picker and starts puzzle 0.
            Assert.False(d.Visible("puzzlePicker"));
            Assert.Equal(0, SaveData.Data.LastPuzzle);
            yield return 30;
            Assert.True(GameClass.ElapsedMatchTime > 0.3f);
        }

        /// <summary>
        /// Finds, on a board of its own, a swap on puzzle 0 that lines up exactly three.
        /// </summary>
        static (int Row, int Column, Button Direction) SwapOfThree()
        {
            // Right swaps are tried first, then downward ones, row by row. The first that removes
            // exactly three blocks is taken.
            foreach (Button direction in new[] { Button.DPadRight, Button.DPadDown })
                for (int row = 0; row < 9; row++)
                    for (int column = 0; column < 9; column++)
                    {
                        // Each try uses a new board because Swap changes the board. Set up the
                        // same way every time, it is expected to match the game's puzzle 0.
                        BlockBoard board = new BlockBoard();
                        board.Setup(9, 9, 0, false);
                        int removed = 0;
                        // This counts the blocks the swap removes.
                        board.NotifyRemoval += block => removed++;
                        Block block = board.GetBlock(row, column);
                        board.Swap(block, direction == Button.DPadRight ? block.Right : block.Below);
                        if (removed == 3)
                            return (row, column, direction);
                    }
            throw new InvalidOperationException("no swap of three on puzzle 0");
        }

        /// <summary>
        /// In a trial game of puzzle 0, moves the cursor and swaps a line of three into place.
        /// </summary>
        internal static IEnumerable<object> PlaySwap(Driver d)
        {
            // The search runs when the scenario is first stepped, inside the game process, before
            // any menu is touched.
            var swap = SwapOfThree();
            yield return d.ToTrialMenu();
            yield return d.Choose(0);
            Cursor cursor = d.Get<Cursor>("cursor");
            // The cursor is expected to start at row 4, column 4. A swap at row 2, column 7 would
            // take two Ups and three Rights; the asserts below check where the cursor ended up.
            yield return d.Presses(swap.Row < 4 ? Button.DPadUp : Button.DPadDown, Math.Abs(swap.Row - 4));
            yield return d.Presses(swap.Column < 4 ? Button.DPadLeft : Button.DPadRight, Math.Abs(swap.Column - 4));
            Assert.Equal(swap.Row, cursor.CurrentBlock.RowIndex);
            Assert.Equal(swap.Column, cursor.CurrentBlock.ColumnIndex);
            // A is held down while the direction is pressed, and released after it.
            yield return d.Hold(Button.A, true);
            yield return d.Press(swap.Direction);
            yield return d.Hold(Button.A, false);
            // The swap starts an animation at once, and the scenario ends only when the animation
            // has finished.
            Assert.True(d.Get<BlockRenderer>("blockRenderer").IsAnimating);
            yield return (Func<bool>)(() => !d.Get<BlockRenderer>("blockRenderer").IsAnimating);
        }

        [Fact]
        public void SwapThatLinesUpThreeScoresThree() { GameRun.Play(Swap); }

        static IEnumerable<object> Swap(Driver d)
        {
            yield return PlaySwap(d);
            // Three removed blocks score three.
            Assert.Equal(3, GameClass.Score);
        }

        [Fact]
        public void StuckCheckRunsInTheBackground() { GameRun.Play(Stuck); }

        static IEnumerable<object> Stuck(Driver d)
        {
            yield return d.ToTrialMenu();
            yield return d.Choose(0);
            yield return 30;
            Assert.False(d.Get<bool>("board1IsStuck"));

            BlockBoard board = d.Get<BlockBoard>("blockBoard");
            // Every block except row 4, columns 4 and 5, is emptied, leaving two blocks that
            // cannot line up three. The flag must then turn on with no input at all.
            for (int row = 0; row < 9; row++)
                for (int column = 0; column < 9; column++)
                    if (row != 4 || column < 4 || column > 5)
                        board.GetBlock(row, column).Type = Block.BlockType.Empty;
            yield return (Func<bool>)(() => d.Get<bool>("board1IsStuck"));
        }

        /// <summary>
        /// Wraps the game's text writer, records each text as font:text and passes every call
        /// through.
        /// </summary>
        private class RecordingWriter : ITextWriter
        {
            public ITextWriter Writer;
            public List<string> Written = new List<string>();
            public void WriteText(string fontName, int x, int y, Color color, string text)
            {
                Written.Add(fontName + ":" + text);
                Writer.WriteText(fontName, x, y, color, text);
            }
            public int MeasureText(string fontName, string text)
            {
                // This assert runs in the game's own calls, outside the Script's catch. A failure
                // there ends the child process with a non-zero code rather than a scenario
                // failure.
                Assert.Equal("Arial28", fontName);
                return Writer.MeasureText(fontName, text);
            }
        }

        [Fact]
        public void PanelsWriteScoreTimePuzzleAndRecordInArial28() { GameRun.Play(Panels); }

        static IEnumerable<object> Panels(Driver d)
        {
            yield return d.ToTrialMenu();
            yield return d.Choose(0);
            RecordingWriter writer = new RecordingWriter { Writer = d.Get<ITextWriter>("textWriter") };
            // Only the score and puzzle-info panels write through the recorder.
            Driver.Set(d.Get<object>("panelScore"), "textWriter", writer);
            Driver.Set(d.Get<object>("panelPuzzleInfo"), "textWriter", writer);
            // Puzzle 0 gets a record of 81, with 75 shown as 01:15. The match time of 61 below
            // shows as 01:01.
            SaveData.Data.NotifyScore(0, 81, 75);
            GameClass.ElapsedMatchTime = 61f;
            // Two frames let the panels write the new values.
            yield return 2;
            Assert.Contains("Arial28:Score 0", writer.Written);
            Assert.Contains("Arial28:01:01", writer.Written);
            Assert.Contains("Arial28:Puzzle 000", writer.Written);
            Assert.Contains("Arial28:Record 81", writer.Written);
            Assert.Contains("Arial28:01:15", writer.Written);
        }

        [Fact]
        public void PauseMenuResumesShowsControlsRestartsAndQuits() { GameRun.Play(Pause); }

        static IEnumerable<object> Pause(Driver d)
        {
            yield return d.ToTrialMenu();
            yield return d.Choose(0);
            yield return d.Press(Button.Start);
            Assert.True(GameClass.InGameMenuVisible);
            // The selection stays where it was left, so each Choose(1) steps one item further
            // down. The asserts check the controls screen, music still playing, a restart and,
            // with the menu reopened, the way back to the main menu.
            yield return d.Choose(1);
            Assert.True(d.Visible("infoHelp2b"));
            yield return d.Press(Button.B);
            Assert.True(d.Visible("menuInGame"));
            yield return d.Choose(1);
            Assert.True(GameClass.IsMusicPlaying());
            Assert.True(d.Visible("menuInGame"));
            // A score of 7 lets the next step show that the restart resets it to 0.
            GameClass.Score = 7;
            yield return d.Choose(1);
            Assert.Equal(0, GameClass.Score);
            Assert.False(GameClass.InGameMenuVisible);
            yield return d.Press(Button.Start);
            yield return d.Choose(1);
            Assert.True(d.Visible("menuMain"));
            Assert.False(d.Visible("menuInGame"));
            // A starts puzzle 0 again from the trial menu. Start and then B open and close the
            // pause menu.
            yield return d.Press(Button.A);
            yield return d.Press(Button.Start);
            yield return d.Press(Button.B);
            Assert.False(GameClass.InGameMenuVisible);
        }

        [Fact]
        public void MusicStartsThenPausesThenResumes() { GameRun.Play(Music); }

        static IEnumerable<object> Music(Driver d)
        {
            yield return d.ToTrialMenu();
            yield return d.Choose(2);
            Assert.Equal(MediaState.Playing, MediaPlayer.State);
            // The volume is compared to three decimals.
            Assert.Equal(0.3f, MediaPlayer.Volume, 3);
            yield return d.Press(Button.A);
            Assert.Equal(MediaState.Paused, MediaPlayer.State);
            yield return d.Press(Button.A);
            Assert.Equal(MediaState.Playing, MediaPlayer.State);
        }

        [Fact]
        public void PurchaseWithNobodySignedInExplains() { GameRun.Play(Purchase); }

        static IEnumerable<object> Purchase(Driver d)
        {
            yield return d.ToTrialMenu();
            yield return d.Choose(3);
            Assert.StartsWith("Sorry, you are either not correctly\nsigned into Xbox Live", d.Message);
            yield return d.Press(Button.A);
            Assert.True(d.Visible("menuMain"));
            // X on the buy picture tries to buy as well.
            yield return d.Presses(Button.DPadUp, 2);
            yield return d.Press(Button.A);
            Assert.True(d.Visible("buyPicture"));
            yield return d.Press(Button.X);
            Assert.False(d.Visible("buyPicture"));
            Assert.True(d.Visible("infoMessage"));
            Assert.StartsWith("Sorry, you are either not correctly", d.Message);
        }

        [Fact]
        public void TrialExitOffersTheGameFirst() { GameRun.Play(ExitTrial); }

        static IEnumerable<object> ExitTrial(Driver d)
        {
            yield return d.ToTrialMenu();
            yield return d.Choose(7);
            Assert.True(d.Visible("buyPicture"));
            yield return d.Press(Button.B);
            Assert.True(d.Visible("menuMain"));
            yield return d.Press(Button.A);
            // ExpectExit is set before the last press, so the Script leaves the exit to the game
            // and Main counts it as a pass.
            d.ExpectExit = true;
            yield return d.Press(Button.A);
            // This condition is never true. The scenario waits until the game closes itself and
            // fails at the frame limit if it does not.
            yield return (Func<bool>)(() => false);
        }

        [Fact]
        public void TrialEndsAfter150SecondsOfPlay() { GameRun.Play(TrialLimit); }

        static IEnumerable<object> TrialLimit(Driver d)
        {
            yield return d.ToTrialMenu();
            yield return d.Choose(0);
            // The time is set just under the trial's 150 seconds, so the limit is reached within a
            // few frames.
            GameClass.ElapsedMatchTime = 149.9f;
            yield return (Func<bool>)(() => d.Visible("buyPicture"));
            Assert.True(d.Get<BuyPicture>("buyPicture").DelayActions);
            yield return (Func<bool>)(() => !d.Get<BuyPicture>("buyPicture").DelayActions);
            yield return d.Press(Button.B);
            Assert.True(d.Visible("menuMain"));
            Assert.False(d.Visible("buyPicture"));
        }

        [Fact]
        public void RecordsSavedOnPauseLoadAtTheNextStart()
        {
            // Both runs share this data folder. It is deleted here because Play removes only its
            // own folder.
            string dataHome = Path.Combine(Path.GetTempPath(), "colotristar-records-" + Guid.NewGuid().ToString("N"));
            GameRun.Play(SaveRecord, 1, dataHome);
            // This is the file the first run saved, in the storage container's folder under
            // dataHome.
            Assert.True(File.Exists(Path.Combine(dataHome, "ColotristarRecords", "ColotristarRecords.xml")));
            GameRun.Play(LoadRecord, 1, dataHome);
            Directory.Delete(dataHome, true);
        }

        static IEnumerable<object> SaveRecord(Driver d)
        {
            yield return PlaySwap(d);
            // Start pauses the game, which saves the record of 3 and the time limit of 45.
            SaveData.Data.LastDualTimeLimit = 45;
            yield return d.Press(Button.Start);
        }

        static IEnumerable<object> LoadRecord(Driver d)
        {
            // The record reads 0 until the intro ends, and 3 after it, so loading happens during
            // that step.
            Assert.Equal(0, SaveData.Data.GetRecord(0));
            yield return d.EndIntro();
            Assert.Equal(3, SaveData.Data.GetRecord(0));
            Assert.Equal(45, d.Get<TimeLimitPicker>("timeLimitPicker").TimeLimit);
        }

        [Fact]
        public void LeavingTheTrialBringsTheRetailMenu() { GameRun.Play(LeaveTrial); }

        static IEnumerable<object> LeaveTrial(Driver d)
        {
            yield return d.ToTrialMenu();
            Menu trialMenu = d.Get<Menu>("menuMain");
            // With the trial turned off during the game, the main menu is replaced within two
            // frames by a new menu. There, item 3 opens the help screen that item 4 opened in the
            // trial.
            Guide.SimulateTrialMode = false;
            yield return 2;
            Assert.NotSame(trialMenu, d.Get<Menu>("menuMain"));
            yield return d.Choose(3);
            Assert.True(d.Visible("infoHelp"));
        }
    }
}
