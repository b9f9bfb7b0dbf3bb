/*
 * Runs the credits screen: credit lines scroll up the right side on a timer while the player steps
 * through every stage of every world with two arrows, and each step shows that stage's story image
 * and its scroll tokens. LoadContent builds the fixed sprites, loads the credit lines and picks
 * the first stage. After that, Update drives the music, the scrolling and a black overlay fade
 * that hides each background swap, and HandleInput calls selectStage. selectStage in turn runs
 * updateStageConfig, updateArrowActivity, changeStoryImage and updateDidYouKnows in that order.
 * All of these share currentStageConfig and the arrow flags, and the Session's world, stage, story
 * and token data are read but never changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Xml.Serialization;
using System.Xml.XPath;

namespace BallDrop
{
    public class CreditsScreen : MenuScreen
    {
        /// <summary>
        /// Credit lines as loaded, blank lines removed; updateScrollingText reads them in order and
        /// wraps back to the first after the last, so the credits loop for as long as the screen is
        /// open.
        /// </summary>
        private List<string> CreditsLines = new List<string>();
        /// <summary>
        /// Credit lines now on screen; each moves up TextScrollSpeed pixels per Update and is
        /// removed once its Y reaches CreditsEndingY.
        /// </summary>
        private List<Text> ScrollingTexts = new List<Text>();
        public float TextScrollSpeed = 1f;
        /// <summary>
        /// Milliseconds between spawning two credit lines, compared against
        /// elapsedDelayBetweenLines.
        /// </summary>
        public float DelayBetweenLines = 1000f;
        /// <summary>
        /// Spawn point of every credit line; with the defaults a line travels 800 - (-500) = 1300
        /// pixels, which is 1300 updates at speed 1.
        /// </summary>
        public Vector2 CreditsStartingPosition = new Vector2(760f, 800f);
        public float CreditsEndingY = -500f;

        /// <summary>
        /// One text per token of the current stage, rebuilt by updateDidYouKnows on each stage
        /// change.
        /// </summary>
        private List<Text> DidYouKnows = new List<Text>();
        private List<Character> Checkboxes = new List<Character>();
        private Vector2 DYKStartingPosition = new Vector2(70f, 220f);
        /// <summary>
        /// Never assigned, so it stays 0 and token texts are spaced only by their own measured
        /// height.
        /// </summary>
        private int DYKLineSpacing;
        /// <summary>
        /// Background now shown; its dictionary id is kept across swaps so BGSprites holds only one
        /// background entry.
        /// </summary>
        private StaticCharacter CurrentBackground;
        /// <summary>
        /// Background waiting to replace CurrentBackground once the overlay is fully opaque; null
        /// at other times.
        /// </summary>
        private StaticCharacter NextBackground;
        /// <summary>
        /// Stage being shown; null until the first updateStageConfig call, and every later step
        /// moves relative to it.
        /// </summary>
        private StageConfig currentStageConfig;
        private LeftArrowMenuItem leftArrow;
        private RightArrowMenuItem rightArrow;
        private Text currentWorldID;
        private Text currentStageID;
        /// <summary>
        /// Set on the first active Update so the end music is started only once; MusicIsPaused then
        /// tracks pausing while the screen is not active.
        /// </summary>
        private bool MusicIsPlaying;
        private bool MusicIsPaused;

        //Variables For Updating
        private float elapsedDelayBetweenLines;
        private int CreditsLineIdx;
        /// <summary>
        /// Lowest overlay alpha; fading never goes below this, so the background is always partly
        /// dimmed.
        /// </summary>
        private int shaderLimit = 100;
        /// <summary>
        /// Full-screen black overlay drawn over the backgrounds; its alpha is changed by
        /// updateBackground to fade between story images.
        /// </summary>
        private Color shaderTint = new Color(0, 0, 0, 100);
        /// <summary>
        /// Alpha step per update; from 100 to 255 takes 31 steps of 5, and the fade back down takes
        /// the same 31.
        /// </summary>
        private byte fadeAmount = 5;
        private bool fadingIn;
        private bool fadingOut;

        /// <summary>
        /// Turns transitions on in both directions for the base screen handling.
        /// </summary>
        public CreditsScreen()
        {
            TransitionOn = TransitionOff = true;
        }

        public override void LoadContent()
        {
            base.LoadContent();
            // Clears sprites left over before this screen adds its own.
            unLoadAllSprites();
            StaticCharacter logo = new StaticCharacter(ScreenManager, ScreenTextures, "ScreenLabel",
                new Vector2(490, -5), 1, 0, false, 0.9f,
                "Textures\\Menu\\Credits\\ScreenLabel",
                new Point(323, 75));
            // Sprites are keyed by their id, so adding one with an id already in the dictionary
            // replaces the older entry.
            FGSprites[logo.id] = logo;

            StaticCharacter infoBkgd = new StaticCharacter(ScreenManager, ScreenTextures, "InstructionsBKGD",
                new Vector2(460, 650), 1, 0, false, 0.8f,
                "Textures\\Menu\\Credits\\InstructionBackground",
                new Point(368, 75));
            FGSprites[infoBkgd.id] = infoBkgd;
            {
                // Button hint telling the player that B leaves the screen, which is what
                // HandleInput does.
                StaticCharacter backButt = new StaticCharacter(ScreenManager, ScreenTextures, "aButton",
                    new Vector2(500, 660), 0.5f, 0, false, 0.8f,
                    TextureManager._BButtonFN,
                    TextureManager._BButtonDim);
                FGSprites[backButt.id] = backButt;

                // Placed 15 pixels right of the scaled button and 5 pixels lower, so it follows
                // the button if its position or scale changes.
                Text closeText = new Text(ScreenManager, "closeText2", "To Go Back",
                    new Vector2(backButt.Position.X + backButt.ScaledCellDimensions.X + 15, backButt.Position.Y + 5),
                    Color.Orange, Fonts.HudTextFont, 0, 1);
                closeText.Alignment = Fonts.Alignment._Left;
                Texts[closeText.ID] = closeText;
            }
            // Placeholder background, tinted black; the first selectStage call below fades it out
            // and swaps in the first stage's image.
            CurrentBackground = new StaticCharacter(ScreenManager, ScreenTextures, "CreditsScreenBackGround",
            new Vector2(0, 0), 1, 0, false, 0.1f,
            "Textures\\Story\\Story-1",
            new Point(1280, 720));
            CurrentBackground.aSprite.SpriteTint = Color.Black;
            CurrentBackground.ZIndex = 1;
            BGSprites[CurrentBackground.id] = CurrentBackground;

            leftArrow = new LeftArrowMenuItem(ScreenManager, ScreenTextures, "leftArrow",
                new Vector2(170, 75),
                1, 0, "");
            leftArrow.ZIndex = 2;
            // The screen opens on the first stage, where there is no previous stage, so the left
            // arrow starts inactive and the right one selected; updateArrowActivity keeps the same
            // state from then on.
            leftArrow.IsActive = false;
            MenuItems[leftArrow.Id] = leftArrow;

            rightArrow = new RightArrowMenuItem(ScreenManager, ScreenTextures, "rightArrow",
                new Vector2(520, 75),
                1, 0, "");
            rightArrow.ZIndex = 2;
            rightArrow.IsSelected = true;
            MenuItems[rightArrow.Id] = rightArrow;

            // World and stage captions; their text is filled in by selectStage.
            currentWorldID = new Text(ScreenManager, "CurrentSelectedWorldText", "", new Vector2(395, 110),
                Color.White, Fonts.HeaderFont, 0, 1);
            currentWorldID.Alignment = Fonts.Alignment._Center;
            Texts[currentWorldID.ID] = currentWorldID;

            currentStageID = new Text(ScreenManager, "CurrentSelectedStageText", "", new Vector2(395, 175),
                Color.White, Fonts.SubHeaderFont, 0, 1);
            currentStageID.Alignment = Fonts.Alignment._Center;
            Texts[currentStageID.ID] = currentStageID;

            // Must run before the first Update, because updateScrollingText reads CreditsLines by
            // index.
            loadCreditsInfo();

            // Placed 10 pixels left of and 20 pixels above the token list so it frames the texts
            // from updateDidYouKnows.
            StaticCharacter DYKBackGround = new StaticCharacter(ScreenManager, ScreenTextures, "DYKBackGround",
                new Vector2(DYKStartingPosition.X - 10, DYKStartingPosition.Y - 20),
                1, 0f, false, 0.2f,
                "Textures\\Menu\\Credits\\DYKBackground",
                new Point(670, 495));
            DYKBackGround.aSprite.SpriteTint = Color.Black;
            FGSprites[DYKBackGround.id] = DYKBackGround;

            // With currentStageConfig still null this picks the first stage of the first world;
            // the previous flag plays no part on that first call.
            selectStage(true);
        }

        public override void HandleInput()
        {
            base.HandleInput();
            //New Screen Logic
            if (IsActive)
            {
                InputManager.IsKeyTriggered(Keys.X);

                InputManager.IsKeyTriggered(Keys.C);

                // A acts on whichever arrow is selected. An inactive arrow is never left selected
                // by updateArrowActivity, so this cannot step past either end.
                if (InputManager.IsGamePadATriggered())
                {
                    if (leftArrow.IsSelected)
                    {
                        AudioManager.PlaySound(AudioManager._Sound_Good_Select);
                        selectStage(true);
                    }
                    else if (rightArrow.IsSelected)
                    {
                        AudioManager.PlaySound(AudioManager._Sound_Good_Select);
                        selectStage(false);
                    }
                }

                if (InputManager.IsGamePadBackTriggered() ||
                    InputManager.IsGamePadBTriggered())
                {
                    // Close plays the back sound and opens the start menu before closing.
                    Close(false);
                }

                // Triggers and shoulders step directly, then move the selection to the matching
                // arrow while that arrow is active.
                if (InputManager.IsGamePadLeftTriggerTriggered() ||
                    InputManager.IsGamePadLeftShoulderTriggered())
                {
                    AudioManager.PlaySound(AudioManager._Sound_Good_Select);
                    selectStage(true);
                    rightArrow.IsSelected = !leftArrow.IsActive;
                    leftArrow.IsSelected = leftArrow.IsActive;
                }

                if (InputManager.IsGamePadRightTriggerTriggered() ||
                    InputManager.IsGamePadRightShoulderTriggered())
                {
                    AudioManager.PlaySound(AudioManager._Sound_Good_Select);
                    selectStage(false);
                    rightArrow.IsSelected = rightArrow.IsActive;
                    leftArrow.IsSelected = !rightArrow.IsActive;
                }

                // D-pad and stick only move the selection, and only onto an arrow that is active;
                // the stage changes on A.
                if (InputManager.IsGamePadDPadLeftTriggered() ||
                    InputManager.IsGamePadLeftStickLeftTriggered())
                {
                    if (leftArrow.IsActive &&
                        !leftArrow.IsSelected)
                    {
                        AudioManager.PlaySound(AudioManager._Sound_ButtonSelect);
                        leftArrow.IsSelected = true;
                        rightArrow.IsSelected = false;
                    }
                }
                if (InputManager.IsGamePadDPadRightTriggered() ||
                    InputManager.IsGamePadLeftStickRightTriggered())
                {
                    if (rightArrow.IsActive &&
                        !rightArrow.IsSelected)
                    {
                        AudioManager.PlaySound(AudioManager._Sound_ButtonSelect);
                        rightArrow.IsSelected = true;
                        leftArrow.IsSelected = false;
                    }
                }
            }
        }
        /// <summary>
        /// Steps every DidYouKnows text and a label to the next colour in
        /// TextureManager.AvailableColors after the one the label names. If no entry follows, it
        /// wraps to the first colour. The label is stored in Texts only on that wrap path.
        /// </summary>
        public void testColor()
        {
            Text colorText;
            if (Texts.ContainsKey("colorText1"))
            {
                colorText = Texts["colorText1"];
            }
            else
            {
                colorText = new Text(ScreenManager, "colorText1", "", new Vector2(200, 10),
                   Color.White, Fonts.StoryFont, 0, 1);
                colorText.Alignment = Fonts.Alignment._Left;
            }
            bool takenext = false;
            bool firsttime = true;

            Color first = new Color();

            String Firstname = "";
            foreach (String colorID in TextureManager.AvailableColors.Keys)
            {
                Color playerColor = TextureManager.AvailableColors[colorID];
                if (firsttime)
                {
                    first = playerColor;
                    Firstname = colorID;
                    firsttime = false;
                }


                // Set one pass after the label's current name is matched, so this pass holds the
                // following colour.
                if (takenext)
                {
                    foreach (Text TD in DidYouKnows)
                    {
                        TD.Color = playerColor;
                    }

                    colorText.Color = playerColor;
                    colorText.TextString = colorID;
                    return;
                }

                if (colorText.TextString.Equals(colorID))
                {
                    takenext = true;
                }
            }
            // Reached when the current name was the last key or matched none, so the cycle
            // restarts at the first colour.
            foreach (Text TD in DidYouKnows)
            {
                TD.Color = first;
            }

            colorText.Color = first;
            colorText.TextString = Firstname;
            Texts["colorText1"] = colorText;
        }

        /// <summary>
        /// Same colour cycle as testColor, but it tints the foreground sprite stored under the key
        /// DYKBackGround and uses its own label key and position.
        /// </summary>
        public void testColor1()
        {
            Text colorText;
            if (Texts.ContainsKey("colorText"))
            {
                colorText = Texts["colorText"];
            }
            else
            {
                colorText = new Text(ScreenManager, "colorText", "", new Vector2(10, 10),
                   Color.White, Fonts.StoryFont, 0, 1);
                colorText.Alignment = Fonts.Alignment._Left;
            }
            bool takenext = false;
            bool firsttime = true;

            Color first = new Color();

            String Firstname = "";
            foreach (String colorID in TextureManager.AvailableColors.Keys)
            {
                Color playerColor = TextureManager.AvailableColors[colorID];
                if (firsttime)
                {
                    first = playerColor;
                    Firstname = colorID;
                    firsttime = false;
                }


                if (takenext)
                {
                    FGSprites["DYKBackGround"].aSprite.SpriteTint = playerColor;

                    colorText.Color = playerColor;
                    colorText.TextString = colorID;
                    return;
                }

                if (colorText.TextString.Equals(colorID))
                {
                    takenext = true;
                }
            }
            FGSprites["DYKBackGround"].aSprite.SpriteTint = first;

            colorText.Color = first;
            colorText.TextString = Firstname;
            Texts["colorText"] = colorText;
        }

        /// <summary>
        /// While active, this starts the end music on the first update, or resumes it after a
        /// pause, then advances the credits and the fade. When the screen becomes inactive but is
        /// not exiting, it pauses the music so resuming can continue from the same point.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            if (IsActive)
            {
                if (!MusicIsPlaying)
                {
                    AudioManager.PlayMusic(AudioManager._Music_Game_End);
                    MusicIsPlaying = true;
                }
                else if (MusicIsPaused)
                {
                    AudioManager.ResumeMusic();
                    MusicIsPaused = false;
                }

                updateScrollingText(gameTime);
                updateBackground();
            }
            else if (MusicIsPlaying && !IsExiting)
            {
                MusicIsPaused = true;
                AudioManager.PauseMusic();
            }

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        /// <summary>
        /// With the default Begin, sprites are drawn in call order, so later passes appear on top:
        /// backgrounds, the tint overlay, menu items, scrolling credits, foreground sprites, token
        /// texts, checkboxes, then the other texts. Inside each pass, items are sorted by ZIndex.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            spriteBatch.Begin();

            var backgrounds = new List<Character>(BGSprites.Values);
            foreach (Character c in backgrounds.OrderBy(sprite => sprite.ZIndex)){
                c.Draw(spriteBatch, 1);
            }

            //Draw Screen Tint
            spriteBatch.Draw(TextureManager.GetSinglePixelTexture(),
                new Rectangle(0, 0,
                    ScreenManager.GraphicsDevice.Viewport.Width,
                    ScreenManager.GraphicsDevice.Viewport.Height),
                shaderTint);

            var menuItems = new List<MenuItem>(MenuItems.Values);
            foreach (MenuItem menItem in menuItems.OrderBy(menuItem => menuItem.ZIndex))
            {
                menItem.Draw(spriteBatch, 1);
            }

            var texts = new List<Text>(ScrollingTexts);
            foreach (Text text in texts.OrderBy(t => t.ZIndex))
            {
                text.Draw(spriteBatch, 1);
            }

            var sprites = new List<Character>(FGSprites.Values);
            foreach (Character imgitem in sprites.OrderBy(sprite => sprite.ZIndex))
            {
                imgitem.Draw(spriteBatch, 1);
            }

            foreach (Text DYK in DidYouKnows.OrderBy(t => t.ZIndex))
            {
                DYK.Draw(spriteBatch, 1);
            }

            foreach (Character checkbox in Checkboxes.OrderBy(sprite => sprite.ZIndex))
            {
                checkbox.Draw(spriteBatch, 1);
            }
            texts = new List<Text>(Texts.Values);
            foreach (Text text in texts.OrderBy(t => t.ZIndex))
            {
                text.Draw(spriteBatch, 1);
            }

            spriteBatch.End();
            base.Draw(gameTime);

        }

        private void loadCreditsInfo()
        {
            // Loads the whole credits file as one string through the content manager.
            String creditsInfo = ((this.ScreenManager.Game.Content.Load<string>(
            "Data/CreditsInfo")));

            // Splitting on "\n" only leaves a trailing "\r" on CRLF lines; the Trim below removes
            // it.
            string[] lines =
                creditsInfo.Split(new string[] { "\n" },
                StringSplitOptions.None);
            foreach (string creditsInfoLine in lines)
            {
                // Whitespace-only lines are dropped, so blank lines in the file do not make gaps
                // in the scroll.
                if (!creditsInfoLine.Trim().Equals(string.Empty))
                {
                    //Replace literal '\r' with actual carriage return
                    CreditsLines.Add(creditsInfoLine.Replace("\\r", "\n").Trim());
                }
            }
        }

        private void updateScrollingText(GameTime gameTime)
        {
            // Removing at idx and then decrementing idx keeps the loop from skipping the element
            // that shifts down into that slot.
            for (int idx = 0; idx < ScrollingTexts.Count; idx++)
            {
                Text t = ScrollingTexts.ElementAt(idx);
                //this text has reached its end, clean it up
                if (t.Position.Y <= CreditsEndingY)
                {
                    ScrollingTexts.RemoveAt(idx);
                    t = null;
                    idx--;
                    continue;
                }
                // this text has not reached its end position yet, keep scrolling it
                else
                {
                    t.Position.Y -= TextScrollSpeed;
                }
            }

            // The delay counts whole milliseconds per update and is reset instead of being
            // incremented on the spawning update. At 16 ms per update it reaches 1008 after 63
            // updates, and the line spawns on the 64th.
            if (elapsedDelayBetweenLines >= DelayBetweenLines)
            {

                // Throws if CreditsLines is empty, so the credits file must hold at least one
                // non-blank line.
                String lineText = CreditsLines.ElementAt(CreditsLineIdx);

                SpriteFont font;
                Text t;
                // Title lines use the header font and are not wrapped. Replace removes every
                // "{Title}" in the line, not only the prefix.
                if (lineText.StartsWith("{Title}"))
                {
                    // remove the style type
                    lineText = lineText.Replace("{Title}", "");

                    font = Fonts.HeaderFont;

                    t = new Text(ScreenManager, "CreditsLine" + CreditsLineIdx,
                    lineText, CreditsStartingPosition, Color.White, font, 0, 1);
                }
                else
                {
                    //break the lines
                    font = Fonts.SubHeaderFont;

                    // Other lines are wrapped to 400 pixels with the same font used to draw them.
                    lineText = Fonts.BreakTextIntoLines(lineText, Fonts.SubHeaderFont, 400);

                    t = new Text(ScreenManager, "CreditsLine" + CreditsLineIdx,
                    lineText, CreditsStartingPosition, Color.White, font, 0, 1);
                }

                t.Alignment = Fonts.Alignment._Left;

                ScrollingTexts.Add(t);


                // increment to next line
                if (CreditsLineIdx < CreditsLines.Count - 1)
                {
                    CreditsLineIdx++;
                }
                else
                {
                    CreditsLineIdx = 0;
                }

                // reset delay
                elapsedDelayBetweenLines = 0;
            }
            else
            {
                elapsedDelayBetweenLines += gameTime.ElapsedGameTime.Milliseconds;
            }
        }

        /// <summary>
        /// Prepares the next background and starts the fade-out; the swap itself happens in
        /// updateBackground once the overlay is opaque. The locked id picks the locked image, and
        /// any other id is looked up in the Session's story configs.
        /// </summary>
        private void changeStoryImage(String storyConfigID)
        {
            String backGroundSpriteFN = "";
            if (storyConfigID.Equals("ThisShiznitsLockedBiotch"))
            {
                backGroundSpriteFN = "Textures\\Menu\\Credits\\StageLocked";
            }
            else if (ScreenManager.Session.StoryConfigs.ContainsKey(storyConfigID))
            {
                backGroundSpriteFN = this.ScreenManager.Session.StoryConfigs[storyConfigID].backgroundFN;
            }

            NextBackground = new StaticCharacter(this.ScreenManager, ScreenTextures, "CreditsScreenBackGround",
            new Vector2(0, 0), 1, 0, false, 0.1f,
            backGroundSpriteFN,
            new Point(1280, 720));

            fadingOut = true;
        }

        /// <summary>
        /// Only one fade runs at a time, and fade-in is checked first. If a new image is requested
        /// during a fade-in, that fade-in finishes and the fade-out starts on a later update. The
        /// Clamp keeps alpha within 100 to 255, so the byte cast cannot wrap.
        /// </summary>
        private void updateBackground()
        {
            if (fadingIn)
            {
                if (shaderTint.A > shaderLimit)
                {
                    shaderTint.A = (byte)MathHelper.Clamp((shaderTint.A - fadeAmount),
                        shaderLimit, byte.MaxValue);
                }
                else
                {
                    fadingIn = false;
                }
            }
            else if (fadingOut)
            {
                if (shaderTint.A < byte.MaxValue)
                {
                    shaderTint.A = (byte)MathHelper.Clamp((shaderTint.A + fadeAmount),
                        shaderLimit, byte.MaxValue);
                }
                else
                {
                    // At full opacity the old background is unloaded and the new one takes over
                    // its id and dictionary slot, so the swap is hidden behind the black overlay.
                    String id = CurrentBackground.id;
                    CurrentBackground.unLoad();
                    CurrentBackground = NextBackground;
                    NextBackground = null;
                    CurrentBackground.id = id;
                    BGSprites[CurrentBackground.id] = CurrentBackground;
                    fadingOut = false;
                    fadingIn = true;
                }



            }
        }

        /// <summary>
        /// Every step rebuilds the view: it moves to the neighbouring stage, updates the arrows,
        /// chooses a story image, sets the captions and rebuilds the token list. If no world has a
        /// stage, currentStageConfig stays null and the id check below throws.
        /// </summary>
        private void selectStage(bool previous)
        {
            updateStageConfig(previous);
            updateArrowActivity();
            // The first five stage ids of world one map to fixed story ids and are always shown.
            if (currentStageConfig.id.Equals("stage1-1"))
            {
                changeStoryImage("Story1");
            }
            else if (currentStageConfig.id.Equals("stage1-2"))
            {
                changeStoryImage("Story2");
            }
            else if (currentStageConfig.id.Equals("stage1-3"))
            {
                changeStoryImage("Story3");
            }
            else if (currentStageConfig.id.Equals("stage1-4"))
            {
                changeStoryImage("Story4");
            }
            else if (currentStageConfig.id.Equals("stage1-5"))
            {
                changeStoryImage("Story5");
            }
            else if (currentStageConfig.id.Equals("stage1-6"))
            {
                // Stage 1-6's image is unlocked by completing stage 1-4, checked under a key made
                // of the world id followed by the stage id.
                if (ScreenManager.Session.completedStages.ContainsKey(currentStageConfig.worldId + "stage1-4"))
                {
                    changeStoryImage("Story6");
                }
                else
                {
                    changeStoryImage("ThisShiznitsLockedBiotch");
                }
            }
            else if (currentStageConfig.preStoryScreens.Count > 0)
            {
                if (ScreenManager.Session.completedStages.ContainsKey(currentStageConfig.worldId + currentStageConfig.id))
                {
                    changeStoryImage(currentStageConfig.preStoryScreens.ElementAt(0));
                }
                else
                {
                    changeStoryImage("ThisShiznitsLockedBiotch");
                }

            }

            // Assumes a world id of at least six characters and splits after the fifth. For
            // example, an id "world2" becomes "world 2"; a shorter id throws.
            currentWorldID.TextString = currentStageConfig.worldId.Substring(0, 5) + " " + currentStageConfig.worldId.Substring(5, 1);
            Texts[currentWorldID.ID] = currentWorldID;
            currentStageID.TextString = currentStageConfig.name;
            Texts[currentStageID.ID] = currentStageID;
            updateDidYouKnows();

        }

        /// <summary>
        /// Lays out one text and one checkbox per token of the current stage. Each text is placed
        /// below the previous one by the previous text's measured height plus DYKLineSpacing: with
        /// the first at Y 220 and a measured height of 60, the next is at 280.
        /// </summary>
        private void updateDidYouKnows()
        {
            DidYouKnows.Clear();
            Checkboxes.Clear();

            int idx = 0;

            float lineY = 0;
            float previousLineY = DYKStartingPosition.Y;

            foreach (CharacterConfig dyk in currentStageConfig.tokens)
            {
                Text t = new Text(ScreenManager, "Token_" + dyk.id,
                    "", new Vector2(DYKStartingPosition.X + 50,
                        previousLineY + lineY),
                        Color.White, Fonts.DidYouKnowFont, 0, .9f);
                StaticCharacter c = null;
                t.Alignment = Fonts.Alignment._Left;
                // Wrapped to 900 pixels with SubHeaderFont, but drawn with DidYouKnowFont at scale
                // 0.9, so the line widths follow the wrap font's measurements.
                String breakText = Fonts.BreakTextIntoLines(dyk.additionalConfig, Fonts.SubHeaderFont, 900);
                // A token counts as collected when its id is in the Session's token set; otherwise
                // a red placeholder is shown with the unchecked box.
                if (ScreenManager.Session.Tokens.Contains(dyk.id))
                {
                    t.TextString = breakText;
                    t.Color = Color.FloralWhite;
                    c = GenerateCheckbox(t.ID, true);
                }
                else
                {
                    t.TextString = "This Scroll Has Not Been Collected Yet!";
                    t.Color = Color.Red;
                    c = GenerateCheckbox(t.ID, false);
                }

                if (c != null)
                {
                    // The checkbox sits at the list's left edge, 15 pixels above its text, and the
                    // text is indented 50 pixels to clear it.
                    c.Position = new Vector2(DYKStartingPosition.X, t.Position.Y - 15);
                    Checkboxes.Add(c);
                }

                // The added trailing newline makes MeasureString count one more line, which leaves
                // a blank gap before the next token.
                if (!t.TextString.EndsWith("\n"))
                {
                    t.TextString += "\n";
                }

                lineY = t.Font.MeasureString(t.TextString).Y + DYKLineSpacing;

                previousLineY = t.Position.Y;
                DidYouKnows.Add(t);

                idx++;
            }
        }


        /// <summary>
        /// The arrow at an end of the whole stage list is made inactive and the selection moves to
        /// the other arrow. Between the ends, both are active and the selection is left as it is.
        /// The ends are taken in WorldConfigs.Values order, the same order updateStageConfig walks.
        /// With only one stage, the first branch wins.
        /// </summary>
        private void updateArrowActivity()
        {
            if (ScreenManager.Session.WorldConfigs.Values.ElementAt(0).stages.ElementAt(0).id.Equals(currentStageConfig.id))
            {
                leftArrow.IsSelected = false;
                leftArrow.IsActive = false;
                rightArrow.IsSelected = true;
                rightArrow.IsActive = true;
            }
            else if (ScreenManager.Session.WorldConfigs.Values.ElementAt(ScreenManager.Session.WorldConfigs.Count - 1).stages.ElementAt(
                ScreenManager.Session.WorldConfigs.Values.ElementAt(ScreenManager.Session.WorldConfigs.Count - 1).stages.Count - 1).id.Equals(currentStageConfig.id))
            {
                rightArrow.IsSelected = false;
                rightArrow.IsActive = false;
                leftArrow.IsSelected = true;
                leftArrow.IsActive = true;
            }
            else
            {
                leftArrow.IsActive = true;
                rightArrow.IsActive = true;
            }

        }

        /// <summary>
        /// On the first call this picks the first stage of the first world. After that it scans all
        /// stages in WorldConfigs order for the current id, so stepping crosses from one world into
        /// the next. At either end of the list, nothing is changed. If two stages share an id, the
        /// first match is used.
        /// </summary>
        private void updateStageConfig(bool previous)
        {
            // if current Stage Config is not set to something
            if (currentStageConfig == null)
            {
                if (ScreenManager.Session.WorldConfigs != null && ScreenManager.Session.WorldConfigs.Count > 0
                    && ScreenManager.Session.WorldConfigs.Values.ElementAt(0).stages.Count > 0)
                {
                    currentStageConfig = ScreenManager.Session.WorldConfigs.Values.ElementAt(0).stages.ElementAt(0);
                }
            }
            else
            {
                Boolean selectNext = false;
                StageConfig previousStageConfig = null;

                foreach (WorldConfig wc in ScreenManager.Session.WorldConfigs.Values)
                {
                    foreach (StageConfig sc in wc.stages)
                    {
                        if (selectNext)
                        {
                            // We have found the next stage config, assign it to current and return
                            currentStageConfig = sc;
                            return;
                        }
                        else if (sc.id.Equals(currentStageConfig.id))
                        {
                            // We have found the equivalent ids, if previous, assign the previous stage config
                            // and return, if we are selecting next set the bool and record the next stage config 
                            // id we find     
                            if (previous)
                            {
                                // At the very first stage there is no earlier stage, so the
                                // current stage is kept.
                                if (previousStageConfig != null)
                                {
                                    currentStageConfig = previousStageConfig;
                                }
                                return;
                            }
                            else
                            {
                                // The match was the last stage seen, so the next loop pass assigns
                                // the stage that follows, even if it is in the next world; after
                                // the last stage the loops end and nothing changes.
                                selectNext = true;
                            }
                        }

                        // Recorded after the id check, so when a match is found this still holds
                        // the stage before it.
                        previousStageConfig = sc;
                    }
                }
            }
        }

        /// <summary>
        /// Builds a checked or unchecked box sprite whose id is the given text id plus a suffix;
        /// updateDidYouKnows positions it.
        /// </summary>
        public StaticCharacter GenerateCheckbox(String id, Boolean good)
        {
            if (good)
            {
                return new StaticCharacter(ScreenManager, ScreenTextures, id + "checkboxGood",
                    new Vector2(0, 0), 1, 0,
                    false, .3f,
                    "Textures\\Menu\\Credits\\CheckboxGood",
                    new Point(45, 58));
            }
            else
            {
                return new StaticCharacter(ScreenManager, ScreenTextures, id + "checkboxBad",
                    new Vector2(0, 0), 1, 0,
                    false, .3f,
                    "Textures\\Menu\\Credits\\CheckboxBad",
                    new Point(45, 58));
            }
        }

        /// <summary>
        /// Plays the back sound, opens the start menu and then closes this screen, always passing
        /// false to the base whatever value was given.
        /// </summary>
        public override void Close(bool resumeMusic)
        {
            AudioManager.PlaySound(AudioManager._Sound_Back);
            StartMenu.NewScreen(ScreenManager);
            base.Close(false);
        }

        /// <summary>
        /// Clears the credit and token lists before the base unload, so a later LoadContent starts
        /// from empty lists.
        /// </summary>
        public override void UnloadContent()
        {
            CreditsLines.Clear();
            ScrollingTexts.Clear();
            DidYouKnows.Clear();
            Checkboxes.Clear();

            base.UnloadContent();
        }

        /// <summary>
        /// Adds a new credits screen to the manager; its content is loaded through LoadContent.
        /// </summary>
        public static void NewScreen(ScreenManager sm)
        {
            sm.AddScreen(new CreditsScreen());
        }

    }//end class
}//end namespace
