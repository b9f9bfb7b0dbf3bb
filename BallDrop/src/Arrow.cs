/*
 * Shows one level-select arrow as a single frame of a three-column sprite sheet, through an
 * AnimatedSprite that owns its position, scale and animation state. The frame number is the sum of
 * the direction and mode values, so setting either property rebuilds and replays a one-frame
 * animation. Right arrows land on frames 1 to 3 and left arrows on 4 to 6, for inactive, active
 * and selected. Update and both Draw overloads only forward to the sprite.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace BallDrop
{
    /// <summary>
    /// arrow class for LevelSelect
    /// </summary>
    public class Arrow : ContentObject
    {
        #region Fields
        #region Inherited
        #endregion
        #region Fixed
        // Local and static reference variables
        public static readonly string[] _textureFileNames = { @"Textures\Menu\LevelSelect\arrows" };
        /// <summary>
        /// Unscaled size of one cell in the sheet; the constructor's origin offset and Dimensions
        /// are both derived from it.
        /// </summary>
        public static readonly Point _cellDimensions = new Point(52, 208);
        public static readonly int _framesPerRow = 3;
        #endregion
        #region Marked
        // Working variables

        // Logic variables
        private ArrowMode mode = ArrowMode.inactive;
        private ArrowDirection direction = ArrowDirection.right;
        // Local and static reference variables
        private AnimatedSprite arrow = null;
        // Drawing

        // Media

        #endregion
        #endregion
        #region Constructors
        public Arrow(ScreenManager screenManager, TextureManager textureManager, string id, Vector2 Position, ArrowDirection direction, ArrowMode mode)
        {
            // The same id names this object and its sprite.
            AssetName = id;
            // The offset passed is a negated quarter of the cell, (-13, -52) for a 52×208 cell;
            // scale starts at 1 and rotation at 0.
            arrow = new AnimatedSprite(screenManager, textureManager, id, _textureFileNames[0], _cellDimensions, _framesPerRow,
                    new Vector2(((float)_cellDimensions.X / 4) * -1, ((float)_cellDimensions.Y / 4) * -1), Position, 1.0f, 0);
            // Must come after the sprite is created, since each setter calls updateArrow on it.
            // This first call still uses the mode field's default, inactive, until Mode is set on
            // the next line.
            this.Direction = direction;
            this.Mode = mode;
        }
        #endregion
        #region Properties
        #region Inherited
        #endregion
        #region Marked
        public ArrowDirection Direction
        {
            get
            {
                return direction;
            }
            set
            {
                direction = value;
                updateArrow();
            }
        }
        public ArrowMode Mode
        {
            get
            {
                return mode;
            }
            set
            {
                mode = value;
                updateArrow();
            }
        }
        public float Scale
        {
            get
            {
                return arrow.Scale;
            }
            set
            {
                arrow.Scale = value;
            }
        }
        public Point Dimensions
        {
            get
            {
                // Scaled size truncated to whole pixels: at scale 0.75 it is 39×156.
                return new Point((int)(_cellDimensions.X * Scale),
                    (int)(_cellDimensions.Y * Scale));
            }
        }
        public Vector2 Position
        {
            get
            {
                if(arrow != null)
                {
                    return arrow.Position;
                }
                else
                {
                    return Vector2.Zero;
                }
            }
            set
            {
                if (arrow != null)
                {
                    arrow.Position = value;
                }
            }
        }
        #endregion
        #endregion
        /// <summary>
        /// setup the arrow based on the mode
        /// </summary>
        private void updateArrow()
        {
            // Start and end frame are both direction plus mode, so a left arrow in selected mode
            // shows frame 4 + 2 = 6. The animation is re-added under the same name on every change
            // and played at once.
            arrow.AddAnimation(new Animation("arrowing",
                (int)direction + (int)mode,
                (int)direction + (int)mode, 1000000000,
                _textureFileNames[0]));
            arrow.PlayAnimation("arrowing", null);
        }
        public void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // The focus and covered flags are not read; only the elapsed time reaches the sprite.
            UpdateAnimations(gameTime);
        }
        /// <summary>
        /// Update our animations
        /// </summary>
        /// <param name="gameTime"></param>
        public void UpdateAnimations(GameTime gameTime)
        {
            // Elapsed time is handed to the sprite in seconds as a float.
            arrow.UpdateAnimation((float)gameTime.ElapsedGameTime.TotalSeconds);
        }
        public void Draw(SpriteBatch spriteBatch, float layerDepth)
        {
            arrow.Draw(spriteBatch, layerDepth);
        }
        public void Draw(SpriteBatch spriteBatch, Vector2 augPosition, float layerDepth)
        {
            arrow.Draw(spriteBatch, augPosition, layerDepth);
        }
        #region Enumerations
        /// <summary>
        /// Values are frame offsets, not ordinals: right adds 1 and left adds 4, three frames
        /// apart, which is one row of the sheet.
        /// </summary>
        public enum ArrowDirection
        {
            right = 1,
            left = 4
        }
        /// <summary>
        /// Added to the direction value to pick the frame, so these must stay within 0 to 2 for a
        /// mode to land inside its direction's three frames.
        /// </summary>
        public enum ArrowMode
        {
            inactive = 0,
            active = 1,
            selected = 2
        }
        #endregion
    }
}
