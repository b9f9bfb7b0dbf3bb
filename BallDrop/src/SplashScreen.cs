/*
 * Shows a centred logo for a fixed time, then preloads the shared menu textures and hands over to
 * the press-start screen. LoadContent clears existing sprites and puts a single logo sprite into
 * the background layer, which Draw sorts by ZIndex and paints each frame. Update counts
 * milliseconds only while the screen is active and, once the limit is reached, loads every listed
 * menu texture into the screen manager's global texture store before closing itself. Both
 * NewScreen overloads build a non-popup instance; one adds it to a screen manager, the other
 * returns it to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BallDrop
{
    public class SplashScreen : MenuScreen
    {
        /// <summary>
        /// Display time in milliseconds. At 60 frames per second Update adds 16 per frame, so about
        /// 250 active frames pass before the hand-over.
        /// </summary>
        private float splashTTL = 4000f;
        /// <summary>
        /// Grows only while IsActive is true, so inactive frames do not count toward splashTTL.
        /// </summary>
        private float elapsedSplashTime = 0f;

        public SplashScreen()
            : base()
        {
            TransitionOn = true;
            TransitionOff = false;
        }

        public override void LoadContent()
        {
            base.LoadContent();
            // Clears any existing sprites before the logo is added, so the background layer holds
            // only the logo.
            unLoadAllSprites();
            // The position is offset from the title-safe area's top-left corner by width/2.7 and
            // height/2.3. On a 1152x648 safe area that is (426.7, 281.7) added to the area's
            // origin. The sprite is non-collidable, has ZIndex 0.1 and a 251x125 frame.
            StaticCharacter background = new StaticCharacter(
                ScreenManager,
                ScreenTextures,
                "logo",
                new Vector2(
                    ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Left + ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Width / 2.7f,
                    ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Top + ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Height / 2.3f),
                1.0f,
                0.0f,
                false,
                0.1f,
                "Textures\\simple_logo",
                new Point(251,125));
            // Stored under its own id so that Draw finds it among the BGSprites values.
            BGSprites[background.id] = background;
        }

        public override void HandleInput()
        {
            base.HandleInput();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {

            if (IsActive)
            {
                // The check runs before the increment, so the hand-over happens on the first
                // active frame after the total reaches 4000, not on the frame that reaches it.
                if (elapsedSplashTime >= splashTTL)
                {
                    // Reset timer
                    elapsedSplashTime = 0;

                    // These menu textures are loaded into the global store here so that the
                    // press-start screen and the later menus find them already loaded.
                    List<String> texturesToLoad = new List<String>()
                    {
                        "Textures\\Menu\\StartMenu\\StartMenu",
                        "Textures\\Menu\\StartMenu\\button_back",
                        "Textures\\Menu\\StartMenu\\button_front",
                        "Textures\\Menu\\StartMenu\\BallGuy",
                        "Textures\\Menu\\StartMenu\\Torch",

                        "Textures\\Menu\\PauseMenu\\PauseMenuBackground",
                        "Textures\\Menu\\OptionsMenu\\OptionsBackground",
                        "Textures\\Menu\\OptionsMenu\\DownArrow_Back",
                        "Textures\\Menu\\OptionsMenu\\DownArrow_Front",
                        "Textures\\Menu\\OptionsMenu\\UpArrow_Back",
                        "Textures\\Menu\\OptionsMenu\\UpArrow_Front",
                        "Textures\\Menu\\DeathScreen\\DeathScreenBackground",
                        "Textures\\Menu\\StageComplete\\StageCompleteBackground",
                        "Textures\\Menu\\NoMoreBoostsScreen\\NoMoreBoostsScreenBackground",
                        "Textures\\Menu\\LevelSelect\\ScreenLabel",
                        "Textures\\Menu\\LevelSelect\\InstructionBackground",
                        "Textures\\Menu\\LevelSelect\\LevelSelect_BackLayer",
                        "Textures\\Menu\\LevelSelect\\bg\\Forest_LS_Background",
                        "Textures\\Menu\\LevelSelect\\bg\\Cloud_LS_Background",
                        "Textures\\Menu\\LevelSelect\\bg\\Medieval_LS_Background",
                        "Textures\\Menu\\LevelSelect\\bg\\Roman_LS_Background",
                        "Textures\\Menu\\LevelSelect\\bg\\Future_LS_Background",
                        "Textures\\Menu\\LevelSelect\\monitor",
                        "Textures\\Menu\\LevelSelect\\monitor_gloss",
                        "Textures\\Menu\\LevelSelect\\tilebackground",
                        "Textures\\Menu\\LevelSelect\\tileOverlay",
                        "Textures\\Menu\\LevelSelect\\bossTileOverlay",
                        "Textures\\Menu\\LevelSelect\\tileBosses",
                        "Textures\\Menu\\LevelSelect\\LevelSelect_TopLayer",
                        "Textures\\Menu\\LevelSelect\\ScreenLabel",
                        "Textures\\Menu\\LevelSelect\\InstructionBackground",
                        "Textures\\Menu\\LevelSelect\\arrows"
                    };

                    // Load the textures.
                    TextureManager.LoadTextures(ScreenManager.GlobalTextures, texturesToLoad);

                    // Close receives a new PressStartScreen built by the overload that does not
                    // add it to a manager.
                    Close(false, PressStartScreen.NewScreen());
                }
                else
                {
                    // TimeSpan.Milliseconds is the whole-millisecond component, so a 16.67 ms
                    // frame adds 16.
                    elapsedSplashTime += gameTime.ElapsedGameTime.Milliseconds;
                }
            }

            // Runs on every call, active or not, so the base screen keeps updating while the timer
            // is paused.
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public override void Draw(GameTime gameTime)
        {
            if (!IsHidden)
            {
                SpriteBatch sb = ScreenManager.SpriteBatch;
                // Deferred mode draws in submission order, so sorting by ascending ZIndex puts
                // lower values underneath.
                sb.Begin(SpriteSortMode.Deferred, null, null, null, null, null);

                List<Character> tmpSprites = new List<Character>(BGSprites.Values);
                IOrderedEnumerable<Character> sortedSprites = tmpSprites.OrderBy(spriteZOrder);

                foreach (Character sprite in sortedSprites)
                {
                    sprite.Draw(sb, 1.0f);
                }
                tmpSprites = null;
                sortedSprites = null;
                sb.End();
            }

            base.Draw(gameTime);
        }

        /// <summary>
        /// Sort key for Draw. Ascending order means a sprite at ZIndex 0.1 is drawn before one at
        /// 0.9.
        /// </summary>
        private static Func<Character, float> spriteZOrder = (Character sprite) =>
        {
            return sprite.ZIndex;
        };

        /// <summary>
        /// Adds the splash screen straight to the given manager.
        /// </summary>
        public static void NewScreen(ScreenManager sm)
        {
            SplashScreen splashScreen = new SplashScreen();
            splashScreen.IsPopup = false;
            sm.AddScreen(splashScreen);
        }

        /// <summary>
        /// Builds the same non-popup splash screen without adding it, for callers that add or pass
        /// the screen themselves.
        /// </summary>
        public static SplashScreen NewScreen()
        {
            SplashScreen splashScreen = new SplashScreen();
            splashScreen.IsPopup = false;
            return splashScreen;
        }
    }
}
