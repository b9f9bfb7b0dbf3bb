/*
 * A popup options screen where the gamepad sets music volume, sound volume and brightness.
 * LoadContent lays out three rows, each with a value label and a minus and a plus arrow, and the
 * arrows form a three-by-two grid that HandleInput moves one selection around. Confirming on an
 * arrow changes its setting through AudioManager or ScreenManager and raises somethingUpdated. The
 * next active Update then rewrites all three labels from the live values. Back or B closes the
 * screen, and Draw layers backgrounds, arrows, labels and foreground sprites, each group sorted by
 * ZIndex.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;




namespace BallDrop
{
    public class OptionsMenu : MenuScreen
    {
        /// <summary>
        /// The six arrows form a grid with rows for music, sound and brightness and columns for
        /// minus and plus. HandleInput navigates by comparing selectedMenuItem against these
        /// references.
        /// </summary>
        MenuItem incMusicArrow, incSoundArrow, incBrightArrow, decMusicArrow, decSoundArrow, decBrightArrow;

        Text musicVolText, soundVolText, brightnessLvlText;
        /// <summary>
        /// The single highlighted arrow; navigation and confirmation both act through it.
        /// </summary>
        MenuItem selectedMenuItem;
        /// <summary>
        /// Raised when a value actually changes, so Update rebuilds the labels once per change
        /// instead of every frame.
        /// </summary>
        bool somethingUpdated = false;

        public OptionsMenu()
        {
            // Both transition flags are off for this screen.
            TransitionOn = false;
            TransitionOff = false;
        }

        public override void LoadContent()
        {
            // The base content loads first, then unLoadAllSprites is called before this screen
            // adds its own backgrounds, arrows and labels.
            base.LoadContent();

            unLoadAllSprites();

            /* BACKGROUNDS */
            StaticCharacter bg = new StaticCharacter(ScreenManager, ScreenManager.GlobalTextures, "MenuBG", new Vector2(375f, 100f), 1f, 0f, false, 0.1f, "Textures\\Menu\\OptionsMenu\\OptionsBackground", new Point(571,518));
            BGSprites[bg.id] = bg;

            //music Vol
            musicVolText = new Text(ScreenManager, "MusicVol", "" + AudioManager.MusicVolume, new Vector2(825f, 220f), Color.White, Fonts.HeaderFont, 0f, .75f);
            musicVolText.Alignment = Fonts.Alignment._Left;
            Texts.Add(musicVolText.ID, musicVolText);
            
            decMusicArrow = new DownArrowMenuItem(ScreenManager, ScreenManager.GlobalTextures, "DecreaseMusicMI", new Vector2(650f, 220f), 1f,0f, "-");
            MenuItems[decMusicArrow.Id] = decMusicArrow;
            
            // The selection starts on the music minus arrow. Its flag is set here because
            // navigation only clears and sets the flag on the two items it moves between.
            selectedMenuItem = decMusicArrow;
            selectedMenuItem.IsSelected = true;

            incMusicArrow = new UpArrowMenuItem(ScreenManager, ScreenManager.GlobalTextures, "IncreaseMusicMI", new Vector2(710f, 220f), 1f, 0f, "+");
            MenuItems[incMusicArrow.Id] = incMusicArrow;

            
            //Sound Vol
            soundVolText = new Text(ScreenManager, "SoundVol", "" + AudioManager.SoundVolume, new Vector2(825f, 340f), Color.White, Fonts.HeaderFont, 0f, .75f);
            soundVolText.Alignment = Fonts.Alignment._Left;
            Texts.Add(soundVolText.ID, soundVolText);
                 
            decSoundArrow = new DownArrowMenuItem(ScreenManager, ScreenManager.GlobalTextures,"DecreaseSoundMI", new Vector2(650f, 335f), 1f, 0f, "-");
            MenuItems[decSoundArrow.Id] = decSoundArrow;

            incSoundArrow = new UpArrowMenuItem(ScreenManager, ScreenManager.GlobalTextures,"IncreaseSoundMI", new Vector2(710f, 335f), 1f, 0f, "+");
            MenuItems[incSoundArrow.Id] = incSoundArrow;

            //Brightness
            brightnessLvlText = new Text(ScreenManager, "brightnessVol", "" + ScreenManager.Brightness, new Vector2(800f, 460f), Color.White, Fonts.HeaderFont, 0f, .75f);
            brightnessLvlText.Alignment = Fonts.Alignment._Left;
            Texts.Add(brightnessLvlText.ID, brightnessLvlText);
                 
            decBrightArrow = new DownArrowMenuItem(ScreenManager, ScreenManager.GlobalTextures,"DecreaseBrightnessMI", new Vector2(650f, 450f), 1f, 0f, "-");
            MenuItems[decBrightArrow.Id] = decBrightArrow;

            incBrightArrow = new UpArrowMenuItem(ScreenManager, ScreenManager.GlobalTextures,"IncreaseBrightnessMI", new Vector2(710f, 450f), 1f, 0f, "+");
            MenuItems[incBrightArrow.Id] = incBrightArrow;

            


            /* CONTROLS */
            //B button to close
            StaticCharacter bButton = new StaticCharacter(ScreenManager, ScreenTextures, "aButton", new Vector2(555f, 565f), .5f, 0f, false, .1f, TextureManager._BButtonFN, TextureManager._BButtonDim);
            FGSprites[bButton.id] = bButton;

            // The hint text sits the button's scaled width plus 15 to its right and 5 below its
            // top, so it follows the button if the button's position or scale changes.
            Text closeText = new Text(ScreenManager, "closeText2", "To Close", new Vector2(bButton.Position.X + bButton.ScaledCellDimensions.X + 15f, bButton.Position.Y + 5f), Color.Orange, Fonts.HudTextFont, 0f, 1f);
            closeText.Alignment = Fonts.Alignment._Left;
            Texts[closeText.ID] = closeText;
        }

        #region update/draw
        public override void HandleInput()
        {
            // Base input handling always runs first, but this screen acts on input only while it
            // is active.
            base.HandleInput();

            if (IsActive)
            {
                //----------------------------------------------------------
                //handle changing iter states

                bool changedSelection = false;
                // Up moves to the row above in the same column. On the music row nothing matches,
                // so the selection stays where it is. Each direction clears the old item's flag
                // before setting the new one's, so only one arrow is ever highlighted.
                if (InputManager.IsGamePadDPadUpTriggered() || InputManager.IsGamePadLeftStickUpTriggered())
                {
                    if (selectedMenuItem == decSoundArrow)
                    {
                        selectedMenuItem.IsSelected = false;
                        selectedMenuItem = decMusicArrow;
                        selectedMenuItem.IsSelected = true;
                        changedSelection = true;
                    }
                    else if (selectedMenuItem == incSoundArrow)
                    {
                        selectedMenuItem.IsSelected = false;
                        selectedMenuItem = incMusicArrow;
                        selectedMenuItem.IsSelected = true;
                        changedSelection = true;
                    }
                    else if (selectedMenuItem == decBrightArrow)
                    {
                        selectedMenuItem.IsSelected = false;
                        selectedMenuItem = decSoundArrow;
                        selectedMenuItem.IsSelected = true;
                        changedSelection = true;
                    }
                    else if (selectedMenuItem == incBrightArrow)
                    {
                        selectedMenuItem.IsSelected = false;
                        selectedMenuItem = incSoundArrow;
                        selectedMenuItem.IsSelected = true;
                        changedSelection = true;
                    }

                }
                // Down moves to the row below; the brightness row is the bottom edge.
                if (InputManager.IsGamePadDPadDownTriggered() || InputManager.IsGamePadLeftStickDownTriggered())
                {
                    if (selectedMenuItem == decMusicArrow)
                    {
                        selectedMenuItem.IsSelected = false;
                        selectedMenuItem = decSoundArrow;
                        selectedMenuItem.IsSelected = true;
                        changedSelection = true;
                    }
                    else if (selectedMenuItem == incMusicArrow)
                    {
                        selectedMenuItem.IsSelected = false;
                        selectedMenuItem = incSoundArrow;
                        selectedMenuItem.IsSelected = true;
                        changedSelection = true;
                    }
                    else if (selectedMenuItem == decSoundArrow)
                    {
                        selectedMenuItem.IsSelected = false;
                        selectedMenuItem = decBrightArrow;
                        selectedMenuItem.IsSelected = true;
                        changedSelection = true;
                    }
                    else if (selectedMenuItem == incSoundArrow)
                    {
                        selectedMenuItem.IsSelected = false;
                        selectedMenuItem = incBrightArrow;
                        selectedMenuItem.IsSelected = true;
                        changedSelection = true;
                    }
                }

                // Left moves from a plus arrow to the minus arrow of the same row; a minus arrow
                // is already at the left edge.
                if (InputManager.IsGamePadDPadLeftTriggered() || InputManager.IsGamePadLeftStickLeftTriggered())
                {
                    if (selectedMenuItem == incMusicArrow)
                    {
                        selectedMenuItem.IsSelected = false;
                        selectedMenuItem = decMusicArrow;
                        selectedMenuItem.IsSelected = true;
                        changedSelection = true;
                    }
                    else if (selectedMenuItem == incSoundArrow)
                    {
                        selectedMenuItem.IsSelected = false;
                        selectedMenuItem = decSoundArrow;
                        selectedMenuItem.IsSelected = true;
                        changedSelection = true;
                    }
                    else if (selectedMenuItem == incBrightArrow)
                    {
                        selectedMenuItem.IsSelected = false;
                        selectedMenuItem = decBrightArrow;
                        selectedMenuItem.IsSelected = true;
                        changedSelection = true;
                    }
                }
                // Right moves from a minus arrow to the plus arrow of the same row.
                if (InputManager.IsGamePadDPadRightTriggered() || InputManager.IsGamePadLeftStickRightTriggered())
                {
                    if (selectedMenuItem == decMusicArrow)
                    {
                        selectedMenuItem.IsSelected = false;
                        selectedMenuItem = incMusicArrow;
                        selectedMenuItem.IsSelected = true;
                        changedSelection = true;
                    }
                    else if (selectedMenuItem == decSoundArrow)
                    {
                        selectedMenuItem.IsSelected = false;
                        selectedMenuItem = incSoundArrow;
                        selectedMenuItem.IsSelected = true;
                        changedSelection = true;
                    }
                    else if (selectedMenuItem == decBrightArrow)
                    {
                        selectedMenuItem.IsSelected = false;
                        selectedMenuItem = incBrightArrow;
                        selectedMenuItem.IsSelected = true;
                        changedSelection = true;
                    }
                }

                // Up or down and left or right can both fire in one frame, but the select sound
                // plays at most once.
                if (changedSelection)
                {
                    AudioManager.PlaySound(AudioManager._Sound_ButtonSelect);
                }


                // A or Start applies the selected arrow. Volumes move by 1 within 0 to 10, so at
                // 10 the plus arrow does nothing. Brightness moves by 5: for example, 250 goes to
                // 255, and then the plus arrow stops because 255 is not below 255.
                // somethingUpdated is raised only when a value changes, so a press at a limit
                // leaves the labels alone.
                if (InputManager.IsGamePadATriggered() || InputManager.IsGamePadStartTriggered())
                {
                    if (selectedMenuItem == decMusicArrow)
                    {
                        if (AudioManager.MusicVolume > 0)
                        {
                            AudioManager.MusicVolume -= 1;
                            somethingUpdated = true;
                        }
                        
                    }
                    else if (selectedMenuItem == incMusicArrow)
                    {
                        if (AudioManager.MusicVolume < 10)
                        {
                            AudioManager.MusicVolume += 1;
                            somethingUpdated = true;
                        }
                        
                    }
                    else if (selectedMenuItem == decSoundArrow)
                    {
                        if (AudioManager.SoundVolume > 0)
                        {
                            AudioManager.SoundVolume -= 1;
                            somethingUpdated = true;
                        }
                        
                    }
                    else if (selectedMenuItem == incSoundArrow)
                    {
                        if (AudioManager.SoundVolume < 10)
                        {
                            AudioManager.SoundVolume += 1;
                            somethingUpdated = true;
                        }
                        
                    }
                    else if (selectedMenuItem == decBrightArrow)
                    {
                        if (ScreenManager.Brightness > 0)
                        {
                            // Only the brightness arrows play the confirm sound here.
                            AudioManager.PlaySound(AudioManager._Sound_Good_Select);
                            ScreenManager.Brightness -= 5;
                            somethingUpdated = true;
                        }
                    }
                    else if (selectedMenuItem == incBrightArrow)
                    {
                        if (ScreenManager.Brightness < 255)
                        {
                            AudioManager.PlaySound(AudioManager._Sound_Good_Select);
                            ScreenManager.Brightness += 5;
                            somethingUpdated = true;
                        }
                    }
                }

                // Back and B both close the screen through the overridden Close, after playing the
                // back sound.
                if (InputManager.IsGamePadBackTriggered() || InputManager.IsGamePadBTriggered())
                {
                    AudioManager.PlaySound(AudioManager._Sound_Back);
                    Close(false);
                }
                //----------------------------------------------------------
            }
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            if (IsActive)
            {
                double tSeconds = gameTime.ElapsedGameTime.TotalSeconds;

                // All three labels are rewritten together from the live values, then the flag is
                // cleared so the rebuild happens once per change.
                if (somethingUpdated)
                {
                    musicVolText.TextString = "" + AudioManager.MusicVolume;
                    soundVolText.TextString = "" + AudioManager.SoundVolume;
                    brightnessLvlText.TextString = "" + ScreenManager.Brightness;

                    somethingUpdated = false;
                }
                
            }
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            // Deferred mode draws in call order, so each group below covers the groups drawn
            // before it.
            spriteBatch.Begin(SpriteSortMode.Deferred, null, null, null, null, null);

            //BG
            List<Character> backgroundSprites = new List<Character>(BGSprites.Values);
            // Within a group, lower ZIndex is drawn first and so lies underneath.
            IOrderedEnumerable<Character> zOrdering = backgroundSprites.OrderBy(sprite => sprite.ZIndex);

            foreach (Character bg in zOrdering)
            {
                bg.Draw(spriteBatch, 1f);
            }
            backgroundSprites = null;
            zOrdering = null;
            //------------------------

            // Buttons
            List<MenuItem> buttons = new List<MenuItem>(MenuItems.Values);
            IOrderedEnumerable<MenuItem> zGOrdering = buttons.OrderBy(mItem => mItem.ZIndex);
            foreach (MenuItem button in zGOrdering)
            {
                button.Draw(spriteBatch, 1f);
            }
            buttons = null;
            zGOrdering = null;


            //Text
            List<Text> texts = new List<Text>(Texts.Values);
            IOrderedEnumerable<Text> zTOrdering = texts.OrderBy(t => t.ZIndex);
            int i = 0;
            foreach (Text text in zTOrdering)
            {
                text.Draw(spriteBatch, 1f);
                i++;
            }

            texts = null;
            zTOrdering = null;

            //FG
            List<Character> foregroundSprites = new List<Character>(FGSprites.Values);
            zOrdering = foregroundSprites.OrderBy(sprite => sprite.ZIndex);

            foreach (Character fg in zOrdering)
            {
                fg.Draw(spriteBatch, 1f);
            }
            foregroundSprites = null;
            zOrdering = null;



            // Begin and End are paired inside this method, so base.Draw starts with no batch left
            // open by this screen.
            spriteBatch.End();

            base.Draw(gameTime);
        }
        #endregion

        public override void Close(bool resumeMusic)
        {
            // Assigning each volume to itself runs the AudioManager setters once more with the
            // current values before the screen closes. The base close is always given false,
            // whatever resumeMusic holds.
            AudioManager.MusicVolume = AudioManager.MusicVolume; AudioManager.SoundVolume = AudioManager.SoundVolume;

            base.Close(false);
        }

        /// <summary>
        /// Builds the screen, marks it as a popup and adds it to the screen manager.
        /// </summary>
        public static void NewScreen(ScreenManager sm)
        {
            OptionsMenu optionsMenu = new OptionsMenu();
            

            optionsMenu.IsPopup = true;
            sm.AddScreen(optionsMenu);
        }

        public override void UnloadContent()
        {
            // Clears this screen's references to the arrows, labels and selection, then lets the
            // base class unload.
            incMusicArrow = null;
            incSoundArrow = null;
            incBrightArrow = null;

            decMusicArrow = null;
            decSoundArrow = null;
            decBrightArrow = null;

            musicVolText = null;
            soundVolText = null;
            brightnessLvlText = null;

            selectedMenuItem = null;


            base.UnloadContent();
        }

    }
}
