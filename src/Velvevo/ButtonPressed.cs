/*
 * Turns held gamepad controls into one-shot presses: each control reads true once per press, and
 * only after the press has lasted more than 50 ms of game time. SetGamePadState records the
 * current time and, for every control seen released or every stick axis near centre, stamps that
 * control's timestamp with it. A getter fires when the control is down and its stamp is more than
 * 50 ms old, then parks the stamp at Double.MaxValue so later reads stay false until a released
 * sample restamps it. Reading a property therefore changes state.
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
    public class ButtonPressed : ButtonBase
    {


        /// <summary>
        /// Minimum gap in milliseconds between the last released sample and the current one before
        /// a press is reported; the test is strictly greater, so a gap of exactly 50 ms does not
        /// fire.
        /// </summary>
        const double limit = 50;
        /// <summary>
        /// Holds the state given on the call before the most recent SetGamePadState.
        /// </summary>
        GamePadState previousState = new GamePadState();

        /// <summary>
        /// Total game time in milliseconds at the latest SetGamePadState; it only advances when
        /// that method runs, so repeated reads within one frame see the same value.
        /// </summary>
        double time = 0;

        /// <summary>
        /// Per-control stamps: the time of the last sample where the control was released, or
        /// Double.MaxValue once its current press has been reported. Starting at 0 means a control
        /// already held at the first sample can fire once time passes 50 ms.
        /// </summary>
        double timeA = 0;
        double timeB = 0;
        double timeX = 0;
        double timeY = 0;
        double timeBack = 0;
        double timeStart = 0;
        double timeLeftShoulder = 0;
        double timeRightShoulder = 0;
        double timeLeftStick = 0;
        double timeRightStick = 0;

        double timeUp = 0;
        double timeDown = 0;
        double timeLeft = 0;
        double timeRight = 0;

        /// <summary>
        /// Opposite stick directions keep separate stamps, so Up and Down on one axis latch
        /// independently even though they are refreshed together.
        /// </summary>
        double timeLeftStickUp = 0;
        double timeLeftStickDown = 0;
        double timeLeftStickLeft = 0;
        double timeLeftStickRight = 0;

        double timeRightStickUp = 0;
        double timeRightStickDown = 0;
        double timeRightStickLeft = 0;
        double timeRightStickRight = 0;

        /// <summary>
        /// Must run before the getters are read each update; previousState has to be copied before
        /// the base call overwrites state.
        /// </summary>
        public override void SetGamePadState(GameTime gameTime, GamePadState state)
        {
            this.previousState = this.state;
            base.SetGamePadState(gameTime, state);
            // The press window is measured against this value, so only game time counts, not how
            // often the getters are polled.
            this.time = gameTime.TotalGameTime.TotalMilliseconds;
            // A released button re-arms its latch: if A is seen released at 1000 ms and then held
            // at 1017, 1033 and 1067 ms, the gaps are 17, 33 and 67, so A first reads true at
            // 1067.
            if (this.state.Buttons.A.Equals(ButtonState.Released)) { this.timeA = time; }
            if (this.state.Buttons.B.Equals(ButtonState.Released)) { this.timeB = time; }
            if (this.state.Buttons.X.Equals(ButtonState.Released)) { this.timeX = time; }
            if (this.state.Buttons.Y.Equals(ButtonState.Released)) { this.timeY = time; }

            if (this.state.Buttons.Back.Equals(ButtonState.Released)) { this.timeBack = time; }
            if (this.state.Buttons.Start.Equals(ButtonState.Released)) { this.timeStart = time; }
            if (this.state.Buttons.LeftShoulder.Equals(ButtonState.Released)) { this.timeLeftShoulder = time; }
            if (this.state.Buttons.RightShoulder.Equals(ButtonState.Released)) { this.timeRightShoulder = time; }
            if (this.state.Buttons.LeftStick.Equals(ButtonState.Released)) { this.timeLeftStick = time; }
            if (this.state.Buttons.RightStick.Equals(ButtonState.Released)) { this.timeRightStick = time; }

            if (this.state.DPad.Up.Equals(ButtonState.Released)) { this.timeUp = time; }
            if (this.state.DPad.Down.Equals(ButtonState.Released)) { this.timeDown = time; }
            if (this.state.DPad.Left.Equals(ButtonState.Released)) { this.timeLeft = time; }
            if (this.state.DPad.Right.Equals(ButtonState.Released)) { this.timeRight = time; }

            // An axis re-arms only when it returns within 0.2 of centre, while a direction fires
            // only beyond 0.5; between the bands neither happens, so Y moving 0.1, 0.3, 0.6, 0.3,
            // 0.6 with enough time between samples reports Up once, because 0.3 never re-arms it.
            if (Math.Abs(this.state.ThumbSticks.Left.Y) < 0.2f) { this.timeLeftStickUp = time; }
            if (Math.Abs(this.state.ThumbSticks.Left.Y) < 0.2f) { this.timeLeftStickDown = time; }
            if (Math.Abs(this.state.ThumbSticks.Left.X) < 0.2f) { this.timeLeftStickRight = time; }
            if (Math.Abs(this.state.ThumbSticks.Left.X) < 0.2f) { this.timeLeftStickLeft = time; }

            if (Math.Abs(this.state.ThumbSticks.Right.Y) < 0.2f) { this.timeRightStickUp = time; }
            if (Math.Abs(this.state.ThumbSticks.Right.Y) < 0.2f) { this.timeRightStickDown = time; }
            if (Math.Abs(this.state.ThumbSticks.Right.X) < 0.2f) { this.timeRightStickRight = time; }
            if (Math.Abs(this.state.ThumbSticks.Right.X) < 0.2f) { this.timeRightStickLeft = time; }
        }

        /// <summary>
        /// Subtracting Double.MaxValue gives a huge negative gap, so after a true read the same
        /// press stays false until a released sample restamps timeA; a second read in the same
        /// frame also returns false. Green in ButtonBase reads this getter and shares the latch.
        /// </summary>
        public override bool A { get { bool value = ((time - timeA) > limit) && this.state.Buttons.A.Equals(ButtonState.Pressed); if (value) { this.timeA = Double.MaxValue; } return value; } }
        public override bool B { get { bool value = ((time - timeB) > limit) && this.state.Buttons.B.Equals(ButtonState.Pressed); if (value) { this.timeB = Double.MaxValue; } return value; } }
        public override bool X { get { bool value = ((time - timeX) > limit) && this.state.Buttons.X.Equals(ButtonState.Pressed); if (value) { this.timeX = Double.MaxValue; } return value; } }
        public override bool Y { get { bool value = ((time - timeY) > limit) && this.state.Buttons.Y.Equals(ButtonState.Pressed); if (value) { this.timeY = Double.MaxValue; } return value; } }

        public override bool Back { get { bool value = ((time - timeBack) > limit) && this.state.Buttons.Back.Equals(ButtonState.Pressed); if (value) { this.timeBack = Double.MaxValue; } return value; } }
        public override bool Start { get { bool value = ((time - timeStart) > limit) && this.state.Buttons.Start.Equals(ButtonState.Pressed); if (value) { this.timeStart = Double.MaxValue; } return value; } }
        public override bool LeftShoulder { get { bool value = ((time - timeLeftShoulder) > limit) && this.state.Buttons.LeftShoulder.Equals(ButtonState.Pressed); if (value) { this.timeLeftShoulder = Double.MaxValue; } return value; } }
        public override bool RightShoulder { get { bool value = ((time - timeRightShoulder) > limit) && this.state.Buttons.RightShoulder.Equals(ButtonState.Pressed); if (value) { this.timeRightShoulder = Double.MaxValue; } return value; } }
        public override bool LeftStickPressed { get { bool value = ((time - timeLeftStick) > limit) && this.state.Buttons.LeftStick.Equals(ButtonState.Pressed); if (value) { this.timeLeftStick = Double.MaxValue; } return value; } }
        public override bool RightStickPressed { get { bool value = ((time - timeRightStick) > limit) && this.state.Buttons.RightStick.Equals(ButtonState.Pressed); if (value) { this.timeRightStick = Double.MaxValue; } return value; } }

        /// <summary>
        /// D-pad directions follow the same latch, each with its own stamp.
        /// </summary>
        public override bool DPadUp { get { bool value = ((time - timeUp) > limit) && this.state.DPad.Up.Equals(ButtonState.Pressed); if (value) { this.timeUp = Double.MaxValue; } return value; } }
        public override bool DPadRight { get { bool value = ((time - timeRight) > limit) && this.state.DPad.Right.Equals(ButtonState.Pressed); if (value) { this.timeRight = Double.MaxValue; } return value; } }
        public override bool DPadDown { get { bool value = ((time - timeDown) > limit) && this.state.DPad.Down.Equals(ButtonState.Pressed); if (value) { this.timeDown = Double.MaxValue; } return value; } }
        public override bool DPadLeft { get { bool value = ((time - timeLeft) > limit) && this.state.DPad.Left.Equals(ButtonState.Pressed); if (value) { this.timeLeft = Double.MaxValue; } return value; } }

        /// <summary>
        /// Stick directions fire past plus or minus 0.5, using stamps that are refreshed only while
        /// the axis sits inside plus or minus 0.2.
        /// </summary>
        public override bool LeftStickUp { get { bool value = ((time - timeLeftStickUp) > limit) && this.state.ThumbSticks.Left.Y > 0.5f; if (value) { this.timeLeftStickUp = Double.MaxValue; } return value; } }
        public override bool LeftStickDown { get { bool value = ((time - timeLeftStickDown) > limit) && this.state.ThumbSticks.Left.Y < -0.5f; if (value) { this.timeLeftStickDown = Double.MaxValue; } return value; } }
        public override bool LeftStickRight { get { bool value = ((time - timeLeftStickRight) > limit) && this.state.ThumbSticks.Left.X > 0.5f; if (value) { this.timeLeftStickRight = Double.MaxValue; } return value; } }
        public override bool LeftStickLeft { get { bool value = ((time - timeLeftStickLeft) > limit) && this.state.ThumbSticks.Left.X < -0.5f; if (value) { this.timeLeftStickLeft = Double.MaxValue; } return value; } }

        public override bool RightStickUp { get { bool value = ((time - timeRightStickUp) > limit) && this.state.ThumbSticks.Right.Y > 0.5f; if (value) { this.timeRightStickUp = Double.MaxValue; } return value; } }
        public override bool RightStickDown { get { bool value = ((time - timeRightStickDown) > limit) && this.state.ThumbSticks.Right.Y < -0.5f; if (value) { this.timeRightStickDown = Double.MaxValue; } return value; } }
        public override bool RightStickRight { get { bool value = ((time - timeRightStickRight) > limit) && this.state.ThumbSticks.Right.X > 0.5f; if (value) { this.timeRightStickRight = Double.MaxValue; } return value; } }
        public override bool RightStickLeft { get { bool value = ((time - timeRightStickLeft) > limit) && this.state.ThumbSticks.Right.X < -0.5f; if (value) { this.timeRightStickLeft = Double.MaxValue; } return value; } }
    }
}
