/*
 * Sets up and runs the press-start screen. LoadContent calls unLoadAllSprites, then adds a 1280 by
 * 720 background and a "Press Start" label. HandleInput polls the shared InputManager while the
 * screen is active, and the first Start press passes that player to start. start records the
 * player, plays a sound and closes this screen in favour of a new start menu. Draw renders the
 * background sprites and then the texts within one sprite batch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace BallDrop
{
    /// <summary>
    /// Waits for Start on any pad, or its key, makes that pad the controlling player and hands
    /// over to the start menu. It uses the menu art the splash screen has just loaded.
    /// </summary>
    public class PressStartScreen : MenuScreen
    {
        public PressStartScreen()
            : base()
        {
            TransitionOn = true;
            TransitionOff = false;
        }

        public override void LoadContent()
        {
            base.LoadContent();
            unLoadAllSprites();
            StaticCharacter background = new StaticCharacter(ScreenManager, ScreenManager.GlobalTextures, "MenuBG",
                new Vector2(0, 0),
                1.0f,
                0,
                false,
                0.1f,
                "Textures\\Menu\\StartMenu\\StartMenu",
                new Point(1280, 720));
            BGSprites[background.id] = background;

            // The label sits at half the viewport width and at the height divided by 1.3; on a
            // 720-pixel-high viewport that is about y = 554.
            Text pressStart = new Text(ScreenManager, "pressStart", "Press Start",
                new Vector2(ScreenManager.GraphicsDevice.Viewport.Width / 2f, ScreenManager.GraphicsDevice.Viewport.Height / 1.3f),
                Color.Orange,
                Fonts.HeaderFont,
                0,
                1.0f);
            // Centre alignment makes the label straddle the midpoint rather than start at it.
            pressStart.Alignment = Fonts.Alignment._Center;
            Texts[pressStart.ID] = pressStart;
        }

        public override void HandleInput()
        {
            base.HandleInput();
            if (IsActive)
            {
                // The keyboard stands in for the first pad.
                if (InputManager.IsKeyTriggered(InputManager.StartKey))
                {
                    // Returning here stops a pad press in the same frame from also calling start.
                    start(PlayerIndex.One);
                    return;
                }
                // Pads are checked in order from One to Four, so if two players press Start in the
                // same frame, the lower index wins.
                for (PlayerIndex player = PlayerIndex.One; player <= PlayerIndex.Four; player++)
                {
                    if (InputManager.IsButtonTriggered(player, Buttons.Start))
                    {
                        start(player);
                        return;
                    }
                }
            }
        }

        private void start(PlayerIndex player)
        {
            // From now on, every pad query that InputManager routes through the controlling player
            // reads this pad.
            InputManager.ControllingPlayer = player;
            AudioManager.PlaySound(AudioManager._Sound_Good_Select);
            Close(false, StartMenu.NewScreen());
        }

        public override void Draw(GameTime gameTime)
        {
            if (!IsHidden)
            {
                SpriteBatch sb = ScreenManager.SpriteBatch;
                sb.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, null, null);
                // Sorting by ZIndex draws lower values first, so higher ones paint over them in
                // the deferred batch.
                foreach (Character sprite in BGSprites.Values.OrderBy(s => s.ZIndex))
                {
                    sprite.Draw(sb, 1.0f);
                }
                foreach (Text t in Texts.Values)
                {
                    t.Draw(sb, 1.0f);
                }
                sb.End();
            }
            base.Draw(gameTime);
        }

        /// <summary>
        /// Builds the screen as a non-popup.
        /// </summary>
        public static PressStartScreen NewScreen()
        {
            PressStartScreen nextScreen = new PressStartScreen();
            nextScreen.IsPopup = false;
            return nextScreen;
        }
    }
}
