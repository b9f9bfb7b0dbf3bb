/*
 * Runs the hourglass goal the main character collects. It cycles between two animations until the
 * main character touches it. Then it switches off the no-more-boosts notice, removes itself from
 * the game screen's MGSprites and makes that character dance.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Xml.Serialization;

namespace BallDrop
{
    public class Goal : Character
    {
        public static readonly string[] _textureFileNames = { "Textures\\Characters\\hourglass" };
        public static readonly Point _cellDimensions = new Point(124, 124);
        public static readonly int _framesPerRow = 5;

        /// <summary>
        /// Both constructors ignore their own texture and dimension arguments. They always pass the
        /// hourglass texture, a 124 by 124 cell and five frames per row to the base class.
        /// </summary>
        public Goal(ScreenManager screenManager, TextureManager textureManager, string name, Vector2 Position, float scale, float rotation, bool collidable, float zIdx, string textureName, Point dimensions, string additionalConfig)
            : base(screenManager, textureManager, name, Position, scale, rotation, collidable, zIdx, _textureFileNames[0], _cellDimensions, _framesPerRow)
        {
            this.init();
         
        }

        public Goal(ScreenManager screenManager, TextureManager textureManager, string name, Vector2 Position, float scale, float rotation, bool collidable, float zIdx)
            : base(screenManager, textureManager, name, Position, scale, rotation, collidable, zIdx, _textureFileNames[0], _cellDimensions, _framesPerRow)
        {
            this.init();
        }

        public override void init()
        {
            // Animations are added only when the inherited initializable flag is set; otherwise
            // init does nothing.
            if (initializable)
            {
                this.aSprite.AddAnimation(new Animation("Drain", 1, 13, 150, _textureFileNames[0]));
                this.aSprite.AddAnimation(new Animation("Spin", 14, 16, 100, _textureFileNames[0]));
                // Drain is played first; handleCompletedAnimation then keeps the cycle going.
                this.aSprite.PlayAnimation("Drain", false, this);
            }
        }

        public override bool handleIncomingCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, string contactRegions)
        {
            // The result is false for the main character and for any Cannonball, and true for
            // every other character.
            bool retVal = true;

            // The character carrying MainCharID must be a BallGuy, or the cast below throws
            // InvalidCastException.
            if (incCharacter.id.Equals(BallDrop.MainCharID))
            {
                // The notice is switched off only when it is currently active, before the goal
                // removes itself under its own id.
                if (gameScreen.HUD.noMoreBoosts.IsActive())
                    gameScreen.HUD.noMoreBoosts.DeActivate();

                //remove hour glass
                gameScreen.MGSprites.Remove(this.id);

                ((BallGuy)incCharacter).danceCharacter(gameScreen, false);

                retVal = false;
            }
            else if (incCharacter is Cannonball)
            {
                retVal = false;
            }

            return retVal;
        }

        public override void handleOutgoingCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, string contactRegions)
        {

        }

        public override void handleAnimationFrameTrigger(string animationName)
        {

        }

        public override void handleCompletedAnimation(string animationName)
        {
            // Any completed animation other than Drain, Spin included, restarts Drain, so the two
            // alternate without end.
            if (animationName.Equals("Drain"))
            {
                this.aSprite.PlayAnimation("Spin", false, this);
            }
            else
            {
                this.aSprite.PlayAnimation("Drain", false, this);
            }
        }
    }
}
