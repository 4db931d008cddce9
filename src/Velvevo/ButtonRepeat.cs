/*
 * Turns gamepad input into auto-repeating presses. A held button, or a stick pushed past half its
 * range, reports true once, then again each time more than IntervalMS milliseconds have passed,
 * and starts over as soon as it is let go. SetGamePadState must be called once per frame before
 * the getters are read, since it stamps the current time and clears the timers of released
 * controls. Reading a getter has an effect: a true result stamps the current time, so a second
 * read in the same frame returns false. IntervalMS is a public field, and a change applies from
 * the next read.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using System;
namespace Velvevo
{
    /// <summary>
    /// gamepad button state checker returning aut-repeat click.
    /// </summary>
    public class ButtonRepeat : ButtonBase
    {
        /// <summary>
        /// Total game time in milliseconds from the latest SetGamePadState call; every getter
        /// measures against it.
        /// </summary>
        double time;		// time of now
        /// <summary>
        /// Each timer holds the game time of that control's last true report, or 0 after a frame in
        /// which it was released. A timer of 0 makes the next press report at once, as long as game
        /// time is past IntervalMS.
        /// </summary>
        double timeA;		// time of A button pressed
        double timeB;
        double timeX;
        double timeY;
        double timeBack;
        double timeStart;
        double timeLeftShoulder;
        double timeRightShoulder;
        double timeLeftStick;
        double timeRightStick;
        double timeUp;
        double timeDown;
        double timeLeft;
        double timeRight;
        /// <summary>
        /// Stick direction timers work the same way, and the two directions of one axis share one
        /// reset condition below.
        /// </summary>
        double timeLeftStickUp;
        double timeLeftStickDown;
        double timeLeftStickLeft;
        double timeLeftStickRight;
        double timeRightStickUp;
        double timeRightStickDown;
        double timeRightStickLeft;
        double timeRightStickRight;

        /// <summary>
        /// IntervalMS of holding button.
        /// </summary>
        public double IntervalMS = 500;

        /// <summary>
        /// val GamePadState of Microsoft.Xna.Framework.Input.GamePad.GetState();.
        /// </summary>
        public override void SetGamePadState(GameTime gameTime, GamePadState state)
        {
            // The base call runs before the time is taken, and the getters then test the inherited
            // state.
            base.SetGamePadState(gameTime, state);
            this.time = gameTime.TotalGameTime.TotalMilliseconds;

            // Clearing the timer on release is what lets a fresh press report immediately instead
            // of waiting out the rest of the interval.
            if (state.Buttons.A.Equals(ButtonState.Released)) timeA = 0;
            if (state.Buttons.B.Equals(ButtonState.Released)) timeB = 0;
            if (state.Buttons.X.Equals(ButtonState.Released)) timeX = 0;
            if (state.Buttons.Y.Equals(ButtonState.Released)) timeY = 0;
            if (state.Buttons.Back.Equals(ButtonState.Released)) timeBack = 0;
            if (state.Buttons.Start.Equals(ButtonState.Released)) timeStart = 0;
            if (state.Buttons.LeftShoulder.Equals(ButtonState.Released)) timeLeftShoulder = 0;
            if (state.Buttons.RightShoulder.Equals(ButtonState.Released)) timeRightShoulder = 0;
            if (state.Buttons.LeftStick.Equals(ButtonState.Released)) timeLeftStick = 0;
            if (state.Buttons.RightStick.Equals(ButtonState.Released)) timeRightStick = 0;
            if (state.DPad.Up.Equals(ButtonState.Released)) timeUp = 0;
            if (state.DPad.Down.Equals(ButtonState.Released)) timeDown = 0;
            if (state.DPad.Left.Equals(ButtonState.Released)) timeLeft = 0;
            if (state.DPad.Right.Equals(ButtonState.Released)) timeRight = 0;
            // A stick axis counts as released inside a dead zone of 0.2 either way, but the
            // getters need more than 0.5. Between 0.2 and 0.5 the timer is neither cleared nor
            // restamped, so a stick eased back and pushed out again still waits out the interval.
            if (Math.Abs(state.ThumbSticks.Left.Y) < 0.2f) timeLeftStickUp = 0;
            if (Math.Abs(state.ThumbSticks.Left.Y) < 0.2f) timeLeftStickDown = 0;
            if (Math.Abs(state.ThumbSticks.Left.X) < 0.2f) timeLeftStickRight = 0;
            if (Math.Abs(state.ThumbSticks.Left.X) < 0.2f) timeLeftStickLeft = 0;
            // Same dead zone for the right stick; these resets run on every call, before any
            // getter is read.
            if (Math.Abs(state.ThumbSticks.Right.Y) < 0.2f) timeRightStickUp = 0;
            if (Math.Abs(state.ThumbSticks.Right.Y) < 0.2f) timeRightStickDown = 0;
            if (Math.Abs(state.ThumbSticks.Right.X) < 0.2f) timeRightStickRight = 0;
            if (Math.Abs(state.ThumbSticks.Right.X) < 0.2f) timeRightStickLeft = 0;
        }

        /// <summary>
        /// A button state pressed.
        /// </summary>
        public override bool A
        {
            get
            {
                // With IntervalMS 500, a press at 1000 ms finds the timer at 0, so 1000 - 0 > 500
                // and A is true, with the timer set to 1000. At 1400 the gap is 400 and A is
                // false. At 1516 the gap is 516, so A is true again and the timer becomes 1516.
                bool flg = time - timeA > IntervalMS && state.Buttons.A.Equals(ButtonState.Pressed);
                // Stamping only on a true result makes the interval run from the last report, not
                // from the press.
                if (flg) timeA = time;
                return flg;
            }
        }
        /// <summary>
        /// B button state pressed.
        /// </summary>
        public override bool B
        {
            // B and the buttons below follow the same rule as A, each with its own timer.
            get { bool flg = time - timeB > IntervalMS && state.Buttons.B.Equals(ButtonState.Pressed);
                  if (flg) timeB = time;
                  return flg;
            }
        }
        /// <summary>
        /// X button state pressed.
        /// </summary>
        public override bool X
        {
            get { bool flg = time - timeX > IntervalMS && state.Buttons.X.Equals(ButtonState.Pressed);
                  if (flg) timeX = time;
                  return flg;
            }
        }
        /// <summary>
        /// Y button state pressed.
        /// </summary>
        public override bool Y
        {
            get { bool flg = time - timeY > IntervalMS && state.Buttons.Y.Equals(ButtonState.Pressed);
                  if (flg) timeY = time;
                  return flg;
            }
        }
        /// <summary>
        /// Back button state pressed.
        /// </summary>
        public override bool Back
        {
            get { bool flg = time - timeBack > IntervalMS && state.Buttons.Back.Equals(ButtonState.Pressed);
                  if (flg) timeBack = time;
                  return flg;
            }
        }
        /// <summary>
        /// Start button state pressed.
        /// </summary>
        public override bool Start
        {
            // Start repeats like the others, so a held Start reports again after each interval.
            get { bool flg = time - timeStart > IntervalMS && state.Buttons.Start.Equals(ButtonState.Pressed);
                  if (flg) timeStart = time;
                  return flg;
            }
        }
        /// <summary>
        /// LeftShoulder button state pressed.
        /// </summary>
        public override bool LeftShoulder
        {
            get { bool flg = time - timeLeftShoulder > IntervalMS && state.Buttons.LeftShoulder.Equals(ButtonState.Pressed);
                  if (flg) timeLeftShoulder = time;
                  return flg;
            }
        }
        /// <summary>
        /// RightShoulder button state pressed.
        /// </summary>
        public override bool RightShoulder
        {
            get { bool flg = time - timeRightShoulder > IntervalMS && state.Buttons.RightShoulder.Equals(ButtonState.Pressed);
                  if (flg) timeRightShoulder = time;
                  return flg;
            }
        }
        /// <summary>
        /// LeftStick button state pressed.
        /// </summary>
        public override bool LeftStickPressed
        {
            // The stick clicks have timers of their own, separate from the stick directions
            // further down.
            get { bool flg = time - timeLeftStick > IntervalMS && state.Buttons.LeftStick.Equals(ButtonState.Pressed);
                  if (flg) timeLeftStick = time;
                  return flg;
            }
        }
        /// <summary>
        /// RightStick button state pressed.
        /// </summary>
        public override bool RightStickPressed
        {
            get { bool flg = time - timeRightStick > IntervalMS && state.Buttons.RightStick.Equals(ButtonState.Pressed);
                  if (flg) timeRightStick = time;
                  return flg;
            }
        }
        /// <summary>
        /// DUp button state pressed.
        /// </summary>
        public override bool DPadUp
        {
            // The D-pad directions repeat the same way and are independent, so holding two at once
            // reports both.
            get { bool flg = time - timeUp > IntervalMS && state.DPad.Up.Equals(ButtonState.Pressed);
                  if (flg) timeUp = time;
                  return flg;
            }
        }
        /// <summary>
        /// DPad Right button state pressed.
        /// </summary>
        public override bool DPadRight
        {
            get { bool flg = time - timeRight > IntervalMS && state.DPad.Right.Equals(ButtonState.Pressed);
                  if (flg) timeRight = time;
                  return flg;
            }
        }
        /// <summary>
        /// DPad Down button state pressed.
        /// </summary>
        public override bool DPadDown
        {
            get { bool flg = time - timeDown > IntervalMS && state.DPad.Down.Equals(ButtonState.Pressed);
                  if (flg) timeDown = time;
                  return flg;
            }
        }
        /// <summary>
        /// DPad Left button state pressed.
        /// </summary>
        public override bool DPadLeft
        {
            get { bool flg = time - timeLeft > IntervalMS && state.DPad.Left.Equals(ButtonState.Pressed);
                  if (flg) timeLeft = time;
                  return flg;
            }
        }
        /// <summary>
        /// LeftStick Up.
        /// </summary>
        public override bool LeftStickUp
        {
            get
            {
                // Reports only beyond 0.5 upward. With the default IntervalMS, a stick held fully
                // up from 2000 ms reports at 2000, then at the first frame whose gap exceeds 500,
                // such as 2516.
                bool flg = time - timeLeftStickUp > IntervalMS && state.ThumbSticks.Left.Y > 0.5F;
                if (flg) timeLeftStickUp = time;
                return flg;
            }
        }
        /// <summary>
        /// LeftStick Down.
        /// </summary>
        public override bool LeftStickDown
        {
            get
            {
                // Down mirrors Up, with the threshold at -0.5.
                bool flg = time - timeLeftStickDown > IntervalMS && state.ThumbSticks.Left.Y < -0.5F;
                if (flg) timeLeftStickDown = time;
                return flg;
            }
        }
        /// <summary>
        /// LeftStick Right.
        /// </summary>
        public override bool LeftStickRight
        {
            get
            {
                // Horizontal directions use the same 0.5 threshold on X.
                bool flg = time - timeLeftStickRight > IntervalMS && state.ThumbSticks.Left.X > 0.5F;
                if (flg) timeLeftStickRight = time;
                return flg;
            }
        }
        /// <summary>
        /// LeftStick Left.
        /// </summary>
        public override bool LeftStickLeft
        {
            get
            {
                bool flg = time - timeLeftStickLeft > IntervalMS && state.ThumbSticks.Left.X < -0.5F;
                if (flg) timeLeftStickLeft = time;
                return flg;
            }
        }
        /// <summary>
        /// RightStick Up.
        /// </summary>
        public override bool RightStickUp
        {
            get
            {
                // The right stick uses the same thresholds and timing as the left.
                bool flg = time - timeRightStickUp > IntervalMS && state.ThumbSticks.Right.Y > 0.5F;
                if (flg) timeRightStickUp = time;
                return flg;
            }
        }
        /// <summary>
        /// RightStick Down.
        /// </summary>
        public override bool RightStickDown
        {
            get
            {
                bool flg = time - timeRightStickDown > IntervalMS && state.ThumbSticks.Right.Y < -0.5F;
                if (flg) timeRightStickDown = time;
                return flg;
            }
        }
        /// <summary>
        /// RightStick Right.
        /// </summary>
        public override bool RightStickRight
        {
            get
            {
                bool flg = time - timeRightStickRight > IntervalMS && state.ThumbSticks.Right.X > 0.5F;
                if (flg) timeRightStickRight = time;
                return flg;
            }
        }
        /// <summary>
        /// RightStick Left.
        /// </summary>
        public override bool RightStickLeft
        {
            get
            {
                // Reports when X is below -0.5; the timer is cleared only once the absolute value
                // of X falls under 0.2.
                bool flg = time - timeRightStickLeft > IntervalMS && state.ThumbSticks.Right.X < -0.5F;
                if (flg) timeRightStickLeft = time;
                return flg;
            }
        }
    }
}
