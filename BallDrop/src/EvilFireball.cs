/*
 * Runs a projectile that can be launched, killed and launched again while trailing coloured
 * sparkles. LaunchFireball places it, gives it a velocity and registers it in the game screen's
 * MGSprites; KillFireball stops it and takes it out again. Each update counts its lifetime against
 * FireballTTL, moves the particle emitter with it, and switches among eight directional animations
 * when the direction of travel changes. Touching the ball character kills it with the evil burn
 * death. The constructors run init, which must have created the particle manager before any
 * launch, update or draw.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

//Some variation of a Fireball
namespace BallDrop
{
    public class EvilFireball : Character
    {
        public static readonly string[] _textureFileNames =
        {
            "Textures\\Characters\\Bosses\\FutureBoss\\EvilFireball",
        };
        public static readonly Point _cellDimensions = new Point(135, 135);
        public static readonly int _framesPerRow = 3;
        /// <summary>
        /// Captured in init from the active non-popup screen; launch and kill add to and remove
        /// from its MGSprites, tying the fireball to the screen active when it was built.
        /// </summary>
        private GameScreen gameScreen;
        /// <summary>
        /// Setting this starts the matching animation immediately. updateDirection writes the
        /// backing field instead, so Update starts the animation only once per change.
        /// </summary>
        public Direction FireballDirection
        {
            get { return firebalDirection; }
            set
            {
                firebalDirection = value;
                updateAnimationDirection();
            }
        }
        private Direction firebalDirection = Direction.Down;
        /// <summary>
        /// True between LaunchFireball and KillFireball.
        /// </summary>
        public bool IsFlying;
        public ParticleManager particleManager;

        /// <summary>
        /// Fixed palette given to the particle manager, which is told not to pick random colours.
        /// </summary>
        public readonly Color[] SparkleColors = { Color.DarkBlue, Color.Blue, Color.DarkViolet, Color.Indigo, Color.DeepPink, Color.Fuchsia };
        /// <summary>
        /// Lifetime in milliseconds of game time after launch: 5000 means five seconds unless the
        /// fireball is killed sooner.
        /// </summary>
        public float FireballTTL = 5000;
        private float elapsedFireballTime = 0;

        public EvilFireball(ScreenManager screenManager, TextureManager textureManager, string name, Vector2 Position, float scale,
                        float rotation, bool collidable, float zIdx, string textureName, Point dimensions, string additionalConfig)
            : base(screenManager, textureManager, name, Position, scale, rotation, collidable, zIdx, _textureFileNames[0], _cellDimensions, _framesPerRow)
        {
            // The constructors run init themselves, so animations and particles exist as soon as
            // the object is built.
            init();
        }

        public EvilFireball(ScreenManager screenManager, TextureManager textureManager, string name, Vector2 Position, float scale,
                        float rotation, bool collidable, float zIdx)
            : base(screenManager, textureManager, name, Position, scale, rotation, collidable, zIdx, _textureFileNames[0], _cellDimensions, _framesPerRow)
        {
            init();
        }

        public override void init()
        {
            // When the base's initializable is false, none of the setup below happens.
            if (initializable)
            {
                applyPhysics = false;
                aFixed = false;
                gameScreen = (GameScreen)screenManager.ActiveNonPopupScreen;
                applyPhysics = false;
                deathType = BallGuy.DeathType.evilburn;
                deathText = new string[] { "Yea, these aren't magic 'healing' fireballs.", "Dodge them next time." };

                // The manager is built only if none exists yet, so running init again keeps the
                // existing one.
                if (particleManager == null)
                {
                    List<Texture2D> sparkleTextures = new List<Texture2D>();
                    sparkleTextures.Add(textureManager.getTexture("Textures\\Characters\\Bosses\\FutureBoss\\EvilSparkle"));
                    particleManager = new ParticleManager(screenManager, sparkleTextures, Position);
                    particleManager.RandomColors = false;
                    particleManager.ColorsList = SparkleColors;
                    particleManager.Quantity = 40;
                    particleManager.ParticleTTL = 50;
                    particleManager.FadeParticles = true;
                }

                // Names are "Fireball" plus a Direction member name, three frames each, in the
                // order Down, DownRight, Right, UpRight, Up, UpLeft, Left, DownLeft.
                // updateAnimationDirection builds names the same way, so they must match the
                // Direction names.
                aSprite.AddAnimation(new Animation("FireballDown", 1, 3, 200, _textureFileNames[0]));
                aSprite.AddAnimation(new Animation("FireballDownRight", 4, 6, 200, _textureFileNames[0]));
                aSprite.AddAnimation(new Animation("FireballRight", 7, 9, 200, _textureFileNames[0]));
                aSprite.AddAnimation(new Animation("FireballUpRight", 10, 12, 200, _textureFileNames[0]));
                aSprite.AddAnimation(new Animation("FireballUp", 13, 15, 200, _textureFileNames[0]));
                aSprite.AddAnimation(new Animation("FireballUpLeft", 16, 18, 200, _textureFileNames[0]));
                aSprite.AddAnimation(new Animation("FireballLeft", 19, 21, 200, _textureFileNames[0]));
                aSprite.AddAnimation(new Animation("FireballDownLeft", 22, 24, 200, _textureFileNames[0]));
                aSprite.PlayAnimation("FireballDown", this);
            }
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
        /// Kills a BallGuy it touches, using the evil burn death and text set in init. Any other
        /// character is left alone, and the fireball itself keeps flying. Returns false for
        /// incoming and outgoing contacts alike.
        /// </summary>
        public bool handleCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, string contactRegions)
        {
            if (incCharacter is BallGuy)
            {
                AudioManager.PlaySound(AudioManager._Sound_Evil_Fireball_Hit);
                BallGuy bGuy = (BallGuy)incCharacter;
                bGuy.killCharacter(gameScreen, deathType, deathText);
            }
            return false;
        }

        public override void handleAnimationFrameTrigger(String animationName)
        {
        }
        public override void handleCompletedAnimation(String animationName)
        {
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // A fireball that hits nothing dies once its lifetime has passed.
            elapsedFireballTime += gameTime.ElapsedGameTime.Milliseconds;
            // KillFireball resets the counter, so it does not fire again on the next update; the
            // rest of this update still runs.
            if (elapsedFireballTime > FireballTTL)
            {
                KillFireball();
            }
            updateParticleManager(gameTime);
            if (updateDirection())
            {
                updateAnimationDirection();
            }

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        /// <summary>
        /// Returns true only when velocity points a new way. Direction.None, as for a stopped
        /// fireball, keeps the last facing.
        /// </summary>
        private bool updateDirection()
        {
            bool retVal = false;
            Direction updatedDirection = DirectionHelper.GetDirection(this.Velocity);
            if (!updatedDirection.Equals(Direction.None) && !updatedDirection.Equals(firebalDirection))
            {
                firebalDirection = updatedDirection;
                retVal = true;
            }

            return retVal;
        }

        /// <summary>
        /// Stops movement and sparkle emission, clears existing particles, and removes the fireball
        /// from the screen's sprites only if it is there. The object stays usable for another
        /// LaunchFireball.
        /// </summary>
        public void KillFireball()
        {
            elapsedFireballTime = 0;
            this.Velocity = new Vector2(0, 0);
            particleManager.IsGeneratingNew = false;
            particleManager.resetParticleManager();
            IsFlying = false;
            if (gameScreen.MGSprites.ContainsKey(id))
            {
                gameScreen.MGSprites.Remove(id);
            }
        }

        public void LaunchFireball(Vector2 position, Vector2 velocity)
        {
            this.Position = position;
            this.Velocity = velocity;
            elapsedFireballTime = 0;
            particleManager.IsGeneratingNew = true;
            IsFlying = true;
            // Stored under its own id.
            gameScreen.MGSprites[id] = this;
            AudioManager.PlaySound(AudioManager._Sound_Evil_Fireball_Firing);
        }

        public void updateAnimationDirection()
        {
            // Example: Direction.UpLeft gives "FireballUpLeft".
            aSprite.PlayAnimation("Fireball" + FireballDirection, this);
        }

        public void updateParticleManager(GameTime gameTime)
        {
            // Places the emitter half a scaled cell right of and below Position, then advances the
            // particles by this frame's milliseconds.
            particleManager.EmitterLocation = new Vector2(Position.X + (ScaledCellDimensions.X / 2), Position.Y + (ScaledCellDimensions.Y / 2));
            particleManager.Update(gameTime.ElapsedGameTime.Milliseconds);
        }

        public override void Draw(SpriteBatch spriteBatch, float layerDepth)
        {
            // Both Draw overloads submit the sparkle trail before the fireball sprite.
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
            // Checked because init creates the manager only when initializable is true.
            if (particleManager != null)
            {
                particleManager.UnLoad();
            }
            base.unLoad();
        }
    }

}
