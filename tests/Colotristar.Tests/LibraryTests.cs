/*
 * Tests a background task worker and the pad button and stick readers of GameInput.PadState. The
 * worker test queues three tasks, holds the second one open on a gate, kills the worker while it
 * waits, and then checks the shared log. Each pad test feeds hand-built GamePadState snapshots
 * with chosen game times into one reader at a time. The tests then check when each reader's button
 * flag turns true.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Velvevo;
using Xunit;

namespace Colotristar.Tests
{
    /// <summary>
    /// The background worker and Velvevo's pad readers.
    /// </summary>
    public class LibraryTests
    {
        [Fact]
        public void TasksRunInOrderWithFinishedOnTheWorkerAndNoneAfterKill()
        {
            ManagedThread thread = new ManagedThread(5);
            List<string> log = new List<string>();
            // Recorded so the finished callback can report whether it ran on a thread other than
            // the test's.
            int gameThread = Environment.CurrentManagedThreadId;
            ManualResetEventSlim gate = new ManualResetEventSlim();
            ManualResetEventSlim started = new ManualResetEventSlim();

            // The "finished 1True" entry shows two things: the finished callback sees the
            // dictionary the task wrote, and it ran off the test thread.
            thread.AddTask(new ThreadTask(p => { p["n"] = 1; log.Add("first"); },
                p => log.Add("finished " + p["n"] + (Environment.CurrentManagedThreadId != gameThread))));
            // The second task signals that it has started and then blocks, so the kill lands while
            // it is running and the third task is still queued.
            thread.AddTask(new ThreadTask(p => { log.Add("second"); started.Set(); gate.Wait(); }));
            thread.AddTask(new ThreadTask(p => log.Add("third")));
            Assert.True(started.Wait(5000));
            thread.KillImmediately();
            gate.Set();
            // Gives the worker time to run the third task if the kill failed to stop it.
            Thread.Sleep(200);

            Assert.Equal(new[] { "first", "finished 1True", "second" }, log);
        }

        private static GameTime At(double milliseconds)
        {
            // Total time is the clock the readers compare, and the elapsed time is a fixed 16 ms
            // frame.
            return new GameTime(TimeSpan.FromMilliseconds(milliseconds), TimeSpan.FromMilliseconds(16));
        }

        private static GamePadState With(Buttons buttons)
        {
            return new GamePadState(new GamePadThumbSticks(), new GamePadTriggers(), new GamePadButtons(buttons), new GamePadDPad());
        }

        [Fact]
        public void ReleasedFiresOnceWhenAHeldButtonIsLetGo()
        {
            GameInput.PadState pad = new GameInput.PadState(PlayerIndex.One);

            pad.ButtonReleased.SetGamePadState(At(1000), With(Buttons.A));
            Assert.False(pad.ButtonReleased.A);
            // A button never pressed has no release to report.
            Assert.False(pad.ButtonReleased.B);
            pad.ButtonReleased.SetGamePadState(At(1100), With(Buttons.A));
            Assert.False(pad.ButtonReleased.A);
            pad.ButtonReleased.SetGamePadState(At(1200), With(0));
            Assert.True(pad.ButtonReleased.A);
            // Reading A again with no new state gives false, so each release is reported only
            // once.
            Assert.False(pad.ButtonReleased.A);
            pad.ButtonReleased.SetGamePadState(At(1300), With(0));
            Assert.False(pad.ButtonReleased.A);
        }

        [Fact]
        public void PressedNeedsAHoldAndFiresOnceWhileRepeatFiresEachInterval()
        {
            GameInput.PadState pad = new GameInput.PadState(PlayerIndex.One);

            pad.ButtonPressed.SetGamePadState(At(1000), With(0));
            // B is first seen at 1030 and not reported yet. It reads true at 1060, after being
            // held for 30 ms.
            pad.ButtonPressed.SetGamePadState(At(1030), With(Buttons.B));
            Assert.False(pad.ButtonPressed.B);
            pad.ButtonPressed.SetGamePadState(At(1060), With(Buttons.B));
            Assert.True(pad.ButtonPressed.B);
            pad.ButtonPressed.SetGamePadState(At(1900), With(Buttons.B));
            Assert.False(pad.ButtonPressed.B);

            // Repeat reports at 1000, then not at 1400, then again at 1600.
            pad.ButtonRepeat.SetGamePadState(At(1000), With(Buttons.B));
            Assert.True(pad.ButtonRepeat.B);
            pad.ButtonRepeat.SetGamePadState(At(1400), With(Buttons.B));
            Assert.False(pad.ButtonRepeat.B);
            pad.ButtonRepeat.SetGamePadState(At(1600), With(Buttons.B));
            Assert.True(pad.ButtonRepeat.B);
        }

        [Fact]
        public void StickIsCorrectedForTheDeadZone()
        {
            GameInput.PadState pad = new GameInput.PadState(PlayerIndex.One);
            // Puts a raw left stick of (0.5, -0.9) directly into the pad's "state" member.
            Driver.Set(pad, "state", new GamePadState(new GamePadThumbSticks(new Vector2(0.5f, -0.9f), Vector2.Zero), new GamePadTriggers(), new GamePadButtons(0), new GamePadDPad()));

            Assert.Equal(0.5f, pad.LeftStickDeadzoneCorrectedX, 3);
            Assert.Equal(-1f, pad.LeftStickDeadzoneCorrectedY, 3);
        }
    }
}
