using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace BallDrop
{
    /// <summary>
    /// Base screen that fades in and out, owns its own content manager and updates its hidden
    /// controls in z order.
    /// </summary>
    public abstract class Screen
    {
        string id = "";                
        bool isHidden = false;
        bool isPopup;
        bool transitionOn;
        bool transitionOff;
        ScreenState screenState;
        bool isExiting;
        bool otherScreenHasFocus;
        InputManager inputManager;
        Screen NextScreen;
        public TextureManager ScreenTextures;
        public Dictionary<string, HiddenControl> HiddenControls = new Dictionary<string, HiddenControl>();

        #region Properties

        /// <summary>
        /// Gets or sets the screen ID.
        /// </summary>
        public string ID
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// Gets or sets whether the screen is hidden.
        /// </summary>
        public bool IsHidden
        {
            get { return isHidden; }
            set { isHidden = value; }
        }

        /// <summary>
        /// Gets the current position of the screen transition, ranging
        /// from zero (fully shown) to one (fully hidden).
        /// </summary>
        public float TransitionPosition
        {
            get { return transitionPosition; }
            protected set { transitionPosition = value; }
        }


        /// <summary>
        /// Gets the current alpha of the screen transition, ranging
        /// from 255 (fully shown) to zero (fully hidden).
        /// </summary> 
        public byte TransitionAlpha
        {
            // Simplifies to TransitionPosition times 255, so a position of 0.5 gives an alpha of
            // 127.
            get { return (byte)(255 - (1 - TransitionPosition) * 255); }
        }


        /// <summary>
        /// Gets the current screen transition state.
        /// </summary>
        public ScreenState ScreenState
        {
            get { return screenState; }
            protected set { screenState = value; }
        }


        /// <summary>
        /// Gets whether or not this screen is exiting.
        /// </summary>
        public bool IsExiting
        {
            get { return isExiting; }
            protected internal set
            {
                // The Exiting event fires only on the change from not exiting to exiting, not on
                // repeated sets to true.
                bool raiseEvent = !isExiting && value;

                isExiting = value;

                if (raiseEvent && Exiting != null)
                {
                    Exiting(this, EventArgs.Empty);
                }
            }
        }
                

        /// <summary>
        /// Gets whether this screen is active (i.e. not covered by
        /// another).
        /// </summary>
        public bool IsActive
        {
            get
            {
                return !otherScreenHasFocus && (screenState == ScreenState.TransitionOn || 
                    screenState == ScreenState.Active);
            }
        }

        #endregion

        ScreenManager screenManager;
        public StorageManager StorageManager
        {
            get { return storageManager; }
            internal set { storageManager = value; }
        }
        StorageManager storageManager;

        public ScreenManager ScreenManager
        {
            get { return screenManager; }
            internal set { screenManager = value; }
        }

        public InputManager InputManager
        {
            get { return inputManager; }
            internal set { inputManager = value; }
        }

        public virtual bool IsPopup
        {
            get { return isPopup; }
            protected set { isPopup = value; }
        }


        public event EventHandler Exiting;

        public bool TransitionOn
        {
            get { return transitionOn; }
            protected set { transitionOn = value; }
        }

        public bool TransitionOff
        {
            get { return transitionOff; }
            protected set { transitionOff = value; }
        }

        /// <summary>
        /// Starts at 1, fully hidden, so a new screen fades in from the veil.
        /// </summary>
        float transitionPosition = 1;
        Color veilColor = new Color(0,0,0,255);

        protected Screen()
        {

        }

        /// <summary>
        /// Each screen gets a separate ContentManager so unloading its textures leaves the global
        /// textures loaded.
        /// </summary>
        public virtual void LoadContent()
        {
            // Create a new content manager to hold our content, and specify to use the same services 
            // as the "real" Content property.
            ContentManager screenContent = new ContentManager(ScreenManager.GlobalTextures.Content.ServiceProvider);
            screenContent.RootDirectory = "Content";

            // Create our own texture manager to hold this screen's content
            ScreenTextures = new TextureManager(screenContent);
        }

        public virtual void UnloadContent()
        {
            ScreenTextures.unloadTextures();
        }

        public virtual void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            this.otherScreenHasFocus = otherScreenHasFocus;

            if (IsExiting)
            {
                // If the screen is going away to die, it should transition off.
                screenState = ScreenState.TransitionOff;

                // Once the fade-out ends the screen is removed and any queued NextScreen is added
                // in its place.
                if (!UpdateTransition(transitionOff, -1))
                {
                    // When the transition finishes, remove the screen and any follow up screens

                    ScreenManager.RemoveScreen(this);
                    if (NextScreen != null)
                    {
                        ScreenManager.AddScreen(NextScreen);
                    }
                    NextScreen = null;
                }
            }
            else if (coveredByOtherScreen)
            {
                // If the screen is covered by another, it should transition off.
                if (UpdateTransition(transitionOff, -1))
                {
                    // Still busy transitioning.
                    screenState = ScreenState.TransitionOff;
                }
                else
                {
                    // Transition finished!
                    screenState = ScreenState.Hidden;
                }
            }
            else
            {
                // Otherwise the screen should transition on and become active.
                if (UpdateTransition(transitionOn, 1))
                {
                    // Still busy transitioning.
                    screenState = ScreenState.TransitionOn;
                }
                else
                {
                    // Transition finished!
                    screenState = ScreenState.Active;
                }
            }

            // Hidden controls are updated only while the screen is transitioning on or active and
            // no other screen has focus.
            if (IsActive)
            {
                // update hidden controls
                List<HiddenControl> values = new
                  List<HiddenControl>(HiddenControls.Values);

                // Copying the values first lets a control change HiddenControls during its update
                // without breaking the loop.
                IOrderedEnumerable<HiddenControl> orderedhc = values.OrderBy(t => t.ZIndex);

                foreach (HiddenControl hc in orderedhc)
                {
                    hc.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
                }
            }
        }

        /// <summary>
        /// Moves the position 0.02 per call, so a full fade takes 50 updates; with transition false
        /// it jumps straight to the end. Returns true while still moving.
        /// </summary>
        bool UpdateTransition(bool transition, int direction)
        {
            // How much should we move by?
            if ((direction < 0 && transitionPosition < 1) || (direction > 0 && transitionPosition > 0))
            {
                if(transition)
                {
                    if(direction > 0 ) { transitionPosition -= .02f; }
                    else{ transitionPosition += .02f;}
                }
                else
                {
                    if (direction > 0) { transitionPosition = 0; }
                    else { transitionPosition = 1; }
                }

                // Did we reach the end of the transition?
                if(transitionPosition <= 0 || transitionPosition >= 1)
                {
                    // The last step can overshoot past 0 or 1, so it is clamped before reporting
                    // the transition done.
                    transitionPosition = MathHelper.Clamp(transitionPosition, 0, 1);
                    return false;
                }

                return true;
            }

            return false;
        }

        int callCount;
        public void DrawTransitionVeil(byte alpha)
        {
            callCount++;
            veilColor.A = alpha;
            screenManager.DrawVeil(veilColor, BlendState.AlphaBlend);
        }

        public virtual void HandleInput()
        {           
            // handled hidden controls
            List<HiddenControl> values = new
              List<HiddenControl>(HiddenControls.Values);

            IOrderedEnumerable<HiddenControl> orderedhc = values.OrderBy(t => t.ZIndex);

            foreach (HiddenControl hc in orderedhc)
            {
                hc.HandleInput();
            }
        }

        /// <summary>
        /// Inactive screens get the inactive veil; active ones, and ones transitioning off, get the
        /// brightness veil plus the fade veil while transitioning.
        /// </summary>
        public virtual void Draw(GameTime gameTime)
        {
            if (!IsActive && screenState != ScreenState.TransitionOff)
            {
                ScreenManager.DrawInactiveVeil();
            }
            else
            {
                ScreenManager.DrawBrightnessVeil();

                if (screenState == ScreenState.TransitionOn || screenState == ScreenState.TransitionOff)
                {
                    DrawTransitionVeil(TransitionAlpha);
                }
            }
        }

        public virtual List<Character> getCollisionSprites()
        {
            return null;
        }

        public virtual List<Character> getCollisionSprites(float elapsedSeconds)
        {
            return null;
        }

        /// <summary>
        /// Removes the screen at once without any fade-out and unloads every hidden control.
        /// </summary>
        public void ExitScreen()
        {
            IsHidden = true;
            IsExiting = false;
            ScreenManager.RemoveScreen(this);

            foreach (HiddenControl hc in HiddenControls.Values)
            {
                hc.UnLoad();
            }
            HiddenControls.Clear();
        }

        /// <summary>
        /// Same as ExitScreen but queues nextScreen straight away instead of after a transition.
        /// </summary>
        public void ExitScreen(Screen nextScreen)
        {
            IsHidden = true;
            IsExiting = false;
            ScreenManager.RemoveScreen(this);
            if (nextScreen != null)
            {
                ScreenManager.AddScreen(nextScreen);
            }
            NextScreen = null;
            // clean up controls
            foreach (HiddenControl hc in HiddenControls.Values)
            {
                hc.UnLoad();
            }
            HiddenControls.Clear();
        }
    }
}
