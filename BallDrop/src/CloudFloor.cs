/*
 * Flat floor character that draws one still frame and sends a BallGuy that touches it back upward.
 * Both the incoming and the outgoing collision hooks run the same handler, which changes only the
 * ball's vertical velocity and always returns false.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input.Touch;

namespace BallDrop
{
    #region CloudFloor
    public class CloudFloor : Character
    {

        #region Fields..
        private GameScreen gameScreen;
        #endregion

        #region Static Fields...
        public static readonly String[] _textureFileNames = new String[] { "Textures\\Characters\\Bosses\\CloudBoss\\cloudFloor" };
        /// <summary>
        /// One 1280 by 150 cell with one frame per row, so the whole texture is a single frame.
        /// </summary>
        public static readonly Point _cellDimensions = new Point(1280, 150);
        public static readonly int _framesPerRow = 1;
        #endregion

        #region Constructors...
        /// <summary>
        /// The base always receives the static texture, cell size and frame count above, whatever
        /// textureName and dimensions are passed in.
        /// </summary>
        public CloudFloor(ScreenManager screenManager, TextureManager textureManager, String name, Vector2 Position, float scale, float rotation, bool collidable, float zIdx, String textureName, Point dimensions, String additionalConfig)
            : base(screenManager, textureManager, name, Position, scale, rotation, collidable, zIdx,_textureFileNames[0], _cellDimensions, _framesPerRow)
        {
            init();
        }

        public CloudFloor(ScreenManager screenManager, TextureManager textureManager, String name, Vector2 Position, float scale, float rotation, bool collidable, float zIdx)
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
                applyPhysics = false;
                // Frames 1 to 1 with a very long duration, so the one frame stays on screen.
                aSprite.AddAnimation(new Animation("Flooring", 1, 1, 1000000000, _textureFileNames[0]));

                aSprite.PlayAnimation("Flooring",this);
            }
        }
        #endregion

        public override bool handleIncomingCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter,String contactRegions)
        {
            return handleCollision(gameScreen,resultingVelocity,incCharacter,contactRegions);
        }

        public override void handleOutgoingCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, String contactRegions)
        {
            handleCollision(gameScreen,resultingVelocity,incCharacter,contactRegions);
        }

        public bool handleCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, String contactRegions)
        {
            // Only a BallGuy is affected; the velocity of any other character is left as it was.
            if (incCharacter is BallGuy)
            {
                float xVelocity = incCharacter.Velocity.X; 
                float yVelocity = incCharacter.Velocity.Y;

                // Y grows downward on screen. A falling speed is mirrored, a weak or zero upward
                // speed is raised to 100 upward, and a faster upward speed is kept. Example: 250
                // becomes -250, -30 or 0 becomes -100, and -400 stays -400. X is kept as is.
                if (yVelocity > 0)
                    yVelocity *= -1;
                else if (yVelocity > -100)
                    yVelocity = -100;

                incCharacter.Velocity = new Vector2(xVelocity, yVelocity);
            }

            // False for every character, BallGuy included.
            return false;
        }

        public override void handleAnimationFrameTrigger(String animationName)
        {

        }

        public override void handleCompletedAnimation(String animationName)
        {
        }
    }
    #endregion
}
