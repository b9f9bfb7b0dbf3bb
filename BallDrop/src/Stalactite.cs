/*
 * Runs a hazard that cycles through grow, hang, drop and break. init starts the growing animation;
 * when it completes, Hang marks it grown and holds a single frame. Drop lets physics pull it down,
 * and a collision while falling kills a BallGuy with the tite death and breaks the stalactite
 * apart. When the break animation ends, Grow returns it to the position recorded in init and the
 * cycle repeats. Drop is called from outside; nothing in this class calls it.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

//Some variation of a Stalactite
//Falls from the Tite and kills the player
namespace BallDrop
{
    public class Stalactite : Character
    {
        public static readonly string[] _textureFileNames =
        {
            "Textures\\Characters\\Bosses\\MedievalBoss\\Tite",
        };
        public static readonly Point _cellDimensions = new Point(88, 88);
        public static readonly int _framesPerRow = 8;

        /// <summary>
        /// Spawn point recorded in init; Grow returns here after each break.
        /// </summary>
        public Vector2 originalPosition;

        /// <summary>
        /// Set by Hang and cleared by BreakApart; Drop is ignored until it is true.
        /// </summary>
        private bool isGrown = false;
        public bool IsGrown
        {
            get { return isGrown; }
        }
        /// <summary>
        /// True from Drop until the next collision breaks it apart.
        /// </summary>
        private bool isFalling = false;
        public bool IsFalling
        {
            get { return isFalling; }
        }


        public Stalactite(ScreenManager screenManager, TextureManager textureManager, string name, Vector2 Position, float scale,
                        float rotation, bool collidable, float zIdx, string textureName, Point dimensions, string additionalConfig)
            : base(screenManager, textureManager, name, Position, scale, rotation, collidable, zIdx, _textureFileNames[0], _cellDimensions, _framesPerRow)
        {
        }

        public Stalactite(ScreenManager screenManager, TextureManager textureManager, string name, Vector2 Position, float scale,
                        float rotation, bool collidable, float zIdx)
            : base(screenManager, textureManager, name, Position, scale, rotation, collidable, zIdx, _textureFileNames[0], _cellDimensions, _framesPerRow)
        {
        }

        public override void init()
        {
            originalPosition = this.Position;
            applyPhysics = false;
            aFixed = true;
            deathType = BallGuy.DeathType.tite;
            deathText = new string[] { "Shank-squished by a falling stalactite..........", "Tites suck, huh buddy?" };
            aSprite.AddAnimation(new Animation("Growing", 1, 8, 200, _textureFileNames[0]));
            // Hanging is one frame held for a very long time, and handleCompletedAnimation has no
            // branch for it, so the stalactite stays hanging until Drop.
            aSprite.AddAnimation(new Animation("Hanging", 9, 9, 1000000000, _textureFileNames[0]));
            aSprite.AddAnimation(new Animation("BreakingApart", 10, 16, 100, _textureFileNames[0]));
            aSprite.PlayAnimation("Growing", false, this);
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public override bool handleIncomingCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, string contactRegions)
        {
            return handleCollision(gameScreen, resultingVelocity, incCharacter, contactRegions);
        }
        public override void handleOutgoingCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, string contactRegions)
        {
            handleCollision(gameScreen, resultingVelocity, incCharacter, contactRegions);
        }

        /// <summary>
        /// While falling, any contact breaks it, and a BallGuy is killed first. Otherwise the other
        /// character's vertical velocity is negated, e.g. (4, 12) becomes (4, -12). Always returns
        /// true.
        /// </summary>
        public bool handleCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, string contactRegions)
        {
            bool retVal = true;
            if (isFalling)
            {
                if (incCharacter is BallGuy)
                {
                    BallGuy bGuy = (BallGuy)incCharacter;
                    bGuy.killCharacter(gameScreen, deathType, deathText);
                    BreakApart();
                }
                else
                {
                    BreakApart();
                }
            }
            else
            {
                incCharacter.Velocity = new Vector2(incCharacter.Velocity.X, incCharacter.Velocity.Y * -1);
            }
            return retVal;
        }

        public void Drop()
        {
            if (!isFalling && isGrown)
            {
                isFalling = true;
                applyPhysics = true;
                aFixed = false;
                // Makes sure it can collide on the way down, including the first drop after init,
                // which leaves collision as constructed.
                this.setCollidable(true);
            }
        }

        /// <summary>
        /// Clears grown and falling and turns off collisions, so it can neither kill again nor be
        /// dropped during the break animation. Completion of that animation calls Grow.
        /// </summary>
        public void BreakApart()
        {
            isGrown = false;
            isFalling = false;
            applyPhysics = false;
            aFixed = true;
            this.setCollidable(false);
            aSprite.PlayAnimation("BreakingApart", false, this);
            AudioManager.PlaySound(AudioManager._Sound_Tite_Crash);
        }

        /// <summary>
        /// Returns to the spawn point with no motion and is collidable again while growing, so it
        /// still bounces things. isGrown stays false until Growing completes and Hang runs.
        /// </summary>
        public void Grow()
        {
            Position = originalPosition;
            Velocity = Vector2.Zero;
            aFixed = true;
            applyPhysics = false;
            this.setCollidable(true);
            aSprite.PlayAnimation("Growing", false, this);
        }

        public void Hang()
        {
            isGrown = true;
            aSprite.PlayAnimation("Hanging", this);
        }

        public override void handleAnimationFrameTrigger(String animationName)
        { }

        public override void handleCompletedAnimation(String animationName)
        {
            if (animationName.Equals("BreakingApart"))
            {
                Grow();
            }
            else if (animationName.Equals("Growing"))
            {
                Hang();
            }
        }

    }
}
