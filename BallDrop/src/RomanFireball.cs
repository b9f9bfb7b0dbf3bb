/*
 * Implements a falling fireball hazard for the Roman boss. While in flight it drops by
 * FireballSpeed each update, trails smoke particles, and burns the BallGuy to death on contact.
 * isReady marks a fireball that is not in flight: while it is false Update moves it. It becomes
 * true again when the Explode animation completes, or once the fireball has fallen below the
 * viewport and its smoke has cleared. In both cases the fireball removes itself from the
 * GameScreen's MGSprites under its id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace BallDrop
{
    public class RomanFireball : Character
    {
        public static readonly String[] _textureFileNames = { @"Textures\Characters\Bosses\RomanBoss\Fireball" };
        /// <summary>
        /// Cell size of the three-frames-per-row sheet; frames 1–3 are the fall loop and 4–6 the
        /// explosion.
        /// </summary>
        public static readonly Point _cellDimensions = new Point(94, 135);
        public static readonly int _framesPerRow = 3;

        private GameScreen gameScreen;
        public ParticleManager particleManager;

        /// <summary>
        /// Added to the sprite's Y on each update, so the fall speed depends on the update rate
        /// rather than on elapsed time.
        /// </summary>
        public float FireballSpeed = 3;
        /// <summary>
        /// Starts true, so Update leaves the fireball still until isReady is cleared.
        /// </summary>
        public bool isReady = true;

        public RomanFireball(ScreenManager screenManager, TextureManager textureManager, String name, Vector2 Position, float scale, float rotation, bool collidable, float zIdx, String textureName, Point dimensions, String additionalConfig)
            : base(screenManager, textureManager, name, Position, scale, rotation, collidable, zIdx, _textureFileNames[0], _cellDimensions, _framesPerRow)
        {
            init();
        }
        public RomanFireball(ScreenManager screenManager, TextureManager textureManager, String name, Vector2 Position, float scale, float rotation, bool collidable, float zIdx)
            : base(screenManager, textureManager, name, Position, scale, rotation, collidable, zIdx, _textureFileNames[0], _cellDimensions, _framesPerRow)
        {
            init();
        }

        public override void init()
        {
            if (initializable)
            {
                this.applyPhysics = false;
                // Cached so the fireball can later remove itself from this screen's MGSprites; the
                // cast throws if the active non-popup screen is not a GameScreen.
                this.gameScreen = (GameScreen)screenManager.ActiveNonPopupScreen;
                this.isDeadly = true;
                this.deathType = BallGuy.DeathType.burn;
                // deathType and deathText are passed to killCharacter when the fireball hits the
                // BallGuy.
                this.deathText = new String[] { "Oh yea, cannon balls are bad.  Just in case you didn't know!!" };

                if (this.particleManager == null)
                {
                    List<Texture2D> particleTexByQuantity = new List<Texture2D>();
                    particleTexByQuantity.Add(this.textureManager.getTexture(@"Textures\Characters\Bosses\RomanBoss\SmokePoof"));
                    particleManager = new ParticleManager(screenManager, particleTexByQuantity, this.Position);
                    particleManager.RandomColors = false;
                    particleManager.Quantity = 28;
                    // Smoke trail of 28 single-texture particles; it is switched off when the
                    // explosion completes or when the fireball falls off the screen.
                    particleManager.ParticleGenerationSpeed = 1;
                }
                
                this.aSprite.AddAnimation(new Animation("Falling", 1, 3, 100, _textureFileNames[0]));
                this.aSprite.AddAnimation(new Animation("Explode", 4, 6, 100, _textureFileNames[0]));
                this.aSprite.PlayAnimation("Falling", this);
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
        /// Shared by both collision directions and always reports true. Any contact starts Explode.
        /// A BallGuy is also burned, and the fireball stops colliding and is frozen with zero
        /// velocity, so it cannot hit again while exploding.
        /// </summary>
        public bool handleCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, String contactRegions)
        {
            this.aSprite.PlayAnimation("Explode", false, this);

            if (incCharacter is BallGuy)
            {
                BallGuy bGuy = (BallGuy)incCharacter;
                bGuy.killCharacter(gameScreen, this.deathType, this.deathText);
                this.Collidable = false;

                this.applyPhysics = false;
                this.aFixed = true;
                this.Velocity = Vector2.Zero;

                AudioManager.PlaySound(AudioManager._Sound_Fireball_Hit);
                this.aSprite.PlayAnimation("CannonballSplodin",false,this);
            }

            return true;
        }

        public override void handleAnimationFrameTrigger(String animationName) { }

        /// <summary>
        /// Only Explode matters: the smoke is stopped, and the fireball is marked ready again and
        /// removed from the screen's sprites. The ContainsKey check makes a second removal
        /// harmless.
        /// </summary>
        public override void handleCompletedAnimation(String animationName)
        {
            if (animationName.Equals("Explode"))
            {
                this.particleManager.IsGeneratingNew = false;
                isReady = true;
                //remove from game screen 
                if (this.gameScreen.MGSprites.ContainsKey(this.id))
                {
                    this.gameScreen.MGSprites.Remove(this.id);
                }
            }
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            if (!isReady)
            {
                // Once the fireball is below the viewport bottom (Viewport.Y plus Height), it is
                // retired in two steps: first new smoke is stopped, then, on a later update when
                // the particles are clear, it is marked ready and removed. Until then it keeps
                // falling.
                if (this.Position.Y > screenManager.GraphicsDevice.Viewport.Y + screenManager.GraphicsDevice.Viewport.Height)
                {
                    if (this.particleManager.IsClear)
                    {
                        this.isReady = true;
                        //remove from game screen 
                        if (this.gameScreen.MGSprites.ContainsKey(this.id))
                        {
                            this.gameScreen.MGSprites.Remove(this.id);
                        }
                    }
                    else if (this.particleManager.IsGeneratingNew)
                    {
                        this.particleManager.IsGeneratingNew = false;
                    }
                }

                this.aSprite.position.Y += FireballSpeed;
                updateParticleManager(gameTime.ElapsedGameTime.Milliseconds);
            }
            
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public void updateParticleManager(int milliseconds)
        {
            // The emitter sits at the horizontal centre of the unscaled cell and 45 units below
            // Position.Y, so the smoke follows the fireball as it falls.
            particleManager.EmitterLocation = new Vector2(this.Position.X + this.cellDimensions.X / 2, this.Position.Y + 45);
            particleManager.Update(milliseconds);
        }

        public override void Draw(SpriteBatch spriteBatch, float layerDepth)
        {
            // Both Draw overloads draw the smoke before the fireball itself.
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
            // Releases the particle manager, then lets the base class unload the fireball.
            if (this.particleManager != null)
            {
                this.particleManager.UnLoad();
            }

            base.unLoad();
        }
    }
}
