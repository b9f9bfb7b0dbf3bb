/*
 * Drifts a decorative background cloud back and forth on the X axis. The long constructor reads
 * bounds, frame, flip and starting direction from a ';'-separated config string, and then calls
 * init. init clamps the frame, applies the flip and starts a single-frame animation, so the
 * constructors must set those fields before init runs. Update then moves the cloud by half a unit
 * each frame and reverses it at the bounds. Collisions are always answered with false.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

//this class can be used to float clouds left or right
namespace BallDrop
{
    /// <summary>
    /// Background cloud that drifts 0.5 per update between minX and maxX, turning around at each
    /// end.
    /// </summary>
    public class FloatingCloud : Character
    {
        /// <summary>
        /// Frame number in the cloud sheet, limited to 1–5 in init.
        /// </summary>
        private int SelectedCloud;
        /// <summary>
        /// When true, init mirrors the sprite horizontally. It is false unless the config sets
        /// flip=true.
        /// </summary>
        private bool FlipCloud;
        /// <summary>
        /// Default bounds when the config gives none.
        /// </summary>
        private float minX = -100;
        private float maxX = 1200;
        /// <summary>
        /// The cloud starts moving left unless the config sets goingleft=false.
        /// </summary>
        private bool flyingLeft = true;

        public static readonly string[] _textureFileNames = {
            @"Textures\Characters\Background\clouds"
        };

        /// <summary>
        /// The size in pixels of one cell in the cloud sheet, handed to the base class with the
        /// texture name.
        /// </summary>
        public static readonly Point _cellDimensions = new Point(250, 75);

        public static readonly int _framesPerRow = 3;


        /// <summary>
        /// The textureName and dimensions arguments are not used; the base always gets this class's
        /// own texture, cell size and frames per row.
        /// </summary>
        public FloatingCloud(ScreenManager screenManager,
            TextureManager textureManager,
            string name,
            Vector2 Position,
            float scale,
            float rotation,
            bool collidable,
            float zIdx,
            string textureName,
            Point dimensions,
            string additionalConfig)
            : base(screenManager,
            textureManager,
            name,
            Position,
            scale,
            rotation,
            collidable,
            zIdx,
            _textureFileNames[0],
            _cellDimensions,
            _framesPerRow)
        {
            // With no config every field keeps its default: cloud 1, no flip, bounds -100 to 1200,
            // moving left.
            if (additionalConfig != null)
            {
                if (additionalConfig != null)
                {
                    // Config reads as "minx=..;maxx=..;cloudtype=..;flip=true;goingleft=false",
                    // with keys matched case-insensitively by prefix. A bad value keeps the
                    // default.
                    string[] config = additionalConfig.Split(';');

                    // Keys are matched by prefix on each entry. For example, "flipped=true" is
                    // read as flip, and an entry that names the same key twice lets the later
                    // value win.
                    foreach (string c in config)
                    {
                        //some exceptions are not handled because we want the default value to be left behind if we can't parse it.
                        if (c.ToLower().StartsWith("minx"))
                        {
                            // A key with no '=' gives a one-element array and is skipped. For
                            // "minx=5=6", only "5" is used.
                            string[] minXConfig = c.Split('=');
                            if (minXConfig.Length > 1)
                            {
                                string value = minXConfig[1];

                                try
                                {
                                    // int.Parse takes whole numbers only. For example, "-50" sets
                                    // minX to -50, but "12.5" throws, the throw is caught, and
                                    // -100 stays.
                                    minX = int.Parse(value);
                                }
                                catch (Exception) { }
                            }
                        }
                        if (c.ToLower().StartsWith("maxx"))
                        {
                            string[] maxXConfig = c.Split('=');
                            if (maxXConfig.Length > 1)
                            {
                                string value = maxXConfig[1];

                                try
                                {
                                    // An unparsable value, such as "maxx=abc", leaves maxX at
                                    // 1200.
                                    maxX = int.Parse(value);
                                }
                                catch (Exception) { }
                            }
                        }
                        if (c.ToLower().StartsWith("cloudtype"))
                        {
                            string[] cloudTypeConfig = c.Split('=');
                            if (cloudTypeConfig.Length > 1)
                            {
                                string value = cloudTypeConfig[1];

                                try
                                {
                                    // Any int is accepted here; init clamps it later, so
                                    // cloudtype=9 shows frame 5.
                                    SelectedCloud = int.Parse(value);
                                }
                                catch (Exception) { }
                            }
                        }
                        if (c.ToLower().StartsWith("flip"))
                        {
                            string[] flipConfig = c.Split('=');
                            if (flipConfig.Length > 1)
                            {
                                string value = flipConfig[1];

                                try
                                {
                                    // bool.Parse accepts "true" or "false" in any letter case. Any
                                    // other text, such as "1", leaves FlipCloud false.
                                    FlipCloud = bool.Parse(value);
                                }
                                catch (Exception) { }
                            }
                        }
                        if (c.ToLower().StartsWith("goingleft"))
                        {
                            string[] flyingLeftConfig = c.Split('=');
                            if (flyingLeftConfig.Length > 1)
                            {
                                string value = flyingLeftConfig[1];

                                try
                                {
                                    // goingleft=false makes the first update test against maxX
                                    // instead of minX.
                                    flyingLeft = bool.Parse(value);
                                }
                                catch (Exception) { }
                            }
                        }
                    }
                }
            }

            // init runs last, so it sees the parsed SelectedCloud and FlipCloud.
            init();
        }

        public FloatingCloud(ScreenManager screenManager,
            TextureManager textureManager,
            string name,
            Vector2 Position,
            float scale,
            float rotation,
            bool collidable,
            float zIdx)
            : base(screenManager,
            textureManager,
            name,
            Position,
            scale,
            rotation,
            collidable,
            zIdx,
            _textureFileNames[0],
            _cellDimensions,
            _framesPerRow)
        {
            // This path parses no config, so every field keeps its default.
            init();
        }

        public override void init()
        {
            if (initializable)
            {
                // Out-of-range types are limited to 1–5. The constructor without config leaves
                // SelectedCloud at 0, so it gets cloud 1.
                if (SelectedCloud < 1)
                {
                    SelectedCloud = 1;
                }
                else if (SelectedCloud > 5)
                {
                    SelectedCloud = 5;
                }

                if (FlipCloud)
                {
                    // The flip is set on the sprite before the animation is added, so the mirrored
                    // image is what gets drawn.
                    this.aSprite.SpriteEffect = SpriteEffects.FlipHorizontally;
                }

                applyPhysics = false;
                // Start and end frame are both SelectedCloud, so the cloud shows one still frame.
                aSprite.AddAnimation(new Animation("Cloud", SelectedCloud, SelectedCloud, 1000000000, _textureFileNames[0]));
                // The single frame lasts 1000000000, so the picture never visibly changes.
                aSprite.PlayAnimation("Cloud", false, this);
            }
        }

        public override bool handleIncomingCollision(GameScreen gameScreen,
            Vector2 resultingVelocity,
            Character incCharacter,
            string contactRegions)
        {
            // Both collision directions go through handleCollision, so the cloud never reports a
            // hit.
            return handleCollision(gameScreen, resultingVelocity, incCharacter, contactRegions);
        }
        public override void handleOutgoingCollision(GameScreen gameScreen,
            Vector2 resultingVelocity,
            Character incCharacter,
            string contactRegions) 
        {
            // The return value is discarded, since this handler returns nothing.
            handleCollision(gameScreen, resultingVelocity, incCharacter, contactRegions);
        }

        public bool handleCollision(GameScreen gameScreen,
            Vector2 resultingVelocity,
            Character incCharacter,
            string contactRegions)
        {
            return false;
        }

        public override void handleAnimationFrameTrigger(string animationName) { }

        public override void handleCompletedAnimation(string animationName) { }

        /// <summary>
        /// Speed is per update, not per elapsed time, so drift speed follows the frame rate.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // The bounds are tested against Position, while the step is applied to
            // aSprite.position. For example, starting at X = 0 and moving left with minX = -100,
            // the cloud reaches -100 after 200 updates and turns on the 201st.
            if (this.flyingLeft)
            {
                // Reaching a bound only reverses the direction, so the cloud pauses for one update
                // at each end.
                if (this.Position.X <= minX)
                {
                    this.flyingLeft = false;
                }
                else
                {
                    // The sprite position is moved before base.Update runs.
                    this.aSprite.position.X -= 0.5f;
                }
            }
            else
            {
                // A cloud that starts at or beyond maxX while moving right turns back at once on
                // its first update.
                if (this.Position.X >= maxX)
                {
                    this.flyingLeft = true;
                }
                else
                {
                    this.aSprite.position.X += 0.5f;
                }
            }

            // base.Update runs after the step, so the base class sees the already-moved position
            // this frame.
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }
    }
}
