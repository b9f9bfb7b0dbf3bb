// XNA
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

// System
using System.Xml.Serialization;


// This class defines the core of the cloud machine (data collection point of the machine). 
// When the core precolates (gets damaged), it decreases the current health. After three hits,
// the machine dies.
namespace BallDrop
{
    /// <summary>
    /// A stationary three-hit target. Each BallGuy collision advances hitsTaken and the health
    /// frame shown, and the third hit turns off the core's collision and sets
    /// parentMachine.IsRunning to false.
    /// </summary>
    public class CloudMachineCore : Character
    {
        #region Constants

        public static readonly string[] _textureFileNames = {
            @"Textures\Characters\Bosses\CloudBoss\cloudMachineCore",
        };

        /// <summary>
        /// Cell size of the core sheet, passed to the base in place of the dimensions argument.
        /// </summary>
        public static readonly Point _cellDimensions = new Point(128, 92);

        public static readonly int _framesPerRow = 4;

        #endregion

        #region Public Members

        /// <summary>
        /// Must be assigned before the third hit, because handleIncomingCollision dereferences it
        /// there without a null check.
        /// </summary>
        public CloudMachine parentMachine;

        #endregion

        #region Public Methods

        /// <summary>
        /// textureName, dimensions and additionalConfig are not used; the class constants go to the
        /// base.
        /// </summary>
        public CloudMachineCore(ScreenManager screenManager,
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
            init();
        }

        public CloudMachineCore(ScreenManager screenManager,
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
            init();
        }

        public override void init()
        {
            if (initializable)
            {
                applyPhysics = false;
                // One single-cell animation per health stage. hitsTaken values 0, 1, 2 and 3
                // select FullHealth, TwoThirdsHealth, OneThirdHealth and Broken in that order.
                aSprite.AddAnimation(new Animation("FullHealth", 1, 1, 1000000000, _textureFileNames[0]));

                aSprite.AddAnimation(new Animation("TwoThirdsHealth", 2, 2, 1000000000, _textureFileNames[0]));

                aSprite.AddAnimation(new Animation("OneThirdHealth", 3, 3, 1000000000, _textureFileNames[0]));

                aSprite.AddAnimation(new Animation("Broken", 4, 4, 1000000000, _textureFileNames[0]));

                aSprite.PlayAnimation("FullHealth", this);
               
            }
        }

        public override bool handleIncomingCollision(GameScreen gameScreen,
            Vector2 resultingVelocity,
            Character incCharacter,
            string contactRegions)
        {
            bool incomingCollided = false;

            // hitsTaken starts at 0. Once it reaches 3 the core ignores the ball and returns false,
            // so it can no longer be bounced off.
            if (hitsTaken < 3 && incCharacter is BallGuy)
            {
                AudioManager.PlaySound(AudioManager._Sound_Machine_Hit);
                // True reports the contact, so each of the first three ball hits counts as a
                // collision; any other character gets false.
                incomingCollided = true;
                hitsTaken++;

                if (hitsTaken == 1)
                {
                    aSprite.PlayAnimation("TwoThirdsHealth", this);
                }
                else if (hitsTaken == 2)
                {
                    aSprite.PlayAnimation("OneThirdHealth", this);
                }
                else if (hitsTaken == 3)
                {
                    aSprite.PlayAnimation("Broken", this);
                    // Once collision is off, no further calls can advance hitsTaken through the
                    // incoming path.
                    Collidable = false;
                    this.parentMachine.IsRunning = false;
                }
            }

            return incomingCollided;
        }
        /// <summary>
        /// Outgoing collisions are ignored; damage is counted only on the incoming side.
        /// </summary>
        public override void handleOutgoingCollision(GameScreen gameScreen,
            Vector2 resultingVelocity,
            Character incCharacter,
            string contactRegions)
        { }

        public override void handleAnimationFrameTrigger(string animationName) { }

        public override void handleCompletedAnimation(string animationName) { }

        #endregion

        #region protected/private members

        private GameScreen gameScreen;

        /// <summary>
        /// Number of BallGuy hits, from 0 to 3. Only handleIncomingCollision changes it, and
        /// nothing resets it.
        /// </summary>
        private int hitsTaken = 0;

        #endregion
    }
}
