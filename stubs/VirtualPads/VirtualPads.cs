// Stand-in for real gamepads, which the game reads alone and no machine here has. It attaches
// virtual SDL game controllers in the game's own process (MonoGame sees them as pads One, Two,
// ...); their buttons and left stick are set by SetButton and SetLeftStick, or follow the
// keyboard, one key set per pad (the README lists the keys).
using System;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace VirtualPads
{
    public class VirtualPads : GameComponent
    {
        /// <summary>
        /// SDL's game controller button order.
        /// </summary>
        public enum Button { A, B, X, Y, Back, Guide, Start, LeftStick, RightStick, LeftShoulder, RightShoulder, DPadUp, DPadDown, DPadLeft, DPadRight }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int AttachVirtual(int type, int axes, int buttons, int hats);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr JoystickOpen(int deviceIndex);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int SetVirtualButton(IntPtr joystick, int button, byte value);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int SetVirtualAxis(IntPtr joystick, int axis, short value);

        private static readonly Keys[][] keySets =
        {
            // A, B, X, Start, D-pad up, down, left, right, stick up, down, left, right
            new Keys[] { Keys.Z, Keys.X, Keys.C, Keys.Enter, Keys.Up, Keys.Down, Keys.Left, Keys.Right, Keys.NumPad8, Keys.NumPad2, Keys.NumPad4, Keys.NumPad6 },
            new Keys[] { Keys.Q, Keys.E, Keys.R, Keys.Space, Keys.W, Keys.S, Keys.A, Keys.D, Keys.T, Keys.G, Keys.F, Keys.H },
        };
        private static readonly Button[] keyButtons = { Button.A, Button.B, Button.X, Button.Start, Button.DPadUp, Button.DPadDown, Button.DPadLeft, Button.DPadRight };

        private SetVirtualButton setButton;
        private SetVirtualAxis setAxis;
        private IntPtr[] joysticks;
        private bool followKeyboard;

        public VirtualPads(Game game, int count, bool followKeyboard)
            : base(game)
        {
            this.followKeyboard = followKeyboard;
            // The same SDL library MonoGame has loaded, so the controllers live in its SDL.
            IntPtr sdl = (IntPtr)typeof(Game).Assembly.GetType("Sdl").GetField("NativeLibrary").GetValue(null);
            AttachVirtual attach = Function<AttachVirtual>(sdl, "SDL_JoystickAttachVirtual");
            JoystickOpen open = Function<JoystickOpen>(sdl, "SDL_JoystickOpen");
            setButton = Function<SetVirtualButton>(sdl, "SDL_JoystickSetVirtualButton");
            setAxis = Function<SetVirtualAxis>(sdl, "SDL_JoystickSetVirtualAxis");

            joysticks = new IntPtr[count];
            for (int pad = 0; pad < count; pad++)
            {
                // Type 1 is a game controller: 6 axes, 15 buttons, no hats.
                joysticks[pad] = open(attach(1, 6, 15, 0));
            }
        }

        private static T Function<T>(IntPtr library, string name)
        {
            return Marshal.GetDelegateForFunctionPointer<T>(NativeLibrary.GetExport(library, name));
        }

        /// <summary>
        /// Pads are numbered from 1, as PlayerIndex One is pad 1.
        /// </summary>
        public void SetButton(int pad, Button button, bool down)
        {
            setButton(joysticks[pad - 1], (int)button, (byte)(down ? 1 : 0));
        }

        /// <summary>
        /// Takes XNA's directions, Y up; SDL's Y axis points down.
        /// </summary>
        public void SetLeftStick(int pad, Vector2 value)
        {
            setAxis(joysticks[pad - 1], 0, (short)(value.X * 32767));
            setAxis(joysticks[pad - 1], 1, (short)(-value.Y * 32767));
        }

        public override void Update(GameTime gameTime)
        {
            if (followKeyboard)
            {
                KeyboardState keyboard = Keyboard.GetState();
                for (int pad = 1; pad <= Math.Min(joysticks.Length, keySets.Length); pad++)
                {
                    Keys[] keys = keySets[pad - 1];
                    for (int index = 0; index < keyButtons.Length; index++)
                    {
                        SetButton(pad, keyButtons[index], keyboard.IsKeyDown(keys[index]));
                    }
                    Vector2 stick = Vector2.Zero;
                    if (keyboard.IsKeyDown(keys[8])) stick.Y += 1;
                    if (keyboard.IsKeyDown(keys[9])) stick.Y -= 1;
                    if (keyboard.IsKeyDown(keys[10])) stick.X -= 1;
                    if (keyboard.IsKeyDown(keys[11])) stick.X += 1;
                    SetLeftStick(pad, stick);
                }
            }
            base.Update(gameTime);
        }
    }
}
