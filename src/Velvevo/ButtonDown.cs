/*
 * Reports which gamepad controls are held down in the most recent state passed to SetGamePadState,
 * with no timing or edge detection, so a held button reads true on every call. PadState feeds it
 * only when the controller's packet number or connection changes, so it reflects the last accepted
 * packet.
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
    public class ButtonDown : ButtonBase
    {
        /// <summary>
        /// Each face, shoulder and stick button maps straight to its XNA ButtonState; Green, Red,
        /// Blue and Yellow in ButtonBase read through these same overrides.
        /// </summary>
        public override bool A { get { return this.state.Buttons.A.Equals(ButtonState.Pressed); } }
        public override bool B { get { return this.state.Buttons.B.Equals(ButtonState.Pressed); } }
        public override bool X { get { return this.state.Buttons.X.Equals(ButtonState.Pressed); } }
        public override bool Y { get { return this.state.Buttons.Y.Equals(ButtonState.Pressed); } }

        public override bool Back { get { return this.state.Buttons.Back.Equals(ButtonState.Pressed); } }
        public override bool Start { get { return this.state.Buttons.Start.Equals(ButtonState.Pressed); } }
        public override bool LeftShoulder { get { return this.state.Buttons.LeftShoulder.Equals(ButtonState.Pressed); } }
        public override bool RightShoulder { get { return this.state.Buttons.RightShoulder.Equals(ButtonState.Pressed); } }
        public override bool LeftStickPressed { get { return this.state.Buttons.LeftStick.Equals(ButtonState.Pressed); } }
        public override bool RightStickPressed { get { return this.state.Buttons.RightStick.Equals(ButtonState.Pressed); } }

        public override bool DPadUp { get { return this.state.DPad.Up.Equals(ButtonState.Pressed); } }
        public override bool DPadRight { get { return this.state.DPad.Right.Equals(ButtonState.Pressed); } }
        public override bool DPadDown { get { return this.state.DPad.Down.Equals(ButtonState.Pressed); } }
        public override bool DPadLeft { get { return this.state.DPad.Left.Equals(ButtonState.Pressed); } }

        /// <summary>
        /// A stick direction counts as held only once its axis passes half deflection, so 0.5
        /// itself is not enough, and a diagonal at (0.6, 0.6) reports both Up and Right.
        /// </summary>
        public override bool LeftStickUp { get { return this.state.ThumbSticks.Left.Y > 0.5f; } }
        public override bool LeftStickDown { get { return this.state.ThumbSticks.Left.Y < -0.5f; } }
        public override bool LeftStickRight { get { return this.state.ThumbSticks.Left.X > 0.5f; } }
        public override bool LeftStickLeft { get { return this.state.ThumbSticks.Left.X < -0.5f; } }

        /// <summary>
        /// The right stick uses the same strict 0.5 test on each axis, independent of the left
        /// stick.
        /// </summary>
        public override bool RightStickUp { get { return this.state.ThumbSticks.Right.Y > 0.5f; } }
        public override bool RightStickDown { get { return this.state.ThumbSticks.Right.Y < -0.5f; } }
        public override bool RightStickRight { get { return this.state.ThumbSticks.Right.X > 0.5f; } }
        public override bool RightStickLeft { get { return this.state.ThumbSticks.Right.X < -0.5f; } }

    }
}
