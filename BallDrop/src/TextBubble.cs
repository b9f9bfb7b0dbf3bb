/*
 * Text bubble background drawn from four cells of one texture: two top variants, a middle piece
 * and a bottom piece. The Type property chooses which cell shows by playing the matching
 * single-frame animation, and the bubble starts on Top1. It does not react to collisions and has
 * no timed behaviour.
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
    #region TextBubble
    public class TextBubble : Character
    {

        #region Fields..
        private BubbleType type;
        #endregion

        #region Static Fields...
        public static readonly String[] _textureFileNames = new String[] { "Textures/Story/TextBubble" };
        /// <summary>
        /// Each piece is a 640 by 30 cell, with one cell per row of the texture.
        /// </summary>
        public static readonly Point _cellDimensions = new Point(640, 30);
        public static readonly int _framesPerRow = 1;
        #endregion

        #region Constructors...
        public TextBubble(ScreenManager screenManager, TextureManager textureManager, String name, Vector2 Position, float scale, float rotation, bool collidable, float zIdx, String textureName, Point dimensions, String additionalConfig)
            : base(screenManager, textureManager, name, Position, scale, rotation, collidable, zIdx, _textureFileNames[0], _cellDimensions, _framesPerRow)
        {
            init();
        }

        public TextBubble(ScreenManager screenManager, TextureManager textureManager, String name, Vector2 Position, float scale, float rotation, bool collidable, float zIdx)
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
                // Each piece is its own one-frame animation with a very long duration, so
                // switching pieces means switching animations.
                aSprite.AddAnimation(new Animation("Top1", 1, 1, 1000000000, _textureFileNames[0]));
                aSprite.AddAnimation(new Animation("Top2", 2, 2, 1000000000, _textureFileNames[0]));
                aSprite.AddAnimation(new Animation("Middle", 3, 3, 1000000000, _textureFileNames[0]));
                aSprite.AddAnimation(new Animation("Bottom", 4, 4, 1000000000, _textureFileNames[0]));

                // Top1 shows first, whatever the type field holds; the frame follows Type only
                // after the setter runs.
                aSprite.PlayAnimation("Top1",this);
            }
        }
        #endregion

        /// <summary>
        /// Setting Type always replays the matching animation, even when the value does not change.
        /// </summary>
        public BubbleType Type
        {
            get{return type;}
            set{type = value;updateType();}
        }

        public override bool handleIncomingCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, String contactRegions)
        {
            // No collision reaction; false is returned for every character.
            return false;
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

        /// <summary>
        /// Maps the type to its animation; any value other than Bottom, Middle or Top2 falls
        /// through to Top1.
        /// </summary>
        public void updateType()
        {
            if(type.Equals(BubbleType.Bottom))
                aSprite.PlayAnimation("Bottom",this);
            else if(type.Equals(BubbleType.Middle))
                aSprite.PlayAnimation("Middle", this);
            else if (type.Equals(BubbleType.Top2))
                aSprite.PlayAnimation("Top2", this);
            else
                aSprite.PlayAnimation("Top1", this);
        }
    }
    #endregion
}
