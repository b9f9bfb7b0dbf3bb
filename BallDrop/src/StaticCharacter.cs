/*
 * Generic character that shows one still image, with the texture path and cell size supplied by
 * the caller rather than taken from static fields. It answers true to every incoming collision and
 * does nothing on outgoing ones.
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
    public class StaticCharacter : Character
    {

        /// <summary>
        /// Shared frame count; the texture and cell size are held per instance in the fields below.
        /// </summary>
        public static readonly int _framesPerRow = 1;         
        public String[] _textureFileNames;
        public Point _cellDimensions;
        public StaticCharacter(ScreenManager screenManager, TextureManager textureManager, String name, Vector2 Position, float scale, float rotation, bool collidable, float zIdx, String textureName, Point dimensions, String additionalConfig)
            : base(screenManager, textureManager, name, Position, scale, rotation, collidable, zIdx,textureName, dimensions, _framesPerRow)
        {
            // These fields are set after the base constructor has run, and init is called only
            // after them; the null checks in init make any earlier call do nothing.
            _textureFileNames = new String[] { textureName };
            _cellDimensions = dimensions;

           
            init();
        }

        public StaticCharacter(ScreenManager screenManager, TextureManager textureManager, String name, Vector2 Position, float scale, float rotation, bool collidable, float zIdx, String textureName, Point dimensions)
            : base(screenManager, textureManager, name, Position, scale, rotation, collidable, zIdx, textureName, dimensions, _framesPerRow)
        {

            _textureFileNames = new String[] { textureName };
            _cellDimensions = dimensions;
            init();
        }

        #region Framework...
        public override void init()
        {
            if (_textureFileNames != null)
                if (_textureFileNames[0] != null)
                {
                    // One frame with a very long duration, so the image never changes.
                    aSprite.AddAnimation(new Animation("main", 1, 1, 10000000, _textureFileNames[0]));
                    aSprite.PlayAnimation("main", this);
                }
        }
        #endregion

        public override bool handleIncomingCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, String contactRegions)
        {
            // Answers true for every incoming character, unlike the floor, car and bubble classes,
            // which answer false.
            return true;
        }

        public override void handleOutgoingCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, String contactRegions)
        {
        }

        public override void handleAnimationFrameTrigger(String animationName)
        {

        }

        public override void handleCompletedAnimation(String animationName)
        {
        }
    }
}
