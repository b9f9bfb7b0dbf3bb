/*
 * Shows a one-shot splatter effect tied to an OctoHead. init makes it fixed, non-collidable and
 * free of physics, then starts the five-cell FlyingSplatter animation with false as its second
 * argument. Both collision handlers return false and change nothing. When the animation reports
 * completion, the splatter asks octoHead to add a splatter to the HUD and then deletes itself from
 * the active screen's FGSprites.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace BallDrop
{
    //this class plays a flying splatter once and, when it finishes, hands the splatter over to the HUD.
    public class OctoSplatter : Character
    {
        private GameScreen gameScreen;

        /// <summary>
        /// Set by the creator after construction. If it is still null when the animation completes,
        /// nothing happens and the splatter stays in FGSprites.
        /// </summary>
        public OctoHead octoHead;

        public static readonly string[] _textureFileNames = {
            @"Textures\Characters\Bosses\MedievalBoss\OctoSplatter",
        };

        public static readonly Point _cellDimensions = new Point(380, 265);

        public static readonly int _framesPerRow = 3;


        public OctoSplatter(ScreenManager screenManager,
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

        public OctoSplatter(ScreenManager screenManager,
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
                applyPhysics = false;
                this.Collidable = false;
                this.aFixed = true;
                // Uses cells 1 through 5 with 100 as the third argument. The name must match the
                // check in handleCompletedAnimation.
                aSprite.AddAnimation(new Animation("FlyingSplatter", 1, 5, 100, _textureFileNames[0]));
                
                aSprite.PlayAnimation("FlyingSplatter", false, this);
            }
        }

        public override bool handleIncomingCollision(GameScreen gameScreen,
            Vector2 resultingVelocity,
            Character incCharacter,
            string contactRegions)
        {
            // Incoming and outgoing collisions both route to the same no-op handler.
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
            return false; //don't want to do anything special here.
        }

        public override void handleAnimationFrameTrigger(string animationName) { }

        public override void handleCompletedAnimation(string animationName) {

            // Both the matching animation name and a non-null octoHead are needed for the handoff.
            if (animationName.Equals("FlyingSplatter") && octoHead != null)
            {
                // After the HUD gets its splatter, removal goes through the active non-popup
                // screen rather than the gameScreen field, so that screen must be a GameScreen or
                // the cast throws.
                octoHead.AddSplatterToHUD();

                // remove it from the FG sprites        
                ((GameScreen)this.screenManager.ActiveNonPopupScreen).FGSprites.Remove(this.id);
            }
        }
    }
}
