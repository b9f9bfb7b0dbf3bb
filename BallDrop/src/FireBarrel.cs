/*
 * Implements a barrel character that a BallGuy lights by touching it, that burns for burnTime
 * milliseconds and then goes out, and that bounces other colliding characters away. A hit starts
 * the LightingUp animation, and handleCompletedAnimation then moves it to Lit and sets isLit.
 * Update counts the burn and starts GoingOut. handleAnimationFrameTrigger clears isLit and re-arms
 * canBeLit before GoingOut ends back in UnLit. While lit, a BallGuy touching a region containing
 * "top" or "ta" is killed instead of bounced, and the optional shader is raised on each lighting
 * and lowered on each going out.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Xml.Serialization;

namespace BallDrop
{
    public class FireBarrel : Character
    {
        private GameScreen gameScreen;
        /// <summary>
        /// A single sprite sheet; index 0 is passed to the base constructor and to every Animation
        /// the barrel registers.
        /// </summary>
        public static readonly string[] _textureFileNames = 
            {
                @"Textures\Characters\Bosses\FutureBoss\FireBarrel",
            };
        public static readonly Point _cellDimensions = new Point(115, 235);
        public static readonly int _framesPerRow = 6;
        /// <summary>
        /// Optional; every use is null-checked, and each IncreaseShade on lighting is paired with
        /// one DecreaseShade on going out.
        /// </summary>
        public FutureBossShaderControl shader;
        /// <summary>
        /// Set by init; it gates the animation callbacks and the burn timer in Update, but not
        /// collision handling.
        /// </summary>
        public bool active;
        /// <summary>
        /// True from the end of LightingUp until the GoingOut trigger frame; only in that span are
        /// BallGuy hits lethal and the burn timer running.
        /// </summary>
        bool isLit;
        /// <summary>
        /// Milliseconds accumulated while lit; reset to zero when GoingOut starts.
        /// </summary>
        float elapsedBurnTime;
        /// <summary>
        /// Compared against elapsedBurnTime on every lit frame, so IncreaseBurnTime and
        /// DecreaseBurnTime also change a burn already under way.
        /// </summary>
        int burnTime = 12000; // 12 seconds
        /// <summary>
        /// canBeLit is cleared on lighting and set again only when the GoingOut animation triggers.
        /// </summary>
        bool canBeLit = true;

        public FireBarrel(ScreenManager screenManager, TextureManager textureManager, string name, Vector2 Position,
            float scale, float rotation, bool collidable, float zIdx, string textureName, Point dimensions, string additionalConfig)
            : base(screenManager, textureManager, name, Position,
            scale, rotation, collidable, zIdx, _textureFileNames[0], _cellDimensions, _framesPerRow)
        {
            this.init();
        }

        public FireBarrel(ScreenManager screenManager, TextureManager textureManager, string name, Vector2 Position,
            float scale, float rotation, bool collidable, float zIdx)
            : base(screenManager, textureManager, name, Position,
            scale, rotation, collidable, zIdx, _textureFileNames[0], _cellDimensions, _framesPerRow)
        {
            this.init();
        }

        /// <summary>
        /// Runs only when the base marks the character initializable; registers the four animations
        /// and starts the cycle in UnLit with canBeLit still true.
        /// </summary>
        public override void init()
        {
            if (this.initializable)
            {
                this.active = true;
                // The cast assumes a GameScreen is the active non-popup screen when the barrel is
                // set up.
                this.gameScreen = (GameScreen)screenManager.ActiveNonPopupScreen;
                this.applyPhysics = false;
                this.deathType = BallGuy.DeathType.burn;
                this.deathText = new string[2] { "Yea, once fire is lit and has become 'FIRE', it becomes dangerous too...", "Dodge this next time?" };

                // UnLit and Lit are started without the false argument that LightingUp and
                // GoingOut get, and handleCompletedAnimation reacts only to LightingUp and
                // GoingOut finishing.
                aSprite.AddAnimation(new Animation("UnLit", 11, 15, 500, _textureFileNames[0]));
                aSprite.AddAnimation(new Animation("LightingUp", 1, 6, 200, _textureFileNames[0]));
                aSprite.AddAnimation(new Animation("Lit", 16, 18, 200, _textureFileNames[0]));
                aSprite.AddAnimation(new Animation("GoingOut", 7, 12, 200, _textureFileNames[0]));
                aSprite.PlayAnimation("UnLit", this);
            }
        }

        /// <summary>
        /// Incoming and outgoing collisions share handleCollision; only the incoming one passes its
        /// result, which is always false, back to the caller.
        /// </summary>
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
            // Region names are matched in lower case, so "Top" and "TOP" count the same.
            string lowerContactRegions = contactRegions.ToLower();

            if (incCharacter is BallGuy)
            {

                // While LightingUp plays, canBeLit and isLit are both false, so neither branch
                // matches and the ball only bounces.
                if (this.canBeLit)
                {
                    AudioManager.PlaySound(AudioManager._Sound_Fire_Can_Hit);
                    aSprite.PlayAnimation("LightingUp", false, this);
                    this.canBeLit = false;
                }
                else if (this.isLit)
                {
                    // A lethal hit returns before the bounce code, leaving the ball's velocity
                    // unchanged.
                    if (lowerContactRegions.Contains("top") || lowerContactRegions.Contains("ta"))
                    {
                        BallGuy incCharAsBallGuy = (BallGuy)incCharacter;
                        incCharAsBallGuy.killCharacter(gameScreen, this.deathType, this.deathText);
                        return false;
                    }
                }
            }
            // Reverses vertical velocity and caps it at -100: a Y velocity of 50 becomes -50 and
            // is set to -100, while 300 becomes -300 and is kept.
            float newYVelocity = incCharacter.Velocity.Y * -1;
            if (newYVelocity > -100)
            {
                newYVelocity = -100;
            }
            float newXVelocity = incCharacter.Velocity.X;
            // "left" is tested before "right", so a region string with both takes the left rule.
            // After reversing, left contacts end with X at most -100: X 40 becomes -40 and then
            // -100, and X -250 becomes 250 and then -100. Right contacts end with X at least 100,
            // and other contacts keep X.
            if (lowerContactRegions.Contains("left"))
            {
                newXVelocity *= -1;
                if (newXVelocity > -100)
                {
                    newXVelocity = -100;
                }
            }
            else if (lowerContactRegions.Contains("right"))
            {
                newXVelocity *= -1;
                if (newXVelocity < 100)
                {
                    newXVelocity = 100;
                }
            }
            incCharacter.Velocity = new Vector2(newXVelocity, newYVelocity);

            return false;
        }

        /// <summary>
        /// The GoingOut trigger frame, not the end of the animation, ends the lit state, so from
        /// here a BallGuy hit can start LightingUp again while GoingOut still plays.
        /// </summary>
        public override void handleAnimationFrameTrigger(string animationName)
        {
            if (this.active && animationName.Equals("GoingOut"))
            {
                isLit = false;
                if (shader != null)
                {
                    shader.DecreaseShade();
                }
                canBeLit = true;
                AudioManager.PlaySound(AudioManager._Sound_Fire_Can_Unlit);
            }
        }

        /// <summary>
        /// The end of LightingUp is where the barrel becomes lethal; the end of GoingOut only
        /// returns the sprite to its UnLit loop.
        /// </summary>
        public override void handleCompletedAnimation(string animationName)
        {
            if (this.active)
            {
                if (animationName.Equals("GoingOut"))
                {
                    aSprite.PlayAnimation("UnLit", this);
                }
                else if (animationName.Equals("LightingUp"))
                {
                    aSprite.PlayAnimation("Lit", this);
                    AudioManager.PlaySound(AudioManager._Sound_Fire_Can_Lit);
                    isLit = true;
                    if (shader != null)
                    {
                        shader.IncreaseShade();
                    }
                }
            }
        }

        public override void Update(
            GameTime gameTime,
            bool otherScreenHasFocus,
            bool coveredByOtherScreen)
        {
            base.Update(gameTime,
                otherScreenHasFocus,
                coveredByOtherScreen);

            if (this.active && isLit)
            {
                // The check comes before the add: with 16 ms frames and a burnTime of 12000, the
                // count reaches 12000 after 750 lit frames and GoingOut starts on the next one.
                // isLit stays true until the trigger frame, so counting resumes from zero during
                // GoingOut.
                if (this.elapsedBurnTime >= burnTime)
                {
                    aSprite.PlayAnimation("GoingOut", false, this, 9);
                    this.elapsedBurnTime = 0;
                }
                else
                {
                    // Milliseconds is the 0 to 999 component of the frame's TimeSpan, which equals
                    // the whole delta only for frames shorter than a second.
                    this.elapsedBurnTime += gameTime.ElapsedGameTime.Milliseconds;
                }
            }
        }


        /// <summary>
        /// Each call takes 1.5 seconds off the current and later burns, so one call turns 12000
        /// into 10500. At zero or below, a lit barrel starts going out on its first lit Update.
        /// </summary>
        public void DecreaseBurnTime()
        {
            this.burnTime -= 1500;
        }
        /// <summary>
        /// Adds one second per call; one decrease followed by one increase turns 12000 into 11500.
        /// </summary>
        public void IncreaseBurnTime()
        {
            this.burnTime += 1000;
        }
    }
}
