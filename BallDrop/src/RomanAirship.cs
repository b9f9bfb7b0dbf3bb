/*
 * Drives a boss airship that sweeps back and forth across the stage, bobs up and down with random
 * pauses, trails smoke and drops fireballs from the sky on a timer. Update moves the ship, moves
 * the smoke emitter with it and, when no shot is in progress, advances the cannon timer. When the
 * timer is due a cannon animation starts, and its completion places one ready fireball from a pool
 * of ten at a random x just above the top, adding it to the captured screen's MGSprites.
 * IncreaseSpeed and DecreaseSpeed tune movement, fire rate and fireball speed together.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace BallDrop
{
    public class RomanAirship: Character
    {
        public static readonly string[] _textureFileNames = { "Textures\\Characters\\Bosses\\RomanBoss\\RomanAirship" };
        public static readonly Point _cellDimensions = new Point(415, 280);
        public static readonly int _framesPerRow = 4;
        private GameScreen gameScreen;

        public bool active;
        /// <summary>
        /// Setting true mirrors the sprite horizontally and false restores it, so direction and
        /// facing change together.
        /// </summary>
        public bool LeftToRight
        {
            get { return leftToRight; }
            set 
            { 
                leftToRight = value;
                if (leftToRight == true)
                {
                    aSprite.SpriteEffect = SpriteEffects.FlipHorizontally;
                }
                else
                {
                    aSprite.SpriteEffect = SpriteEffects.None;
                }
            }
        }
        // true if moving left - > right
        private bool leftToRight;
        private bool FiringCannon;
        public float AirshipSpeed = 1f;
        public float CannonDelay = 3000;
        public int FireballSpeed = 1;
        public ParticleManager particleManager;
        private List<RomanFireball> fireballs = new List<RomanFireball>();
        /// <summary>
        /// Size of the fireball pool built in init; at most this many fireballs can be falling at
        /// once, since only ready ones are launched.
        /// </summary>
        private int concurrentFireballCount = 10;
        private int fireballCount;
        private float elapsedCannonTime = 0;
        /// <summary>
        /// stallCount counts frames spent waiting at a vertical limit, and stallBetweenY is how
        /// many frames to wait: 200 at first, then a random 0 to 199.
        /// </summary>
        private int stallCount = 0;
        private int stallBetweenY = 200;
        /// <summary>
        /// currY counts vertical steps, not pixels, between -MaxY and MaxY; each step moves
        /// AirshipSpeed pixels.
        /// </summary>
        private int MaxY = 20;
        private int currY;

        private bool TopToBottom;

        /// <summary>
        /// textureName, dimensions and additionalConfig are not passed on; the base always receives
        /// the airship sheet and its 415 by 280 cells.
        /// </summary>
        public RomanAirship(ScreenManager screenManager, TextureManager textureManager,
            string name, Vector2 Position, float scale, float rotation, bool collidable, float zIdx,
            string textureName, Point dimensions, string additionalConfig,
            Dictionary<string, Character> incParentDic)
            : base(screenManager, textureManager, name, Position, scale, rotation,
            collidable, zIdx, _textureFileNames[0], _cellDimensions, _framesPerRow)
        {
            parentDictionary = incParentDic;
            init();
        }

        public RomanAirship(ScreenManager screenManager, TextureManager textureManager,
            string name, Vector2 Position, float scale, float rotation, bool collidable, float zIdx)
            : base(screenManager, textureManager, name, Position, scale, rotation,
            collidable, zIdx, _textureFileNames[0], _cellDimensions, _framesPerRow)
        {
            init();
        }


        public override void init()
        {
            // initializable comes from the base; when it is false the pool, emitter and animations
            // are not built.
            if (initializable)
            {
                active = true;
                applyPhysics = false;
                Collidable = false;
                aFixed = true;
                // Each fireball's id is built from the airship's id and its pool slot, so fireball
                // keys in MGSprites differ between slots and between airships with different ids.
                for (int i = 0; i < concurrentFireballCount; i++)
                {
                    RomanFireball fireball = new RomanFireball
                        (screenManager, textureManager, id + "fireball" + i,
                        new Vector2(800, 0), 1f, 0f, true, 0.9f);
                    fireballs.Add(fireball);
                }
                // Captured once here; handleCompletedAnimation later adds fireballs to this
                // screen, not to whatever screen is active then.
                gameScreen = (GameScreen)screenManager.ActiveNonPopupScreen;
                if (particleManager == null)
                {
                    List<Texture2D> particleTextures = new List<Texture2D>();

                    particleTextures.Add(textureManager.getTexture("Textures\\Characters\\Bosses\\RomanBoss\\SmokePoof2"));
                    particleManager = new ParticleManager(screenManager, particleTextures, Position);
                    particleManager.RandomColors = false;
                    particleManager.Quantity = 1000;
                    particleManager.ParticleTTL = 100;
                    particleManager.IsGeneratingNew = true;
                }

                // Each animation has four frames at 250 ms each; frames 1-4 fly, and 5-8, 9-12 and
                // 13-16 are the three cannon variants on the four-per-row sheet.
                aSprite.AddAnimation(new Animation("Flying", 1, 4, 250, _textureFileNames[0]));
                aSprite.AddAnimation(new Animation("FireCannon1", 5, 8, 250, _textureFileNames[0]));
                aSprite.AddAnimation(new Animation("FireCannon2", 9, 12, 250, _textureFileNames[0]));
                aSprite.AddAnimation(new Animation("FireCannon3", 13, 16, 250, _textureFileNames[0]));
                aSprite.PlayAnimation("Flying", this);
            }
        }

        public override Boolean handleIncomingCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, string contactRegions)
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
        #region Animation Control

        public override void handleAnimationFrameTrigger(string animationName)
        {
            
        }

        public override void handleCompletedAnimation(string animationName)
        {
            // Fireballs land across the stage's world width when a stage is selected, otherwise
            // across the viewport width.
            int widthToWatch = screenManager.GraphicsDevice.Viewport.Width;
            if (screenManager.Session.SelectedStageConfig != null)
            {
                widthToWatch = screenManager.Session.SelectedStageConfig._worldWidth;
            }
            // Separates the cannon animations from Flying: FireCannon1 contains an o, while Flying
            // does not.
            if (animationName.Contains("o"))
            {

                
                // Takes only the first ready fireball; if all ten are still falling, the shot
                // releases nothing but the ship still returns to Flying.
                foreach (RomanFireball fireball in fireballs)
                {
                    
                    if (fireball.isReady)
                    {
                        fireball.aSprite.position.Y = -5;
                        // x is random from 0 to widthToWatch minus 1, and y starts at -5, just
                        // above the top edge.
                        fireball.aSprite.position.X = ScreenManager.randomizer.Next(widthToWatch);
                        gameScreen.MGSprites[fireball.id] = fireball;
                        fireball.FireballSpeed = FireballSpeed;
                        fireball.isReady = false;
                        fireball.updateParticleManager(0);
                        fireball.particleManager.resetParticleManager();
                        fireball.particleManager.IsGeneratingNew = true;
                        AudioManager.PlaySound(AudioManager._Sound_Fireball_Falling);
                        break;
                    }
                }
                // Clearing FiringCannon here is what lets Update resume the cannon timer.
                FiringCannon = false;
                aSprite.PlayAnimation("Flying", this);
            }
        }
        #endregion


        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            if (active)
            {
                moveAirship();
                updateParticleManager(gameTime.ElapsedGameTime.Milliseconds);
                // The timer is not advanced while a cannon animation plays, so the gap between
                // shots is CannonDelay plus the animation's length.
                if (!FiringCannon)
                {
                    fireCannon(gameTime);
                }
            }
            base.Update (gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public bool fireCannon (GameTime gameTime)
        {
            bool fired = false;

            // With the default 3000 ms delay and ElapsedGameTime.Milliseconds added per call, at
            // about 16 ms a frame the shot comes after roughly 188 calls; the time is reset to 0,
            // not reduced by the delay, so any overshoot is dropped.
            if (elapsedCannonTime >= CannonDelay)
            {
                
                // Next(2) gives 0 or 1, so only FireCannon1 or FireCannon2 is played here.
                int cannon = ScreenManager.randomizer.Next(2) + 1;
                FiringCannon = true;
                // The fireball is released in handleCompletedAnimation, not here.
                aSprite.PlayAnimation("FireCannon" + cannon, false, this);
                AudioManager.PlaySound(AudioManager._Sound_Airship_Fire);
                fireballCount ++;
                elapsedCannonTime = 0;
            }
            else
            {
                elapsedCannonTime += gameTime.ElapsedGameTime.Milliseconds;
            }

            


            return fired;
        }

        public void moveAirship()
        {
            int widthToWatch = screenManager.GraphicsDevice.Viewport.Width;
            if (screenManager.Session.SelectedStageConfig != null)
            {
                widthToWatch = screenManager.Session.SelectedStageConfig._worldWidth;
            }
            // Turning points depend on the world width W: moving right, the ship turns once X
            // passes W - 250; moving left, it turns once X drops below -W + 400; with W = 1280
            // that is 1030 and -880.
            if (LeftToRight)
            {
                if (Position.X > widthToWatch - 250)
                {
                    LeftToRight = false;
                    aSprite.SpriteEffect = SpriteEffects.None;
                }
                else
                {
                    aSprite.position.X += AirshipSpeed;
                }
            }
            else
            {
                if (Position.X < -widthToWatch + 400)
                {
                    LeftToRight = true;
                    aSprite.SpriteEffect = SpriteEffects.FlipHorizontally;
                }
                else
                {
                    aSprite.position.X -= AirshipSpeed;
                }
            }



            // Vertical bob: the ship steps until currY reaches MaxY or -MaxY, waits stallBetweenY
            // frames there, then reverses with a new random wait.
            if (TopToBottom)
            {
                if (currY >= MaxY)
                {
                    if (stallCount >= stallBetweenY)
                    {
                        stallCount = 0;
                        stallBetweenY = ScreenManager.randomizer.Next(200);
                        TopToBottom = false;
                    }
                    else
                    {
                        stallCount ++;
                    }
                }
                else
                {
                    aSprite.position.Y += AirshipSpeed;
                    currY ++;
                }
                
            }
            else
            {
                if (currY <= -MaxY)
                {
                    if (stallCount >= stallBetweenY)
                    {
                        stallCount = 0;
                        stallBetweenY = ScreenManager.randomizer.Next(200);
                        TopToBottom = true;
                    }
                    else
                    {
                        stallCount ++;
                    }
                }
                else
                {
                    aSprite.position.Y -= AirshipSpeed;
                    currY --;
                }
                
            }
        }

        public void IncreaseSpeed ()
        {
            // Each call adds 1 to both speeds and takes 750 ms off the cannon delay; from the
            // defaults, two calls give speed 3, delay 1500 and fireball speed 3, and four calls
            // bring the delay to 0, so the check in fireCannon passes on its next call after each
            // shot.
            AirshipSpeed += 1;
            CannonDelay -= 750;
            FireballSpeed += 1;
        }
        public void DecreaseSpeed()
        {
            AirshipSpeed -= 1;
            CannonDelay += 750;
            FireballSpeed -= 1;
        }

        public void updateParticleManager(int milliseconds)
        {
            // The emitter is placed for the current direction: 150 pixels in from the left edge
            // when moving right, half the cell width plus 50 when moving left, and half the cell
            // height down in both cases.
            if (LeftToRight)
            {
                particleManager.EmitterLocation = new Vector2(Position.X + 150, Position.Y + cellDimensions.Y / 2);
            }
            else
            {
                particleManager.EmitterLocation = new Vector2(Position.X + cellDimensions.X / 2 + 50, Position.Y + cellDimensions.Y / 2);
            }
            particleManager.Update(milliseconds);
        }

        public override void Draw(SpriteBatch spriteBatch, float layerDepth)
        {
            // Smoke is drawn before the ship in both overloads.
            particleManager.Draw(spriteBatch);
            base.Draw(spriteBatch, layerDepth);
        }

        public override void Draw(SpriteBatch spriteBatch, Vector2 augPosition, float layerDepth)
        {
            particleManager.Draw(spriteBatch);
            base.Draw(spriteBatch, augPosition, layerDepth);
        }

        public override void unLoad()
        {
            // After this the fireball list is null, so init and handleCompletedAnimation must not
            // run again on this instance.
            if (particleManager != null)
            {
                particleManager.UnLoad();
            }
            fireballs.Clear();
            fireballs = null;
            base.unLoad();
            
        }
    }
}
