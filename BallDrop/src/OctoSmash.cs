/*
 * A boss hazard that kills the ball character with a smash death on contact, whichever side starts
 * the collision. It is fixed in place, ignores physics, and stores the active non-popup screen as
 * a GameScreen when it is initialized. The IsVisible setter adds it to or removes it from that
 * screen's MG sprites. When its Smashing animation finishes, it hides itself, so each appearance
 * shows one smash.
 */
using System;
using Microsoft.Xna.Framework;
using System.Collections.Generic;

namespace BallDrop
{
    public class OctoSmash : Character
    {
        public static readonly String[] _textureFileNames = { "Textures\\Characters\\Bosses\\MedievalBoss\\OctoSmash"};
        public static readonly Point _cellDimensions = new Point(300, 100);
        public static readonly int _framesPerRow = 2;
        /// <summary>
        /// Set in init from the screen that is active at that moment, and used later by
        /// toggleVisible.
        /// </summary>
        GameScreen gameScreen;

        /// <summary>
        /// Starts false, and the constructor does not call the setter, so whether the octopus is in
        /// the sprite set at first depends on the code that creates it.
        /// </summary>
        private bool isVisible = false;

        public bool IsVisible
        {
            get
            {
                return isVisible;

            }
            set
            {
                isVisible = value;
                // The setter calls toggleVisible even when the value has not changed, so setting
                // true again replaces the entry and restarts the animation.
                toggleVisible(isVisible);
            }
        }
        public OctoSmash(ScreenManager screenManager, TextureManager textureManager, string name, Vector2 Position, float scale, float rotation, bool collidable, float zIdx, string textureName, Point dimensions, String additionalConfig)
            : base(screenManager, textureManager, name, Position, scale, rotation, collidable, zIdx, _textureFileNames[0], _cellDimensions, _framesPerRow)
        {
            init();
        }
        public OctoSmash(ScreenManager screenManager, TextureManager textureManager, string name, Vector2 Position, float scale, float rotation, bool collidable, float zIdx)
            : base(screenManager, textureManager, name, Position, scale, rotation, collidable, zIdx, _textureFileNames[0], _cellDimensions, _framesPerRow)
        {
            init();
        }
        
        public override void init()
        {
            if (initializable)
            {
                aFixed = true;
                applyPhysics = false;
                Collidable = true;
                deathText = new String[] { "Smashed by an octopus in a cave, what a way to go.", "So sad..." };
                deathType = BallGuy.DeathType.smash;

                // The cast throws if the active non-popup screen is not a GameScreen, so this
                // character has to be created while a game screen is active.
                gameScreen = (GameScreen)screenManager.ActiveNonPopupScreen;

                // Animations
                aSprite.AddAnimation(new Animation("Smashing", 1, 5, 50, _textureFileNames[0]));
                aSprite.PlayAnimation("Smashing", false, this);
            }
        }
       public void toggleVisible(bool visible)
        {
            if (visible)
            {
                // Assigning by id adds the entry or replaces it, and resetting the animation makes
                // the smash start from its first frame.
                gameScreen.MGSprites[id] = this;
                aSprite.ResetAnimation();
            }
            else
            {
                if (gameScreen != null)
                {
                    if (gameScreen.MGSprites.ContainsKey(id))
                    {
                        gameScreen.MGSprites.Remove(id);
                    }
                }
            }
        }

        public override bool handleIncomingCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, String contactRegions)
        {
            // Incoming and outgoing collisions both go to handleCollision, so the ball dies
            // whichever character started the contact.
            return this.handleCollision(gameScreen, resultingVelocity, incCharacter, contactRegions);
        }

        public override void handleOutgoingCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, String contactRegions)
        {
            this.handleCollision(gameScreen, resultingVelocity, incCharacter, contactRegions);
        }

        public bool handleCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, String contactRegions)
        {
            if (incCharacter is BallGuy)
            {
                if (incCharacter is BallGuy)
                {
                    BallGuy bg = (BallGuy)incCharacter;
                    // Passes this character's smash death type and death text to BallGuy.
                    bg.killCharacter(gameScreen, this.deathType, this.deathText);

                    return false;
                }
            } 
            // Returns false for every incoming character, whether or not it was the ball.
            return false;
        }
        public override void handleAnimationFrameTrigger(String animationName) { }

        public override void handleCompletedAnimation(String animationName)
        {
            // Runs when any animation finishes, which is only Smashing here, so the octopus leaves
            // the sprite set after each smash.
            IsVisible = false;
        }

    }
}
