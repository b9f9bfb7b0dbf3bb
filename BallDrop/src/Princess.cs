/*
 * A character that, once initialized, plays a 16-frame animation at 125 ms per frame with physics
 * turned off. Its collision handlers report blocking for every character. Both constructors use
 * the fixed texture, a 300 by 400 cell size and 6 frames per row, then call init.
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
    public class Princess : Character
    {
        public static readonly string[] _textureFileNames = { @"Textures\Characters\Bosses\FutureBoss\Princess" };
        /// <summary>
        /// Each frame is a 300 by 400 cell. At 6 per row, frames 1 to 16 span three rows: 1 to 6, 7
        /// to 12 and 13 to 16.
        /// </summary>
        public static readonly Point _cellDimensions = new Point(300, 400);
        public static readonly int _framesPerRow = 6;

        GameScreen gameScreen;

        public Princess(
            ScreenManager screenManager, 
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
            : base(screenManager, textureManager, name, Position, scale, rotation, collidable, zIdx,
            _textureFileNames[0], _cellDimensions, _framesPerRow)
        {
            init();
        }

        public Princess(
            ScreenManager screenManager, 
            TextureManager textureManager,
            string name, 
            Vector2 Position, 
            float scale, 
            float rotation,
            bool collidable, 
            float zIdx)
            : base(screenManager, textureManager, name, Position, scale, rotation, collidable, zIdx,
                _textureFileNames[0], _cellDimensions, _framesPerRow)
        {
            init();
        }

        public override void init()
        {
            // Nothing is set up until initializable is true, so a call during base construction
            // has no effect.
            if (initializable)
            {
                applyPhysics = false;
                //animations land!
                aSprite.AddAnimation(new Animation("Princessing", 1, 16, 125, _textureFileNames[0]));
                aSprite.PlayAnimation("Princessing", this);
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

        /// <summary>
        /// The result is true for every character, so incoming collisions always block. The
        /// outgoing handler discards the value.
        /// </summary>
        public bool handleCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, string contactRegions)
        {
            // blocking
            return true;
        }

        public override void handleAnimationFrameTrigger(string animationName)
        {

        }

        public override void handleCompletedAnimation(string animationName)
        {

        }
    }
}
