#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
#endregion

namespace BallDrop
{
    /// <summary>
    /// The screen manager is a component which manages one or more GameScreen
    /// instances. It maintains the stack of screens, calls their Update and Draw
    /// methods at the appropriate times, and automatically routes input to the
    /// topmost active screen.
    /// </summary>
    public class ScreenManager : Microsoft.Xna.Framework.DrawableGameComponent
    {
        /// <summary>
        /// Shared across the game so every caller draws from one random sequence.
        /// </summary>
        public static Random randomizer = new Random();
        public bool ExitGame = false;
        public TextureManager GlobalTextures;
        List<Screen> screens = new List<Screen>();

        /// <summary>
        /// Drawn after all screens on every frame, independent of which screen is active.
        /// </summary>
        public List<Character> OverlaySprites = new List<Character>();

        //GameScreen.cs Vars
        SpriteBatch spriteBatch;    // A reference to the global sprite batch.
        BlendState brightnessBlend;
        int brightness = 200;       // Sets the global brightness of the veil in the game.

        public int ResolutionAug_Top, ResolutionAug_Bottom, ResolutionAug_Left, ResolutionAug_Right;
        public bool RenderTargetInUse = false;

        GameScreen activeGameScreen;
        Screen activeScreen;
        Screen activeNonPopupScreen;
        // The following references are necessary to initialize any additional screens.
        InputManager inputManager;
        StorageManager storageManager;
        bool isInitialized;
        GameSession session = new GameSession();

        // Used for drawing...  to create a veil over the screens...
        Texture2D singlePixel;
        Rectangle veilRectangle;

        public LoadingScreen loadingScreen;

        public int Brightness
        {
            get { return brightness; }
            set { brightness = value; }
        }

        public GameScreen ActiveGameScreen
        {
            get { return activeGameScreen; }
        }

        public Screen ActiveScreen
        {
            get { return activeScreen; }
        }

        public Screen ActiveNonPopupScreen
        {
            get { return activeNonPopupScreen; }
        }

        public InputManager InputManager
        {
            get { return inputManager; }
            internal set { inputManager = value; }
        }


        public StorageManager StorageManager
        {
            get { return storageManager; }
            internal set { storageManager = value; } 
        }


        public GameSession Session
        {
            get { return session; }
            set { session = value; }
        }

        /// <summary>
        /// A default SpriteBatch shared by all the screens. This saves
        /// each screen having to bother creating their own local instance.
        /// </summary>
        public SpriteBatch SpriteBatch
        {
            get { return spriteBatch; }
        }

        public Texture2D SinglePixel
        {
            get { return singlePixel; }
            set
            {
                if (singlePixel == null)
                    singlePixel = value;
            }
        }

        /// <summary>
        /// Constructs a new screen manager component.
        /// </summary>
        public ScreenManager(Game game)
            : base(game)
        {
        }

        /// <summary>
        /// Initializes the screen manager component.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            brightnessBlend = new BlendState();
            // Multiplies the veil colour into what is already drawn, so brightness 200 scales each
            // channel to about 200/255 of its value.
            brightnessBlend.ColorSourceBlend = brightnessBlend.AlphaSourceBlend = Blend.DestinationColor;
            brightnessBlend.ColorDestinationBlend = brightnessBlend.AlphaDestinationBlend = Blend.Zero;
            
            // The veil size is taken once at initialization; a later viewport change is not picked
            // up.
            veilRectangle = new Rectangle(0, 0, GraphicsDevice.Viewport.Width, GraphicsDevice.Viewport.Height);

            // Until this is set, added screens are placed on the stack without loading content.
            isInitialized = true;
        }

        protected override void LoadContent()
        {
            GlobalTextures = new TextureManager(Game.Content);
         
            // Load content belonging to the screen manager.
            if (spriteBatch == null)
            {
                spriteBatch = new SpriteBatch(GraphicsDevice);
            }
        }

        /// <summary>
        /// Unload your graphics content.
        /// </summary>
        protected override void UnloadContent()
        {
            // Tell each of the screens to unload their content.
            foreach (Screen screen in screens)
            {
                screen.UnloadContent();
            }

            foreach (Character sprite in OverlaySprites)
            {
                sprite.unLoad();
            }

            activeScreen = null;
            activeNonPopupScreen = null;
            activeGameScreen = null;
        }

        /// <summary>
        /// Allows each screen to run logic.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            // Make a copy of the master screen list, to avoid confusion if
            // the process of updating one screen adds or removes others.
            List<Screen> screensToUpdate = new List<Screen>();

            // Clear the current copy of screens for updating...
            screensToUpdate.Clear();

            // Copy the screens to another screen list...
            foreach (Screen screen in screens)
            {
                screensToUpdate.Add(screen);
            }
            //*******************************************
            //Update On-Going Animation Elements
            //*******************************************
            for (int i = 0; i < OverlaySprites.Count; i++) {
                // An exception from one overlay sprite is swallowed so the remaining sprites and
                // the screens still update.
                try
                {
                    Character sprite = OverlaySprites[i];
                    if (sprite != null) {
                        sprite.Update(gameTime, false, false);
                    }
                }
                catch (Exception)
                {
                }
            }

            //*******************************************
            //Update Game Screens
            //*******************************************
            bool otherScreenHasFocus = !Game.IsActive;
            bool coveredByOtherScreen = false;
            Screen nonPopupScreen = null;

            // Loop as long as there are screens waiting to be updated.
            while (screensToUpdate.Count > 0)
            {
                // Pop the topmost screen off the waiting list.
                Screen screen = screensToUpdate[screensToUpdate.Count - 1];

                screensToUpdate.RemoveAt(screensToUpdate.Count - 1);

                // Update the screen.
                screen.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

                if (screen.ScreenState == ScreenState.TransitionOn || screen.ScreenState == ScreenState.Active)
                {
                    // If this is the first active screen we came across,
                    // give it a chance to handle input.
                    if (!otherScreenHasFocus)
                    {
                        if (screen is GameScreen) {
                            activeGameScreen = (GameScreen)screen;
                        }
                        activeScreen = screen;
                        screen.HandleInput();
                        otherScreenHasFocus = true;
                    }

                    // If this is an active non-popup, inform any subsequent
                    // screens that they are covered by it.
                    if (nonPopupScreen == null && !screen.IsPopup)
                    {
                        nonPopupScreen = screen;
                    }

                    // Popups never cover lower screens; any non-popup covers every screen below
                    // it.
                    if (!screen.IsPopup)
                    {
                        coveredByOtherScreen = true;
                    }

                }
            }
        }

        /// <summary>
        /// Tells each screen to draw itself.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Drawing goes bottom-up so higher screens paint over lower ones.
            foreach (Screen screen in screens)
            {
                if (screen.ScreenState == ScreenState.Hidden)
                    continue;

                while (RenderTargetInUse) ;
                RenderTargetInUse = true;
                screen.Draw(gameTime);
                RenderTargetInUse = false;
            }

            if (OverlaySprites.Count > 0)
            {
                // A fresh sprite batch is made for each frame that has overlay sprites, and disposed
                // after it.
                SpriteBatch spriteBatch = new SpriteBatch(GraphicsDevice);
                if (spriteBatch != null)
                {
                    // Overlays are batched separately after all screens so they sit above them.
                    spriteBatch.Begin(SpriteSortMode.FrontToBack, BlendState.AlphaBlend);
                    lock (OverlaySprites)
                    {
                        try
                        {
                            foreach (Character sprite in OverlaySprites)
                            {
                                sprite.Draw(spriteBatch, 1f);
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }

                    spriteBatch.End();
                    spriteBatch.Dispose();
                }
            }
        }

        /// <summary>
        /// Adds a new screen to the screen manager.
        /// </summary>
        public void AddScreen(Screen screen)
        {
            screen.ScreenManager = this;
            screen.InputManager = this.InputManager;
            screen.StorageManager = this.StorageManager;
            screen.IsExiting = false;

            if (!screen.IsPopup)
            {
                activeScreen = screen;
                activeNonPopupScreen = screen;
            }
            else
            {
                activeScreen = screen;
            }

            // Stage canvases are loaded through the loading screen, which is expected to call
            // StartScreen later; other screens start immediately.
            if (screen is StageCanvas)
            {
                activeGameScreen = (GameScreen)screen;

                LoadingScreen.NewScreen(this, screen);

            }
            else
            {
                StartScreen(screen);
            }
        }

        public void LoadScreenContent(Screen screen)
        {
            
        }

        public void StartScreen(Screen screen)
        {
            // If we have a graphics device, tell the screen to load content.
            if (isInitialized)
            {
                // A stage canvas arriving with a loading screen open closes that screen instead of
                // loading here, since its content is loaded through the loading screen.
                if (screen is StageCanvas && loadingScreen != null)
                {    // This statement was specific to Tiled Screens...

                    loadingScreen.Close();
                    loadingScreen = null;
                }
                else
                {
                    screen.LoadContent();
                }
            }

            // Added once loaded, so Update and Draw never reach a screen whose content is not
            // there yet.
            screens.Add(screen);
        }

        public void DrawInactiveVeil()
        {
            // Black at alpha 175 of 255 darkens the screens underneath by roughly two thirds.
            DrawVeil(new Color(0, 0, 0, 175), BlendState.AlphaBlend);
        }

        public void DrawBrightnessVeil()
        {
            DrawVeil(new Color(brightness, brightness, brightness, 255), brightnessBlend);
        }

        public void DrawBrightnessVeil(byte alpha)
        {
            DrawVeil(new Color(brightness, brightness, brightness, alpha), brightnessBlend);
        }

        /// <summary>
        /// Draws a veil over all the other screens.  The Veil is what darkens the screens a little when
        /// a popup screen is up.  It is just a single pixel texture scaled out to the dimensions of the game
        /// at the 0,0 position.  
        /// </summary>
        /// <param name="color">The color and alpha of the veil.</param>
        /// <param name="blendState">Tells the method how to blend the veil with what is already drawn.</param>
        public void DrawVeil(Color color, BlendState blendState)
        {
            // The veil uses the shared batch, so no other Begin may be open on it when this is
            // called.
            spriteBatch.Begin(SpriteSortMode.FrontToBack, blendState);
            spriteBatch.Draw(singlePixel, veilRectangle, color);
            spriteBatch.End();
        }

        /// <summary>
        /// Removes a screen from the screen manager. You should normally
        /// use GameScreen.ExitScreen instead of calling this directly, so
        /// the screen can gradually transition off rather than just being
        /// instantly removed.
        /// </summary>
        public void RemoveScreen(Screen screen)
        {
            // If we have a graphics device, tell the screen to unload content.
            if (isInitialized)
            {
                screen.UnloadContent();
            }

            // Clears the references so a removed screen cannot be returned as the active one.
            if (activeGameScreen == screen)
                activeGameScreen = null;
            if (activeScreen == screen)
                activeScreen = null;
            if (activeNonPopupScreen == screen)
                activeNonPopupScreen = null;

            screens.Remove(screen);
        }

        public Screen[] GetScreens()
        {
            // Returns a copy, so callers may add or remove screens while iterating it.
            return screens.ToArray();
        }
    }
}
