// XNA
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

// System
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

// This class keeps track of cannon balls that are fired through the map. When the game designer
// defines a cannon, they can also specify a time to live.
namespace BallDrop
{
    /// <summary>
    /// A deadly, physics-driven projectile that removes itself from the active screen's MGSprites
    /// in one of two ways: when its lifetime runs out in Update, or right after it kills a BallGuy
    /// it touches.
    /// </summary>
    public class Cannonball : Character
    {
        /// <summary>
        /// Name of the direction animation now playing. It starts empty, so the first non-empty
        /// direction built in Update always calls PlayAnimation.
        /// </summary>
        public string direction = "";
        /// <summary>
        /// Lifetime compared against elapsedTTL. At 16 ms per frame, elapsedTTL reaches 512 after
        /// 32 updates, and the 33rd update removes the ball.
        /// </summary>
        public int TTL = 500; 

        private GameScreen gameScreen;

        public static readonly string[] _textureFileNames = {
            @"Textures\Characters\cannonball",
        };

        /// <summary>
        /// Cell size of the cannonball sheet; it is passed to the base in place of the dimensions
        /// argument.
        /// </summary>
        public static readonly Point _cellDimensions = new Point(74, 74);

        public static readonly int _framesPerRow = 4;

        /// <summary>
        /// Set in handleCollision. Once true, Update stops choosing direction animations.
        /// </summary>
        public bool exploding = false;

        private float elapsedTTL = 0; //track how long this cannon ball has been in the world.
        /// <summary>
        /// A velocity component within ±10 counts as no motion on that axis when the animation name
        /// is built.
        /// </summary>
        private int dirThreshold = 10;

        /// <summary>
        /// textureName and dimensions are not used; the class constants always go to the base
        /// constructor.
        /// </summary>
        public Cannonball(ScreenManager screenManager,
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
            if (additionalConfig != null)
            {
                this.deathText = new string[] { additionalConfig };
            }

            init();
        }

        public Cannonball(ScreenManager screenManager,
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
                // The active non-popup screen must be a GameScreen or this cast throws. Both TTL
                // removal and collision removal go through this reference.
                gameScreen = (GameScreen)this.screenManager.ActiveNonPopupScreen;

                isDeadly = true;
                applyPhysics = true;
                deathType = BallGuy.DeathType.cannon;
                deathText = new string[] {"Oh yea, cannon balls are bad.  Just in case you didn't know!!"};

                // Each animation gives one cell number twice with a very large third argument. The
                // eight direction names are exactly the strings Update can build by joining Up or
                // Down with Right or Left.
                aSprite.AddAnimation(new Animation("Up", 1, 1, 1000000000, _textureFileNames[0]));

                aSprite.AddAnimation(new Animation("UpRight", 2, 2, 1000000000, _textureFileNames[0]));

                aSprite.AddAnimation(new Animation("Right", 3, 3, 1000000000, _textureFileNames[0]));

                aSprite.AddAnimation(new Animation("DownRight", 4, 4, 1000000000, _textureFileNames[0]));

                aSprite.AddAnimation(new Animation("Down", 5, 5, 1000000000, _textureFileNames[0]));

                aSprite.AddAnimation(new Animation("DownLeft", 6, 6, 1000000000, _textureFileNames[0]));

                aSprite.AddAnimation(new Animation("Left", 7, 7, 1000000000, _textureFileNames[0]));

                aSprite.AddAnimation(new Animation("UpLeft", 8, 8, 1000000000, _textureFileNames[0]));

                aSprite.AddAnimation(new Animation("CannonballSplodin", 9, 9, 1000000000, _textureFileNames[0]));

                // Starting pose, shown until Update computes a direction.
                aSprite.PlayAnimation("Up", this);
            }
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {

            //if our cannon ball has reached the end of its life, delete it.
            if (elapsedTTL >= TTL)
            {
                gameScreen.MGSprites.Remove(this.id);
                elapsedTTL = 0;
                return;
            }

            // Milliseconds is the millisecond component (0 to 999) of the frame's TimeSpan, not
            // TotalMilliseconds.
            elapsedTTL += gameTime.ElapsedGameTime.Milliseconds;

            if (!exploding)
            {
                // The vertical part comes first, then the horizontal, to match the animation
                // names. Velocity (15, -20) gives "UpRight", (5, -20) gives "Up", and (5, 5) gives
                // an empty string, which leaves the current animation playing.
                string newDirection = "";


                //up or down?
                if (this.Velocity.Y < -dirThreshold)
                {
                    newDirection += "Up";
                }
                else if (this.Velocity.Y > dirThreshold)
                {
                    newDirection += "Down";
                }

                //right or left?
                if (this.Velocity.X > dirThreshold)
                {
                    newDirection += "Right";
                }
                else if (this.Velocity.X < -dirThreshold)
                {
                    newDirection += "Left";
                }

                //if this direction is new, update the animation
                if (!newDirection.Equals(String.Empty)  && !newDirection.Equals(this.direction))
                {
                    aSprite.PlayAnimation(newDirection, this);
                    this.direction = newDirection;
                }
            }
        }

        public override bool handleIncomingCollision(GameScreen gameScreen, 
            Vector2 resultingVelocity,
            Character incCharacter, 
            string contactRegions)
        {
            // Both collision directions share handleCollision; the outgoing path discards its
            // result.
            return handleCollision(gameScreen, resultingVelocity, incCharacter, contactRegions);
        }
        public override void handleOutgoingCollision(GameScreen gameScreen, 
            Vector2 resultingVelocity,
            Character incCharacter, 
            string contactRegions)
        {
            handleCollision(gameScreen, resultingVelocity, incCharacter, contactRegions);
        }
        public bool handleCollision(GameScreen gameScreen,
            Vector2 resultingVelocity,
            Character incCharacter,
            string contactRegions)
        {
            // Stays false on every path, so the cannonball never reports an incoming collision as
            // contact.
            bool incomingCollided = false;

            // Only contact with a BallGuy has any effect; any other character gets false and
            // nothing changes.
            if (incCharacter is BallGuy)
            {
                BallGuy p = (BallGuy)incCharacter;
                p.killCharacter(gameScreen, deathType,deathText); //LETS GO TO TOWN!!!!

                // Collision, physics and motion are all switched off and the ball is fixed in
                // place before it is taken out of MGSprites.
                Collidable = false;
                applyPhysics = false;
                aFixed = true;
                Velocity = Vector2.Zero;
                AudioManager.PlaySound(AudioManager._Sound_CannonballExplode);

                incomingCollided = false;
                exploding = true;

                gameScreen.MGSprites.Remove(this.id);//explode (remove)
                elapsedTTL = 0; //reset ttl;
            }

            return incomingCollided;
        }

        public override void handleAnimationFrameTrigger(string animationName) { }  

        public override void handleCompletedAnimation(string animationName) { }
    }
}
