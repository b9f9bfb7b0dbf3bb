/*
 * A cloud character that glides toward a destination one unit per axis on each update and
 * dissolves when a BallGuy touches it. It is collidable and ignores physics. Every constructor
 * runs init, which pins corePosition and destination to the spawn point and starts the idle
 * Clouding animation. A BallGuy collision starts the Disappate animation and stores the screen.
 * When that animation finishes, the cloud is taken off that screen's sprite table and out of its
 * parent machine, while any other finished animation goes back to idle.
 */
using System;
using System.Collections.Generic;
using System.Linq;


using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BallDrop
{
    public class Cloud : Character
    {
        /// <summary>
        /// Sprite sheet defaults for the constructors that take no texture name, cell size or
        /// frames per row of their own.
        /// </summary>
        public static readonly string[] _textureFileNames = new string[] { @"Textures\Characters\cloud" };
        public static readonly Point _cellDimensions = new Point(180, 180);
        public static readonly int _framesPerRow = 4;
        protected GameScreen gameScreen;

        public bool InPosition = false;
        public CloudMachine parentMachine;
        public Vector2 corePosition = new Vector2();
        public Vector2 destination = new Vector2();
        public Rectangle cloudSafeRectangle = new Rectangle(200, 100, 700, 400);
        public int maxBounce = 10;
        public float  bounceSpeed = .5f;
        /// <summary>
        /// Only this constructor forwards the caller's texture name, cell dimensions and frames per
        /// row to the base class instead of the static defaults.
        /// </summary>
        public Cloud(ScreenManager screenManager, TextureManager textureManager, string name, Vector2 Position, float scale, float rotation, bool collidable, float zIdx, string textureName, Point dimensions, string additionalConfig, int framesPerRow)
            : base(screenManager, textureManager, name, Position, scale, rotation, collidable, zIdx, textureName, dimensions, framesPerRow)
        {
            init();
        }

        public Cloud(ScreenManager screenManager, TextureManager textureManager, string name, Vector2 Position, float scale, float rotation, bool collidable, float zIdx, string textureName, Point dimensions, string additionalConfig)
            : base(screenManager, textureManager, name, Position, scale, rotation, collidable, zIdx, _textureFileNames[0], _cellDimensions, _framesPerRow)
        {
            init();
        }

        public Cloud(ScreenManager screenManager, TextureManager textureManager, string name, Vector2 Position, float scale, float rotation, bool collidable, float zIdx)
            : base(screenManager, textureManager, name, Position, scale, rotation, collidable, zIdx, _textureFileNames[0], _cellDimensions, _framesPerRow)
        {
            init();
        }

        public override void init()
        {
            // Setup runs only when the base class reports the object as initializable. Both
            // anchors start at the spawn point, so a new cloud sets InPosition on its first update
            // and does not move until destination and InPosition are changed.
            if (initializable)
            {
                corePosition = Position;
                destination = Position;
                applyPhysics = false;
                Collidable = true;

                aSprite.AddAnimation(new Animation("Clouding", 1, 1, 1000000000, _textureFileNames[0]));
                aSprite.AddAnimation(new Animation("Fader", 1, 1, 100,  _textureFileNames[0]));
                aSprite.AddAnimation(new Animation("StickFaceOut", 1, 1, 200, _textureFileNames[0]));
                aSprite.AddAnimation(new Animation("Disappate", 1, 8, 100, _textureFileNames[0]));

                aSprite.PlayAnimation("Clouding", true, this);
            }
        }

        public override bool handleIncomingCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, string contactRegions)
        {
           return handleCollision(gameScreen, resultingVelocity, incCharacter, contactRegions);
        }

        public override void handleOutgoingCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, string contactRegions)
        {
            handleCollision(gameScreen, resultingVelocity, incCharacter, contactRegions);
        }

        public bool handleCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, string contactRegions)
        {
            bool retVal = false;

            // Only BallGuy contact counts. Disappate plays once, the screen is kept for the later
            // removal, and clearing Collidable stops further contacts from restarting the
            // dissolve. Any other character leaves the cloud as it was and gives false.
            if (incCharacter is BallGuy)
            {
                
                aSprite.PlayAnimation("Disappate", false, this);

                this.gameScreen = gameScreen;
                Collidable = false;
                retVal = true;
                
            }
            
            return retVal;
        }

        public override void handleAnimationFrameTrigger(String animationName)
        {
        }

        public override void handleCompletedAnimation(String animationName)
        {

            // Removal needs the gameScreen stored by handleCollision. The cloud leaves the
            // screen's MGSprites and, when it belongs to a machine, that machine's clouds, both
            // keyed by id.
            if (animationName.Equals("Disappate"))
            {
                gameScreen.MGSprites.Remove(id);
                if (parentMachine != null)
                {
                    parentMachine.clouds.Remove(id);
                }
            }
            else
            {
                // Any other finished animation falls back to the idle Clouding animation.
                aSprite.PlayAnimation("Clouding", this);
            }
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            
            updateCloudPosition();     
            
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        /**
         * Note: corePosition starts off as identical to Position, but 'Position' will change from draw to draw
         */
        public virtual void updateCloudPosition()
        {
            // Steps corePosition one unit on each axis toward destination and copies it into
            // Position. InPosition is set only on a call that starts with X already equal and
            // finds Y equal too. So from (10,10) to (12,10) it takes three calls: X goes to 11,
            // then to 12, and the third call sets the flag. After that the cloud stays put until
            // InPosition is cleared, even if destination changes.
            if (!InPosition)
            {
                bool zeroed = false;
                float newX = corePosition.X;
                float newY = corePosition.Y;

                if (newX < destination.X)
                {
                    newX += 1;
                }
                else if(newX > destination.X)
                {
                    newX -= 1;
                }
                else
                {
                    zeroed = true;
                }

                if (newY < destination.Y)
                {
                    newY += 1;
                }
                else if (newY > destination.Y)
                {
                    newY -= 1;
                }
                else if (zeroed)
                {
                    InPosition = true;
                }
               

                corePosition = new Vector2(newX, newY);
                Position = corePosition;
            }
        }
    }
}
