/*
 * A wide floor sprite whose collisions, in either direction, push the touching character upward.
 * handleIncomingCollision and handleOutgoingCollision both hand off to handleCollision, which
 * always returns false. handleCollision changes only the incoming character's vertical speed and
 * leaves its horizontal speed as it was. The floor has no animation events to act on, so both
 * animation handlers are empty.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Xml.Serialization;


namespace BallDrop
{
    /// <summary>
    /// Boss-stage floor that sends anything touching it upward.
    /// </summary>
    public class OctoFloor : Character
    {
        private GameScreen gameScreen;
        public static readonly string[] _textureFileNames = 
            {
                @"Textures\Characters\Bosses\MedievalBoss\OctoFloor",
            };
        /// <summary>
        /// One 1280 by 300 cell in a single-frame row. Both constructors pass this cell size and
        /// the static texture name to the base class.
        /// </summary>
        public static readonly Point _cellDimensions = new Point(1280, 300);
        public static readonly int _framesPerRow = 1;

        /// <summary>
        /// The textureName, dimensions and additionalConfig arguments are accepted but not passed
        /// on. The base class always receives the static texture and cell size.
        /// </summary>
        public OctoFloor(ScreenManager screenManager, TextureManager textureManager, string name, Vector2 Position,
            float scale, float rotation, bool collidable, float zIdx, string textureName, Point dimensions, string additionalConfig)
            : base(screenManager, textureManager, name, Position,
            scale, rotation, collidable, zIdx, _textureFileNames[0], _cellDimensions, _framesPerRow)
        {
            this.init();
        }

        public OctoFloor(ScreenManager screenManager, TextureManager textureManager, string name, Vector2 Position,
            float scale, float rotation, bool collidable, float zIdx)
            : base(screenManager, textureManager, name, Position,
            scale, rotation, collidable, zIdx, _textureFileNames[0], _cellDimensions, _framesPerRow)
        {
            this.init();
        }

        public override void init()
        {
            // The animation is added and started only when the base class reports it can be
            // initialized.
            if (this.initializable)
            {
                // Physics is off for the floor itself. Only the other character's velocity is
                // changed in handleCollision.
                applyPhysics = false;
                // A single frame held for a very long time, so the floor never changes its look.
                aSprite.AddAnimation(new Animation("Flooring", 1, 1, 1000000000, _textureFileNames[0]));
                aSprite.PlayAnimation("Flooring", this);
            }
        }

        public override bool handleIncomingCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, string contactRegions)
        {
            return handleCollision(gameScreen, resultingVelocity, incCharacter, contactRegions);
        }

        public override void handleOutgoingCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, string contactRegions)
        {
            // Outgoing contact runs the same bounce. The result is dropped because this override
            // returns void.
            handleCollision(gameScreen, resultingVelocity, incCharacter, contactRegions);
        }

        /// <summary>
        /// A falling character has its vertical speed reversed; one already rising slower than 100
        /// is pushed up at 100, e.g. -30 becomes -100 and 250 becomes -250. Returns false in every
        /// case.
        /// </summary>
        public bool handleCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, string contactRegions)
        {
            // Horizontal speed is kept, so a character sliding across the floor keeps its sideways
            // motion while it is sent up.
            float newXVelocity = incCharacter.Velocity.X;
            float newYVelocity = incCharacter.Velocity.Y;
            if (newYVelocity > 0)
            {
                newYVelocity *= -1;
            }
            else if (newYVelocity > -100)
            {
                newYVelocity = -100;
            }

            incCharacter.Velocity = new Vector2(newXVelocity, newYVelocity);

            return false;
        }

        public override void handleAnimationFrameTrigger(string animationName)
        {
            
        }

        public override void handleCompletedAnimation(string animationName)
        {

        }
    }
}
