using System;
using System.Collections.Generic;
using System.Linq;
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
    /// In charge of handling everything about the cloud platform
    /// </summary>
    public class CloudSpud : Cloud
    {
        public static readonly string[] _textureFileNames = { @"Textures\Characters\Bosses\CloudBoss\CloudSpud" };
        public static readonly Point _cellDimensions = new Point(170, 120);
        public static readonly int _framesPerRow = 4;
        #region Constructors
        /// <summary>
        /// Constructor where we just pass in the values we know for sure.
        /// Intended to be overridden.
        /// </summary>
        /// <param name="name">Sprite name</param>
        /// <param name="Position">Position as a vector2 where we draw on the screen</param>
        /// <param name="scale">Size modifier to parent sprite 1:1</param>
        /// <param name="rotation">Rotation quantifier in radian to use when
        /// sprite is first drawn</param>
        /// <param name="collidable">Boolean value to determine how this sprite
        /// should be treated as far as collisions go</param>
        /// <param name="zIdx">Z-Index that tells the camera which order to
        /// display our drawable sprites</param>
        /// <param name="textureName">the texture map filename we want to use for this sprite</param>
        /// <param name="dimensions">the cell size dimensions for this sprite's texture map</param>
        /// <param name="additionalConfig">config values from the csv sprite file</param>
        public CloudSpud(ScreenManager screenManager, TextureManager textureManager, string name, Vector2 Position, float scale, float rotation, bool collidable, float zIdx, string textureName,
                        Point dimensions, string additionalConfig)
            : base(screenManager, textureManager, name, Position, scale, rotation, collidable, zIdx, _textureFileNames[0], _cellDimensions, additionalConfig, _framesPerRow)
        {
            init();
        }
        /// <summary>
        /// Constructor where we just pass in the values we know for sure.
        /// Intended to be overridden.
        /// </summary>
        /// <param name="name">Sprite name</param>
        /// <param name="Position">Position as a vector2 where we draw on the screen</param>
        /// <param name="scale">Size modifier to parent sprite 1:1</param>
        /// <param name="rotation">Rotation quantifier in radian to use when
        /// sprite is first drawn</param>
        /// <param name="collidable">Boolean value to determine how this sprite
        /// should be treated as far as collisions go</param>
        /// <param name="zIdx">Z-Index that tells the camera which order to
        /// display our drawable sprites</param>
        public CloudSpud(ScreenManager screenManager, TextureManager textureManager, string name, Vector2 Position, float scale, float rotation, bool collidable, float zIdx)
            : base(screenManager, textureManager, name, Position, scale, rotation, collidable, zIdx, _textureFileNames[0], _cellDimensions, "", _framesPerRow)
        {
            init();
        }
        #endregion
        #region Marked
        #endregion
        /// <summary>
        /// set up the cloud's starting position and animations
        /// </summary>
        public override void init()
        {
            if (initializable)
            {
                // corePosition is the logical spot the cloud drifts from. The destination starts
                // equal to it until the machine assigns a target.
                corePosition = Position;
                destination = Position;
                applyPhysics = false;
                Collidable = true;
                aSprite.AddAnimation(new Animation("Clouding", 1, 1, 1000000000,
                    _textureFileNames[0]));
                aSprite.AddAnimation(new Animation("Fader", 1, 1, 200,
                    _textureFileNames[0]));
                aSprite.AddAnimation(new Animation("StickFaceOut", 1, 1, 200,
                    _textureFileNames[0]));
                aSprite.AddAnimation(new Animation("Disappate", 1, 8, 200,
                    _textureFileNames[0]));
                aSprite.PlayAnimation("Clouding", true, this);
            }
        }
        #region Incoming / Outgoing Collisions
        /// <summary>
        /// override inherited incoming collision True = Pass collision to incoming object
        /// </summary>
        /// <param name="incCharacter">character we are colliding with</param>
        /// <returns></returns>
        public override bool handleIncomingCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, string contactRegions)
        {
            return handleCollision(gameScreen, resultingVelocity, incCharacter, contactRegions);
        }
        /// <summary>
        /// override inherited outgoing collision
        /// </summary>
        /// <param name="incCharacter"></param>
        public override void handleOutgoingCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, string contactRegions)
        {
            handleCollision(gameScreen, resultingVelocity, incCharacter, contactRegions);
        }
        public bool handleCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, string contactRegions)
        {
            bool consumedEvent = false;
            if (incCharacter is BallGuy)
            {
                // The screen is stored here because handleCompletedAnimation needs it to remove
                // this cloud once the fade ends.
                aSprite.PlayAnimation("Disappate", false, this);
                this.gameScreen = gameScreen;
                // Turning off collision stops the ball from hitting the fading cloud again and
                // restarting Disappate.
                Collidable = false;
                consumedEvent = true;
            }
            return consumedEvent;
        }
        /// <summary>
        /// triggered when the aSprite characters hits a frame on which we recall
        /// </summary>
        /// <param name="animationName"></param>
        public override void handleAnimationFrameTrigger(string animationName)
        {
        }
        /// <summary>
        /// triggered whem the aSprite finishes an animation
        /// </summary>
        /// <param name="animationName"></param>
        public override void handleCompletedAnimation(string animationName)
        {
            if (animationName.Equals("Disappate"))
            {
                // Removal from both the screen and the machine's list keeps clouds.Count in step
                // with the live clouds.
                gameScreen.MGSprites.Remove(id);
                if (parentMachine != null)
                {
                    parentMachine.clouds.Remove(id);
                }
            }
            else
            {
                // Every other animation that completes falls back to the idle Clouding loop.
                aSprite.PlayAnimation("Clouding", this);
            }
        }
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // The position moves before the base update, so this frame uses the new position.
            updateCloudPosition();
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }
        public override void updateCloudPosition()
        {
            // The cloud moves 1 pixel per axis per update, so the X and Y steps give a diagonal
            // drift. It is in position only when both axes match.
            if (!InPosition)
            {
                bool posFound = false;
                float xPos = corePosition.X;
                float yPos = corePosition.Y;
                // Whole-pixel steps rely on whole-number coordinates; a fractional gap would make
                // the cloud swing back and forth around the target and never arrive.
                if (xPos < destination.X)
                {
                    xPos++;
                }
                else if (xPos > destination.X)
                {
                    xPos--;
                }
                else
                {
                    posFound = true;
                }
                if (yPos < destination.Y)
                {
                    yPos++;
                }
                else if (yPos > destination.Y)
                {
                    yPos--;
                }
                else if (posFound)
                {
                    InPosition = true;
                }
                corePosition = new Vector2(xPos, yPos);
                Position = corePosition;
            }
        }
        #endregion
    }
}
