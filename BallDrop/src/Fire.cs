/*
 * Defines a burning hazard character that plays its Burnin animation and kills BallGuy on contact
 * whose region text includes "top" or "ta". Incoming collisions of that kind, and any from a
 * Cannonball, return false so the physics step is skipped for them; any other contact returns
 * true. The outgoing handler repeats the BallGuy kill, but only while isDeadly is set, which init
 * turns on.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace BallDrop
{
    public class Fire : Character
    {

        /// <summary>
        /// The base constructor gets this class's static texture, cell size and frames-per-row.
        /// Static readonly fields are ready before any instance constructor runs, so they can be
        /// passed here.
        /// </summary>
        public Fire(ScreenManager screenManager, TextureManager textureManager, string name, Vector2 Position, float scale,
            float rotation, bool collidable, float zIdx, string textureName, Point dimensions, string additionalConfig) 
                : base(screenManager, textureManager, name, Position, scale, rotation, collidable, zIdx, 
                _textureFileNames[0], _cellDimensions, _framesPerRow)
        {
            if (additionalConfig != null)
            {
                this.deathText = new String[] { additionalConfig };
            }
            // The base constructor's own init call finds initializable still false and does
            // nothing, because that flag is only set at the end of the base constructor. This call
            // is the one that sets up the character.
            this.init();
        }

        public Fire(ScreenManager screenManager, TextureManager textureManager, string name, Vector2 Position, float scale,
            float rotation, bool collidable, float zIdx)
            : base(screenManager, textureManager, name, Position, scale, rotation, collidable, zIdx,
                _textureFileNames[0], _cellDimensions, _framesPerRow)
        {
            this.init();
        }

        /// <summary>
        /// set up the character management engine
        /// </summary>
        public override void init()
        {
            if (initializable)
            {
                this.isDeadly = true;
                this.deathType = BallGuy.DeathType.burn;
                this.deathText = new String[] { "Burn baby, burn!!!" };
                this.aSprite.AddAnimation(
                    new Animation("Burnin", 1, 8, 200, _textureFileNames[0]));
                this.aSprite.PlayAnimation("Burnin", this);
            }
        }

        /// <summary>
        /// Governs how the character will act when it collides with another sprite
        /// </summary>
        /// <param name="resultingVelocity">
        /// The velocity of the collision-resulting change
        /// </param>
        /// <param name="incCharacter">
        /// The character with which it collides
        /// </param>
        /// <param name="contactRegions">
        /// The area (top, bottom, left, right) of contact
        /// </param>
        /// <returns>
        /// Should the object experience the physics of the collision?
        /// </returns>
        public override bool handleIncomingCollision(GameScreen gameScreen, Vector2 resultingVelocity, 
            Character incCharacter, string contactRegions)
        {
            // Physics is applied by default. A BallGuy hit from the top region is killed and skips
            // physics, a BallGuy touching elsewhere gets normal physics, and a Cannonball always
            // passes without physics.
            Boolean handlePhysics = true;
            if (incCharacter is BallGuy)
            {
                string contactRegionMessage = contactRegions.ToLower();
                // The region string is lowercased first, so "Top" or "TOP" match too, and any
                // string containing either piece counts.
                if (contactRegionMessage.Contains("top") || contactRegionMessage.Contains("ta"))
                {
                    BallGuy ballGuy = (BallGuy)incCharacter;
                    ballGuy.killCharacter(gameScreen, this.deathType, this.deathText);
                    handlePhysics = false;
                }
            }
            else if(incCharacter is Cannonball)
            {
                handlePhysics = false;
            }

            return handlePhysics;
        }

        public override void handleOutgoingCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, string contactRegions)
        {
            // Unlike the incoming handler, this one checks isDeadly, so clearing that flag stops
            // only the kills reported from this side.
            if (this.isDeadly)
            {
                if (incCharacter is BallGuy)
                {
                    string contactRegionMessage = contactRegions.ToLower();
                    if (contactRegionMessage.Contains("top") || contactRegionMessage.Contains("ta"))
                    {
                        BallGuy ballGuy = (BallGuy)incCharacter;
                        ballGuy.killCharacter(gameScreen, this.deathType, this.deathText);
                    }
                }
            }
        }

        public override void handleAnimationFrameTrigger(string animationName)
        {
            //do nothing
        }

        public override void handleCompletedAnimation(string animationName)
        {
            //do nothing
        }

        #region Constants
        //static members
        public static readonly string[] _textureFileNames = { "Textures\\Characters\\fire" };
        public static readonly Point _cellDimensions = new Point(202, 189);
        public static readonly int _framesPerRow = 4;
        #endregion
    }
}
