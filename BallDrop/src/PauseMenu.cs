/*
 * Shows a popup pause menu over a running stage with four actions: retry the stage, go to level
 * select, open options, or return to the start menu. NewScreen pauses any playing music and
 * remembers that it did. LoadContent builds the background, the four menu planks and a B-button
 * hint. HandleInput moves a wrapping selection index and runs the chosen action, and Draw
 * highlights the item at that index. The index matches an action only because each plank's ZIndex
 * equals its action constant and Draw visits items in ZIndex order.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BallDrop
{
    public class PauseMenu : MenuScreen
    {
        /// <summary>
        /// These values serve both as each item's ZIndex and as the selection index that
        /// HandleInput compares against, so they must stay 0 to 3 in display order.
        /// </summary>
        static readonly int _MI_Retry = 0;
        static readonly int _MI_LevelSelect = 1;
        static readonly int _MI_Options = 2;
        static readonly int _MI_MainMenu = 3;
        
        private int selectMenuIndex;
        /// <summary>
        /// Set by NewScreen when it paused the music, and handed to Close only when the menu is
        /// dismissed with B or Back.
        /// </summary>
        private bool musicWasPlaying;

        public PauseMenu()
        {
            TransitionOn = false;
            TransitionOff = false;
        }


        public override void LoadContent()
        {
            base.LoadContent();
            unLoadAllSprites();
            // Background panel at ZIndex 1; it lives in BGSprites, which Draw sorts separately
            // from the menu items.
            StaticCharacter menuBack = new StaticCharacter(ScreenManager, ScreenManager.GlobalTextures, "MenuBG", new Vector2(455, 100), 1f, 0f, false, 0.1f, "Textures\\Menu\\PauseMenu\\PauseMenuBackground", new Point(342, 518));
            menuBack.ZIndex = 1f;
            BGSprites[menuBack.id] = menuBack;

            // Planks sit 90 pixels apart, from y 185 to 455, in the same order as their ZIndex
            // values.
            StartMenuItem retry = new StartMenuItem(ScreenManager, ScreenManager.GlobalTextures, "MenuPlank0", new Vector2(469, 185), 1f, 0f, "Retry Stage");
            retry.Text.Scale = 0.8f;
            retry.ZIndex = _MI_Retry;
            MenuItems[retry.Id] = retry;

            StartMenuItem levelSelect = new StartMenuItem(ScreenManager, ScreenManager.GlobalTextures, "MenuPlank1", new Vector2(469, 275), 1f, 0f, "Level Select");
            levelSelect.Text.Scale = 0.8f;
            levelSelect.ZIndex = _MI_LevelSelect;
            MenuItems[levelSelect.Id] = levelSelect;

            StartMenuItem options = new StartMenuItem(ScreenManager, ScreenManager.GlobalTextures, "MenuPlank2", new Vector2(469, 365), 1f, 0f, "Options");
            options.Text.Scale = 0.8f;
            options.ZIndex = _MI_Options;
            MenuItems[options.Id] = options;

            StartMenuItem mainMenu = new StartMenuItem(ScreenManager, ScreenManager.GlobalTextures, "MenuPlank3", new Vector2(469, 455), 1f, 0f, "Main Menu");
            mainMenu.Text.Scale = 0.8f;
            mainMenu.ZIndex = _MI_MainMenu;
            MenuItems[mainMenu.Id] = mainMenu;

            // Its id says aButton, but it is drawn with the B button texture, matching the B press
            // that closes the menu.
            StaticCharacter BBtn = new StaticCharacter(ScreenManager, ScreenTextures, "aButton", new Vector2(510, 565), .5f, 0f,
                    false, 0.1f, TextureManager._BButtonFN, TextureManager._BButtonDim);
            FGSprites[BBtn.id] = BBtn;

            // Placed 15 pixels right of the button's scaled width and 5 pixels below its top, so
            // the label follows the icon whatever its scale.
            Text closeText = new Text(ScreenManager, "closeText2", "To Close", 
                new Vector2(BBtn.Position.X + BBtn.ScaledCellDimensions.X + 15, BBtn.Position.Y + 5), 
                Color.Orange, Fonts.HudTextFont, 0, 1f);
            closeText.Alignment = Fonts.Alignment._Left;
            Texts[closeText.ID] = closeText;
            
        }

        public override void HandleInput()
        {
            base.HandleInput();
            if (IsActive)
            {
                if (InputManager.IsGamePadDPadUpTriggered() || InputManager.IsGamePadLeftStickUpTriggered())
                {
                    // Wraps upward: at index 0 the selection jumps to the last item, which is 3
                    // with the four planks loaded.
                    if (selectMenuIndex < 1)
                    {
                        selectMenuIndex = MenuItems.Count - 1;
                        AudioManager.PlaySound(AudioManager._Sound_ButtonSelect);
                    }
                    else 
                    {
                        selectMenuIndex--;
                        AudioManager.PlaySound(AudioManager._Sound_ButtonSelect);
                    }
                }
                if (InputManager.IsGamePadDPadDownTriggered() || InputManager.IsGamePadLeftStickDownTriggered())
                {
                    // Wraps downward from the last item back to 0.
                    if (selectMenuIndex == (MenuItems.Count - 1))
                    {
                        selectMenuIndex = 0;
                        AudioManager.PlaySound(AudioManager._Sound_ButtonSelect);
                    }
                    else
                    {
                        selectMenuIndex++;
                        AudioManager.PlaySound(AudioManager._Sound_ButtonSelect);
                    }
                }
                if (InputManager.IsGamePadATriggered() || InputManager.IsGamePadStartTriggered())
                {
                    if (selectMenuIndex == _MI_Retry)
                    {
                        AudioManager.PlaySound(AudioManager._Sound_Good_Select);
                        // The stage screen's ID is read before that screen exits so that a fresh
                        // StageCanvas can be made for the same stage.
                        string sid = ScreenManager.ActiveNonPopupScreen.ID;
                        ScreenManager.ActiveNonPopupScreen.ExitScreen();
                        
                        StageCanvas.NewScreen(ScreenManager, sid);
                        Close(false);
                        
                    }
                    else if (selectMenuIndex == _MI_LevelSelect)
                    {
                        AudioManager.PlaySound(AudioManager._Sound_Good_Select);
                        ScreenManager.ActiveNonPopupScreen.ExitScreen();
                        LevelSelect.NewScreen(ScreenManager);
                        Close(false);


                    }
                    else if (selectMenuIndex == _MI_Options)
                    {
                        AudioManager.PlaySound(AudioManager._Sound_Good_Select);
                        // This branch leaves the pause menu open and does not exit the stage
                        // screen.
                        OptionsMenu.NewScreen(ScreenManager);
                    }
                    else if (selectMenuIndex == _MI_MainMenu)
                    {
                        AudioManager.PlaySound(AudioManager._Sound_Good_Select);
                        ScreenManager.ActiveNonPopupScreen.ExitScreen();
                        StartMenu.NewScreen(ScreenManager);
                        Close(false);
                    }
                }

                if (InputManager.IsGamePadBTriggered() || InputManager.IsGamePadBackTriggered())
                {
                    AudioManager.PlaySound(AudioManager._Sound_Click);
                    // Only this exit passes musicWasPlaying; every action that leaves the stage
                    // passes false.
                    Close(musicWasPlaying);
                }
            }
        }
        
        public override void Update(GameTime gameTime,  bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            if (IsActive)
            {
                double elapsedTime = gameTime.ElapsedGameTime.TotalSeconds;
            }
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            spriteBatch.Begin();
            {
                // Within this single Begin, layers are submitted as background sprites, menu
                // planks, texts, then foreground sprites, each layer sorted by ZIndex.
                List<Character> sprites = new List<Character>(BGSprites.Values);
                IOrderedEnumerable<Character> sortedSprites = sprites.OrderBy(sprite => sprite.ZIndex);
                foreach (Character sprite in sortedSprites)
                {
                    sprite.Draw(spriteBatch, 1);
                }
                sprites = null;
                sortedSprites = null;

                List<MenuItem> menuItems = new List<MenuItem>(MenuItems.Values);
                IOrderedEnumerable<MenuItem> sortedItems = menuItems.OrderBy(mItem => mItem.ZIndex);
                // i counts the position in ZIndex order, which is what selectMenuIndex refers to;
                // the dictionary's own order plays no part.
                int i = 0;
                foreach (MenuItem item in sortedItems)
                {
                    if (i == selectMenuIndex)
                    {
                        // The selected plank swaps the normal colours, showing a silver button
                        // with royal blue text instead of the reverse.
                        item.ButtonColor = Color.Silver;
                        item.Text.Color = Color.RoyalBlue;
                    }
                    else
                    {
                        item.ButtonColor = Color.RoyalBlue;
                        item.Text.Color = Color.Silver;
                    }
                    item.Draw(spriteBatch, 1);
                    i++;
                }
                menuItems = null;
                sortedItems = null;
                List<Text> mtexts = new List<Text>(Texts.Values);
                IOrderedEnumerable<Text> sortedTexts = mtexts.OrderBy(mText => mText.ZIndex);
                foreach (Text text in sortedTexts)
                {
                    text.Draw(spriteBatch, 1);
                }
                mtexts = null;
                sortedTexts = null;

                
                sprites = new List<Character>(FGSprites.Values);
                sortedSprites = sprites.OrderBy(sprite => sprite.ZIndex);
                foreach (Character sprite in sortedSprites)
                {
                    sprite.Draw(spriteBatch, 1);
                }
                sprites = null;
                sortedSprites = null;

                
                spriteBatch.End();

                // base.Draw runs after this batch has ended.
                base.Draw(gameTime);
            }
        }


        public static void NewScreen(ScreenManager sm)
        {
            PauseMenu pauseMenu = new PauseMenu();
            // Music state is captured before the screen is added; once the music is paused, a
            // later check could not tell that it had been playing.
            if (AudioManager.IsMusicPlaying())
            {
                AudioManager.PauseMusic();
                pauseMenu.musicWasPlaying = true;
            }
            // HandleInput exits ScreenManager.ActiveNonPopupScreen rather than this menu, and this
            // flag marks the menu as a popup.
            pauseMenu.IsPopup = true;
            sm.AddScreen(pauseMenu);
        }
    }
}
