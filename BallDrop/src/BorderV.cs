/*
 * Defines a stationary vertical border that sends characters hitting it back along X. Its sprite
 * can be tinted through a "color=<name>" entry in the semicolon-separated config string, looked up
 * in TextureManager.AvailableColors. Both collision callbacks go through handleCollision. It
 * counts contact regions per side, then reverses or enforces a minimum horizontal speed away from
 * the struck side, and leaves the Y velocity untouched.
 */
using System;
using BallDrop;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


namespace BallDrop
{
    public class BorderV : Character
    {
        public static readonly string[] _textureFileNames = new string[] { "Textures\\Borders\\VerticalBorder" };
        public static readonly Point _cellDimensions = new Point(150, 2000);
        public static readonly int _framesPerRow = 1;

        /// <summary>
        /// Passes straight through to aSprite.SpriteTint; there is no separate stored color.
        /// </summary>
        public Color BlockColor
        {
            get
            {
                return aSprite.SpriteTint;
            }
            set
            {
                aSprite.SpriteTint = value;
            }
        }

        #region ** Constructors **

        //constructors
        public BorderV(ScreenManager screenManager, TextureManager textureManager, String name, Vector2 Position,
                    float scale, float rotation, bool collidable, float zIdx, String textureName, Point dimensions, String additionalConfig)
            : base(screenManager, textureManager, name, Position, scale, rotation, collidable, zIdx, _textureFileNames[0], _cellDimensions, _framesPerRow)
        {
            this.aFixed = true;
            this.applyPhysics = false;
            this.Collidable = collidable;

            //parse the config
            if (additionalConfig != null)
            {
                // Entries are not trimmed, so " color=red" with a leading space fails the
                // StartsWith test.
                string[] configSetting = additionalConfig.Split(';');

                foreach (string config in configSetting)
                {
                    // The key is matched case-insensitively and the value is lower-cased too, so
                    // "Color=Red" splits into "Color" and "Red" and looks up "red".
                    if (config.ToLower().StartsWith("color"))
                    {
                        string[] split = config.Split('=');
                        if (split.Length > 1)
                        {
                            string color = split[1].ToLower();
                            // An unknown color name leaves the tint as it was.
                            if (TextureManager.AvailableColors.ContainsKey(color))
                            {
                                this.BlockColor = TextureManager.AvailableColors[color];
                            }
                        }
                    }
                }
            }

            init();
        }

        /// <summary>
        /// This overload skips the config parsing and the aFixed, applyPhysics and Collidable
        /// assignments, leaving them as the base constructor sets them.
        /// </summary>
        public BorderV(ScreenManager screenManager, TextureManager textureManager, String name, Vector2 Position,
                    float scale, float rotation, bool collidable, float zIdx)
            : base(screenManager, textureManager, name, Position, scale, rotation, collidable, zIdx, _textureFileNames[0], _cellDimensions, _framesPerRow)
        {
            init();
        }

        public override void init()
        {
            // Nothing is added or played unless initializable is set.
            if (initializable)
            {

                aSprite.AddAnimation(new Animation("Bordering", 1, 1, 1000000000, _textureFileNames[0]));

                aSprite.PlayAnimation("Bordering", this);
            }
        }
        # endregion

        # region ** Event Handling Methods **
        public override bool handleIncomingCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, String contactRegions)
        {
            return this.handleCollision(gameScreen, resultingVelocity, incCharacter, contactRegions);
        }

        public override void handleOutgoingCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, String contactRegions)
        {
            this.handleCollision(gameScreen, resultingVelocity, incCharacter, contactRegions);
        }

        /// <summary>
        /// The side with more contact regions decides the bounce, and a tie, including no side
        /// contact at all, leaves X velocity as it was. The result is always false, and
        /// handleOutgoingCollision discards it.
        /// </summary>
        public bool handleCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, String contactRegions)
        {
            bool shouldContinueMove = false;

            //decifer tthe number of contactregions
            int topCollisionCount = 0;
            int bottomCollisionCount = 0;
            int leftCollisionCount = 0;
            int rightCollisionCount = 0;

            DirectionHelper.GetCollisionSideCounts(contactRegions,
                out topCollisionCount, out bottomCollisionCount, out leftCollisionCount, out rightCollisionCount);

            float newXVelocity = incCharacter.Velocity.X;
            float newYVelocity = incCharacter.Velocity.Y;


            // When the left side is struck, rightward motion is mirrored and leftward motion
            // slower than 5 is raised to 5 leftward. For example, X=3 becomes -3, X=-2 or 0
            // becomes -5, and X=-8 stays -8.
            if (leftCollisionCount > rightCollisionCount)//hitting the left side
            {
                if (incCharacter.Velocity.X > 0)
                {
                    newXVelocity = newXVelocity * -1;
                }
                else
                {
                    if (incCharacter.Velocity.X > -5f)
                    {
                        newXVelocity = -5f;
                    }
                }
            }
            else if (rightCollisionCount > leftCollisionCount)
            {
                // This is the mirror image of the left case: X=-3 becomes 3, X=2 or 0 becomes 5,
                // and X=8 stays 8.
                if (incCharacter.Velocity.X < 0)
                {
                    newXVelocity = newXVelocity * -1;
                }
                else
                {
                    if (incCharacter.Velocity.X < 5f)
                    {
                        newXVelocity = 5f;
                    }
                }
            }
            // The Y component is carried over unchanged, so only horizontal motion is affected.
            incCharacter.Velocity = new Vector2(newXVelocity, newYVelocity);
            return shouldContinueMove;
        }

        public override void handleAnimationFrameTrigger(String animationName)
        {
        }

        public override void handleCompletedAnimation(String animationName)
        {
        }
        # endregion
    }
}
