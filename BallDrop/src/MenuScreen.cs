using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace BallDrop
{
    /// <summary>
    /// Base for menu screens. It keeps sprites, menu items and texts in name-keyed dictionaries and
    /// unloads them all in UnloadContent.
    /// </summary>
    public abstract class MenuScreen : Screen
    {
        // Dictionaries used to hold all sprites and menu items.
        private Dictionary<string, Character> bgSprites = new Dictionary<string, Character>();
        private Dictionary<string, MenuItem> menuItems = new Dictionary<string, MenuItem>();
        private Dictionary<string, Character> fgSprites = new Dictionary<string, Character>();
        //contains all Text objects that are both in Draw mode and not in Draw mode
        private Dictionary<string, Text> texts = new Dictionary<string, Text>();

        // Gets and sets all sprites in dictionaries for background, menu items and the foreground.
        public Dictionary<string, Character> BGSprites{ get { return bgSprites; } set { bgSprites = value; } }
        /// <summary>
        /// The setters replace whole dictionaries. unLoadAllSprites only reaches the objects in the
        /// dictionaries held at the time it runs.
        /// </summary>
        public Dictionary<string, MenuItem> MenuItems { get { return menuItems; } set { menuItems = value; } }
        public Dictionary<string, Character> FGSprites { get { return fgSprites; } set { fgSprites = value; } }

        public Dictionary<string, Text> Texts { get { return texts; } set { texts = value; } }

        /// <summary>
        /// Load graphics content for the game.
        /// </summary>
        public override void LoadContent()
        {
            base.LoadContent();
        }

        /// <summary>
        /// Updates the menu screen.
        /// </summary>
        /// <param name="gameTime">Timing values.</param>
        /// <param name="otherScreenHasFocus">Is another screen active.</param>
        ///  <param name="coveredByOtherScreen">Is another screen above this.</param>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Update sprites.
            if (this.IsActive)
            {
                // Update background sprites
                foreach (Character s in BGSprites.Values)
                {
                    // Background, then texts, then foreground are updated, and only while the
                    // screen is active. Menu items are not updated here.
                    s.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
                }
                // Dictionary enumeration throws if the dictionary is changed inside the loop, so
                // removals are collected first and applied afterwards.
                List<string> remove = new List<string>();
                foreach (Text t in Texts.Values)
                {
                    t.Update(gameTime);
                }

                if (remove.Count > 0)
                {
                    foreach (string s in remove)
                    {
                        Texts.Remove(s);
                    }
                }

                // Update foreground sprites
                foreach (Character s in FGSprites.Values)
                {
                    s.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
                }
            }

            // Runs even when the screen is inactive, so the base screen's own update still
            // happens.
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }
        /// <summary>
        /// Responds to user input.
        /// </summary>
        public override void HandleInput()
        {
            base.HandleInput();
        }
        /// <summary>
        /// Draws the screen.
        /// </summary>
        /// <param name="gameTime">Timing values.</param>
        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
        }

        #region Close Operations
        public virtual void Close(bool resumeMusic, Screen nextScreen)
        {
            //For Command.Back so that we can properly implement going back.
            if (resumeMusic)
                {
                    // ResumeMusic only continues a paused cue. It neither pops nor changes the
                    // music stack.
                    AudioManager.ResumeMusic();
                }
                // Exits whether or not music was resumed.
                ExitScreen(nextScreen);
            }

        /// <summary>
        /// Closes the menu screen and optionally resumes the previous screens 
        /// background music.
        /// </summary>
        /// <param name="resumeMusic">
        /// If true the menu screens previous music cue should start up again, else
        /// it will continue to play the current music cue (if any) that is on top
        /// of the music cue stack.
        /// </param>
        public virtual void Close(bool resumeMusic) 
        {
            // resume this levels music
            if (resumeMusic)
            {
                // Does nothing unless the current cue is paused.
                AudioManager.ResumeMusic();
            }

            // remove this screen
            this.ExitScreen();
        }
        #endregion
        /// <summary>
        /// Unloads the screen and any special elements.
        /// </summary>
        public override void UnloadContent()
        {
            // The base screen unloads first, then this screen's sprites are released.
            base.UnloadContent();

            // Unload the character textures and have them removed from the RAM
            unLoadAllSprites();
        }

        /// <summary>
        /// Removes the characters from this sprite. Used for unloading all sprites or
        /// ones that are made to cleanup after other sprites.
        /// </summary>
        public virtual void unLoadAllSprites()
        {
            // Unload background sprites.
            foreach (Character s in BGSprites.Values)
            {
                // Each object is unloaded before Clear, since after Clear this screen holds no
                // reference to it. The dictionaries stay usable, just empty.
                s.unLoad();
            }
            BGSprites.Clear();

            // Unload menu items.
            foreach (MenuItem m in MenuItems.Values)
            {
                // Menu items get the same unload-then-clear treatment as the sprites.
                m.unLoad();
            }
            MenuItems.Clear();

            // Unload the foreground sprites.
            foreach (Character s in FGSprites.Values)
            {
                s.unLoad();
            }
            FGSprites.Clear();

            //Clears all text elements
            Texts.Clear();
        }
    }
}
