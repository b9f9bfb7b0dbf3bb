/*
 * Shows a popup after a stage, with a background chosen by screen type (Death, StageComplete, or
 * otherwise the no-more-boosts image). The popup also holds a random quote, the stage's scroll
 * entries with checkboxes, and A and B button prompts. LoadContent fills the screen's BG, FG and
 * text collections, which Draw renders in that order, each sorted by ZIndex. After the first draw,
 * Update saves the session once, reports failures in a message box and reselects storage at most
 * once. Button A moves the session selection on and opens a story or the level select; button B
 * reloads the stage just played.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;

namespace BallDrop
{
    public class StageCompleteScreen : MenuScreen
    {
        #region Variables

        // Did You Know's Related
        int DYKLineSpacing;
        /// <summary>
        /// Top-left of the scroll list; checkboxes use its X, and entry text sits 50 pixels to the
        /// right.
        /// </summary>
        Vector2 DYKStartingPosition = new Vector2(175, 220);
        private StageCompleteScreenType screenType;
        /// <summary>
        /// Set by Draw; Update waits for it so the screen is shown before the save starts.
        /// </summary>
        private bool isDrawn = false;
        /// <summary>
        /// Set when a save attempt or notice is done, so Update stops trying; cleared again where
        /// another attempt is wanted.
        /// </summary>
        private bool isSaved = false;
        /// <summary>
        /// Limits storage reselection to one retry and selects the second wording of the failure
        /// message.
        /// </summary>
        private bool triedOnce = false;

        #endregion //variables

        #region Initialization
        public StageCompleteScreen()
            : base()
        {
            TransitionOn = false;
            TransitionOff = false;
        }

        public StageCompleteScreen(StageCompleteScreenType ScreenType)
            : base()
        {

            TransitionOn = false;
            TransitionOff = false;
            // The parameterless constructor leaves screenType at the enum's default value.
            screenType = ScreenType;
        }

        public override void LoadContent()
        {
            base.LoadContent();

            // Removes sprites the base load may have added before this screen adds its own.
            unLoadAllSprites();

            // load a quote from the session or something
            String quote = "Let me be thankful for the fools. But for them the rest of us could not succeed.";
            String author = "Mark Twain";
            // Picks the highest k with (k-1)*100 below a random i in [1, Count*100). With 3
            // quotes, i = 150 gives k = 2 and Quotes[1], while i from 1 to 100 gives Quotes[0].
            // Each quote gets about the same share of values. The built-in quote above is used
            // only if no k matches.
            int i = ScreenManager.randomizer.Next(1, ScreenManager.Session.QuoteCollection.Quotes.Count * 100);
            for (int k = ScreenManager.Session.QuoteCollection.Quotes.Count; k > 0; k--)
            {
                if ((k - 1) * 100 < i)
                {
                    Quote q = ScreenManager.Session.QuoteCollection.Quotes[k - 1];
                    quote = q.Statement;
                    author = q.Author;
                    break;
                }
            }
            String quoteString = "\"" + quote + "\" - " + author;

            // All three backgrounds share position, size and ZIndex 1.0; only the texture differs.
            if (this.screenType == StageCompleteScreenType.Death)
            {
                StaticCharacter BG = new StaticCharacter(this.ScreenManager, this.ScreenManager.GlobalTextures, "MenuBG", new Vector2(150, 25), 1.0f, 0.0f, false, 0.1f, "Textures\\Menu\\DeathScreen\\DeathScreenBackground", new Point(992, 625));
                BG.ZIndex = 1.0f;
                BGSprites[BG.id] = BG;
            }
            else if (this.screenType == StageCompleteScreenType.StageComplete)
            {
                StaticCharacter BG = new StaticCharacter(this.ScreenManager, this.ScreenManager.GlobalTextures, "MenuBG", new Vector2(150, 25), 1.0f, 0.0f, false, 0.1f, "Textures\\Menu\\StageComplete\\StageCompleteBackground", new Point(992, 625));
                BG.ZIndex = 1.0f;
                BGSprites[BG.id] = BG;
            }
            else
            {
                StaticCharacter BG = new StaticCharacter(this.ScreenManager, this.ScreenManager.GlobalTextures, "MenuBG", new Vector2(150, 25), 1.0f, 0.0f, false, 0.1f, "Textures\\Menu\\NoMoreBoostsScreen\\NoMoreBoostsScreenBackground", new Point(992, 625));
                BG.ZIndex = 1.0f;
                BGSprites[BG.id] = BG;
            }

            this.Texts.Add("StageQuote", new Text(this.ScreenManager, "StageQuote", quoteString, new Vector2(645, 190), Color.White, Fonts.DidYouKnowFont_BI, 0.0f, 0.95f));
            Texts["StageQuote"].Color = Color.SeaShell;
            // Wrapped to 950 pixels and centred on X 645.
            Texts["StageQuote"].TextString = Fonts.BreakTextIntoLines(Texts["StageQuote"].TextString, Texts["StageQuote"].Font, 950);
            Texts["StageQuote"].Alignment = Fonts.Alignment._Center;

            // Updates all the memos
            updateDidYouKnows();

            StaticCharacter AButton = new StaticCharacter(this.ScreenManager, ScreenTextures, "AButton", new Vector2(325, 600), .5f, 0.0f, false, 1.8f, TextureManager._AButtonFN, TextureManager._AButtonDim);
            // Labels start 15 pixels right of the scaled button image.
            Text levelSelectText = new Text(this.ScreenManager, "levelSelectText", "Level Select", new Vector2(AButton.Position.X + AButton.ScaledCellDimensions.X + 15, AButton.Position.Y + 5), Color.Orange, Fonts.HudTextFont, 0.0f, 1.0f);
            levelSelectText.Alignment = Fonts.Alignment._Left;
            FGSprites[AButton.id] = AButton;

            StaticCharacter BButton = new StaticCharacter(this.ScreenManager, ScreenTextures, "BButton", new Vector2(775, 600), .5f, 0.0f, false, 1.8f, TextureManager._BButtonFN, TextureManager._BButtonDim);
            Text backText = new Text(this.ScreenManager, "backText", "Retry", new Vector2(BButton.Position.X + BButton.ScaledCellDimensions.X + 15, BButton.Position.Y + 5), Color.Orange, Fonts.HudTextFont, 0.0f, 1.0f);
            backText.Alignment = Fonts.Alignment._Left;
            FGSprites[BButton.id] = BButton;

            Texts[levelSelectText.ID] = levelSelectText;
            Texts[backText.ID] = backText;
        }
        #endregion  //initialization

        #region Cleanup

        #endregion //cleanup

        #region Input Handling
        public override void HandleInput()
        {
            base.HandleInput();

            if (IsActive)
            {
				if (InputManager.IsGamePadATriggered())
				{
					//go to next level or difficulty select screen
					StageConfig curStage = ScreenManager.Session.SelectedStageConfig;
					// Only a cleared stage moves the selection. curStage still holds the finished
					// stage, so the story check below uses that stage's post-story list.
					if (this.screenType == StageCompleteScreenType.StageComplete && ScreenManager.Session.SelectedStageConfig != null)
					{
						// first locate the stage in the world's collection
						StageConfig next = ScreenManager.Session.getNextStage(ScreenManager.Session.SelectedStageConfig.id);

						// STATIC - apply some static rule here to determine the appropriate selected
						// world or stage into which to set up the next round.
						if (next == null || next.worldId != ScreenManager.Session.SelectedWorldConfig.id)
						{
							// With no next stage, or one from another world, the selection jumps
							// to the first stage of the next world. If there is no next world, the
							// selection stays on the finished stage.
							WorldConfig nxt = ScreenManager.Session.getNextWorld(ScreenManager.Session.SelectedStageConfig.worldId);
							if (nxt != null)
							{
                                // Resets the stored stage tile and its index to 0 whenever the
                                // selected stage changes.
                                ScreenManager.Session.selectedStageTile = null;
                                ScreenManager.Session.selectedTileIndex = 0;
								ScreenManager.Session.SelectedWorldConfig = nxt;
								ScreenManager.Session.SelectedStageConfig = nxt.stages[0];
							}
						}
						else
						{
                            ScreenManager.Session.selectedStageTile = null;
                            ScreenManager.Session.selectedTileIndex = 0;
							ScreenManager.Session.SelectedStageConfig = next;
						}
					}

					// A story follows only for a cleared stage whose first post-story id exists in
					// StoryConfigs; deaths and no-boost endings always go to level select.
					if ((this.screenType != StageCompleteScreenType.Death) && (this.screenType != StageCompleteScreenType.NoBoosts) && curStage.postStoryScreens.Count > 0 && ScreenManager.Session.StoryConfigs.ContainsKey(curStage.postStoryScreens[0]))
					{
						// The game screen below is exited first, then the next screen is added,
						// then this popup closes.
						ScreenManager.ActiveNonPopupScreen.ExitScreen();	// hide the game screen
						StoryScreen.NewScreen(ScreenManager, ScreenManager.Session.StoryConfigs[curStage.postStoryScreens[0]]);
						Close(false);
					}
					else
					{
						ScreenManager.ActiveNonPopupScreen.ExitScreen();	// hide the game screen
						LevelSelect.NewScreen(ScreenManager);
						Close(false);
					}
				}
				if (InputManager.IsGamePadBTriggered())
				{
					//retry level
					String LastArena = ScreenManager.ActiveNonPopupScreen.ID;
					ScreenManager.ActiveNonPopupScreen.ExitScreen();
					StageCanvas.NewScreen(ScreenManager, LastArena);
					Close(false);
				}
            }
        }
        #endregion //input handling

        #region Draw & Update

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Runs at most once per attempt, and only after Draw has shown the screen.
            if (!isSaved && isDrawn)
            {
                if (ScreenManager.StorageManager != null)
                {
                    if (ScreenManager.StorageManager.CanAccess())
                    {
                        if ((ScreenManager.StorageManager != null) && (ScreenManager.StorageManager.StorageDevice != null) && ScreenManager.StorageManager.IsReady)
                        {
                            if (ScreenManager.StorageManager.SaveGame(ScreenManager.Session))
                            {
                                isSaved = true;
                            }
                            else
                            {
                                // Marked saved before the box is shown, so the failure is reported
                                // once; the catch clears the flag if the box cannot be shown.
                                isSaved = true;

                                try
                                {
                                    // A second failure gets a box without a callback, so no
                                    // further retry happens.
                                    if (triedOnce)
                                    {
                                        Guide.BeginShowMessageBox("Error Saving Game",
                                            "There is still an error accessing the storage device while saving your game.  Please ensure your storage device is attached and you are logged in and then retry the stage.",
                                            new String[] { "BUMMER" },
                                            0,
                                            MessageBoxIcon.Error,
                                            null,
                                            null);
                                    }
                                    else
                                    {
                                        // retrySelectStorage runs as the callback for this first
                                        // failure box.
                                        Guide.BeginShowMessageBox("Error Saving Game",
                                        "There was an error accessing the storage device while saving your game.  Please ensure your storage device is attached and you are logged in.",
                                        new String[] { "BUMMER" },
                                        0,
                                        MessageBoxIcon.Error,
                                        new AsyncCallback(retrySelectStorage),
                                        null);
                                    }
                                }
                                catch (Exception e)
                                {
                                    // The box could not be shown, so the save is tried again on
                                    // the next update and the box with it.
                                    isSaved = false;
                                }

                               
                            }
                        }
                        else if(!triedOnce)
                        {
                            retrySelectStorage(null);
                        }
                    }
                    else
                    {
                        // Storage cannot be accessed, so a sign-in notice is shown and no save is
                        // tried from this screen.
                        isSaved = true;

                        try
                        {
                            Guide.BeginShowMessageBox("You Must Sign In",
                                "You must be signed in to save your progress.",
                                new String[] { "BUMMER" },
                                0,
                                MessageBoxIcon.Error,
                                null,
                                null);
                        }
                        catch (Exception e)
                        {
                            // The notice could not be shown, so it is tried again on the next
                            // update.
                            isSaved = false;
                        }
                    }
                }
            }

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        /// <summary>
        /// Called as the first failure box's callback or directly from Update. When
        /// GuideSafetyWait(3000) returns true, it replaces the storage manager and asks for a
        /// device. Only on its first call does it clear isSaved so Update saves again. Trace: the
        /// first save fails, the box closes, this clears isSaved and the next Update saves; if that
        /// fails too, the second box has no callback.
        /// </summary>
        private void retrySelectStorage(IAsyncResult result)
        {
			if (XNAUtil.GuideSafetyWait(3000))
			{
				ScreenManager.StorageManager = new StorageManager(ScreenManager);
				ScreenManager.StorageManager.SelectDevice(true);
			}

            if (!triedOnce)
            {
                isSaved = false;
            }

            triedOnce = true;
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch sb = ScreenManager.SpriteBatch;
            // Deferred mode draws in call order, so the layer order below and each ZIndex sort
            // decide what appears on top.
            sb.Begin(SpriteSortMode.Deferred, null, null, null, null, null);

            List<Character> sprites = new List<Character>(BGSprites.Values);
            // Ascending ZIndex, so higher values are drawn later and appear above.
            var orderedSprites = sprites.OrderBy((sprite) => sprite.ZIndex);

            foreach (Character sprite in orderedSprites)
            {
                sprite.Draw(sb, 1.0f);
            }

            sprites = null;
            orderedSprites = null;


            List<Text> textorders = new List<Text>(this.Texts.Values);
            var temp = textorders.OrderBy((tex) => tex.ZIndex);
            int r = 0;
            foreach (Text text in temp)
            {
                text.Draw(sb, 1.0f);
                r++;
            }

            sprites = new List<Character>(this.FGSprites.Values);
            orderedSprites = sprites.OrderBy((sprite) => sprite.ZIndex);

            foreach (Character sprite in orderedSprites)
            {
                sprite.Draw(sb, 1.0f);
            }

            sprites = null;
            orderedSprites = null;

            sb.End();

            // Set after End so Update only saves once a frame has been drawn.
            isDrawn = true;

            base.Draw(gameTime);
        }

        // DIDYOUKNOWS
        private void updateDidYouKnows()
        {
            int DYKIndex = 0;
            float entryHeight = 0;
            float nextyOffset = DYKStartingPosition.Y;

            foreach (CharacterConfig token in ScreenManager.Session.SelectedStageConfig.tokens)
            {
                Text DYKText = new Text(ScreenManager, "Token_" + token.id, "", new Vector2(DYKStartingPosition.X + 50, nextyOffset + entryHeight), Color.White, Fonts.DidYouKnowFont, 0.0f, .9f);
                StaticCharacter DYKCheckbox = null;

                DYKText.Alignment = Fonts.Alignment._Left;

                // Wrapped to 1350 pixels; used only when the token is collected.
                String dyktext = Fonts.BreakTextIntoLines(token.additionalConfig, Fonts.SubHeaderFont, 1350);

                if (ScreenManager.Session.Tokens.Contains(token.id))
                {
                    DYKText.TextString = dyktext;
                    DYKText.Color = Color.FloralWhite;
                    DYKCheckbox = GenerateCheckbox(DYKText.ID, true);
                }
                else
                {
                    DYKText.TextString = "This Scroll Has Not Been Collected Yet!";
                    DYKText.Color = Color.Red;
                    DYKCheckbox = GenerateCheckbox(DYKText.ID, false);
                }

                if (DYKCheckbox != null)
                {
                    // The checkbox sits at the list's X, 15 pixels above the text. The first
                    // entry's text at (225, 220) puts its checkbox at (175, 205).
                    DYKCheckbox.Position = new Vector2(DYKStartingPosition.X, DYKText.Position.Y - (15));
                    FGSprites[DYKCheckbox.id] = DYKCheckbox;
                }

                // Ensures each entry ends with a line break before measuring, so the height used
                // to place the next entry includes it.
                if (!DYKText.TextString.EndsWith("\n"))
                {
                    DYKText.TextString += "\n";
                }

                // Carried to the next iteration, which adds it to this entry's Y.
                entryHeight = DYKText.Font.MeasureString(DYKText.TextString).Y + DYKLineSpacing;
                nextyOffset = DYKText.Position.Y;

                Texts[DYKText.ID] = DYKText;
                DYKIndex++;
            }
        }

        /// <summary>
        /// Names the checkbox from the text id plus a good or bad suffix, giving each entry its own
        /// FGSprites key; both images use 45 by 58 cells.
        /// </summary>
        public StaticCharacter GenerateCheckbox(String id, bool good)
        {
            if (good)
            {
                return new StaticCharacter(this.ScreenManager, this.ScreenTextures, id + "checkboxGood", new Vector2(0, 0), 1.0f, 0.0f, false, 0.3f, "Textures\\Menu\\Credits\\CheckboxGood", new Point(45, 58));
            }
            else
            {
                return new StaticCharacter(this.ScreenManager, this.ScreenTextures, id + "checkboxBad", new Vector2(0, 0), 1.0f, 0.0f, false, 0.3f, "Textures\\Menu\\Credits\\CheckboxBad", new Point(45, 58));
            }
        }

        #endregion //draw & pdate


        #region Static Methods

        /// <summary>
        /// Stops the music and adds the screen as a popup; this overload leaves screenType at its
        /// default value.
        /// </summary>
        public static void NewScreen(ScreenManager sm)
        {
            // Whenever we start the stage complete, end the music.
            AudioManager.StopMusic();

            StageCompleteScreen scs = new StageCompleteScreen();
            scs.IsPopup = true;

            sm.AddScreen(scs);
        }

        /// <summary>
        /// Same as the other overload, but with the given screen type choosing the background and
        /// the A button behaviour.
        /// </summary>
        public static void NewScreen(ScreenManager sm, StageCompleteScreenType screenType)
        {
            AudioManager.StopMusic();

            StageCompleteScreen scs = new StageCompleteScreen(screenType);
            scs.IsPopup = true;

            sm.AddScreen(scs);
        }

        #endregion
    }
}
