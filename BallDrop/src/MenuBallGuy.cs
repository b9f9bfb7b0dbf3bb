/*
 * The ball character on the start menu. It never reacts to collisions and runs its own idle loop.
 * handleCompletedAnimation chains the animations: after Standing it randomly plays Blink or
 * SmileUp, SmileUp leads to Smiling, Smiling leads to SmileDown, and every other finished
 * animation returns to Standing. Frames come from a 390x355 cell sheet with five frames per row,
 * and the loop starts from Standing in init.
 */
using System;
using Microsoft.Xna.Framework;

namespace BallDrop
{
    public class MenuBallGuy : Character
    {
        public static readonly String[] _textureFileNames = { "Textures\\Menu\\StartMenu\\BallGuy" };
        public static readonly Point _cellDimensions = new Point(390, 355);
        public static readonly int _framesPerRow = 5;
        public MenuBallGuy(ScreenManager screenManager, TextureManager textureManager, string name, Vector2 Position, float scale, float rotation, bool collidable, float zIdx, string textureName, Point dimensions, String additionalConfig)
            : base(screenManager, textureManager, name, Position, scale, rotation, collidable, zIdx, _textureFileNames[0], _cellDimensions, _framesPerRow)
        {
            if (additionalConfig != null)
            {
                String[] configPairs = additionalConfig.Split(';');
                foreach (String configPair in configPairs)
                {
                    if (configPair.ToLower().StartsWith("spiketype"))
                    {
                        String[] pair = configPair.Split('=');
                        if (pair.Length > 0)
                        {
                        }
                    }
                }                
            }
            init();
        }
        public MenuBallGuy(ScreenManager screenManager, TextureManager textureManager, string name, Vector2 Position, float scale, float rotation, bool collidable, float zIdx)
            : base(screenManager, textureManager, name, Position, scale, rotation, collidable, zIdx, _textureFileNames[0], _cellDimensions, _framesPerRow)
        {
            init();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }


        public override void init()
        {
            if (initializable)
            {

                // These names must match the checks in handleCompletedAnimation, which picks the
                // next animation by name.
                aSprite.AddAnimation(new Animation("Standing", 1, 1, 5000, _textureFileNames[0]));
                aSprite.AddAnimation(new Animation("SmileUp", 1, 4, 75, _textureFileNames[0]));
                aSprite.AddAnimation(new Animation("Smiling", 4, 4, 2000, _textureFileNames[0]));
                aSprite.AddAnimation(new Animation("SmileDown", 4, 6, 75, _textureFileNames[0]));
                aSprite.AddAnimation(new Animation("Blink", 7, 13, 25, _textureFileNames[0]));
                aSprite.PlayAnimation("Standing", false, this);
            }
        }

        public override bool handleIncomingCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, String contactRegions)
        {
            // Returns false for every incoming character.
            return false;
        }

        public override void handleOutgoingCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, String contactRegions)
        {
        }
        public override void handleAnimationFrameTrigger(String animationName) { }
        /// <summary>
        /// Names are matched with Contains, so the order of the checks decides the result. For
        /// example, "SmileDown" matches none of the three names and falls through to Standing, and
        /// so does "Blink".
        /// </summary>
        public override void handleCompletedAnimation(String animationName)
        {
            if (animationName.Contains("Standing"))
            {

                // Next(0, 100) returns 0 to 99, so values 50 to 99 (half of them) pick Blink and 0
                // to 49 pick SmileUp.
                int random = ScreenManager.randomizer.Next(0, 100);
                if (random >= 50)
                    aSprite.PlayAnimation("Blink", false, this);
                else 
                    aSprite.PlayAnimation("SmileUp", false, this);
            }
            else if (animationName.Contains("SmileUp"))
            {
                aSprite.PlayAnimation("Smiling", false, this);
            }
            else if (animationName.Contains("Smiling"))
            {
                aSprite.PlayAnimation("SmileDown", false, this);

            }
            else
            {
                aSprite.PlayAnimation("Standing", false, this);
            }
        }
    }
}
