/*
 * Background car that waits, flies straight across, then waits on the far side turned around.
 * Update runs a two-state loop: while waiting it adds elapsed milliseconds until the timeout, then
 * plays a sound and a colour animation; while flying it moves 20 pixels per update until it
 * reaches the x bound for its direction, then picks a new height and colour and flips. The
 * configurable constructor reads the bounds, the timeout and the start direction from a key=value
 * list before init, so init can flip the sprite for the chosen direction. Collisions have no
 * effect.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;

namespace BallDrop
{
    public class FlyingCar : Character
    {

        #region Fields..
        /// <summary>
        /// Left and right x limits; a flight stops once Position.X reaches minX going left or maxX
        /// going right.
        /// </summary>
        private float minX = -100;
        private float maxX = 1200;
        /// <summary>
        /// Milliseconds spent waiting so far, reset each time a flight starts.
        /// </summary>
        private float elapsedTimeOffScreen = 0f;
        /// <summary>
        /// Range for the random height picked at each turn-around.
        /// </summary>
        private int minY = 25;
        private int maxY = 300;
        /// <summary>
        /// Picks the animation Flying1 to Flying5; it starts at 1 and is rolled again at each
        /// turn-around.
        /// </summary>
        private int carColorIdx = 1;
        private bool isFlying = false;
        /// <summary>
        /// Wait time in milliseconds before each flight.
        /// </summary>
        private float OffScreenTimeout = 3000f;
        private bool flyingLeft = true;
        #endregion

        #region Static Fields...
        public static readonly String[] _textureFileNames = new String[] { "Textures\\Characters\\Background\\FlyingCar" };
        public static readonly Point _cellDimensions = new Point(250, 150);
        public static readonly int _framesPerRow = 2;
        #endregion

        #region Constructors...
        public FlyingCar(ScreenManager screenManager, TextureManager textureManager, String name, Vector2 Position, float scale, float rotation, bool collidable, float zIdx, String textureName, Point dimensions, String additionalConfig)
            : base(screenManager, textureManager, name, Position, scale, rotation, collidable, zIdx, _textureFileNames[0], _cellDimensions, _framesPerRow)
        {
            // additionalConfig is a ';'-separated list such as "minX=-200;goingLeft=false". Keys
            // match by prefix in any letter case, the value is the text after the first '=', and a
            // value that fails to parse is dropped, keeping the default. A null config keeps every
            // default.
            if (additionalConfig != null)
            {
                
                String[] confArr = additionalConfig.Split(';');
                foreach (String kvp in confArr)
                {
                    if (kvp.ToLower().StartsWith("minx"))
                    {
                        String[] n_minX = kvp.Split('=');
                        if (n_minX.Length > 1)
                        {
                            try
                            {
                                // int.Parse is used, so bounds must be whole numbers even though
                                // the fields are float; "1.5" is rejected and the default stays.
                                minX = int.Parse(n_minX[1]);
                            }
                            catch (Exception e)
                            { }
                        }
                    }

                    if (kvp.ToLower().StartsWith("maxx"))
                    {

                        String[] n_maxX = kvp.Split('=');
                        if (n_maxX.Length > 1)
                        {
                            try
                            {
                                maxX = int.Parse(n_maxX[1]);
                            }
                            catch (Exception e)
                            { }
                        }
                    }

                    if (kvp.ToLower().StartsWith("timeoffscreen"))
                    {

                        String[] n_offscreen = kvp.Split('=');
                        if (n_offscreen.Length > 1)
                        {
                            try
                            {
                                // Also whole milliseconds; for example timeoffscreen=5000 makes
                                // each wait five seconds.
                                OffScreenTimeout = int.Parse(n_offscreen[1]);
                            }
                            catch (Exception e)
                            { }
                        }
                    }

                    if (kvp.ToLower().StartsWith("goingleft"))
                    {
                        String[] go_left = kvp.Split('=');
                        if (go_left.Length > 1)
                        {
                            try
                            {
                                // Boolean.Parse takes true or false in any letter case; anything
                                // else keeps the default of flying left.
                                flyingLeft = Boolean.Parse(go_left[1]);
                            }
                            catch (Exception e) { }
                        }
                    }
                }
            }
            // init runs after parsing, so it sees the configured direction.
            init();
        }

        /// <summary>
        /// Uses every default: flying left, bounds -100 and 1200, and a 3000 ms wait.
        /// </summary>
        public FlyingCar(ScreenManager screenManager, TextureManager textureManager, String name, Vector2 Position, float scale, float rotation, bool collidable, float zIdx)
            : base(screenManager, textureManager, name, Position, scale, rotation, collidable, zIdx, _textureFileNames[0], _cellDimensions, _framesPerRow)
        {

            init();
        }
        #endregion

        #region Framework...
        public override void init()
        {
            if (initializable)
            {
                // A car heading right is drawn flipped; Update swaps the flip the same way at each
                // turn-around.
                if (!flyingLeft)
                {
                    aSprite.SpriteEffect = SpriteEffects.FlipHorizontally;
                }
                applyPhysics = false;
                // Five two-frame loops at 100 per frame, one per colour index; Update picks one by
                // building the name "Flying" plus carColorIdx.
                aSprite.AddAnimation(new Animation("Flying1", 1, 2, 100, _textureFileNames[0]));
                aSprite.AddAnimation(new Animation("Flying2", 3, 4, 100, _textureFileNames[0]));
                aSprite.AddAnimation(new Animation("Flying3", 5, 6, 100, _textureFileNames[0]));
                aSprite.AddAnimation(new Animation("Flying4", 7, 8, 100, _textureFileNames[0]));
                aSprite.AddAnimation(new Animation("Flying5", 9, 10, 100, _textureFileNames[0]));
                // Single held frame shown while the car waits.
                aSprite.AddAnimation(new Animation("Waiting", 1, 1, 1000000000, _textureFileNames[0]));

                aSprite.PlayAnimation("Waiting", true, this);
            }
        }
        #endregion

        public override bool handleIncomingCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, String contactRegions)
        {
            return handleCollision(gameScreen,resultingVelocity,incCharacter,contactRegions);
        }

        public override void handleOutgoingCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, String contactRegions)
        {
            handleCollision(gameScreen,resultingVelocity,incCharacter,contactRegions);
        }

        /// <summary>
        /// No reaction to any collision; false is returned for every character.
        /// </summary>
        public bool handleCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, String contactRegions)
        {
            return false;
        }

        public override void handleAnimationFrameTrigger(String animationName)
        {

        }

        public override void handleCompletedAnimation(String animationName)
        {
        }

        #region Update...
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Flying state: step toward the bound for the current direction.
            if (isFlying)
            {
                if (flyingLeft)
                {
                    // Reached the left bound: switch to waiting, face right for the next flight,
                    // and roll a new height between minY and maxY and a new colour.
                    if (Position.X <= minX)
                    {
                        isFlying = false;
                        flyingLeft = false;
                        aSprite.PlayAnimation("Waiting", true, this);
                        aSprite.SpriteEffect = SpriteEffects.FlipHorizontally;
                        aSprite.position.Y = ScreenManager.randomizer.Next(minY, maxY);

                        // Next(1, 6) gives 1 to 5, one for each colour variant.
                        carColorIdx = ScreenManager.randomizer.Next(1, 6);
                    }
                    else
                        aSprite.position.X -= 20f;
                }
                else
                {
                    // Mirror of the left case: stop at maxX and face left again.
                    if (Position.X >= maxX)
                    {
                        isFlying = false;
                        flyingLeft = true;
                        aSprite.PlayAnimation("Waiting", true, this);
                        aSprite.SpriteEffect = SpriteEffects.None;
                        aSprite.position.Y = ScreenManager.randomizer.Next(minY, maxY);
                        carColorIdx = ScreenManager.randomizer.Next(1, 6);
                    }
                    else
                        aSprite.position.X += 20f;
                }
                
            }
            else
            {
                // Waiting state. Example: with the 3000 ms default and 16 ms updates, the timer
                // reaches 3008 after 188 updates, and the flight starts on the next update.
                if (elapsedTimeOffScreen >= OffScreenTimeout)
                {
                    isFlying = true;
                    // Reset here so that the next wait, after the car turns around, starts from
                    // zero.
                    elapsedTimeOffScreen = 0f;
                    AudioManager.PlaySound(AudioManager._Sound_Flying_Car);
                    // Uses the colour rolled at the last turn-around, or 1 before the first one.
                    aSprite.PlayAnimation("Flying" + carColorIdx, true, this);
                }
                else
                    elapsedTimeOffScreen += gameTime.ElapsedGameTime.Milliseconds;
            }

            // The base update runs in both states, after any position change.
            base.Update(gameTime, otherScreenHasFocus,coveredByOtherScreen);
        }
        #endregion
    }
}
