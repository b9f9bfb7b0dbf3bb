#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
using BallDrop;
using System.Xml.Serialization;
using System.IO;

#endregion

namespace BallDrop
{
    /// <summary>
    /// This class represents a chunk of terrain in the game world.  
    /// </summary>
    public class StageTile :  ContentObject
    {
        #region StageTile Fields

        /// <summary>
        /// A reference to the ScreenManager for the Game.
        /// </summary>
        public ScreenManager screenManager;

        // References to each sprite used for terrain, animated or static.
        public AnimatedSprite bgSprite, overlaySprite;

        public StageConfig StageConfig;

        private Point tileDim;

        public static readonly String OverlayTextureFN = Path.Combine("Textures", "Menu", "LevelSelect", "tileOverlay");
        public static readonly Point OverlayTextureDim = new Point(52, 52);

        public static readonly String BossOverlayTextureFN = Path.Combine("Textures", "Menu", "LevelSelect", "bossTileOverlay");
        public static readonly Point BossOverlayTextureDim = new Point(52, 52);
        public static readonly String BossTextureFN = Path.Combine("Textures", "Menu", "LevelSelect", "tileBosses");
        public static readonly Point BossTextureDim = new Point(156, 52);

        public static readonly float Scale = 1f;


        /// <summary>
        /// Defines the completion status of the current stage.
        /// </summary>
        public enum TileMode { none = 0, playable = 1, locked = 3, completed = 5};

        /// <summary>
        /// Defines the icon on level select to use.
        /// </summary>
        public enum TileType { stage = 0, boss_forest = 1, boss_cloud = 3, boss_medieval = 5, boss_roman = 7, boss_future = 9 };

        private Vector2 position = Vector2.Zero;
        private TileMode mode = TileMode.playable;
        private TileType type = TileType.stage;


        private bool isSelected = false;

        #endregion

        #region StageTile Initialization Methods

        /// <summary>
        /// Constructs a new tile object.
        /// </summary>
        /// <param name="sm">Reference to the game's screen manager.</param>
        /// <param name="textureManager">Reference to the active texture manager.</param>
        /// <param name="id">The unique ID for this particular tile object.</param>
        /// <param name="position">The position of the tile.</param>
        /// <param name="type">The icon type of the tile.</param>
        /// <param name="mode">The completion status of the tile.</param>
        public StageTile(ScreenManager sm, TextureManager textureManager, string id, Vector2 position, TileType type, TileMode mode)
        {
            this.AssetName = id;
            this.screenManager = sm;

            // Store the position provided and assign it to the instance.
            this.position = position;

            // The background sprite always loads the boss sheet, even for stage tiles; it is only
            // updated and drawn when type is non-zero. The origin offset is a quarter of the cell
            // size, e.g. 156/4 = 39 and 52/4 = 13, negated.
            bgSprite = new AnimatedSprite(this.screenManager, textureManager, id, BossTextureFN, BossTextureDim,
                2, new Vector2((BossTextureDim.X / 4) * -1f, (BossTextureDim.Y / 4) * -1f), Position, Scale, 0f);
            // The overlay origin is likewise a quarter of the 52x52 cell, so (-13, -13).
            overlaySprite = new AnimatedSprite(this.screenManager, textureManager, id, OverlayTextureFN, OverlayTextureDim,
                2, new Vector2((OverlayTextureDim.X / 4) * -1f, (OverlayTextureDim.Y / 4) * -1f), Position, Scale, 0f);

            // Type is set before Mode so tileDim exists and the boss background animation is built
            // before the overlay is chosen.
            Type = type;
            Mode = mode;
        }

        #endregion

        #region StageTile Properties

        /// <summary>
        /// Returns the id of the StageTile object as provided in the content manager.
        /// </summary>
        public string id
        {
            get { return AssetName; }
        }

        /// <summary>
        /// Returns the XNA Position object for this instance.
        /// </summary>
        public Vector2 Position
        {
            get { return position; }
        }

        /// <summary>
        /// ENCAPSULATED:    Returns the XNA Dimension object for this instance.
        /// </summary>
        public Point TileDim
        {
            get { return tileDim; }
        }

        public TileMode Mode
        {
            get { return mode; }
            set
            {
                mode = value;
                updateTile(false, true);
            }
        }

        public TileType Type
        {
            get { return type; }
            set
            {
                type = value;
                // Stage tiles take the overlay cell size (52x52 at scale 1); boss tiles take the
                // full boss sheet size (156x52).
                if (type == TileType.stage)
                    tileDim = new Point((int)(OverlayTextureDim.X * Scale), (int)(OverlayTextureDim.Y * Scale));
                else
                    tileDim = new Point((int)(BossTextureDim.X * Scale), (int)(BossTextureDim.Y * Scale));

                // The overlay is rebuilt too, since the type picks its sheet.
                updateTile(true, true);
            }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                // Selection shifts both frames by one, so both sprites are rebuilt.
                updateTile(true, true);
            }
        }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Rebuilds the single-frame animations for the current type, mode and selection. The frame
        /// index is the enum value plus 1 when selected, e.g. locked and selected gives frame 4.
        /// </summary>
        public void updateTile(bool bg, bool overlay)
        {
            if (bg)
            {
                // Stage tiles (type 0) have no background frame, so the background is left
                // untouched.
                if (type > TileType.stage)
                {
                    int i = (int) type + getInt(isSelected);
                    // Start and end frame are the same and the duration is very large, so the
                    // animation holds one still frame.
                    bgSprite.AddAnimation(new Animation("bgTiling", i, i, 1000000000, BossTextureFN));
                    bgSprite.PlayAnimation("bgTiling", null);
                    bgSprite.ZIndex = .1f;
                }
            }

            if (overlay)
            {
                // Mode none (0) leaves the previous overlay animation in place.
                if (mode > TileMode.none)
                {
                    int i = (int) mode + getInt(isSelected);
                    // Stage tiles take the overlay frame from the plain overlay sheet, boss tiles
                    // from the boss overlay sheet.
                    if (type == TileType.stage)
                        overlaySprite.AddAnimation(new Animation("overlaying", i, i, 1000000000, OverlayTextureFN));
                    else
                        overlaySprite.AddAnimation(new Animation("overlaying", i, i, 1000000000, BossOverlayTextureFN));

                    overlaySprite.PlayAnimation("overlaying", null);
                    // Overlay depth .2 sits above the background's .1 so the lock or completion
                    // mark shows on top.
                    overlaySprite.ZIndex = .2f;
                }
            }
        }

        /// <summary>
        /// Maps false to 0 and true to 1 for use as a frame offset.
        /// </summary>
        public int getInt(bool value)
        {
            return (value == false) ? 0 : 1;
        }

        /// <summary>
        /// Updates the characters animations.
        /// NOTE:   StageTiles don't really need updates because they can just be updated at instantiation.
        /// </summary>
        /// <param name="gameTime">GameTime object containing information about elapsed time</param>
        /// <param name="otherScreenHasFocus">Boolean flag indicating if any other screens are currently active</param>
        /// <param name="coveredByOtherScreen">Boolean flag indicating if this screen is currently covered</param>
        public void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            UpdateAnimations(gameTime);
        }

        public void UpdateAnimations(GameTime gameTime) 
        {
            // Skips sprites that are never drawn in their current state, matching the checks in
            // Draw.
            if (type != TileType.stage)
                bgSprite.UpdateAnimation((float)gameTime.ElapsedGameTime.TotalSeconds);

            if (mode != TileMode.none)
                overlaySprite.UpdateAnimation((float)gameTime.ElapsedGameTime.TotalSeconds);
        }

        /// <summary>
        /// Draws the AnimatedSprite responsible for Draw the Tile's image.
        /// </summary>
        /// <param name="spriteBatch">Reference to the active sprite batch object</param>
        public void Draw(SpriteBatch spriteBatch, float layerDepth)
        {
            Draw(spriteBatch, Vector2.Zero, layerDepth);
        }

        /// <summary>
        /// Draws the AnimatedSprite responsible for Draw the Tile's image at an offset.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, Vector2 augPosition, float layerDepth)
        {
            Vector2 augOverlayPosition = Vector2.Zero;
            if (type != TileType.stage) //If not level tile..  Draw Boss Character
            {
                // On boss tiles the overlay is shifted right by a third of the tile width, e.g.
                // 156/3 = 52, one overlay cell.
                augOverlayPosition.X += (this.tileDim.X / 3);
            }

            if (type != TileType.stage)
            {
                bgSprite.Draw(spriteBatch, augPosition, layerDepth);  
    
                if (mode != TileMode.none)
                    overlaySprite.Draw(spriteBatch, augPosition + augOverlayPosition, layerDepth);
            }
            else
            {
                // Stage tiles draw the overlay even in mode none; it shows whatever animation was
                // last assigned.
                overlaySprite.Draw(spriteBatch, augPosition + augOverlayPosition, layerDepth);
            }
        }

        #endregion
    }
}
