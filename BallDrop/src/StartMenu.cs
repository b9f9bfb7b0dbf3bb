/*
 * Title menu screen with a background, five menu planks, animated decorations and, in trial mode,
 * a prompt to buy. HandleInput moves a wrapping selection, tracks a Y/B button sequence and turns
 * A presses into actions. New Game and Continue only set flags and may open the device selector;
 * Update completes them on a later frame once the StorageManager reports IsReady. Update also
 * starts, pauses and resumes the menu music as the screen gains and loses focus, drops the
 * purchase prompt once the game is no longer a trial, and opens the marketplace after an X press.
 * Draw renders each sprite group sorted by ZIndex and colours the selected plank.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

using BallDrop;

namespace BallDrop
{
    public class StartMenu : MenuScreen
    {
        /// <summary>
        /// Plank positions. HandleInput flips IsSelected on the entry at that position in
        /// MenuItems, and Draw colours the plank at that position in ZIndex order, so these must
        /// match the ZIndex values set in LoadContent.
        /// </summary>
        private static readonly int _MI_NewGame = 0;
        private static readonly int _MI_Continue = 1;
        private static readonly int _MI_Options = 2;
        private static readonly int _MI_Credits = 3;
        private static readonly int _MI_Exit = 4;

        /// <summary>
        /// Button sequence matched in HandleInput; codeSoFar holds the presses so far, and every
        /// other menu action empties it.
        /// </summary>
        private string code = "ybby";
        private string codeSoFar = "";

        /// <summary>
        /// Index of the current plank, kept between 0 and MenuItems.Count - 1 by the wrapping in
        /// HandleInput.
        /// </summary>
        private int selectMenuIndex = 0;
        /// <summary>
        /// MusicIsPlaying records that the menu track was started once; MusicIsPaused records that
        /// Update paused it while the screen was inactive.
        /// </summary>
        private bool MusicIsPlaying;
        private bool MusicIsPaused;
        /// <summary>
        /// Cleared while a start, load, credits switch or exit is pending, so further presses are
        /// ignored; Update and the load error callback set it back when a start or load finishes,
        /// fails or is retried.
        /// </summary>
        private bool listenForKeyboard = true;
        private bool purchaseButtonVisible = false;
        private Text purchaseTextA;
        private StaticCharacter xButton;
        private Text purchaseTextB;
        /// <summary>
        /// isLoading and StartNewGame mark a Continue or New Game press waiting for Update;
        /// openMarketplace marks an X press waiting for Update.
        /// </summary>
        private bool isLoading = false;
        public bool StartNewGame = false;
        private bool openMarketplace = false;

        public StartMenu()
            : base()
        {
            TransitionOn = true;
            TransitionOff = true;
        }

        public override void LoadContent()
        {
            base.LoadContent();
            unLoadAllSprites();

            StaticCharacter bckgd = new StaticCharacter(ScreenManager, ScreenManager.GlobalTextures, "MenuBG",
                new Vector2(0, 0),
                1.0f,
                0,
                false,
                0.1f,
                "Textures\\Menu\\StartMenu\\StartMenu",
                new Point(1280, 720));
            BGSprites[bckgd.id] = bckgd;

            StartMenuItem newGame = new StartMenuItem(ScreenManager,ScreenManager.GlobalTextures,"MenuPlank0",
                new Vector2(160, 245),
                1.0f,
                0,
                "New Game");
            newGame.Text.Scale = .9f;
            // ZIndex doubles as the plank's menu position; see the _MI_ constants.
            newGame.ZIndex = 0.0f;
            newGame.IsSelected = true;
            MenuItems[newGame.Id] = newGame;

            StartMenuItem continueGame = new StartMenuItem(ScreenManager, ScreenManager.GlobalTextures, "MenuPlank1",
                new Vector2(160, 325),
                1.0f,
                0,
                "Continue");
            continueGame.Text.Scale = .9f;
            continueGame.ZIndex = 1.0f;
            MenuItems[continueGame.Id] = continueGame;

            StartMenuItem options = new StartMenuItem(ScreenManager, ScreenManager.GlobalTextures, "MenuPlank2",
                new Vector2(160, 405),
                1.0f,
                0,
                "Option");
            options.Text.Scale = .9f;
            options.ZIndex = 2.0f;
            MenuItems[options.Id] = options;

            StartMenuItem credits = new StartMenuItem(ScreenManager, ScreenManager.GlobalTextures, "MenuPlank3",
                new Vector2(160, 485),
                1.0f,
                0,
                "Did You Know");
            credits.Text.Scale = .7f;
            credits.ZIndex = 3.0f;
            MenuItems[credits.Id] = credits;

           
            StartMenuItem exit = new StartMenuItem(ScreenManager, ScreenManager.GlobalTextures, "MenuPlank4",
                new Vector2(160, 565),
                1.0f,
                0,
                "Exit Game");
            exit.Text.Scale = .9f;
            exit.ZIndex = 4.0f;
            MenuItems[exit.Id] = exit;

            MenuBallGuy mbg = new MenuBallGuy(ScreenManager, ScreenManager.GlobalTextures, "MenuBallGuy",
                new Vector2(625, 400),
                1.0f,
                0,
                false,
                .6f);
            FGSprites[mbg.id]=mbg;

            MenuTorch mt = new MenuTorch(ScreenManager, ScreenManager.GlobalTextures, "MenuTorch",
                new Vector2(600, 50),
                1.0f,
                0,
                false,
                .6f);
            FGSprites[mt.id] = mt;

            // The purchase prompt is laid out left to right along the bottom of the title-safe
            // area at Top + Height / 1.05. With a safe height of 648, that is about 617 pixels
            // below its top.
            if (Guide.IsTrialMode)
            {
                purchaseButtonVisible = true;
                purchaseTextA = new Text(ScreenManager, "closeText1", "Press",
                    new Vector2(ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Left,ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Top + (ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Height / 1.05f)),
                    Color.Orange,
                    Fonts.HudTextFont,
                    0,
                    1.0f);
                purchaseTextA.Alignment = Fonts.Alignment._Left;
                Texts[purchaseTextA.ID] = purchaseTextA;
                // The button sits 5 pixels past the measured width of the Press text, and the
                // second text 5 pixels past the button's scaled width, so each piece follows the
                // previous one.
                xButton = new StaticCharacter(ScreenManager, ScreenTextures, "xButton",
                    new Vector2(purchaseTextA.Position.X + Fonts.HudTextFont.MeasureString(purchaseTextA.TextString).X + 5,ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Top + (ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Height / 1.05f)),
                    0.5f,
                    0,
                    false,
                    .1f,
                    TextureManager._XButtonFN,
                    TextureManager._XButtonDim);
                FGSprites[xButton.id] = xButton;
                purchaseTextB = new Text(ScreenManager, "closeText2", "To Buy Full Version",
                    new Vector2(xButton.Position.X + xButton.ScaledCellDimensions.X + 5, ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Top + (ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Height / 1.05f)),
                    Color.Orange,
                    Fonts.HudTextFont,
                    0,
                    1.0f);
                purchaseTextB.Alignment = Fonts.Alignment._Left;
                Texts[purchaseTextB.ID] = purchaseTextB;
            }
        }

        public override void HandleInput()
        {
            base.HandleInput();

            if (IsActive && listenForKeyboard)
            {
                if (InputManager.IsGamePadDPadUpTriggered() || InputManager.IsGamePadLeftStickUpTriggered())
                {
                    KeyValuePair<String, MenuItem> curSel = MenuItems.ElementAt(selectMenuIndex);
                    curSel.Value.IsSelected = false;

                    // Up wraps from the first plank to the last and down from the last to the
                    // first; every move also empties the button sequence.
                    if (selectMenuIndex < 1)
                        selectMenuIndex = MenuItems.Count - 1;
                    else
                        selectMenuIndex--;

                    AudioManager.PlaySound(AudioManager._Sound_ButtonSelect);

                    KeyValuePair<String, MenuItem> newSel = MenuItems.ElementAt(selectMenuIndex);
                    newSel.Value.IsSelected = true;
                    codeSoFar = "";
                }
                if (InputManager.IsGamePadDPadDownTriggered() || InputManager.IsGamePadLeftStickDownTriggered())
                {
                    KeyValuePair<String, MenuItem> curSel = MenuItems.ElementAt(selectMenuIndex);
                    curSel.Value.IsSelected = false;

                    if (selectMenuIndex == MenuItems.Count - 1)
                        selectMenuIndex = 0;
                    else
                        selectMenuIndex++;

                    AudioManager.PlaySound(AudioManager._Sound_ButtonSelect);

                    KeyValuePair<String, MenuItem> newSel = MenuItems.ElementAt(selectMenuIndex);
                    newSel.Value.IsSelected = true;
                    codeSoFar = "";
                }

                if (InputManager.IsGamePadXTriggered())
                {
                    openMarketplace = true;
                    codeSoFar = "";
                }
                // Each Y or B press extends the sequence. Once it is no longer a substring of code
                // it is emptied, and the breaking press is discarded with it. Y, B, B, Y builds y,
                // yb, ybb, ybby and matches.
                if(InputManager.IsGamePadYTriggered())
                {
                    codeSoFar += "y";
                    if (!code.Contains(codeSoFar))
                        codeSoFar = "";
                }
                if (InputManager.IsGamePadBTriggered())
                {
                    codeSoFar += "b";
                    if (!code.Contains(codeSoFar))
                        codeSoFar = "";
                }
                // Checked every frame after the Y and B handling, so the final press takes effect
                // in the same frame and the menu closes into TestCanvas.
                if (code.Equals(codeSoFar))
                {
                    this.Close(false);
                    TestCanvas.NewScreen(ScreenManager);
                }
                if (InputManager.IsGamePadATriggered())
                {
                    Boolean playSound = true;

                    if (selectMenuIndex == _MI_NewGame)
                    {
                        codeSoFar = "";
                        // The StorageManager is created on first use and then kept on the
                        // ScreenManager for later screens.
                        if (ScreenManager.StorageManager == null)
                            ScreenManager.StorageManager = new StorageManager(ScreenManager);

                        // When CanAccess is false, the player is only told to sign in and no flags
                        // change.
                        if (ScreenManager.StorageManager.CanAccess())
                        {
                            if (ScreenManager.StorageManager.StorageDevice == null ||
                                !ScreenManager.StorageManager.StorageDevice.IsConnected)
                            {
                                // IsReady is cleared while the device selector is open, before
                                // its callback can set it. Update waits for it to become true
                                // again before it starts the game.
                                ScreenManager.StorageManager.IsReady = false;
                                ScreenManager.StorageManager.SelectDevice(true);
                            }


                            // IsReady is cleared before asking, and Update will not start the game
                            // while it is false. HandleConfirmOverwrite receives the player's
                            // answer.
                            if (ScreenManager.StorageManager.DoesSaveFileExist())
                            {
                                try
                                {
                                    ScreenManager.StorageManager.IsReady = false;
                                    Guide.BeginShowMessageBox("Save File Already Exists",
                                        "A save file already exists on this device.  If you choose to continue, the previous save will be overwritten.  Do you want to continue?",
                                        new string[] { "Continue with selected device", "Choose another device" },
                                        0, MessageBoxIcon.Error, new AsyncCallback(ScreenManager.StorageManager.HandleConfirmOverwrite), null);
                                }
                                catch (Exception)
                                {
                                    // Without the prompt no game is started over the save, and the
                                    // menu takes input again.
                                    ScreenManager.StorageManager.IsReady = true;
                                    return;
                                }
                            }


                            // The game itself starts in Update once IsReady is true; menu input is
                            // ignored meanwhile.
                            StartNewGame = true;
                            listenForKeyboard = false;
                        }
                        else
                        {
                            try
                            {
                                // BeginShowMessageBox throws if the Guide is already showing. That
                                // failure is ignored here and in the other message boxes, so the
                                // press then has no visible result.
                                Guide.BeginShowMessageBox("You Must Sign In",
                                        "You must sign in to begin a new game.",
                                        new string[] { "BUMMER" }, 0, MessageBoxIcon.Error, null, null);
                            }
                            catch (Exception) { }
                        }
                    }
                    else if (selectMenuIndex == _MI_Continue)
                    {
                        codeSoFar = "";
                        if (ScreenManager.StorageManager == null)
                            ScreenManager.StorageManager = new StorageManager(ScreenManager);

                        if (ScreenManager.StorageManager.CanAccess())
                        {
                            if (ScreenManager.StorageManager.StorageDevice == null ||
                                !ScreenManager.StorageManager.StorageDevice.IsConnected)
                            {
                                ScreenManager.StorageManager.IsReady = false;
                                ScreenManager.StorageManager.SelectDevice(false);
                            }
                            // IsLoaded is cleared so that Update cannot jump to level select
                            // before this load completes. Update calls LoadSavedGame once IsReady
                            // is true.
                            ScreenManager.StorageManager.IsLoaded = false;
                            isLoading = true;
                            listenForKeyboard = false;
                        }
                        else
                        {
                            try
                            {
                                Guide.BeginShowMessageBox("You Must Sign In",
                                        "You must sign in to load your saved progress.",
                                        new string[] { "BUMMER" }, 0, MessageBoxIcon.Error, null, null);
                            }
                            catch (Exception) { }
                        }
                    }
                    else if (selectMenuIndex == _MI_Options)
                    {
                        codeSoFar = "";
                        // Options opens over this menu without closing it, and menu input stays
                        // enabled.
                        OptionsMenu.NewScreen(ScreenManager);
                    }
                    else if (selectMenuIndex == _MI_Credits)
                    {
                        codeSoFar = "";
                        // Credits replaces this menu; input stays off because the screen is
                        // closing.
                        this.Close(false);
                        CreditsScreen.NewScreen(ScreenManager);
                        listenForKeyboard = false;
                    }
                    else if (selectMenuIndex == _MI_Exit)
                    {
                        codeSoFar = "";
                        // Exit only raises ScreenManager.ExitGame and plays no confirmation sound.
                        playSound = false;
                        ScreenManager.ExitGame = true;
                        listenForKeyboard = false;
                    }

                    // The sound plays for every other A choice, including New Game or Continue
                    // presses that only showed the sign-in message.
                    if (playSound)
                        AudioManager.PlaySound(AudioManager._Sound_Good_Select);
                }
            }
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Music starts the first time the screen is active and resumes when it is active again
            // after a pause. While IsActive is false it is paused, unless this screen is exiting.
            if (IsActive)
            {
                if (!MusicIsPlaying)
                {
                    AudioManager.PlayMusic(AudioManager._Music_Game_Start);
                    MusicIsPlaying = true;
                }
                else if (MusicIsPaused)
                {
                    AudioManager.ResumeMusic();
                    MusicIsPaused = false;
                }
            }
            else if (MusicIsPlaying && !IsExiting)
            {
                MusicIsPaused = true;
                AudioManager.PauseMusic();
            }

            // Once trial mode ends, the prompt's three parts are removed. They exist only when
            // LoadContent set purchaseButtonVisible, and clearing it makes this happen once.
            if (purchaseButtonVisible && !Guide.IsTrialMode)
            {
                Texts.Remove(purchaseTextA.ID);
                FGSprites.Remove(xButton.id);
                Texts.Remove(purchaseTextB.ID);
                purchaseButtonVisible = false;
            }

            // One branch runs per frame, in priority order: a pending new game, then a pending
            // load, then a marketplace request. The first two wait for IsReady, which the device
            // selector and the overwrite prompt clear while open.
            if (ScreenManager.StorageManager != null &&
                ScreenManager.StorageManager.IsReady &&
                StartNewGame == true)
            {
                // With no device picked, the game still starts, after a warning that progress will
                // not be saved.
                if (ScreenManager.StorageManager.StorageDevice == null && !Guide.IsVisible)
                {
                    try
                    {
                        Guide.BeginShowMessageBox("No Storage Device Selected",
                                        "No storage device has been selected.  The game will begin, but you will not be able to save your progress.",
                                        new string[] { "BUMMER" }, 0, MessageBoxIcon.Error, null, null);
                    }
                    catch (Exception) { }
                }
                ScreenManager.Session.StartNewSession();
                // A Story1 config sends the player to its story screen first; otherwise the menu
                // closes straight into level select.
                StoryScreenConfig ssc = ScreenManager.Session.StoryConfigs["Story1"];
                if(ssc != null)
                {
                    Close(false);
                    StoryScreen.NewScreen(ScreenManager, ssc);
                } else
                    Close(false, LevelSelect.NewScreen());
                listenForKeyboard = true;
                
            }
            else if (ScreenManager.StorageManager != null &&
                ScreenManager.StorageManager.IsReady &&
                isLoading)
            {
                if (ScreenManager.StorageManager != null && ScreenManager.StorageManager.StorageDevice != null)
                {
                    // Once IsLoaded is set, this frame goes to level select. Otherwise
                    // LoadSavedGame is called only when the manager is not already loading.
                    if (ScreenManager.StorageManager.IsLoaded)
                    {
                        if (ScreenManager.Session == null)
                            ScreenManager.Session.StartNewSession();
                        Close(false, LevelSelect.NewScreen());
                        isLoading = false;
                        listenForKeyboard = true;
                    }
                    else if (!ScreenManager.StorageManager.IsLoading)
                    {
                        // Results -3, -2 and -1 are handled below as no save data, not signed in
                        // and device error. Any other value leaves isLoading set, so the following
                        // frames check IsLoaded again.
                        int retVal = ScreenManager.StorageManager.LoadSavedGame(ScreenManager.Session);
                        if (retVal == -3)
                        {
                            // Each failure stops the load and gives input back before showing its
                            // message.
                            isLoading = false;
                            listenForKeyboard = true;
                            XNAUtil.GuideSafetyWait(3000);

                            if (!Guide.IsVisible)
                            {
                                try
                                {
                                    // For missing data and device errors, the message's callback
                                    // reopens device selection and restarts the load.
                                    Guide.BeginShowMessageBox("No Save Data Found",
                                    "The storage device you selected doesn't contain any save data.  Please re-select a device or start a new game.",
                                    new string[] { "BUMMER" }, 0, MessageBoxIcon.Error, new AsyncCallback(handleLoadGameErrorCallBack), null);
                                }
                                catch (Exception) { }
                            }
                        }
                        else if (retVal == -2)
                        {
                            isLoading = false;
                            listenForKeyboard = true;
                            XNAUtil.GuideSafetyWait(3000);
                            if (!Guide.IsVisible)
                            {
                                try
                                {
                                    Guide.BeginShowMessageBox("Sign In Required",
                                    "You must sign in to access saved data.",
                                    new string[] { "BUMMER" }, 0, MessageBoxIcon.Error, null, null);
                                }
                                catch (Exception) { }
                            }
                        }
                        else if (retVal == -1)
                        {
                            isLoading = false;
                            listenForKeyboard = true;
                            XNAUtil.GuideSafetyWait(3000);
                            if (!Guide.IsVisible)
                            {
                                try
                                {
                                    Guide.BeginShowMessageBox("Error With Storage Device",
                                    "The error accessing the selected storage device.  Please re-select your device.",
                                    new string[] { "BUMMER" }, 0, MessageBoxIcon.Error, new AsyncCallback(handleLoadGameErrorCallBack), null);
                                }
                                catch (Exception) { }
                            }
                        }
                    }
                }
                else
                {
                    // With no device the load is abandoned. IsReady is cleared too, so neither the
                    // start nor the load branch runs until it is set again.
                    isLoading = false;
                    ScreenManager.StorageManager.IsReady = false;
                    listenForKeyboard = true;
                }
            }
            else if (openMarketplace)
            {
                // Only a trial game opens anything; in a full game the X press is dropped. A
                // player not signed in to Live gets a message whose callback offers sign-in.
                try
                {
                    if (Guide.IsTrialMode)
                    {
                        if (IAmGamer.IsSignedInToLive(ScreenManager.InputManager.ControllingPlayer))
                        {
                            Guide.ShowMarketplace(ScreenManager.InputManager.ControllingPlayer);
                        }
                        else
                        {
                            Guide.BeginShowMessageBox("Error Opening Marketplace",
                                "You must be logged into Xbox Live with a valid Microsoft Xbox account to be able to purchase this.",
                                new string[] { "Alrighty!" }, 0, MessageBoxIcon.Error, handleGamerNotSignedInWhePurchase, null);
                        }
                    }
                }
                catch (Exception)
                {
                    // If showing the marketplace throws, the same message is shown, unless the
                    // Guide is already up.
                    try
                    {
                        if (!Guide.IsVisible)
                        {
                            Guide.BeginShowMessageBox("Error Opening Marketplace",
                                    "You must be logged into Xbox Live with a valid Microsoft Xbox account to be able to purchase this.",
                                    new string[] { "Alrighty!" }, 0, MessageBoxIcon.Error, handleGamerNotSignedInWhePurchase, null);
                        }
                    }
                    catch (Exception) { }
                }
                // Cleared whatever happened, so one X press makes one attempt.
                openMarketplace = false;
            }
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        /// <summary>
        /// After the message closes, offers the sign-in pane (one pane, online profiles only), if
        /// the controlling player is still not signed in and GuideSafetyWait returns true.
        /// </summary>
        private void handleGamerNotSignedInWhePurchase(IAsyncResult result)
        {
            if (!IAmGamer.IsSignedIn(ScreenManager.InputManager.ControllingPlayer))
            {
                if (XNAUtil.GuideSafetyWait(3000))
                    try
                    {
                        Guide.ShowSignIn(1, true);
                    }
                    catch (Exception) { }
            }
        }

        /// <summary>
        /// Runs when a load error message is dismissed. It replaces the StorageManager with a new
        /// one, opens the device selector and sets isLoading again, so Update resumes the load
        /// branch when the new manager's IsReady is true.
        /// </summary>
        private void handleLoadGameErrorCallBack(IAsyncResult result)
        {
            XNAUtil.GuideSafetyWait(3000);
            ScreenManager.StorageManager = new StorageManager(ScreenManager);
            ScreenManager.StorageManager.SelectDevice(false);
            isLoading = true;
            listenForKeyboard = false;
        }

        public override void Draw(GameTime gameTime)
        {
            if (!IsHidden)
            {
                SpriteBatch sb = ScreenManager.SpriteBatch;

                // In Deferred mode SpriteBatch draws in call order. Each group is therefore sorted
                // by ZIndex here, and the groups stack background, planks, foreground sprites,
                // then text.
                sb.Begin(SpriteSortMode.Deferred,
                    BlendState.AlphaBlend,
                    null, null, null, null);

                List<Character> drawCharList = new List<Character>(BGSprites.Values);
                var cSb = from sprite in drawCharList
                          orderby sprite.ZIndex
                          select sprite;
                foreach (Character s in cSb)
                {
                    s.Draw(sb, 1.0f);
                }
                drawCharList = null;
                cSb = null;

                List<MenuItem> drawSBList = new List<MenuItem>(MenuItems.Values);
                var mSortedSprites = from sprite in drawSBList
                                     orderby sprite.ZIndex
                                     select sprite;
                int mcntr = 0;
                // The plank whose place in ZIndex order equals selectMenuIndex gets the swapped
                // colours; the colours are reassigned every frame.
                foreach (MenuItem mi in mSortedSprites)
                {
                    if (mcntr == selectMenuIndex)
                    {
                        mi.ButtonColor = Color.Silver;
                        mi.Text.Color = Color.RoyalBlue;
                    }
                    else
                    {
                        mi.ButtonColor = Color.RoyalBlue;
                        mi.Text.Color = Color.Silver;
                    }
                    mi.Draw(sb, 1.0f);
                    mcntr++;
                }
                drawSBList = null;
                mSortedSprites = null;
                
                List<Character> drawSBList2 = new List<Character>(FGSprites.Values);
                var sortedSprites = from sprite in drawSBList2
                                    orderby sprite.ZIndex
                                    select sprite;
                foreach (Character s in sortedSprites)
                {
                    s.Draw(sb, 1.0f);
                }
                drawSBList2 = null;
                sortedSprites = null;

                List<Text> textlist = new List<Text>(Texts.Values);
                var sortedTexts = from t in textlist
                                  orderby t.ZIndex
                                  select t;
                int cntr = 0;
                foreach (Text t in sortedTexts)
                {
                    t.Draw(sb, 1.0f);
                    cntr++;
                }

                textlist = null;
                sortedTexts = null;

                sb.End();
            }
            base.Draw(gameTime);
        }

        /// <summary>
        /// Creates the menu as a full, non-popup screen and adds it to sm.
        /// </summary>
        public static void NewScreen(ScreenManager sm)
        {
            StartMenu nextScreen = new StartMenu();
            nextScreen.IsPopup = false;
            sm.AddScreen(nextScreen);
        }

        /// <summary>
        /// Creates the menu without adding it, so a caller can hand it on, the way this file passes
        /// LevelSelect.NewScreen() to Close.
        /// </summary>
        public static StartMenu NewScreen()
        {
            StartMenu nextScreen = new StartMenu();
            nextScreen.IsPopup = false;
            return nextScreen;
        }
    }
}
