/*
 * Sets up a 1280x720 game and registers gamer services, the input manager and the screen manager
 * as components, so that base.Update and base.Draw drive them every frame. Initialize runs
 * base.Initialize first and only then builds the texture manager, hooks the sign-in and sign-out
 * events and pushes the splash screen. LoadContent fills the shared GameSession with world, story
 * and quote data from the content pipeline, and then loads fonts. Each Update checks the screen
 * manager's ExitGame flag before any component is updated.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace BallDrop
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class BallDrop : Game
    {
        /// <summary>
        /// Shared limit read elsewhere through the class name; nothing in this class uses it.
        /// </summary>
        public static readonly float MaxVelocity = 1000.0f;
        public static readonly String MainCharID = "BallGuy";
        GraphicsDeviceManager graphics;
        public ScreenManager screenManager;
        public InputManager inputManager;
        public StorageManager storageManager;
        /// <summary>
        /// Same 1280x720 size as the back buffer set in the constructor, kept as a vector for code
        /// that scales against it.
        /// </summary>
        public static readonly Vector2 DefaultResolution = new Vector2(1280f, 720f);
        public BallDrop()
        {
            // Audio is set up first, before any component exists, so screens created later can
            // play sounds at once.
            AudioManager.InitDefault(this);
            
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;

            // Every asset path loaded below is relative to this root, so "Worlds/World1" resolves
            // inside the Content folder.
            Content.RootDirectory = "Content";
                        
            this.Components.Add(new GamerServicesComponent(this));
            // The input manager is created before the screen manager so the same instance can be
            // handed to it.
            this.inputManager = new InputManager(this);
            this.Components.Add(inputManager);           

            screenManager = new ScreenManager(this);
            screenManager.InputManager = inputManager;
            screenManager.StorageManager = storageManager;
            // One GameSession object is shared through the screen manager; LoadContent fills it
            // and screens read it later.
            screenManager.Session = new GameSession();
            this.Components.Add(screenManager);
        }

        /// <summary>
        /// Initialize static Components
        /// </summary>
        protected override void Initialize()
        {
            // In XNA, base.Initialize initializes the registered components and then calls
            // LoadContent, so session data and fonts exist before the splash screen below is
            // created.
            base.Initialize();

            TextureManager.init(screenManager.GraphicsDevice);
            // The one-pixel texture is stored on the screen manager so screens can share it.
            screenManager.SinglePixel = TextureManager.GetSinglePixelTexture();

            SignedInGamer.SignedIn += new EventHandler<SignedInEventArgs>(IAmGamer.HandleSignIn);
            SignedInGamer.SignedOut += new EventHandler<SignedOutEventArgs>(IAmGamer.HandleSignOut);
        
            // The splash screen is the first screen the player sees.
            SplashScreen.NewScreen(this.screenManager);

        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // The world, story and quote data must be in the session before any screen that reads
            // them is shown.
            this.screenManager.Session.WorldConfigs = getWorldConfigs();
            this.screenManager.Session.StoryConfigs = getStoryConfigs();
            this.screenManager.Session.QuoteCollection = getGameQuotes();
            Fonts.LoadContent(Content);
            base.LoadContent();
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
            Fonts.UnloadContent();
            base.UnloadContent();
        }
        protected override void Update(GameTime gameTime)
        {
            // Once a screen sets ExitGame, the game exits and this frame's component updates are
            // skipped.
            if (this.checkExitGame()) return;
            // call every screens Update methods
            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            //Clear the screen
            graphics.GraphicsDevice.Clear(Color.Black);
            //then call every screens Draw methods
            base.Draw(gameTime);
        }

        /// <summary>
        /// Loads the five assets Worlds/World1 to World5 in order, and each one loads its own stage
        /// configs. They are keyed by the id stored in each asset, not by asset name, so two assets
        /// with the same id make Dictionary.Add throw.
        /// </summary>
        private Dictionary<String, WorldConfig> getWorldConfigs()
        {
            List<String> worldNames = new List<String>();
            worldNames.Add("World1");
            worldNames.Add("World2");
            worldNames.Add("World3");
            worldNames.Add("World4");
            worldNames.Add("World5");
            Dictionary<String, WorldConfig> worldConfigs = new Dictionary<String, WorldConfig>();
            WorldConfig wc = null;
            foreach (String worldName in worldNames)
            {
                wc = screenManager.Game.Content.Load<WorldConfig>(Path.Combine("Worlds", worldName));
                wc.loadStagesConfigs(screenManager.Game.Content);
                worldConfigs.Add(wc.id, wc);
            }
            return worldConfigs;
        }

        private Dictionary<String, StoryScreenConfig> getStoryConfigs()
        {
            // Only the story screen map is kept; the rest of the loaded StoryConfig is thrown
            // away.
            return screenManager.Game.Content.Load<StoryConfig>("Story/Story").storyScreenConfigs;
        
        }
        private QuoteCollection getGameQuotes()
        {
        return screenManager.Game.Content.Load<QuoteCollection>("Data/Quotes");
        }
        private bool checkExitGame()
        {
            if (screenManager.ExitGame)
            {
                this.Exit();
                return true;
            }
            return false;
        }

        private void BallDrop_Exiting(object sender, EventArgs e)
        {


        }
    }
}
