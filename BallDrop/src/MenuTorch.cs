using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using BallDrop;
using System.IO;

namespace BallDrop
{
    public class MenuTorch : Character
    {
        /// <summary>
        /// A single sprite sheet with six frames per row; each flicker animation is one row.
        /// </summary>
        public static readonly string[] _textureFileNames =    { Path.Combine("Textures", "Menu", "StartMenu", "Torch") };

        public static readonly Point _cellDimensions = new Point(130, 320);
        public static readonly int _framesPerRow = 6;
        
        /// <summary>
        /// This overload ignores the texture name, dimensions and extra config given, and always
        /// uses the torch sheet.
        /// </summary>
        public MenuTorch(ScreenManager screenManager, TextureManager textureManager, string name, Vector2 Position, float scale, float rotation, bool collidable, float zIdx, string textureName, Point dimensions, string additionalConfig)
            : base(screenManager, textureManager, name, Position, scale, rotation, collidable, zIdx, _textureFileNames[0], _cellDimensions, _framesPerRow)
        {
            init();
        }
        public MenuTorch(ScreenManager screenManager, TextureManager textureManager, string name, Vector2 Position, float scale, float rotation, bool collidable, float zIdx)
            : base(screenManager, textureManager, name, Position, scale, rotation, collidable, zIdx, _textureFileNames[0], _cellDimensions, _framesPerRow)
        {
            init();
        }
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {        
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        /// <summary>
        /// Adds the flicker animations and starts the first one.
        /// </summary>
        public override void init()
        {
            if (initializable)
            {
                // Frames 1-6, 7-12 and 13-18 match the rows of the six-column sheet, each played
                // over 300.
                aSprite.AddAnimation(new Animation("Flicker1", 1, 6, 300, _textureFileNames[0]));
                aSprite.AddAnimation(new Animation("Flicker2", 7, 12, 300, _textureFileNames[0]));
                aSprite.AddAnimation(new Animation("Flicker3", 13, 18, 300, _textureFileNames[0]));
                // Passing this character makes it receive the completion callback, which chains
                // the next flicker.
                aSprite.PlayAnimation("Flicker1", false, this);
            }
        }

        /// <summary>
        /// The torch does not handle incoming collisions.
        /// </summary>
        /// <param name="gameScreen">Reference to the game's primary screen</param>
        /// <param name="resultingVelocity">This is a velocity that the collision calculations already previously calculated.</param>
        /// <param name="incCharacter">This is a reference to the character this is colliding with</param>
        /// <param name="contactRegions">This is a list of region id's that were in contact when this collision occurred.</param>
        /// <returns>A boolean value determining if the resulting Incomming Collision is allowed (true) or not (false)</returns>
        public override bool handleIncomingCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, String contactRegions)
        {
            return false;
        }

        /// <summary>
        /// The torch does not handle outgoing collisions.
        /// </summary>
        /// <param name="gameScreen">Reference to the game's primary screen</param>
        /// <param name="resultingVelocity">This is a velocity that the collision calculations already previously calculated.</param>
        /// <param name="incCharacter">This is a reference to the character this is colliding with</param>
        /// <param name="contactRegions">This is a list of region id's that were in contact when this collision occurred.</param>
        public override void handleOutgoingCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, String contactRegions)
        {
        }

        /// <summary>
        /// handleAnimationFrameTrigger
        /// </summary>
        /// <param name="animationName"></param>
        public override void handleAnimationFrameTrigger(String animationName)
        {
        }

        /// <summary>
        /// Picks a random flicker animation to play next.
        /// </summary>
        /// <param name="animationName"></param>
        public override void handleCompletedAnimation(String animationName)
        {
            // Next(0,99) returns 0 to 98: 67-98 gives Flicker1, 34-66 gives Flicker2, 0-33 gives
            // Flicker3, close to equal odds.
            int randomNum = ScreenManager.randomizer.Next(0,99);
            if (randomNum > 66) 
                aSprite.PlayAnimation("Flicker1", false, this);
            else if (randomNum > 33) 
                aSprite.PlayAnimation("Flicker2", false, this);
            else
                aSprite.PlayAnimation("Flicker3", false, this);
        }
    }
}
