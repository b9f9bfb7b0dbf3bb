// XNA
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

//since this character is just floor, only worry about making sure the player is reflected up when it lands
namespace BallDrop
{
    /// <summary>
    /// A static floor whose collision handling rewrites the velocity of whatever touches it. The
    /// character always leaves moving upward, and in the middle stretch a rightward or still
    /// character is also turned back.
    /// </summary>
    public class RomanFloor : Character
    {
        private GameScreen gameScreen;

        public static readonly string[] _textureFileNames = {
            @"Textures\Characters\Bosses\RomanBoss\RomanFloor",
        };

        /// <summary>
        /// Cell size of the wide floor sheet, passed to the base in place of the dimensions
        /// argument.
        /// </summary>
        public static readonly Point _cellDimensions = new Point(1397, 230);

        public static readonly int _framesPerRow = 1;


        public RomanFloor(ScreenManager screenManager,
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

        public RomanFloor(ScreenManager screenManager,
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
                // Physics is off; the floor acts only through handleCollision.
                applyPhysics = false;
                aSprite.AddAnimation(new Animation("Flooring", 1, 1, 1000000000, _textureFileNames[0]));
                aSprite.PlayAnimation("Flooring", this);
            }
        }

        public override bool handleIncomingCollision(GameScreen gameScreen,
                        Vector2 resultingVelocity,
                        Character incCharacter,
                        string contactRegions)
        {
            // Incoming and outgoing collisions share the same velocity rewrite.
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
            // The new velocity is built from the touching character's current one and written back
            // in a single assignment.
            float x = incCharacter.Velocity.X;
            float y = incCharacter.Velocity.Y;

            //force y to be up
            if (y > 0)
            {
                // Downward motion is mirrored: y = 250 becomes -250.
                y *= -1;
            }
            else if (y > -100)
            {
                // Upward speed below 100 is raised to 100: y = -30 becomes -100, while y = -400 is
                // kept.
                y = -100;
            }

            //if we run into the center of the floor, nuetron x
            if (incCharacter.Position.X >= this.Position.X + 455 && incCharacter.Position.X <= this.Position.X + 655 && x >= 0)
            {
                // Applies when the character's X is 455 to 655 past the floor's Position.X
                // (offsets not scaled) and x is zero or positive. With the floor at X = 0, a
                // character at 500 moving at 60 leaves at -60; one moving at -60 keeps that
                // velocity.
                x *= -1;
            }

            incCharacter.Velocity = new Vector2(x, y);

            // Always false: the floor never reports the contact, and the velocity set above is its
            // only effect.
            return false;
        }

        public override void handleAnimationFrameTrigger(string animationName) { }

        public override void handleCompletedAnimation(string animationName) { }
    }
}
