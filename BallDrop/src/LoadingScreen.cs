/*
 * Shows a black backdrop with a random line and a climbing counter while a background thread runs
 * another screen's LoadContent. Update starts the thread only after at least one Draw, so the
 * backdrop is visible first. The thread sets subIsLoaded when it finishes. Update then starts the
 * loaded screen through the manager and closes this popup once that screen covers it. NewScreen
 * creates the screen, marks it as a popup and registers it.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using System.Threading;

namespace BallDrop
{
    public class LoadingScreen : Screen
    {
        /// <summary>
        /// LoadContent picks one line at random, and the counter is appended to it while loading.
        /// </summary>
        string[] stupidQuestions = new string[]{
            "How many hairs are on a human head?",
            "How many days does an elephant remember?",
            "How many days have you seen?",
            "How many times does a dog bark?",
            "How many aliens have humans found?",
            "How many times have you picked your nose?",
            "How much would you pay to have telekenisis?",
            "How many hours do you play video games?",
            "How many sheets of tp have you used?",
            "How many times has the world ended?",
            "How many birds are in a forest?",
            "How many pancakes does someone eat?",
            "What number is missing?",
            "Can you count?",
            "What is the final number?",
            "Now taking number: ",
            "Wait for it...",
            "INMATE NUMBER :",
            "How many chickens have ever been born?",
        };

        Screen ScreenToLoad;
        Thread ContentLoaderThread;

        /// <summary>
        /// This counts Update calls made while loading and is shown as a progress tick. It is never
        /// reset.
        /// </summary>
        int counter;
        Text loadingText;
        /// <summary>
        /// isDrawn gates the loader start. The loader thread writes isLoading and subIsLoaded, and
        /// Update reads them on the game thread.
        /// </summary>
        bool isDrawn;
        bool subIsLoaded;
        bool isLoading;
        string currentText = "";
        public Dictionary<string, Character> BGSprites
        {
            get { return bgSprites; }
            set { bgSprites = value; }
        }
        Dictionary<string, Character> bgSprites = new Dictionary<string, Character>();

        public Dictionary<string, Character> FGSprites
        {
            get { return fgSprites; }
            set { fgSprites = value; }
        }
        Dictionary<string, Character> fgSprites = new Dictionary<string, Character>();

        public Dictionary<string, Text> Texts
        {
            get { return texts; }
            set { texts = value; }
        }
        Dictionary<string, Text> texts = new Dictionary<string, Text>();

        public LoadingScreen(Screen screenToLoad)
        {
            // With both transitions off, the base Update snaps the screen fully on in a single
            // step instead of fading.
            TransitionOn = false;
            TransitionOff = false;
            ScreenToLoad = screenToLoad;
        }

        public override void LoadContent()
        {
            base.LoadContent();
            // Leftover sprites and texts from an earlier load are cleared first, so only the one
            // new line is drawn.
            unLoadAllSprites();
            currentText = stupidQuestions[ScreenManager.randomizer.Next(stupidQuestions.Length)];
            loadingText = new Text(ScreenManager, "loadingText", currentText, new Vector2(600, 325), Color.White, Fonts.HudTextFont, 0f, 1f);
            Texts[loadingText.ID] = loadingText;

            // The target gets this screen's manager before its LoadContent runs on the loader
            // thread. Screen.LoadContent reads ScreenManager.GlobalTextures.
            ScreenToLoad.ScreenManager = ScreenManager;
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // The loader starts once. isLoading blocks a second start while it runs, and
            // subIsLoaded blocks one after it finishes. isDrawn requires a prior Draw.
            if (IsActive 
                && !otherScreenHasFocus
                && !coveredByOtherScreen 
                && isDrawn 
                && !isLoading
                && !subIsLoaded)
            {
                isLoading = true;
                ContentLoaderThread = new Thread(LoadSubScreenContent);
                ContentLoaderThread.Start();
            }
            // Once loading has finished and no other screen has focus, the loaded screen is
            // started. When it later covers this popup, the next branch closes it.
            if (!otherScreenHasFocus
                && subIsLoaded)
            {
                ScreenManager.StartScreen(ScreenToLoad);
            }
            else if (coveredByOtherScreen
                && subIsLoaded)
            {
                // The loaded screen handed over to another, which now covers this one.
                Close();
            }
            if (isLoading)
            {
                // update loading text
                loadingText.TextString = currentText + "  " + counter;

                counter++;
            }

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        /// <summary>
        /// This runs on the loader thread. subIsLoaded is set before isLoading is cleared, so in
        /// program order Update never sees both flags false after a load and restarts the thread.
        /// </summary>
        public void LoadSubScreenContent()
        {
            ScreenToLoad.LoadContent();
            subIsLoaded = true;
            isLoading = false;
        }

        public override void HandleInput()
        {
            base.HandleInput();
        }

        public override void Draw(GameTime gameTime)
        {
            if (!IsHidden)
            {
                // A new SpriteBatch is made on every draw call and disposed after it.
                SpriteBatch spriteBatch = new SpriteBatch(this.ScreenManager.GraphicsDevice);
                // Immediate mode draws in call order, so the black fill lies under every text.
                spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);

                // draw black screen
                spriteBatch.Draw(TextureManager.GetSinglePixelTexture(), new Rectangle(0, 0, ScreenManager.GraphicsDevice.Viewport.Width, ScreenManager.GraphicsDevice.Viewport.Height),
                    Color.Black);

                foreach (Text t in Texts.Values)
                {
                    t.Draw(spriteBatch, 1f);
                }
                spriteBatch.End();
                spriteBatch.Dispose();
            }
            base.Draw(gameTime);
            // This is set after every Draw, even while hidden, and it unblocks the loader start in
            // Update.
            isDrawn = true;
        }

        public void Close()
        {
            ExitScreen();
        }

        public override void UnloadContent()
        {
            // Only the thread reference is dropped here, and the sprites and texts are released.
            ContentLoaderThread = null;
            unLoadAllSprites();
        }

        public virtual void unLoadAllSprites()
        {
            // Characters in both layers are unloaded before their dictionaries are cleared, while
            // texts are only cleared.
            foreach (Character c in BGSprites.Values)
            {
                c.unLoad();
            }
            BGSprites.Clear();

            foreach (Character c in FGSprites.Values)
            {
                c.unLoad();
            }
            FGSprites.Clear();

            Texts.Clear();
        }

        public static void NewScreen(ScreenManager sm, Screen ScreenToLoad)
        {
            LoadingScreen screen = new LoadingScreen(ScreenToLoad);
            screen.IsPopup = true;
            // The screen is stored on the manager as its loadingScreen before being added to the
            // screen list.
            sm.loadingScreen = screen;
            sm.AddScreen(screen);        
        }
    }
}
