using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using System;
namespace Velvevo
{
    /// <summary>
    /// gamepad button state checker returning only single click.
    /// </summary>
    public class ButtonReleased : ButtonBase
    {
        /// <summary>
        /// time interval
        /// </summary>
        const double limit = 50;

        /// <summary>
        /// Each time field holds the game time in milliseconds of the latest frame in which that
        /// button was seen held down, or MaxValue while no press is waiting to be reported.
        /// </summary>
        double time;		// time of now
        double timeA = double.MaxValue;		// time of A button pressed
        double timeB = double.MaxValue;
        double timeX = double.MaxValue;
        double timeY = double.MaxValue;
        double timeBack = double.MaxValue;
        double timeStart = double.MaxValue;
        double timeLeftShoulder = double.MaxValue;
        double timeRightShoulder = double.MaxValue;
        double timeLeftStick = double.MaxValue;
        double timeRightStick = double.MaxValue;
        double timeUp = double.MaxValue;
        double timeDown = double.MaxValue;
        double timeLeft = double.MaxValue;
        double timeRight = double.MaxValue;

        GamePadState previousState = new GamePadState();

        /// <summary>
        /// val GamePadState of Microsoft.Xna.Framework.Input.GamePad.GetState();.
        /// </summary>
        public override void SetGamePadState(GameTime gameTime, GamePadState state)
        {
            // The outgoing state is copied before the base class stores the new one, so
            // previousState always lags one frame behind.
            previousState = this.state;
            base.SetGamePadState(gameTime, state);
            // Presses are stamped with the same clock that the getters subtract from. Both sides
            // must stay in milliseconds for the limit to mean 50 ms.
            this.time = gameTime.TotalGameTime.TotalMilliseconds;

            // While a button is held, its stamp is refreshed every frame, so the getter cannot
            // fire until the button is released.
            if (state.Buttons.A.Equals(ButtonState.Pressed)) timeA = time;
            if (state.Buttons.B.Equals(ButtonState.Pressed)) timeB = time;
            if (state.Buttons.X.Equals(ButtonState.Pressed)) timeX = time;
            if (state.Buttons.Y.Equals(ButtonState.Pressed)) timeY = time;
            if (state.Buttons.Back.Equals(ButtonState.Pressed)) timeBack = time;
            if (state.Buttons.Start.Equals(ButtonState.Pressed)) timeStart = time;
            if (state.Buttons.LeftShoulder.Equals(ButtonState.Pressed)) timeLeftShoulder = time;
            if (state.Buttons.RightShoulder.Equals(ButtonState.Pressed)) timeRightShoulder = time;
            if (state.Buttons.LeftStick.Equals(ButtonState.Pressed)) timeLeftStick = time;
            if (state.Buttons.RightStick.Equals(ButtonState.Pressed)) timeRightStick = time;
            if (state.DPad.Up.Equals(ButtonState.Pressed)) timeUp = time;
            if (state.DPad.Down.Equals(ButtonState.Pressed)) timeDown = time;
            if (state.DPad.Left.Equals(ButtonState.Pressed)) timeLeft = time;
            if (state.DPad.Right.Equals(ButtonState.Pressed)) timeRight = time;
        }

        /// <summary>
        /// A button state just pressed.
        /// </summary>
        public override bool A
        {
            get
            {
                // This fires when the button is up and more than limit ms have passed since it was
                // last seen down. Example: last held at 1000 ms and read at 1060 ms with the
                // button released gives 60 > 50, so it is true.
                bool flg = time - timeA > limit && state.Buttons.A.Equals(ButtonState.Released);
                // Setting the stamp to MaxValue makes time - timeA hugely negative, so later reads
                // stay false until the next press re-stamps it. Reading the property consumes the
                // click, so read it at most once per frame.
                if (flg) timeA = double.MaxValue;
                return flg;
            }
        }

        /// <summary>
        /// B button state just pressed.
        /// </summary>
        public override bool B
        {
            get
            {
                // Same release-click rule as A: true once per press, then consumed.
                bool flg = time - timeB > limit && state.Buttons.B.Equals(ButtonState.Released);
                if (flg) timeB = double.MaxValue;
                return flg;
            }
        }

        /// <summary>
        /// X button state just pressed.
        /// </summary>
        public override bool X
        {
            get
            {
                bool flg = time - timeX > limit && state.Buttons.X.Equals(ButtonState.Released);
                if (flg) timeX = double.MaxValue;
                return flg;
            }
        }

        /// <summary>
        /// Y button state just pressed.
        /// </summary>
        public override bool Y
        {
            get
            {
                bool flg = time - timeY > limit && state.Buttons.Y.Equals(ButtonState.Released);
                if (flg) timeY = double.MaxValue;
                return flg;
            }
        }

        /// <summary>
        /// Back button state just pressed.
        /// </summary>
        public override bool Back
        {
            get
            {
                bool flg = time - timeBack > limit && state.Buttons.Back.Equals(ButtonState.Released);
                if (flg) timeBack = double.MaxValue;
                return flg;
            }
        }

        /// <summary>
        /// Start button state just pressed.
        /// </summary>
        public override bool Start
        {
            get
            {
                bool flg = time - timeStart > limit && state.Buttons.Start.Equals(ButtonState.Released);
                if (flg) timeStart = double.MaxValue;
                return flg;
            }
        }

        /// <summary>
        /// LeftShoulder button state just pressed.
        /// </summary>
        public override bool LeftShoulder
        {
            get
            {
                bool flg = time - timeLeftShoulder > limit && state.Buttons.LeftShoulder.Equals(ButtonState.Released);
                if (flg) timeLeftShoulder = double.MaxValue;
                return flg;
            }
        }

        /// <summary>
        /// RightShoulder button state just pressed.
        /// </summary>
        public override bool RightShoulder
        {
            get
            {
                // Same release-click rule as A. The stamp for this button is refreshed only in
                // SetGamePadState.
                bool flg = time - timeRightShoulder > limit && state.Buttons.RightShoulder.Equals(ButtonState.Released);
                if (flg) timeRightShoulder = double.MaxValue;
                return flg;
            }
        }

        /// <summary>
        /// LeftStick button state just pressed.
        /// </summary>
        public override bool LeftStickPressed
        {
            get
            {
                bool flg = time - timeLeftStick > limit && state.Buttons.LeftStick.Equals(ButtonState.Released);
                if (flg) timeLeftStick = double.MaxValue;
                return flg;
            }
        }

        /// <summary>
        /// RightStick button state just pressed.
        /// </summary>
        public override bool RightStickPressed
        {
            get
            {
                bool flg = time - timeRightStick > limit && state.Buttons.RightStick.Equals(ButtonState.Released);
                if (flg) timeRightStick = double.MaxValue;
                return flg;
            }
        }

        /// <summary>
        /// DUp button state just pressed.
        /// </summary>
        public override bool DPadUp
        {
            get
            {
                // The DPad directions follow the same release-click rule as the face buttons.
                bool flg = time - timeUp > limit && state.DPad.Up.Equals(ButtonState.Released);
                if (flg) timeUp = double.MaxValue;
                return flg;
            }
        }
        /// <summary>
        /// DPad Right button state just pressed.
        /// </summary>
        public override bool DPadRight
        {
            get
            {
                bool flg = time - timeRight > limit && state.DPad.Right.Equals(ButtonState.Released);
                if (flg) timeRight = double.MaxValue;
                return flg;
            }
        }
        /// <summary>
        /// DPad Down button state just pressed.
        /// </summary>
        public override bool DPadDown
        {
            get
            {
                bool flg = time - timeDown > limit && state.DPad.Down.Equals(ButtonState.Released);
                if (flg) timeDown = double.MaxValue;
                return flg;
            }
        }
        /// <summary>
        /// DPad Left button state just pressed.
        /// </summary>
        public override bool DPadLeft
        {
            get
            {
                bool flg = time - timeLeft > limit && state.DPad.Left.Equals(ButtonState.Released);
                if (flg) timeLeft = double.MaxValue;
                return flg;
            }
        }
    }
}
