using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace BallDrop
{
    /// <summary>
    /// Bouncy ground with no physics of its own. It rebounds BallGuy upward and always returns
    /// false, so no standard collision physics is applied.
    /// </summary>
    public class ForestFloor : Character
    {
        private GameScreen gameScreen;

        public ForestFloor(ScreenManager screenManager, TextureManager textureManager, string name, Vector2 Position, float scale,
            float rotation, bool collidable, float zIdx, string textureName, Point dimensions, string additionalConfig)
            : base(screenManager, textureManager, name, Position, scale, rotation, collidable, zIdx,
                _textureFileNames[0], _cellDimensions, _framesPerRow)
        {
            this.init();
        }

        public ForestFloor(ScreenManager screenManager, TextureManager textureManager, string name, Vector2 Position, float scale,
            float rotation, bool collidable, float zIdx)
            : base(screenManager, textureManager, name, Position, scale, rotation, collidable, zIdx,
                _textureFileNames[0], _cellDimensions, _framesPerRow)
        {
            this.init();
        }

        /// <summary>
        /// set up the character management engine
        /// </summary>
        public override void init()
        {
            if (initializable)
            {
                this.applyPhysics = false;
                this.aSprite.AddAnimation(
                    new Animation("Flooring", 1, 1, 1000000000, _textureFileNames[0]));
                this.aSprite.PlayAnimation("Flooring", this);
            }
        }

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
        public override bool handleIncomingCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, string contactRegions)
        {
            return handleCollision(gameScreen, resultingVelocity, incCharacter, contactRegions);
        }

        public override void handleOutgoingCollision(GameScreen gameScreen, Vector2 resultingVelocity, 
            Character incCharacter, string contactRegions)
        {
            handleCollision(gameScreen, resultingVelocity, incCharacter, contactRegions);
        }

        /// <summary>
        /// Downward vertical speed is mirrored upward. Upward speeds slower than 100, mirrored ones
        /// included, are raised to −100 (Y grows down), so BallGuy always gets at least a minimum
        /// bounce. Example: 250 becomes −250, 40 and −40 become −100, and −300 is kept.
        /// </summary>
        public bool handleCollision(GameScreen gameScreen, Vector2 resultingVelocity,
            Character incCharacter, string contactRegions)
        {
            if (incCharacter is BallGuy)
            {
                float incVX = incCharacter.Velocity.X;
                float incVY = incCharacter.Velocity.Y;
                if(incVY > 0){
                    incVY *= -1;
                }
                if(incVY > -100){
                    incVY = -100;
                }

                incCharacter.Velocity = new Vector2(incVX, incVY);
            }

            return false;
        }

        public override void handleAnimationFrameTrigger(string animationName)
        {
            //do nothing
        }

        public override void handleCompletedAnimation(string animationName)
        {
            //do nothing
        }

        #region Constants
        //static members
        public static readonly string[] _textureFileNames = { "Textures\\Characters\\Bosses\\TreeBoss\\forestFloor" };
        public static readonly Point _cellDimensions = new Point(1280, 150);
        public static readonly int _framesPerRow = 1;
        #endregion
    }
}
