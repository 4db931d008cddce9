/*
 * Scenarios of the full game. Each one first turns the simulated trial off through ToFullMenu,
 * then drives the menus, Duel's pad pairing, the time-limit picker and a Duel match with virtual
 * pads, and checks the game's fields between steps. Each [Fact] runs its scenario in a separate
 * game process through GameRun.Play, with as many pads as its second argument, or one when that is
 * left out.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.GamerServices;
using Colotristar.Huds;
using Xunit;
using Button = VirtualPads.VirtualPads.Button;

namespace Colotristar.Tests
{
    /// <summary>
    /// What lies behind the trial check: each scenario's own call leaves the trial first.
    /// </summary>
    public class FullGameTests
    {
        static IEnumerable<object> ToFullMenu(Driver d)
        {
            // This runs at the scenario's first step inside the game process, so the game goes on
            // with the trial off. The gamer services must be initialized before the intro is
            // touched.
            Guide.SimulateTrialMode = false;
            yield return (Func<bool>)(() => GameClass.GamerServiceInitialized);
            yield return d.EndIntro();
            Assert.True(d.Visible("menuMain"));
            Assert.False(d.Visible("buyPicture"));
        }

        [Fact]
        public void PuzzlePickerStepsDigitsAndRebuildsTheBoard() { GameRun.Play(PuzzlePicker); }

        static IEnumerable<object> PuzzlePicker(Driver d)
        {
            yield return ToFullMenu(d);
            yield return d.Choose(0);
            Assert.True(d.Visible("puzzlePicker"));
            // The board is kept to check that a new puzzle number builds a new board object.
            object board = d.Get<object>("blockBoard");
            yield return d.Press(Button.DPadUp);
            Assert.Equal(1, GameClass.CurrentPuzzleId);
            Assert.NotSame(board, d.Get<object>("blockBoard"));
            // Up has made puzzle 1. Left moves to the tens digit, and Up makes 11. Right returns
            // to the units, and two Downs take that digit from 1 to 0 and then to 9 with no
            // borrow, so the asserts expect 19, also saved as the last puzzle.
            yield return d.Press(Button.DPadLeft);
            yield return d.Press(Button.DPadUp);
            yield return d.Press(Button.DPadRight);
            yield return d.Presses(Button.DPadDown, 2);
            Assert.Equal(19, GameClass.CurrentPuzzleId);
            Assert.Equal(19, SaveData.Data.LastPuzzle);
            yield return d.Press(Button.B);
            Assert.True(d.Visible("menuMain"));
            // The first A reopens the picker from the Solo item. The second A starts the chosen
            // puzzle on a single screen.
            yield return d.Press(Button.A);
            yield return d.Press(Button.A);
            Assert.False(d.Visible("puzzlePicker"));
            Assert.False(GameClass.SplitScreen);
            yield return 30;
            Assert.True(GameClass.ElapsedMatchTime > 0.3f);
        }

        [Fact]
        public void DuelWaitsForPlayerTwoAmongSeveralPads() { GameRun.Play(SeveralPads, 3); }

        static IEnumerable<object> SeveralPads(Driver d)
        {
            yield return ToFullMenu(d);
            // With three pads, Duel does not pick a partner by itself. It waits for Start and
            // takes the pad that presses it, here pad 3.
            yield return d.Choose(1);
            Assert.Equal("Player 2, please press start on your controller", d.Message);
            Assert.Null(PadFacade.SecondaryPad);
            yield return d.Press(Button.Start, 3);
            Assert.Same(Velvevo.GameInput.Instance.Pad3, PadFacade.SecondaryPad);
            Assert.True(d.Visible("menuMain"));
            Assert.True(GameClass.SplitScreen);
            yield return d.Press(Button.A);
            Assert.False(GameClass.SplitScreen);
        }

        [Fact]
        public void DuelWithoutASecondPadAsksForOne() { GameRun.Play(OnePad); }

        static IEnumerable<object> OnePad(Driver d)
        {
            yield return ToFullMenu(d);
            yield return d.Choose(1);
            Assert.Equal("Please connect / turn on\ngamepad for player 2", d.Message);
            Assert.False(GameClass.SplitScreen);
        }

        /// <summary>
        /// With two pads: Solo / Duel, then Start and the puzzle picker, up to the time-limit picker.
        /// </summary>
        static IEnumerable<object> ToTimeLimit(Driver d)
        {
            yield return ToFullMenu(d);
            // With exactly two pads, Duel pairs pad 2 at once, without the waiting message that
            // the three-pad scenario gets.
            yield return d.Choose(1);
            Assert.True(GameClass.SplitScreen);
            Assert.Same(Velvevo.GameInput.Instance.Pad2, PadFacade.SecondaryPad);
            yield return d.Press(Button.DPadUp);
            yield return d.Press(Button.A);
            yield return d.Press(Button.A);
            Assert.True(d.Visible("timeLimitPicker"));
        }

        [Fact]
        public void TimeLimitStepsByFifteenSecondsNeverUnderFifteen() { GameRun.Play(TimeLimit, 2); }

        static IEnumerable<object> TimeLimit(Driver d)
        {
            yield return ToTimeLimit(d);
            TimeLimitPicker picker = d.Get<TimeLimitPicker>("timeLimitPicker");
            // The picker opens at 600 and steps by 15, so Up gives 615.
            yield return d.Press(Button.DPadUp);
            Assert.Equal(615, picker.TimeLimit);
            yield return d.Press(Button.B);
            Assert.True(d.Visible("puzzlePicker"));
            yield return d.Press(Button.A);
            // The limit is set straight to 30, so two Downs test the floor: 30 goes to 15, and the
            // second Down leaves it at 15.
            picker.TimeLimit = 30;
            yield return d.Presses(Button.DPadDown, 2);
            Assert.Equal(15, picker.TimeLimit);
            yield return d.Press(Button.A);
            Assert.False(d.Visible("timeLimitPicker"));
            Assert.Equal(15, SaveData.Data.LastDualTimeLimit);
            Assert.True(GameClass.DualTimeLeft1 <= 15f);
        }

        [Fact]
        public void DuelRunsBothBoardsAndNamesTheWinner() { GameRun.Play(Duel, 2); }

        static IEnumerable<object> Duel(Driver d)
        {
            yield return ToTimeLimit(d);
            yield return d.Press(Button.A);
            Assert.Equal(600f, GameClass.DualTimeLeft1, 0);
            GameLogic.Cursor cursor2 = d.Get<GameLogic.Cursor>("cursor2");
            // Pad 2 moves cursor2, the second board's cursor, while both match clocks run down.
            yield return d.Press(Button.DPadUp, 2);
            Assert.Equal(3, cursor2.CurrentBlock.RowIndex);
            Assert.True(GameClass.DualTimeLeft1 < 600f);
            Assert.True(GameClass.DualTimeLeft2 < 600f);
            // Scores of 5 and 3 and a second clock almost out end the match within frames, so the
            // message names the higher score.
            GameClass.Score = 5;
            GameClass.Score2 = 3;
            GameClass.DualTimeLeft2 = 0.01f;
            yield return (Func<bool>)(() => d.Visible("infoMessage"));
            Assert.Equal("TIME'S UP\n\nLeft player won the match\n5 - 3", d.Message);
        }
    }
}
