/*
 * Shows a still prop for the medieval boss stage: one 363×200 frame played as a single-frame
 * Flooring animation, with physics and collisions off. Both collision hooks end in
 * handleCollision, which does nothing and returns false, and both animation hooks are empty.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace BallDrop
{
    public class OctoArmDummy : Character
    {
        public static readonly String[] _textureFileNames = { @"Textures\Characters\Bosses\MedievalBoss\OctoArmDummy" };
        public static readonly Point _cellDimensions = new Point(363, 200);
        public static readonly int _framesPerRow = 1;

        private GameScreen gameScreen;

        /// <summary>
        /// Like the other constructor, ignores textureName, dimensions and additionalConfig and
        /// always uses this class's own sheet and cell size.
        /// </summary>
        public OctoArmDummy(ScreenManager screenManager, TextureManager textureManager, String name, Vector2 Position, float scale, float rotation, bool collidable, float zIdx, String textureName, Point dimensions, String additionalConfig)
            : base(screenManager, textureManager, name, Position, scale, rotation, collidable, zIdx, _textureFileNames[0], _cellDimensions, _framesPerRow)
        {
            init();
        }
        public OctoArmDummy(ScreenManager screenManager, TextureManager textureManager, String name, Vector2 Position, float scale, float rotation, bool collidable, float zIdx)
            : base(screenManager, textureManager, name, Position, scale, rotation, collidable, zIdx, _textureFileNames[0], _cellDimensions, _framesPerRow)
        {
            init();
        }

        public override void init()
        {
            if (initializable)
            {
                this.applyPhysics = false;
                // Turns collisions off for this prop even when the constructor was passed
                // collidable = true.
                this.Collidable = false;
                this.aFixed = true;
                
                this.aSprite.AddAnimation(new Animation("Flooring", 1, 1, 1000000000, _textureFileNames[0]));

                this.aSprite.PlayAnimation("Flooring", this);

            }
        }

        public override bool handleIncomingCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, String contactRegions)
        {
            return handleCollision(gameScreen, resultingVelocity, incCharacter, contactRegions);
        }

        public override void handleOutgoingCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, String contactRegions)
        {
            handleCollision(gameScreen, resultingVelocity, incCharacter, contactRegions);
        }

        /// <summary>
        /// Shared by both collision directions; the incoming override returns its false result.
        /// </summary>
        public bool handleCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, String contactRegions)
        {
            return false;
        }

        public override void handleAnimationFrameTrigger(String animationName) { }
        public override void handleCompletedAnimation(String animationName) { }
    }
}
