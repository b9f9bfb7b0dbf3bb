// XNA
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

// System
using System.Xml.Serialization;


// This class tests out all sorts of different states and behaviors in order to spice up the gameplay
namespace BallDrop
{
    /// <summary>
    /// A movable test block that reports every incoming collision as contact and reacts to nothing
    /// else.
    /// </summary>
    public class FunGuyBlock :
        Character
    {
        #region Constants

        public static readonly string[] _textureFileNames = {
            @"Textures\Characters\Test\block",
        };

        public static readonly Point _cellDimensions = new Point(91, 91);

        public static readonly int _framesPerRow = 1;

        #endregion

        #region public methods

        public FunGuyBlock(ScreenManager screenManager, 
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
            // aFixed is cleared only in this constructor; the other constructor leaves the base
            // value.
            aFixed = false;
        }

        /// <summary>
        /// textureName, dimensions and additionalConfig are not used. Neither constructor calls
        /// init(), so the "main" animation exists only after init() is invoked from elsewhere.
        /// </summary>
        public FunGuyBlock(ScreenManager screenManager,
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
        { }

        public override void init()
        {
            // init() has no initializable check, so each call adds the "main" animation again.
            aSprite.AddAnimation(new Animation("main", 1, 1, 10000000, _textureFileNames[0]));
                
            aSprite.PlayAnimation("main", this);

        }

        public override bool handleIncomingCollision(GameScreen gameScreen,
            Vector2 resultingVelocity,
            Character incCharacter,
            string contactRegions)
        {
            // Every character, of any type, is treated as collided with.
            return true;
        }
        public override void handleOutgoingCollision(GameScreen gameScreen,
            Vector2 resultingVelocity,
            Character incCharacter,
            string contactRegions)
        { }

        public override void handleAnimationFrameTrigger(string animationName) { }

        public override void handleCompletedAnimation(string animationName) { }

        #endregion
    }
}
