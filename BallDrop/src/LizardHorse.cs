/*
 * Animates a background lizard horse that idles, blinks and now and then hops sideways, turning
 * around when it reaches configured X limits. Animation callbacks drive it: each completed
 * Standing cycle picks Blink, TurnBlink or Hop at random, and Hop's frame triggers set and clear
 * isJumping. Update moves the sprite only while isJumping is set, stepping it sideways and through
 * a small rise and fall around its starting height. It never reacts to collisions.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
#endregion

namespace BallDrop
{
    public class LizardHorse : Character
    {
        public static readonly string[] _textureFileNames = new string[] { "Textures\\Characters\\Background\\LizardHorse" };
        public static readonly Point _cellDimensions = new Point(315, 285);
        public static readonly int _framesPerRow = 6;


        /// <summary>
        /// isJumping gates all movement in Update, and isGoingUp selects the rising or falling half
        /// of the hop.
        /// </summary>
        private bool isGoingUp = false;
        private bool isJumping = false;
        
        /// <summary>
        /// Horizontal turning limits, which the minx and maxx config keys can override.
        /// </summary>
        private float minX = -100;
        private float maxX = 1200;

        /// <summary>
        /// Only its Y is used, as the resting height that the hop returns to.
        /// </summary>
        private Vector2 corePosition = Vector2.Zero;

        /// <summary>
        /// True means moving left with the unflipped sprite; the goingleft config key sets it.
        /// </summary>
        private bool flyingLeft = true;

        public LizardHorse(ScreenManager screenManager, TextureManager textureManager, string name, Vector2 Position, float scale, float rotation, bool collidable, float zIdx, string textureName, Point dimensions, string additionalConfig) :
            base(screenManager, textureManager, name, Position, scale, rotation, collidable, zIdx, _textureFileNames[0], _cellDimensions, _framesPerRow)
        {
            // Parse our config
            if (additionalConfig != null && additionalConfig != null)
            {


                // Config is a semicolon-separated list of key=value pairs such as
                // minx=0;maxx=900;goingleft=false. Keys match by case-insensitive prefix, and a
                // missing or unparsable value keeps the default.
                string[] configItems = additionalConfig.Split(';');

                foreach (string aConfig in configItems)
                {
                    if (aConfig.ToLower().StartsWith("minx"))
                    {
                        string[] subDiv = aConfig.Split('=');
                        if (subDiv.Length > 1)
                        {
                            try
                            {
                                minX = int.Parse(subDiv[1]);
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                    if (aConfig.ToLower().StartsWith("maxx"))
                    {
                        string[] subDiv = aConfig.Split('=');
                        if (subDiv.Length > 1)
                        {
                            try
                            {
                                maxX = int.Parse(subDiv[1]);
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                    if (aConfig.ToLower().StartsWith("goingleft"))
                    {
                        string[] subDiv = aConfig.Split('=');
                        if (subDiv.Length > 1)
                        {
                            try
                            {
                                flyingLeft = Boolean.Parse(subDiv[1]);
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
            }
            init();
        }
        public LizardHorse(ScreenManager screenManager, TextureManager textureManager, string name, Vector2 Position, float scale, float rotation, bool collidable, float zIdx) :
            base(screenManager, textureManager, name, Position, scale, rotation, collidable, zIdx, _textureFileNames[0], _cellDimensions, _framesPerRow)
        {
            init();
        }

        #region Initialization

        public override void init()
        {
            if (initializable)
            {
                // Records the placed position before any hop moves the sprite.
                corePosition = Position;

                if (!flyingLeft)
                    aSprite.SpriteEffect = SpriteEffects.FlipHorizontally;

                applyPhysics = false;


                // Standing holds frame 1 for 5000 ms. The other animations run at 100 ms per
                // frame: TurnBlink over frames 1 to 10, Blink over 11 to 16 and Hop over 17 to 26.
                aSprite.AddAnimation(new Animation("Standing", 1, 1, 5000, _textureFileNames[0]));
                aSprite.AddAnimation(new Animation("Blink", 11, 16, 100, _textureFileNames[0]));
                aSprite.AddAnimation(new Animation("TurnBlink", 1, 10, 100, _textureFileNames[0]));
                aSprite.AddAnimation(new Animation("Hop", 17, 26, 100, _textureFileNames[0]));

                aSprite.PlayAnimation("Standing", false, this);
            }
        }


        #endregion

        #region Collision

        public override bool handleIncomingCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, string contactRegions)
        {
            return handleCollision(gameScreen, resultingVelocity, incCharacter, contactRegions);
        }

        public override void handleOutgoingCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, string contactRegions)
        {
            handleCollision(gameScreen, resultingVelocity, incCharacter, contactRegions);
        }

        public bool handleCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, string contactRegions)
        {
            return false;
        }

        #endregion
        #region Animation Stuff

        public override void handleAnimationFrameTrigger(string animationName)
        {
            // Hop is started with 20 as its last argument. At frame 20 the jump starts and the
            // trigger is re-armed at 24, where the landing sound plays and movement stops.
            if (aSprite.frameToTriggerHandler == 20) //Handle the jump "leaving the ground" initiation
            {
                MakeErJump();
                aSprite.frameToTriggerHandler = 24;
            }
            else if (aSprite.frameToTriggerHandler == 24) //Handle the landing
            {
                AudioManager.PlaySound(AudioManager._Sound_LizardHorse_Landing);
                isJumping = false;
            }


        }

        /// <summary>
        /// After Standing, a random choice picks the next action. A finished Hop returns to
        /// Standing. Blink and TurnBlink fall through to the last branch and also restart Standing.
        /// </summary>
        public override void handleCompletedAnimation(string animationName)
        {
            //Return to idle
            if (animationName.Equals("Standing"))
            {
                // A value from 0 to 59 divided by 20 gives 0, 1 or 2 with equal odds. For example,
                // 45 gives 2 (TurnBlink with a woosh), 25 gives 1 (a hop), and anything below 20
                // gives a plain blink.
                int newNum = ScreenManager.randomizer.Next(0, 60);
                newNum = newNum / 20;

                if (newNum == 1)
                {

                    aSprite.PlayAnimation("Hop", false, this, 20);

                }
                else if (newNum == 2)
                {
                    aSprite.PlayAnimation("TurnBlink", false, this);
                    AudioManager.PlaySound(AudioManager._Sound_Woosh_Double);
                }
                else
                    aSprite.PlayAnimation("Blink", false, this);
             }
             else if (animationName.Equals("Hop"))
             {
                isJumping = false;
                aSprite.PlayAnimation("Standing", false, this);
             }

            else
                aSprite.PlayAnimation("Standing", false, this);
        }

        #endregion

        //Called by the animation frame trigger to start the jump
        public void MakeErJump()
        {
            // Called at the trigger frame, this starts the rising half of the hop.
            isGoingUp = true;
            isJumping = true;
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            //Handle the flying around   
            if (isJumping)
            {
                // Horizontal travel is 15 pixels a frame. On the frame a limit is reached, the
                // horse flips its direction and sprite instead of moving.
                if(flyingLeft)
                {
                    //Switch here
                    if(this.Position.X <= minX)
                    {
                        flyingLeft = false;
                        aSprite.SpriteEffect = SpriteEffects.FlipHorizontally;
                    }
                    else
                        aSprite.position.X -= 15f;                    
                }
                else
                {
                    if(this.Position.X >= maxX)
                    {
                        flyingLeft = true;
                        aSprite.SpriteEffect = SpriteEffects.None;
                    }
                    else
                        aSprite.position.X += 15f;                    
                }


                // Vertically it rises 5 pixels a frame until it is above corePosition.Y minus 10,
                // then sinks 5 a frame back to corePosition.Y. From Y 400 it goes to 395, 390 and
                // 385, stops rising, then returns through 390 and 395 to 400.
                if (isGoingUp)
                {
                    //Switch here
                    if (aSprite.position.Y < corePosition.Y - 10f)
                        isGoingUp = false;
                    else
                        aSprite.position.Y -= 5f;
                }
                else
                {
                    if (aSprite.Position.Y < corePosition.Y)
                        aSprite.position.Y += 5f;
                }
                    
            }
            

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }
    }
}
