/*
 * Shows a configured story as a popup over a background, typing it into a text bubble one
 * character per TextSpeed seconds and growing the bubble downward line by line, then opens the
 * screen the config names next. NewScreen assigns the config before adding the screen. LoadContent
 * builds the background, the "Press A To Continue..." prompt, a three-piece bubble and the first
 * text line, then splits the story into words. Update and printRemainderOfText both advance the
 * text through printMoreText, which shares the word index, the partial word, the indent flag and
 * the current line with textIsComplete. A finishes the text or calls Close, which opens the
 * following screen and exits this one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Xml.Serialization;

namespace BallDrop
{
    public class StoryScreen : MenuScreen
    {
        public enum StoryPosition { TopLeft=0, TopRight=1, BottomLeft=2, BottomRight=3 };
        private StoryScreenConfig config;
        /// <summary>
        /// Number of middle bubbles added so far; it gives each one a unique name.
        /// </summary>
        private int additionalBubbleBodyCount = 0;
        /// <summary>
        /// Replaced in LoadContent by TextureManager.AvailableColors; only testColor reads it.
        /// </summary>
        private Dictionary<string, Color> colorList = new Dictionary<string, Color>();
        /// <summary>
        /// Built by Split() with no arguments, which splits on any whitespace, so real line breaks
        /// never reach the typing code, and each doubled space leaves an empty entry that prints as
        /// one extra space. The literal word /r/n, written with forward slashes, is the line-break
        /// token.
        /// </summary>
        private string[] StoryWordList;
        /// <summary>
        /// Index of the next word to take; it can end one past the list length when the story ends
        /// on a break token.
        /// </summary>
        private int currentWord = 0;
        private Color StoryColor = Color.FloralWhite;
        /// <summary>
        /// Seconds between typing steps; 0.05 allows at most 20 characters per second, and at most
        /// one step runs per frame.
        /// </summary>
        public float TextSpeed = 0.05F;
        private Text latestStoryText;
        /// <summary>
        /// Enters the line-width limit as (PCTextBump + 30), which with -40 adds 10 pixels: the
        /// limit is half the title-safe width plus 10, so 650 for a 1280-pixel-wide safe area.
        /// </summary>
        private static int PCTextBump = -40;
        /// <summary>
        /// Characters of the current word not yet typed; while it is non-empty the text is not
        /// complete.
        /// </summary>
        private string tmpCurrentWord = "";
        /// <summary>
        /// When true, the next typed character gets an eight-space prefix; it is set at the start
        /// and after each break token, so paragraphs are indented.
        /// </summary>
        private bool tab = true;
        private float elapsedSeconds = 0;
        public StoryScreen()
        {
            this.TransitionOn = true;
            this.TransitionOff = true;
        }

        public override void LoadContent()
        {
            base.LoadContent();

            // Clears sprites before adding this screen's own set; config must already be assigned,
            // because the background texture and the story text come from it.
            unLoadAllSprites();

            StaticCharacter bg = new StaticCharacter(ScreenManager, ScreenTextures,
                "MenuBG", new Vector2(0, 0), 1, 0, false, 0.1F, config.backgroundFN, new Point(1280, 720));
            BGSprites[bg.id] = bg;

            Text pressText = new Text(ScreenManager,
                    "closeText1", "Press", new Vector2(ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Left,
                    ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Bottom - 50),
                    Color.Orange, Fonts.HudTextFont, 0, 1);
            pressText.Alignment = Fonts.Alignment._Left;
            Texts[pressText.ID] = pressText;

            // The prompt is laid out left to right from the measured width of "Press" in the HUD
            // font, with 5-pixel gaps, and the button sits 5 pixels higher than the two texts.
            StaticCharacter aButton = new StaticCharacter(ScreenManager, ScreenTextures, "aButton",
                new Vector2(pressText.Position.X + Fonts.HudTextFont.MeasureString(pressText.TextString).X + 5,
                    ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Bottom - 55),
                    0.5F, 0, false, 0.1F, TextureManager._AButtonFN, TextureManager._AButtonDim);
            FGSprites[aButton.id] = aButton;

            Text toContinueText = new Text(ScreenManager,
                    "closeText2", "To Continue...", new Vector2(aButton.Position.X + aButton.ScaledCellDimensions.X + 5,
                    ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Bottom - 50),
                    Color.Orange, Fonts.HudTextFont, 0, 1);
            toContinueText.Alignment = Fonts.Alignment._Left;
            Texts[toContinueText.ID] = toContinueText;

            // The bubble is a stack of pieces (top, top2 and bottom), each placed at the previous
            // piece's Y plus that piece's scaled height; addMiddleBubble later finds the bottom
            // piece under the TextBubbleBottom key and pushes it down.
            TextBubble topBubble = new TextBubble(ScreenManager, ScreenTextures, "TextBubbleTop1",
                new Vector2(ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Left,
                ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Top), 1, 0, false, 0.9F);
            BGSprites[topBubble.id] = topBubble;

            TextBubble top2Bubble = new TextBubble(ScreenManager, ScreenTextures, "TextBubbleTop2",
                new Vector2(ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Left, topBubble.Position.Y + topBubble.ScaledCellDimensions.Y), 1, 0, false, 0.9F);
            top2Bubble.Type = BubbleType.Top2;
            BGSprites[top2Bubble.id] = top2Bubble;

            TextBubble bottomBubble = new TextBubble(ScreenManager, ScreenTextures, "TextBubbleBottom",
                new Vector2(ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Left, top2Bubble.Position.Y + top2Bubble.ScaledCellDimensions.Y), 1, 0, false, 0.9F);
            bottomBubble.Type = BubbleType.Bottom;
            BGSprites[bottomBubble.id] = bottomBubble;

            // First line of story text, 40 pixels in from the safe area's top-left corner; later
            // lines are new Text objects, and this field always points at the one being typed.
            this.latestStoryText = new Text(ScreenManager, "storyText", "",
                    new Vector2(ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Left + 40,
                    ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Top + 40),
                    StoryColor, Fonts.DidYouKnowFont, 0, 1);
            this.latestStoryText.Alignment = Fonts.Alignment._Left;
            Texts[this.latestStoryText.ID] = this.latestStoryText;

            // Holds the name of the color that testColor last applied; it starts empty.
            Text cText = new Text(ScreenManager, "colorText", "",
                    new Vector2(10, 10),
                    this.StoryColor, Fonts.StoryFont, 0, 1);
            cText.Alignment = Fonts.Alignment._Left;
            Texts[cText.ID] = cText;

            colorList = TextureManager.AvailableColors;
            this.StoryWordList = config.storyText.Split();
        }

        public override void HandleInput()
        {
            base.HandleInput();

            if (IsActive)
            {
                // While text is still appearing, A reveals all of it at once, and only a further A
                // on complete text closes the screen; Back closes at any time.
                if (this.InputManager.IsGamePadATriggered())
                {
                    if (textIsComplete())
                    {
                        Close(false);
                    }
                    else
                    {
                        printRemainderOfText();
                    }
                }
                if (this.InputManager.IsGamePadBackTriggered())
                {
                    Close(false);
                }

                this.InputManager.IsGamePadYTriggered();
            }
        }

        /// <summary>
        /// Cycles the color of every text: it finds the key equal to colorText's current string and
        /// applies the color of the key after it, in the dictionary's enumeration order. With keys
        /// Red, Green and Blue and the text Green, Blue is applied; the text Blue, or a text
        /// matching no key, wraps to Red.
        /// </summary>
        public void testColor()
        {
            Text cText = Texts["colorText"];

            bool succeeded = false;
            bool first = true;
            Color firsColor = new Color();
            string firstKey = "";
            foreach (string key in colorList.Keys)
            {
                Color tmpColor = colorList[key];
                // in case no keys matched, we need to have a defeault value to return anyway.
                if (first)
                {
                    firsColor = tmpColor;
                    firstKey = key;
                    first = false;
                }

                // succeeded is set one iteration earlier, so the color applied here belongs to the
                // key that follows the match.
                if (succeeded)
                {
                    foreach (Text tex in Texts.Values)
                    {
                        tex.Color = tmpColor;
                    }
                    cText.Color = tmpColor;
                    cText.TextString = key;
                    return;
                }

                if (cText.TextString.Equals(key))
                {
                    succeeded = true;
                }
            }
            // in case not matching keys was found, we need to just possibly use first
            foreach (Text tex in Texts.Values)
            {
                tex.Color = firsColor;
            }
            cText.Color = firsColor;
            cText.TextString = firstKey;
            Texts["colorText"] = cText;
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            if (IsActive)
            {
                this.elapsedSeconds += (float)gameTime.ElapsedGameTime.TotalSeconds;
                // The timer is reset to zero rather than reduced by TextSpeed, so leftover time is
                // dropped: with 16 ms frames it reads 0.048 after three frames and 0.064 after
                // four, giving one step every four frames, about 15 characters per second.
                if (this.elapsedSeconds >= TextSpeed && !textIsComplete())
                {
                    this.elapsedSeconds = 0;
                    printMoreText();
                }
            }

            base.Update(gameTime, otherScreenHasFocus,
                coveredByOtherScreen);


        }

        private bool textIsComplete()
        {
            // Complete only when every word has been taken and no partial word remains; a trailing
            // break token leaves currentWord past the end, which still counts as complete.
            if (this.currentWord < StoryWordList.Length || this.tmpCurrentWord.Length > 0)
            {
                return false;
            }
            return true;
        }

        private void printRemainderOfText()
        {
            // Each printMoreText call either takes a word or removes a character, so the loop
            // ends; lines and bubbles are added just as during timed typing.
            while (this.currentWord < StoryWordList.Length || this.tmpCurrentWord.Length > 0)
            {
                printMoreText();
            }
        }

        /// <summary>
        /// One typing step: it takes a new word only when the last one is finished, then types one
        /// character of it, or a space for an empty word.
        /// </summary>
        private void printMoreText()
        {
            if (this.tmpCurrentWord.Length <= 0)
            {
                this.tmpCurrentWord = StoryWordList[this.currentWord];
                this.currentWord++;

                // now check if the next word exceeds the editable area, if so, go ahead and
                // grow the canvas.
                Vector2 t = this.latestStoryText.Font.MeasureString(this.latestStoryText.TextString + this.tmpCurrentWord);

                // The measurement covers the current line, which already ends with the previous
                // word's space, plus the new word. If that is too wide, the word moves to a new
                // line: tmpCurrentWord still holds it, and it is typed onto the new Text.
                if (t.X > (ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Width * 0.5) - (PCTextBump + 30) || 
                    this.tmpCurrentWord.Equals("/r/n"))
                {
                    if (this.tmpCurrentWord.Equals("/r/n"))
                    {
                        // Consecutive break tokens give only one new line; a break token as the
                        // last word leaves an empty word.
                        while (this.tmpCurrentWord.Equals("/r/n"))
                        {
                            this.tmpCurrentWord = (this.currentWord < StoryWordList.Length) ? StoryWordList[this.currentWord] : "";
                            this.currentWord++;
                            this.tab = true;
                        }
                    }

                    // add new textbubble
                    addMiddleBubble(this.additionalBubbleBodyCount);
                    // One middle bubble per new line keeps the bubble's height in step with the
                    // text.
                    this.additionalBubbleBodyCount++;

                    // make a new text text.
                    this.latestStoryText = new Text(ScreenManager, "storyText"+this.currentWord, "",
                        new Vector2(ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Left + 40,
                            this.latestStoryText.Position.Y + (t.Y-7)),
                            this.StoryColor, Fonts.DidYouKnowFont, 0, 1);
                    // The new line sits t.Y - 7 pixels below the previous one, and its name ends
                    // with currentWord, which has grown since the previous line, so each line gets
                    // a new key in Texts.
                    this.latestStoryText.Alignment = Fonts.Alignment._Left;
                    Texts[this.latestStoryText.ID] = this.latestStoryText;
                }            
            }

            if (this.tmpCurrentWord.Length > 0)
            {
                String c = this.tmpCurrentWord.Substring(0,1);
                if (this.tab)
                {
                    // Eight spaces indent the first character of the story and of each paragraph
                    // after a break token.
                    c = "        " + c;
                    this.tab = false;
                }
                this.tmpCurrentWord = this.tmpCurrentWord.Substring(1);
                latestStoryText.TextString += c;
                // Finishing a word appends the separating space, which the next width measurement
                // includes.
                if (this.tmpCurrentWord.Length <= 0)
                {
                    this.latestStoryText.TextString += " ";
                }
            }
            else
            {
                // Empty words, from doubled whitespace or a trailing break token, add only a
                // space.
                this.latestStoryText.TextString += " ";
            }
        }

        /// <summary>
        /// Puts a middle piece at the bottom piece's current position, then moves the bottom piece
        /// down by its own scaled height, so the bottom piece stays last in the stack; counter
        /// makes each middle piece's name unique.
        /// </summary>
        private void addMiddleBubble(int counter)
        {
            Character bottom = BGSprites["TextBubbleBottom"];
            TextBubble middle = new TextBubble(ScreenManager, ScreenTextures, 
                "TextBubbleMiddle"+ counter, new Vector2(bottom.Position.X, bottom.Position.Y),1, 0, false, 0.9F);
            middle.Type = BubbleType.Middle;
            BGSprites[middle.id] = middle;

            bottom.Position = new Vector2(ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Left, bottom.Position.Y + bottom.ScaledCellDimensions.Y);
        }

        /// <summary>
        /// Draws background sprites, then texts, then foreground sprites, each group sorted by
        /// ZIndex. ZIndex orders only within a group, so texts always cover the bubbles and
        /// foreground sprites such as the A button cover texts. Deferred mode draws in call order,
        /// which keeps the sort, and base.Draw runs even when the screen is hidden.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            if (!this.IsHidden)
            {
                SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
                spriteBatch.Begin(SpriteSortMode.Deferred,
                                    null,
                                    null,
                                    null,
                                    null,
                                    null);

                List<Character> toBeSorted = new List<Character>(BGSprites.Values);
                IOrderedEnumerable<Character> sortedSprites = toBeSorted.OrderBy(sprite => { return sprite.ZIndex; });
                foreach (Character sprite in sortedSprites)
                {
                    sprite.Draw(spriteBatch, 1.0F);
                }
                toBeSorted = null;
                sortedSprites = null;

                List<Text> textsToBeSorted = new List<Text>(Texts.Values);
                IOrderedEnumerable<Text> sortedTexts = textsToBeSorted.OrderBy(text => { return text.ZIndex; });
                foreach (Text text in sortedTexts)
                {
                    text.Draw(spriteBatch, 1.0F);
                }
                textsToBeSorted = null;
                sortedTexts = null;

                toBeSorted = new List<Character>(FGSprites.Values);
                sortedSprites = toBeSorted.OrderBy(sprite => { return sprite.ZIndex; });
                foreach (Character sprite in sortedSprites)
                {
                    sprite.Draw(spriteBatch, 1.0F);
                }
                toBeSorted = null;
                sortedSprites = null;

                spriteBatch.End();
            }
            base.Draw(gameTime);
        }

        /// <summary>
        /// Opens the next screen named by followingScreenType, then exits this one. A type not
        /// listed opens StartMenu only when no non-popup screen is active. A story or stage target
        /// with an empty ID, or a stage that is not found, opens nothing, yet this screen still
        /// exits. Without a config, TestCanvas opens and ExitScreen is not called.
        /// </summary>
        public override void Close(bool resumeMusic)
        {
            if (this.config != null)
            {
                if (this.config.followingScreenType.Equals("levelselect"))
                {
                    LevelSelect.NewScreen(ScreenManager);
                }
                else if (this.config.followingScreenType.Equals("credits"))
                {
                    CreditsScreen.NewScreen(ScreenManager);
                }
                else if (this.config.followingScreenType.Equals("startmenu"))
                {
                    StartMenu.NewScreen(ScreenManager);
                }
                else if (this.config.followingScreenType.Equals("story"))
                {
                    if (this.config.followingScreenID.Length > 0)
                    {
                        StoryScreenConfig storyNext = null;
                        // Chains straight into another story popup for the configured ID; a null
                        // result from the lookup opens nothing.
                        storyNext = ScreenManager.Session.StoryConfigs[this.config.followingScreenID];

                        if (storyNext != null)
                        {
                            NewScreen(ScreenManager, storyNext);
                        }
                    }
                }
                else if (this.config.followingScreenType.Equals("stage"))
                {
                    if (this.config.followingScreenID.Length > 0)
                    {
                        StageConfig newStageConfig = null;
                        WorldConfig newWorldConfig = null;
                        // Finds the stage whose world id followed directly by its stage id equals
                        // followingScreenID, such as world w1 with stage s3 for w1s3. The inner
                        // break stops at the match, and the outer break then stops the world loop.
                        foreach (WorldConfig wc in ScreenManager.Session.WorldConfigs.Values)
                        {
                            if (wc.stages != null)
                            {
                                foreach (StageConfig sc in wc.stages)
                                {
                                    string id = wc.id + sc.id;
                                    if (id.Equals(this.config.followingScreenID))
                                    {
                                        newWorldConfig = wc;
                                        newStageConfig = sc;
                                        break;
                                    }
                                }
                                if (newStageConfig != null)
                                {
                                    break;
                                }
                            }
                        }

                        if (newStageConfig != null && newWorldConfig != null)
                        {
                            // The chosen world and stage are stored on the session before
                            // StageCanvas.NewScreen is called with an empty string.
                            ScreenManager.Session.SelectedWorldConfig = newWorldConfig;
                            ScreenManager.Session.SelectedStageConfig = newStageConfig;
                            StageCanvas.NewScreen(ScreenManager, "");
                        }
                    }
                }
                else if (ScreenManager.ActiveNonPopupScreen == null)
                {
                    StartMenu.NewScreen(ScreenManager);
                }

                ExitScreen();
            }
            else
            {
                TestCanvas.NewScreen(ScreenManager);
            }
        }

        /// <summary>
        /// Assigns the config before AddScreen so it is in place for LoadContent, and marks the
        /// screen as a popup.
        /// </summary>
        public static void NewScreen(ScreenManager sm, StoryScreenConfig config)
        {
            StoryScreen ss = new StoryScreen();
            ss.config = config;
            ss.IsPopup = true;
            sm.AddScreen(ss);
        }
    }
}
