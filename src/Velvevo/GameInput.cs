/*
 * Polls four XNA gamepads and exposes each through a PadState, reachable from a lazily created
 * shared instance or by index. Update must run once per frame; it calls _Update on every pad,
 * which reads GamePad.GetState and passes the new state to that pad's ButtonBase views when the
 * packet or connection changed. The views then answer held, not-held and one-shot questions from
 * that stored state, while PadState itself gives raw and deadzone-corrected stick and trigger
 * values.
 */
namespace Velvevo
{
    using System;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Input;

    /// <summary>
    /// Esta classe irá conter os controles do jogo, o que será atribuido aos
    /// comandos do GamePad do Xna
    /// </summary>
    public class GameInput
    {
        #region Singleton

        /// <summary>
        /// Created on the first read of Instance and kept for the rest of the run.
        /// </summary>
        static GameInput instance;
        #endregion
        PadState pad1;
        PadState pad2;
        PadState pad3;
        PadState pad4;

        /// <summary>
        /// PadIndexer resolves pads through the static Instance, not through the GameInput that
        /// owns it, so a second GameInput made with the public constructor still indexes the shared
        /// pads.
        /// </summary>
        PadIndexer padIndexer = new PadIndexer();

        /// <summary>
        /// Each PadState polls its controller in its own constructor, so the pads hold a state
        /// before the first Update.
        /// </summary>
        public GameInput()
        {
            pad1 = new PadState(PlayerIndex.One);
            pad2 = new PadState(PlayerIndex.Two);
            pad3 = new PadState(PlayerIndex.Three);
            pad4 = new PadState(PlayerIndex.Four);
        }

        #region Properties

        /// <summary>
        /// Gets the instance of the input handler.
        /// </summary>
        public static GameInput Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GameInput();
                }

                return instance;
            }
        }


        public PadState Pad1
        {
            get { return pad1; }
        }



        public PadState Pad2
        {
            get { return pad2; }
        }

        public PadState Pad3
        {
            get { return pad3; }
        }

        public PadState Pad4
        {
            get { return pad4; }
        }

        public PadIndexer Pad
        {
            get { return padIndexer; }
        }


        #endregion

        #region Methods

        /// <summary>
        /// Updates the input state. Active Playerscreen must report this every frame.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            // Pads are independent, so the order of these calls does not change their results.
            pad1._Update(gameTime);
            pad2._Update(gameTime);
            pad3._Update(gameTime);
            pad4._Update(gameTime);
        }


        #endregion

        public class PadIndexer
        {
            public PadState this[PlayerIndex index]
            {
                get
                {
                    // Any PlayerIndex value outside One to Four falls back to Pad1 instead of
                    // throwing.
                    switch (index)
                    {
                        case PlayerIndex.One: return Instance.Pad1;
                        case PlayerIndex.Two: return Instance.Pad2;
                        case PlayerIndex.Three: return Instance.Pad3;
                        case PlayerIndex.Four: return Instance.Pad4;
                        default: return Instance.Pad1;
                    }
                }
            }

            public PadState this[int index]
            {
                get
                {
                    // The integer form is 1-based: 1 to 4 map to the pads, and anything else,
                    // including 0 or 5, returns Pad1.
                    switch (index)
                    {
                        case 1: return Instance.Pad1;
                        case 2: return Instance.Pad2;
                        case 3: return Instance.Pad3;
                        case 4: return Instance.Pad4;
                        default: return Instance.Pad1;
                    }
                }
            }


        }

        /// <summary>
        /// State of one controller. The state and lastState fields only change when the controller
        /// reports a new packet number, or is plugged in or out.
        /// </summary>
        public class PadState
        {
            /// <summary>
            /// Inner bound used by the corrected stick properties; with the 0.76 outer bound the
            /// usable span is 0.52.
            /// </summary>
            const float deadzone = 0.24f;

            private PlayerIndex playerIndex;

            public PlayerIndex PlayerIndex
            {
                get { return playerIndex; }

            }


            private GamePadState state = new GamePadState();
            private GamePadState lastState = new GamePadState();

            /// <summary>
            /// Each pad has its own view instances, so a ButtonPressed latch on one pad never
            /// affects another.
            /// </summary>
            public ButtonBase ButtonUp = new ButtonUp();
            public ButtonBase ButtonDown = new ButtonDown();
            public ButtonBase ButtonPressed = new ButtonPressed();
            public ButtonBase ButtonReleased = new ButtonReleased();
            /// <summary>
            /// Unlike the other four views, ButtonRepeat is handed every polled state, including
            /// ones whose packet number has not changed.
            /// </summary>
            public ButtonRepeat ButtonRepeat = new ButtonRepeat();

            public PadState(PlayerIndex playerIndex)
            {
                this.playerIndex = playerIndex;
                // A fresh GameTime is passed here, so this first poll does not carry the game's
                // running time.
                _Update(new GameTime());
            }

            /// <summary>
            /// Returns true when the controller reported a new packet or was connected or
            /// disconnected; only then do lastState, state and the four views move forward.
            /// </summary>
            public bool _Update(GameTime gameTime)
            {
                var newState = GamePad.GetState(playerIndex);
                this.ButtonRepeat.SetGamePadState(gameTime,newState);

                // An unchanged packet number and connection mean the controller reports nothing new.
                // The held state is then kept, and Changed stays as it was.
                if (newState.PacketNumber != state.PacketNumber || newState.IsConnected != state.IsConnected)
                {
                    this.lastState = state;
                    this.state = newState;
                    this.ButtonUp.SetGamePadState(gameTime, newState);
                    this.ButtonDown.SetGamePadState(gameTime, newState);
                    this.ButtonPressed.SetGamePadState(gameTime, newState);
                    this.ButtonReleased.SetGamePadState(gameTime, newState);
                    
                    return true;
                }
                return false;
            }

            public Vector2 LeftStick
            {
                get { return this.state.ThumbSticks.Left; }
            }


            /// <summary>
            /// Clamps the magnitude into the low to high band, rescales it to 0..1 and restores the
            /// sign; highDeadzone must exceed lowDeadzone. With 0.24 and 0.76: 0.1 becomes 0, 0.5
            /// becomes (0.5 - 0.24) / 0.52 = 0.5, -0.9 becomes -1, and 0 stays 0 because its sign
            /// is 0.
            /// </summary>
            private float DeadzoneCorrect(float lowDeadzone, float highDeadzone, float value)
            {
                float sign = (float)System.Math.Sign(value);
                value = System.Math.Abs(value);
                value = System.Math.Max(lowDeadzone, value);
                value = System.Math.Min(highDeadzone, value);

                float range = highDeadzone - lowDeadzone;
                value = (value - lowDeadzone) / range;

                return sign * value;
            }

            /// <summary>
            /// Corrected axes are recomputed on each read from the held state, so they only change
            /// when _Update accepts a new packet.
            /// </summary>
            public float LeftStickDeadzoneCorrectedX
            {
                get { return DeadzoneCorrect(deadzone, 0.76f, this.state.ThumbSticks.Left.X); }
            }
            public float LeftStickDeadzoneCorrectedY
            {
                get { return DeadzoneCorrect(deadzone, 0.76f, this.state.ThumbSticks.Left.Y); }
            }

            public float RightStickDeadzoneCorrectedX
            {
                get { return DeadzoneCorrect(deadzone, 0.76f, this.state.ThumbSticks.Right.X); }
            }
            public float RightStickDeadzoneCorrectedY
            {
                get { return DeadzoneCorrect(deadzone, 0.76f, this.state.ThumbSticks.Right.Y); }
            }

            public Vector2 RightStick
            {
                get { return this.state.ThumbSticks.Right; }
            }

            public float LeftTrigger
            {
                get { return this.state.Triggers.Left; }
            }

            public float RightTrigger
            {
                get { return this.state.Triggers.Right; }
            }

            public bool IsConnected
            {
                get { return this.state.IsConnected; }
            }

            /// <summary>
            /// True while the two held states carry different packet numbers; a connection change
            /// that keeps the same packet number leaves it false.
            /// </summary>
            public bool Changed
            {
                get { return !(state.PacketNumber == lastState.PacketNumber); }
            }

            /// <summary>
            /// Passes straight to XNA for this pad's player index, whether or not the pad is
            /// connected.
            /// </summary>
            public void SetVibration(float leftMotor, float rightMotor)
            {
                GamePad.SetVibration(this.playerIndex, leftMotor, rightMotor);
            }
        }

    }
    /// <summary>
    /// Stores the state it is given and returns false for every control; subclasses override the
    /// getters to read that stored state.
    /// </summary>
    public class ButtonBase
    {
        protected GamePadState state;

        public virtual void SetGamePadState(GameTime gameTime, GamePadState state)
        {
            this.state = state;
        }

        public virtual bool A { get { return false; } }
        public virtual bool B { get { return false; } }
        public virtual bool X { get { return false; } }
        public virtual bool Y { get { return false; } }
        /// <summary>
        /// The colour names read through the virtual A, B, X and Y getters, so on ButtonPressed
        /// they consume the same one-shot press as the letters.
        /// </summary>
        public bool Green {
            get
            {
                return A;
            }
        }
        public bool Red {
            get
            {
                return B;
            }
        }
        public bool Blue
        {
            get
            {
                return X;
            }
        }
        public bool Yellow
        {
            get
            {
                return Y;
            }
        }

        public virtual bool Back { get { return false; } }
        public virtual bool Start { get { return false; } }
        public virtual bool LeftShoulder { get { return false; } }
        public virtual bool RightShoulder { get { return false; } }
        public virtual bool LeftStickPressed { get { return false; } }
        public virtual bool RightStickPressed { get { return false; } }

        public virtual bool DPadUp { get { return false; } }
        public virtual bool DPadRight { get { return false; } }
        public virtual bool DPadDown { get { return false; } }
        public virtual bool DPadLeft { get { return false; } }

        public virtual bool LeftStickUp { get { return false; } }
        public virtual bool LeftStickDown { get { return false; } }
        public virtual bool LeftStickRight { get { return false; } }
        public virtual bool LeftStickLeft { get { return false; } }

        public virtual bool RightStickUp { get { return false; } }
        public virtual bool RightStickDown { get { return false; } }
        public virtual bool RightStickRight { get { return false; } }
        public virtual bool RightStickLeft { get { return false; } }
    }
}
