/*
 * Keeps a 2D camera's position, zoom, rotation and a rotation origin at the viewport center, and
 * turns them into the matrix used for drawing. CenterCamera sets the position, optionally clamped
 * inside a world size that only the six-argument constructor sets. GetTransformation maps that
 * position, scaled by a parallax factor, to the screen center. shakeCamera only raises a flag.
 * Update then advances the shake one step per call while the game is active, tilting a couple of
 * degrees each way before returning to zero.
 */
#region Using Statements

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

#endregion
namespace BallDrop
{
    public class Camera2D
    {
        #region Declaration Section

        // The actual zoom value. Beware: Negative values flip/mirror the screen. (-1 = vertical flipped, -1, -1 = 180 degree rotation)
        protected float _zoom;

        // Current transformation matrix, resulting from position, orign, rotation and zoom.
        public Matrix _transform;

        // The position of the camera in the world (= top left point of the screen)
        public Vector2 _pos;

        // Defines a origin for rotating and scaling.
        public Vector2 _origin;

        // The current rotation of the camera around the orign.
        protected float _rotation;

        // Save last called viewport.
        private Viewport _viewport;

        // World dimensions are needed for camera locking.
        private int _worldWidth;
        /// <summary>
        /// Both sizes stay 0 unless the six-argument constructor is used; at 0, IsOffWorld reports
        /// any character with a positive width as off world.
        /// </summary>
        private int _worldHeight;
        public int WorldWidth
        {
            get { return _worldWidth; }
        }
        public int WorldHeight
        {
            get { return _worldHeight; }
        }

        private float shakeMaxRight = MathHelper.ToRadians(2f);
        /// <summary>
        /// 358° is the same angle as −2°. handleShaking keeps rotation in 0..360°, so the leftward
        /// swing is measured near the top of that range.
        /// </summary>
        private float shakeMaxLeft = MathHelper.ToRadians(358f);
        private float threeSixty = MathHelper.ToRadians(360f);

        /// <summary>
        /// Degrees per shake step. One step runs per Update call, so shake speed follows the frame
        /// rate, not elapsed time.
        /// </summary>
        private int shakeRotateInterval = 1;

        private bool isShaking = false;

        /// <summary>
        /// Shake phase: 0 swings up to 2°, 1 swings down through 0 and around to 358°, and 2 resets
        /// to 0 and ends the shake.
        /// </summary>
        private int shakeSwitchPosition = 0;

        #endregion
        #region Constructor

        public Camera2D(Viewport viewport)
        {
            _zoom = 1f;
            _rotation = 0f;
            _pos = Vector2.Zero;
            _viewport = viewport;
            _worldWidth = 0;
            _worldHeight = 0;
            _origin = new Vector2(viewport.Width / 2f, viewport.Height / 2f);
        }

        public Camera2D(Viewport viewport, Vector2 position)
        {
            _zoom = 1f;
            _rotation = 0f;
            _pos = position;
            _viewport = viewport;
            _worldWidth = 0;
            _worldHeight = 0;
            _origin = new Vector2(viewport.Width / 2f, viewport.Height / 2f);
        }

        public Camera2D(Viewport viewport, Vector2 position, float zoom)
        {
            _zoom = zoom;
            _rotation = 0f;
            _pos = position;
            _viewport = viewport;
            _worldWidth = 0;
            _worldHeight = 0;
            _origin = new Vector2(viewport.Width / 2f, viewport.Height / 2f);
        }

        public Camera2D(Viewport viewport, Vector2 position, float zoom, float rotation, int worldWidth, int worldHeight)
        {
            _zoom = zoom;
            _rotation = rotation;
            _pos = position;
            _viewport = viewport;
            _worldWidth = worldWidth;
            _worldHeight = worldHeight;
            _origin = new Vector2(viewport.Width / 2f, viewport.Height / 2f);
        }
        #endregion

        #region Get / Set

        public float Zoom
        {
            get { return _zoom; }
            set
            {
                _zoom = value;
                // Values below 0.1 become 0.1, which keeps zoom positive and nonzero for the
                // divisions in CenterCamera; the constructors set _zoom without this floor.
                if (_zoom < 0.1f) _zoom = 0.1f; // Negative zoom will flip image
            }
        }

        public float Rotation
        {
            get { return _rotation; }
            set { _rotation = value; }
        }

        public void Move(Vector2 amount)
        {
            _pos += amount;
        }

        public Vector2 Pos
        {
            get { return _pos; }
            set { _pos = value; }
        }
        #endregion
        // Update the camera and its transformation matrix.
        public virtual void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen,     bool isActive)
        {            
            if (isActive && isShaking)
            {
                handleShaking(gameTime);
            }
        }

        public void handleShaking(GameTime gameTime)
        {
            float newRot = 0f;
            // From 0 the steps run 1°, then 2° (pinned, phase 1), 1°, 0, 360°, 359°, 358°, 357°,
            // then 358° (pinned, phase 2), then 0. Float rounding near the bounds can add a step
            // before a pin.
            if (shakeSwitchPosition == 0)
            {
                if (Rotation < shakeMaxRight)
                {
                    if (Rotation == threeSixty)
                        newRot = 0;
                    else
                        newRot = Rotation + MathHelper.ToRadians(shakeRotateInterval);
                             
                    Rotation = MathHelper.Clamp(newRot, 0, threeSixty);
                }
                else
                {
                    Rotation = shakeMaxRight;
                    shakeSwitchPosition = 1;
                }
            }
            else if (shakeSwitchPosition == 1)
            {
                if ((Rotation <= threeSixty && Rotation >= shakeMaxLeft) || (Rotation >= 0 && Rotation <= shakeMaxRight))
                {
                    // At exactly 0 the angle wraps to 360°, so the swing keeps going downward
                    // instead of going negative. A result slightly below 0 is clamped to 0 and
                    // wraps on the next call.
                    if (Rotation == 0)
                        newRot = threeSixty;
                    else
                        newRot = Rotation - MathHelper.ToRadians(shakeRotateInterval);

                    Rotation = MathHelper.Clamp(newRot, 0, threeSixty);
                }
                else
                {
                    Rotation = shakeMaxLeft;
                    shakeSwitchPosition = 2;
                }
            }
            else if (shakeSwitchPosition == 2)
            {
                Rotation = 0;
                isShaking = false;
                shakeSwitchPosition = 0;
            }
        }

        public void shakeCamera()
        {
            isShaking = true;
        }

        #region Methods

        //Determines if a given character is off the world
        public bool IsOffWorld(Character character)
        {
            bool isOffWorld = false;
            // The box is taken to start at Position and to use the collision rectangle's size.
            // Example: world width 2000, X 1950 and width 100 give 2050 > 2000, so the character
            // is off world.
            if (character.Position.X < 0
                || character.Position.X + character.CollisionRectangle.Width > _worldWidth
                || character.Position.Y < 0
                || character.Position.Y + character.CollisionRectangle.Height > _worldHeight)
            {
                isOffWorld = true;
            }

            return isOffWorld;
        }

        // Move the camera to a specific position.
        public void CenterCamera(Vector2 position, bool withinWorld)
        {
            // The camera center is kept half a visible screen from each world edge. Example:
            // viewport 1280×720, zoom 2 and world 3000×2000 give a half-size of 320×180, so X
            // stays in 320..2680 and Y in 180..1820.
            if (withinWorld)
            {
                //Compute visible area.
                float visibleAreaTopLeftX = _viewport.Width * 0.5f / _zoom;
                float visibleAreaWorldWidth = _worldWidth - _viewport.Width * 0.5f / _zoom;
                float visibleAreaWorldHeight = _worldHeight - _viewport.Height * 0.5f / _zoom;
                float visibleAreaTopLeftY = _viewport.Height * 0.5f / _zoom;

                _pos = position;

                //Don't go further left than the visibleAreaTopLeft X edge
                if (_pos.X < visibleAreaTopLeftX)
                {
                    _pos.X = visibleAreaTopLeftX;
                }

                //Don't go further right than the world width minus the width of the viewport
                if (_pos.X > visibleAreaWorldWidth)
                {
                    // The right limit is applied after the left one, so in a world narrower than
                    // the view the camera sits at the right limit. For Y the top limit is checked
                    // last and wins.
                    _pos.X = visibleAreaWorldWidth;
                }

                //Don't go below the top edge plus the viewport height
                if (_pos.Y > visibleAreaWorldHeight)
                {
                    _pos.Y = visibleAreaWorldHeight;
                }

                if (_pos.Y < visibleAreaTopLeftY)
                {
                    _pos.Y = visibleAreaTopLeftY;
                }  
            }
            else
            {
                _pos = position;
            }            
        }


        /// <summary>
        /// Parallax scales the position per component: (1,1) tracks the camera, (0.5,0.5) scrolls
        /// half as far and (0,0) stays fixed. The product applies left to right: shift, rotate and
        /// zoom about the camera point, then move it to the viewport center. Example: pos
        /// (1000,400), parallax (0.5,0.5), zoom 1, no rotation and origin (640,360) put world point
        /// (500,200) at screen (640,360).
        /// </summary>
        public Matrix GetTransformation(Vector2 parallax)
        {
            return
                Matrix.CreateTranslation(new Vector3(-_pos * parallax, 0f)) *
                Matrix.CreateRotationZ(Rotation) *
                Matrix.CreateScale(Zoom, Zoom, 1) *
                Matrix.CreateTranslation(new Vector3(_origin, 0));
        }

        #endregion
    }
}
