using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BallDrop
{
    /// <summary>
    /// A base class for all of our characters
    /// </summary>
    public abstract class Character: ContentObject, IComparable<Character>
    {
        #region Variables

        /// <summary>
        /// This is false while the base constructor calls init(), so subclass init bodies guarded
        /// by this flag do nothing on that first call. Each subclass constructor calls init() again
        /// once the flag is true.
        /// </summary>
        public bool initializable;
        public bool destroyMe = false;

        /// <summary>
        /// The dictionary this character is stored in
        /// </summary>
        public Dictionary<string, Character> parentDictionary;

        #region Character Variables

        /// <summary>
        /// Whether or not the character is deadly
        /// </summary>
        public bool isDeadly = false;

        /// <summary>
        /// What gets printed out when the character succesffully kills something
        /// </summary>
        public String[] deathText = { "" };

        /// <summary>
        /// What sort of death the character performs on a person
        /// </summary>
        public BallGuy.DeathType deathType;

        /// <summary>
        /// This is a string that can be supplied for random external configuration needed by the character
        /// </summary>
        private string additionalConfig;

        #endregion

        #region Sprite Physics
        /// <summary>
        /// The AnimatedSprite object for this character
        /// </summary>
        public AnimatedSprite aSprite;

        /// <summary>
        /// Whether or not this character will act in physics space
        /// </summary>
        public bool applyPhysics = true;

        /// <summary>
        /// Whether or not this character will be influenced by gravity
        /// </summary>
        public bool aFixed = true;

        /// <summary>
        /// Whether or not this character will be considered in collision detection
        /// </summary>
        private bool collidable;

        #endregion

        #region Graphical Variables
        /// <summary>
        /// The id of this character
        /// </summary>
        public string id;

        /// <summary>
        /// The name of the texture to use for this character
        /// </summary>
        public string textureFileName;

        /// <summary>
        /// The dimensions of the character
        /// </summary>
        public Point cellDimensions;

        /// <summary>
        /// The number of frames per row for the sprite sheet
        /// </summary>
        public int framesPerRow;

        /// <summary>
        /// The TextureManager for our textures
        /// </summary>
        public TextureManager textureManager;
        #endregion

        #endregion

        #region Constructor
        /// <summary>
        /// Standard Constructor...requires a ScreenManager and TextureManager in additional to normal sprite stuff
        /// </summary>
        public Character(ScreenManager screenManager, TextureManager textureManager, string id, Vector2 Position, 
            float scale, float rotation, bool collidable, float zIdx, string tFileName, Point cDim, int FPR)
        {
            this.id = id;
            this.textureManager = textureManager;
            this.textureFileName = tFileName;
            this.cellDimensions = cDim;
            this.framesPerRow = FPR;
            Texture2D texture = textureManager.getTexture(textureFileName);

            #region Identify developer abuse
            if (this is BallGuy)
            {
                string poem = "gg";
                poem += "S";
            }
            #endregion

            this.AssetName = id;

            this.aSprite = new AnimatedSprite(
                screenManager,
                textureManager,
                id,
                textureFileName,
                cellDimensions,
                framesPerRow,
                new Vector2((float)(texture.Width / 4) * -1, (float)(texture.Height / 4) * -1),
                Position,
                scale,
                rotation);

            aSprite.ZIndex = zIdx;

            // Collidable is set after aSprite exists, so the sprite's collision flag is set as
            // well.
            this.Collidable = collidable;

            this.init();
            this.initializable = true;
        }
        #endregion

        #region Hooking Functions

        /// <summary>
        /// Init function to build per character functions
        /// </summary>
        public abstract void init();

        /// <summary>
        /// Governs how the character will act when it collides with another sprite
        /// </summary>
        /// <param name="resultingVelocity">
        /// The velocity of the collision-resulting change
        /// </param>
        /// <param name="incCharacter">
        /// The character with which it collides
        /// </param>
        /// <param name="contactRegions">
        /// The area (top, bottom, left, right) of contact
        /// </param>
        /// <returns>
        /// Should the object experience the physics of the collision?
        /// </returns>
        public abstract bool handleIncomingCollision(
            GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, string contactRegions);

        public abstract void handleOutgoingCollision(
            GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, string incContactRegions);

        /**
         * Handles completed animations
         */
        public abstract void handleCompletedAnimation(string animationName);

        /**
         * Handles animation frame triggering
         */
        public abstract void handleAnimationFrameTrigger(string animationName);

        #endregion

        #region Accessors

        public ScreenManager screenManager
        {
            get{ return aSprite.screenManager; }
        }

        public string AdditionalConfig
        {
            get { return additionalConfig; }
            set { additionalConfig = value; }
        }

        /// <summary>
        /// The sprite sZIndex (draw ordering depth)
        /// </summary>
        public float ZIndex
        {
            get{ return aSprite.ZIndex; }
            set { aSprite.ZIndex = value; }
        }

        /// <summary>
        /// The collision rectangle of the character object
        /// </summary>
        public Rectangle CollisionRectangle
        {
            // Returns Rectangle.Empty when no sprite is attached, which keeps the bounds check in
            // IsOffWorld from throwing.
            get { 
                if (aSprite != null)
                {
                    return aSprite.CollisionRectangle;
                }
                else
                {
                    return Rectangle.Empty;
                }
            }
        }

        /// <summary>
        /// Whether or not this object can be collided with
        /// </summary>
        public bool Collidable
        {
            get 
            { 
                return this.collidable; 
            }
            // The setter tolerates a missing sprite, unlike setCollidable.
            set 
            {
                if (aSprite != null)
                {
                    aSprite.CalculateCollision = value;
                }
                this.collidable = value;
            }
        }

        /// <summary>
        /// Set the collidable attribute -> this can be a remover, adder, or toggler
        /// based on the value passed in with val.
        /// 
        /// Sets both object and aSprite's attributes.
        /// </summary>
        /// <param name="val">
        /// A bool indicating how to set the collidable attribute
        /// </param>
        public void setCollidable(bool val)
        {
            collidable = val;
            aSprite.setCalculateCollision(val);
        }

        /// <summary>
        /// The Position of the AnimatedSprite object
        /// </summary>
        public Vector2 Position
        {
            get
            {
                // Reading position or velocity needs aSprite, but writing quietly ignores a
                // missing sprite.
                return aSprite.Position;
            }
            set
            {
                if (aSprite != null)
                {
                    aSprite.Position = value;
                }
            }
        }

        /// <summary>
        /// The velocity of the AnimatedSprite object
        /// </summary>
        public Vector2 Velocity
        {
            get 
            {
                return aSprite.Velocity;
            }
            set
            {
                if (aSprite != null)
                {
                    aSprite.Velocity = value;
                }
            }
        }

        /// <summary>
        /// Density of the character - used to provide different mass in calculating momentum post-collisions
        /// </summary>
        public float Density
        {
            get { return aSprite.density; }
            set { aSprite.density = value; }
        }

        /// <summary>
        /// Scaled down or scaled up of the character dimensions!
        /// </summary>
        public Point ScaledCellDimensions
        {
            get
            {
                // Truncates toward zero. Example: a 202×189 cell at scale 0.5 gives 101×94.
                return new Point((int)(this.cellDimensions.X * this.aSprite.Scale), (int)(this.cellDimensions.Y * this.aSprite.Scale));
            }
        }
        #endregion

        #region Public Functions

        public virtual void UpdateAnimation(GameTime gameTime)
        {
            aSprite.UpdateAnimation((float)gameTime.ElapsedGameTime.TotalSeconds);
        }

        public virtual void Draw(SpriteBatch spriteBatch, float layerDepth)
        {
            aSprite.Draw(spriteBatch, layerDepth);
        }
        public virtual void Draw(SpriteBatch spriteBatch, Vector2 augPosition, float layerDepth)
        {
            aSprite.Draw(spriteBatch, augPosition, layerDepth);
        }

        public virtual void unLoad()
        {
            
        }

        #endregion

        #region Update and Draw (Both important for screen flow)

        public virtual void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Update the animation.
            UpdateAnimation(gameTime);
        }

        /// <summary>
        /// posChange is in units per second and is scaled by the frame's elapsed seconds. Returns
        /// the position from before the move.
        /// </summary>
        public Vector2 UpdatePosition(GameTime theGameTime, Vector2 posChange)
        {
            Vector2 oldPosition = this.Position;
            this.Position = this.Position + posChange * ((float)theGameTime.ElapsedGameTime.TotalSeconds);
            return oldPosition;
        }
        #endregion

        #region Interface Support

        /// <summary>
        /// Orders by ZIndex only, so characters at equal depth compare as equal.
        /// </summary>
        public int CompareTo(Character obj)
        {
            return ZIndex.CompareTo(obj.ZIndex);
        }
        #endregion
    }
}
