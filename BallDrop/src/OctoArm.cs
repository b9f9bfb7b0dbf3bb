using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace BallDrop
{
    /// <summary>
    /// One of the octopus boss's two slamming arms. At rest it lies on the floor and bounces the
    /// ball up like the floor does; SlamArmDown swings it up and smashes it down, killing the ball
    /// it touches, showing its OctoSmash where it lands and shaking a stalactite loose.
    /// </summary>
    public class OctoArm : Character
    {
        public static readonly String[] _textureFileNames = { @"Textures\Characters\Bosses\MedievalBoss\OctoArm" };
        public static readonly Point _cellDimensions = new Point(363, 200);
        public static readonly int _framesPerRow = 4;

        /// <summary>
        /// The Slamming frame on which the arm hits the floor; the smash, the slam sound and the
        /// stalactite drop all happen right after it is shown.
        /// </summary>
        public static readonly int ImpactFrame = 6;

        /// <summary>
        /// Set by the OctoHead that owns the arm. Without it the arm still slams but drops no
        /// stalactite.
        /// </summary>
        public OctoHead octoHead;

        /// <summary>
        /// True from SlamArmDown until the Slamming animation completes; OctoHead reads it so it
        /// never restarts an arm mid-slam.
        /// </summary>
        public bool isSlamming = false;

        private GameScreen gameScreen;
        private OctoSmash smash;

        public OctoArm(ScreenManager screenManager, TextureManager textureManager, String name, Vector2 Position, float scale, float rotation, bool collidable, float zIdx, String textureName, Point dimensions, String additionalConfig)
            : base(screenManager, textureManager, name, Position, scale, rotation, collidable, zIdx, _textureFileNames[0], _cellDimensions, _framesPerRow)
        {
            init();
        }
        public OctoArm(ScreenManager screenManager, TextureManager textureManager, String name, Vector2 Position, float scale, float rotation, bool collidable, float zIdx)
            : base(screenManager, textureManager, name, Position, scale, rotation, collidable, zIdx, _textureFileNames[0], _cellDimensions, _framesPerRow)
        {
            init();
        }

        public override void init()
        {
            if (initializable)
            {
                this.applyPhysics = false;
                this.aFixed = true;
                this.Collidable = true;
                deathType = BallGuy.DeathType.smash;
                deathText = new String[] { "Smashed by an octopus in a cave, what a way to go.", "So sad..." };

                // Built while its own game screen is the active one, like OctoSmash, which stays
                // out of MGSprites until the arm lands.
                gameScreen = (GameScreen)screenManager.ActiveNonPopupScreen;

                // The smash is centred under the arm, in front of it.
                smash = new OctoSmash(screenManager, textureManager, id + "Smash",
                                      new Vector2(Position.X + (_cellDimensions.X - OctoSmash._cellDimensions.X) / 2, Position.Y),
                                      1, 0, true, ZIndex + 0.01f);

                // Frame 1 is the arm lying on the floor; frames 2 to 8 swing it up, bring it down
                // on ImpactFrame and settle it again.
                this.aSprite.AddAnimation(new Animation("Resting", 1, 1, 1000000000, _textureFileNames[0]));
                this.aSprite.AddAnimation(new Animation("Slamming", 2, 8, 100, _textureFileNames[0]));

                this.aSprite.PlayAnimation("Resting", this);
            }
        }

        /// <summary>
        /// Starts a slam; does nothing while one is already running.
        /// </summary>
        public void SlamArmDown()
        {
            if (!isSlamming)
            {
                isSlamming = true;
                AudioManager.PlaySound(AudioManager._Sound_Octo_Swing);
                this.aSprite.PlayAnimation("Slamming", false, this, ImpactFrame);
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
        /// While slamming the arm smashes the ball. At rest it pushes the ball up the way OctoFloor
        /// does: falling speed is reversed and anything slower than 100 upward becomes -100.
        /// Returns false in every case.
        /// </summary>
        public bool handleCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, String contactRegions)
        {
            if (incCharacter is BallGuy)
            {
                if (isSlamming)
                {
                    BallGuy bg = (BallGuy)incCharacter;
                    bg.killCharacter(gameScreen, this.deathType, this.deathText);
                }
                else
                {
                    float newYVelocity = incCharacter.Velocity.Y;
                    if (newYVelocity > 0)
                    {
                        newYVelocity *= -1;
                    }
                    else if (newYVelocity > -100)
                    {
                        newYVelocity = -100;
                    }

                    incCharacter.Velocity = new Vector2(incCharacter.Velocity.X, newYVelocity);
                }
            }
            return false;
        }

        /// <summary>
        /// The arm has hit the floor: the smash shows (and kills on its own), the slam sounds and
        /// the head drops a grown stalactite.
        /// </summary>
        public override void handleAnimationFrameTrigger(String animationName)
        {
            if (animationName.Equals("Slamming"))
            {
                AudioManager.PlaySound(AudioManager._Sound_Octo_Slam);
                smash.IsVisible = true;

                if (octoHead != null)
                {
                    octoHead.DropRandomTite();
                }
            }
        }

        public override void handleCompletedAnimation(String animationName)
        {
            if (animationName.Equals("Slamming"))
            {
                isSlamming = false;
                this.aSprite.PlayAnimation("Resting", this);
            }
        }
    }
}
