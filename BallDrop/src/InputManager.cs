using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace BallDrop
{
    /// <summary>
    /// Keeps last frame's and this frame's state of the pads and the keyboard. A query is
    /// "triggered" when its button is pressed now and was not on the last frame. The keyboard
    /// stands in for the controlling player's pad: each pad query is also true when its key is
    /// newly pressed.
    /// </summary>
    public class InputManager : GameComponent
    {
        /// <summary>
        /// How far the left stick must be pushed to count as a press.
        /// </summary>
        public static readonly float StickThreshold = 0.5f;

        public static readonly Keys AKey = Keys.Enter;
        public static readonly Keys BKey = Keys.Back;
        public static readonly Keys XKey = Keys.X;
        public static readonly Keys YKey = Keys.Y;
        public static readonly Keys StartKey = Keys.Escape;
        public static readonly Keys BackKey = Keys.Tab;
        public static readonly Keys LeftShoulderKey = Keys.PageUp;
        public static readonly Keys RightShoulderKey = Keys.PageDown;
        public static readonly Keys LeftTriggerKey = Keys.Home;
        public static readonly Keys RightTriggerKey = Keys.End;

        GamePadState[] currentGamePadStates = new GamePadState[4];
        GamePadState[] lastGamePadStates = new GamePadState[4];
        KeyboardState currentKeyboardState;
        KeyboardState lastKeyboardState;
        PlayerIndex controllingPlayer = PlayerIndex.One;
        bool gamePadWasConnected = false;

        /// <summary>
        /// False only when the controlling player's pad was in use and has been disconnected.
        /// </summary>
        public bool gamepadConnected = true;

        public InputManager(Game game)
            : base(game)
        {
        }

        /// <summary>
        /// The player whose pad drives the menus, set by the press-start screen.
        /// </summary>
        public PlayerIndex ControllingPlayer
        {
            get { return controllingPlayer; }
            set { controllingPlayer = value; }
        }

        public override void Update(GameTime gameTime)
        {
            lastKeyboardState = currentKeyboardState;
            currentKeyboardState = Keyboard.GetState();
            for (int i = 0; i < currentGamePadStates.Length; i++)
            {
                lastGamePadStates[i] = currentGamePadStates[i];
                currentGamePadStates[i] = GamePad.GetState((PlayerIndex)i);
            }

            bool connected = currentGamePadStates[(int)controllingPlayer].IsConnected;
            gamepadConnected = connected || !gamePadWasConnected;
            gamePadWasConnected = connected;

            base.Update(gameTime);
        }

        public bool IsKeyTriggered(Keys key)
        {
            return currentKeyboardState.IsKeyDown(key) && !lastKeyboardState.IsKeyDown(key);
        }

        /// <summary>
        /// Whether that player's pad has the button newly pressed.
        /// </summary>
        public bool IsButtonTriggered(PlayerIndex playerIndex, Buttons button)
        {
            return currentGamePadStates[(int)playerIndex].IsButtonDown(button) &&
                !lastGamePadStates[(int)playerIndex].IsButtonDown(button);
        }

        bool isTriggered(Buttons button, Keys key)
        {
            return IsButtonTriggered(controllingPlayer, button) || IsKeyTriggered(key);
        }

        public bool IsGamePadATriggered() { return isTriggered(Buttons.A, AKey); }
        public bool IsGamePadBTriggered() { return isTriggered(Buttons.B, BKey); }
        public bool IsGamePadXTriggered() { return isTriggered(Buttons.X, XKey); }
        public bool IsGamePadYTriggered() { return isTriggered(Buttons.Y, YKey); }
        public bool IsGamePadStartTriggered() { return isTriggered(Buttons.Start, StartKey); }
        public bool IsGamePadBackTriggered() { return isTriggered(Buttons.Back, BackKey); }
        public bool IsGamePadLeftShoulderTriggered() { return isTriggered(Buttons.LeftShoulder, LeftShoulderKey); }
        public bool IsGamePadRightShoulderTriggered() { return isTriggered(Buttons.RightShoulder, RightShoulderKey); }
        public bool IsGamePadLeftTriggerTriggered() { return isTriggered(Buttons.LeftTrigger, LeftTriggerKey); }
        public bool IsGamePadRightTriggerTriggered() { return isTriggered(Buttons.RightTrigger, RightTriggerKey); }
        public bool IsGamePadDPadUpTriggered() { return isTriggered(Buttons.DPadUp, Keys.Up); }
        public bool IsGamePadDPadDownTriggered() { return isTriggered(Buttons.DPadDown, Keys.Down); }
        public bool IsGamePadDPadLeftTriggered() { return isTriggered(Buttons.DPadLeft, Keys.Left); }
        public bool IsGamePadDPadRightTriggered() { return isTriggered(Buttons.DPadRight, Keys.Right); }

        public bool IsGamePadLeftStickUpTriggered()
        {
            return isStickTriggered(s => s.Y > StickThreshold) || IsKeyTriggered(Keys.Up);
        }

        public bool IsGamePadLeftStickDownTriggered()
        {
            return isStickTriggered(s => s.Y < -StickThreshold) || IsKeyTriggered(Keys.Down);
        }

        public bool IsGamePadLeftStickLeftTriggered()
        {
            return isStickTriggered(s => s.X < -StickThreshold) || IsKeyTriggered(Keys.Left);
        }

        public bool IsGamePadLeftStickRightTriggered()
        {
            return isStickTriggered(s => s.X > StickThreshold) || IsKeyTriggered(Keys.Right);
        }

        /// <summary>
        /// The stick counts as pressed when it is pushed past the threshold now and was not on the
        /// last frame.
        /// </summary>
        bool isStickTriggered(Func<Vector2, bool> pushed)
        {
            int i = (int)controllingPlayer;
            return pushed(currentGamePadStates[i].ThumbSticks.Left) && !pushed(lastGamePadStates[i].ThumbSticks.Left);
        }
    }
}
