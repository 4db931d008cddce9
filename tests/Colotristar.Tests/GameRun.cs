/*
 * Runs whole-game scenarios. Play starts this same assembly in a child process through dotnet,
 * naming a scenario method and a pad count. Main in that child builds the game, virtual pads that
 * do not follow the keyboard, a Driver and a Script component, and runs until the scenario ends,
 * fails, times out or the game exits. The Script advances the scenario's iterator from frame to
 * frame and flattens nested iterators. The Driver gives scenarios reflection access to the game's
 * fields and pad actions that wait until the game has taken in each change. The child's exit code
 * and printed PASS or failure text carry the result back to Play.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;
using Button = VirtualPads.VirtualPads.Button;

namespace Colotristar.Tests
{
    /// <summary>
    /// Runs a scenario in the real game. MonoGame takes one game per process, so each scenario
    /// runs in a child process of this assembly (Main below), driven by virtual pads. A scenario
    /// yields frame counts to wait, conditions to wait for, or further steps.
    /// </summary>
    public static class GameRun
    {
        public static string Play(Func<Driver, IEnumerable<object>> scenario, int pads = 1, string dataHome = null)
        {
            // Each run gets a new folder for the OpenAL Soft settings and, unless dataHome is
            // given, for the saved data.
            string folder = Path.Combine(Path.GetTempPath(), "colotristar-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // ALSOFT_CONF points OpenAL Soft at this file, which makes it write the game's sound
            // into a wave file in the folder instead of to a sound device.
            File.WriteAllText(Path.Combine(folder, "alsoft.conf"), "[general]\ndrivers=wave\n[wave]\nfile=" + Path.Combine(folder, "sound.wav") + "\n");

            ProcessStartInfo start = new ProcessStartInfo("dotnet");
            // Main reads these back by position. The assembly path is the program dotnet runs;
            // after it come the type name, the method name and the pad count.
            foreach (string argument in new[] { typeof(GameRun).Assembly.Location, scenario.Method.DeclaringType.FullName, scenario.Method.Name, pads.ToString() })
                start.ArgumentList.Add(argument);
            // The storage container is a folder under local application data, which follows
            // XDG_DATA_HOME on Linux, so saves land here. A shared dataHome lets a second run load
            // what the first one saved.
            start.Environment["XDG_DATA_HOME"] = dataHome ?? folder;
            start.Environment["ALSOFT_CONF"] = Path.Combine(folder, "alsoft.conf");
            start.RedirectStandardOutput = true;
            start.RedirectStandardError = true;
            using (Process process = Process.Start(start))
            {
                // Standard error is read in the background while standard output is read to its
                // end, so the child cannot block on a full pipe that nobody is reading.
                var error = process.StandardError.ReadToEndAsync();
                string output = process.StandardOutput.ReadToEnd();
                // The child gets 180 seconds at most. The failure message carries everything the
                // child printed on both streams.
                Assert.True(process.WaitForExit(180000), "the game did not end");
                Assert.True(process.ExitCode == 0, output + error.Result);
                Directory.Delete(folder, true);
                return output;
            }
        }

        public static int Main(string[] args)
        {
            // Non-public static methods are found too, as the scenarios are private.
            MethodInfo method = typeof(GameRun).Assembly.GetType(args[0]).GetMethod(args[1], BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            using (GameClass game = new GameClass())
            {
                Driver driver = new Driver(game, new VirtualPads.VirtualPads(game, int.Parse(args[2]), false));
                // Invoke only creates the scenario's iterator. None of its body, asserts included,
                // runs until the Script's first step inside the running game.
                Script script = new Script(game, driver, (IEnumerable<object>)method.Invoke(null, new object[] { driver }));
                game.Components.Add(driver.Pads);
                game.Components.Add(script);
                game.Run();
                Console.WriteLine(script.Failure ?? "PASS");
                // An exit the scenario announced through ExpectExit passes even though the Script
                // never reached the scenario's end.
                return script.Failure == null && (script.Done || driver.ExpectExit) ? 0 : 1;
            }
        }

        private class Script : GameComponent
        {
            /// <summary>
            /// The limit is 5400 updates, 90 seconds at MonoGame's default of 60 updates a second,
            /// after which the run fails as timed out.
            /// </summary>
            private const int FrameLimit = 60 * 90;
            private Driver driver;
            /// <summary>
            /// The scenario's enumerator sits at the bottom of the stack and the innermost nested
            /// step on top.
            /// </summary>
            private Stack<IEnumerator<object>> steps = new Stack<IEnumerator<object>>();
            private int wait = 0;
            private int frames = 0;
            private Func<bool> until = null;
            public string Failure = null;
            public bool Done = false;

            public Script(Game game, Driver driver, IEnumerable<object> scenario)
                : base(game)
            {
                this.driver = driver;
                steps.Push(scenario.GetEnumerator());
            }

            public override void Update(GameTime gameTime)
            {
                if (Done || Failure != null)
                    return;
                // Each Update does one thing: it counts down a wait, or it checks the pending
                // condition and steps when that holds. A wait of 3 skips three updates and steps
                // on the fourth. A condition is first checked on the update after it was yielded.
                if (++frames > FrameLimit)
                    Stop("timed out at frame " + frames);
                else if (wait > 0)
                    wait--;
                else if (until == null || until())
                    Step();
            }

            private void Step()
            {
                // The condition is cleared before stepping, so a met condition is not tested
                // again.
                until = null;
                try
                {
                    while (steps.Count > 0)
                    {
                        // A finished iterator is popped and its parent resumes in the same update,
                        // so nesting costs no frames of its own.
                        if (!steps.Peek().MoveNext())
                        {
                            steps.Pop();
                            continue;
                        }
                        object current = steps.Peek().Current;
                        // Any yielded IEnumerable<object>, such as a Driver action or a shared
                        // scenario part, is entered in place.
                        if (current is IEnumerable<object> inner)
                        {
                            steps.Push(inner.GetEnumerator());
                            continue;
                        }
                        // An int sets a wait in updates. Anything else must be a Func<bool>;
                        // another type throws on the cast and is reported as the failure.
                        if (current is int count)
                            wait = count;
                        else
                            until = (Func<bool>)current;
                        return;
                    }
                    // Every iterator is done. The Script closes the game itself unless the
                    // scenario expects the game to exit on its own.
                    Done = true;
                    if (!driver.ExpectExit)
                        Game.Exit();
                }
                catch (Exception exception)
                {
                    // Failed asserts and other exceptions from the scenario's body end the game,
                    // with their full text as the failure.
                    Stop(exception.ToString());
                }
            }

            private void Stop(string failure)
            {
                Failure = failure;
                Game.Exit();
            }
        }
    }

    /// <summary>
    /// What a scenario reaches: the game, its private fields, and the pads.
    /// </summary>
    public class Driver
    {
        public GameClass Game;
        public VirtualPads.VirtualPads Pads;
        public bool ExpectExit = false;

        public Driver(GameClass game, VirtualPads.VirtualPads pads)
        {
            Game = game;
            Pads = pads;
        }

        private static FieldInfo Field(Type type, string name)
        {
            // The lookup covers instance and static, public and non-public fields. GetField finds
            // no properties, so a property's name gives null, and the GetValue or SetValue after
            // it throws.
            return type.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
        }

        public T Get<T>(string name)
        {
            // This reads a field of the running GameClass. For a static field, the instance passed
            // is ignored.
            return (T)Field(typeof(GameClass), name).GetValue(Game);
        }

        public void Set(string name, object value)
        {
            Field(typeof(GameClass), name).SetValue(Game, value);
        }

        public static T Get<T>(object owner, string name)
        {
            return (T)Field(owner.GetType(), name).GetValue(owner);
        }

        public static void Set(object owner, string name, object value)
        {
            Field(owner.GetType(), name).SetValue(owner, value);
        }

        public bool Visible(string name)
        {
            // The named component must have a field called Visible, not a property.
            return Get<bool>(Get<object>(name), "Visible");
        }

        /// <summary>
        /// The lines the message panel shows, joined with new lines.
        /// </summary>
        public string Message
        {
            get { return string.Join("\n", Get<List<string>>(Get<object>("infoMessage"), "items")); }
        }

        /// <summary>
        /// Changes a pad and waits until the game has taken in its new state.
        /// </summary>
        private IEnumerable<object> Taken(int pad, Action change)
        {
            // Like every Driver action, this body runs only when the Script enters the iterator,
            // not when Hold or Press is called. Pad 1 is PlayerIndex.One. The packet number
            // changes once MonoGame has read a new state from SDL, and four more frames let the
            // game's own update see it.
            int packet = GamePad.GetState((PlayerIndex)(pad - 1)).PacketNumber;
            change();
            yield return (Func<bool>)(() => GamePad.GetState((PlayerIndex)(pad - 1)).PacketNumber != packet);
            yield return 4;
        }

        public IEnumerable<object> Hold(Button button, bool down, int pad = 1)
        {
            return Taken(pad, () => Pads.SetButton(pad, button, down));
        }

        public IEnumerable<object> Press(Button button, int pad = 1)
        {
            yield return Hold(button, true, pad);
            yield return Hold(button, false, pad);
        }

        public IEnumerable<object> Stick(Vector2 direction, int pad = 1)
        {
            yield return Taken(pad, () => Pads.SetLeftStick(pad, direction));
            // The stick is centred again without waiting for the packet, and six frames let that
            // state reach the game.
            Pads.SetLeftStick(pad, Vector2.Zero);
            yield return 6;
        }

        public IEnumerable<object> Presses(Button button, int count, int pad = 1)
        {
            // A count of zero presses nothing.
            for (int index = 0; index < count; index++)
                yield return Press(button, pad);
        }

        /// <summary>
        /// Waits for the pads to connect and the intro to take input, then ends it with Start on
        /// the given pad.
        /// </summary>
        public IEnumerable<object> EndIntro(int pad = 1)
        {
            // Start is pressed only once the pad reads as connected and the intro is
            // interruptible.
            yield return (Func<bool>)(() => GamePad.GetState((PlayerIndex)(pad - 1)).IsConnected && Get<Entities.Intro>("intro").Interuptable);
            yield return Press(Button.Start, pad);
        }

        /// <summary>
        /// Ends the intro and closes the trial's buy picture once it takes input, which leaves the
        /// trial main menu.
        /// </summary>
        public IEnumerable<object> ToTrialMenu()
        {
            yield return EndIntro();
            yield return (Func<bool>)(() => !Get<Huds.BuyPicture>("buyPicture").DelayActions);
            yield return Press(Button.B);
        }

        /// <summary>
        /// Selects the item at the given index of the main menu, from the top, and triggers it.
        /// </summary>
        public IEnumerable<object> Choose(int index)
        {
            // Down is pressed from wherever the selection is now, so index counts from the top
            // only when the selection is there. Index 0 presses only A.
            yield return Presses(Button.DPadDown, index);
            yield return Press(Button.A);
        }
    }
}
