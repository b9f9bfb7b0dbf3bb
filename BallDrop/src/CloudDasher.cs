/*
 * Drives a cloud-hopping boss that, every few seconds, picks a random cloud from its own
 * CloudMachine and glides toward it in fixed per-axis steps, trailing particles while it moves.
 * When the BallGuy touches it outside its hurt cycle, it loses one health point and plays a chain
 * of animations; each animation's completion advances the cycle, and the middle stage is a killing
 * spike phase. When no usable cloud is found, it becomes scared and flees to a random spot
 * instead. init must run while a GameScreen is active, because it caches that screen and registers
 * the cloud machine in its MGSprites dictionary, which SetNextCloud later reads to resolve cloud
 * ids.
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
    public class CloudDasher : Character
    {
        public static readonly String[] _textureFileNames = { @"Textures\Characters\Bosses\CloudBoss\dasher"};
        /// <summary>
        /// Size of one frame cell on the dasher sheet, passed to the base constructor together with
        /// the seven frames per row to describe the sheet's layout for the numbered frames used in
        /// init.
        /// </summary>
        public static readonly Point _cellDimensions = new Point(125, 110);
        public static readonly int _framesPerRow = 7;

        /// <summary>
        /// Taken from the selected stage's config in init. With no session or config it stays 0, so
        /// CurrentHealth starts at 0 and the first hit already defeats the dasher (0 minus 1 is -1,
        /// which is &lt;= 0).
        /// </summary>
        public int MaxHealth;
        public int CurrentHealth;        

        /// <summary>
        /// Number of clouds the machine is asked to create in init, before any target is picked.
        /// </summary>
        public int intitialCloudCount = 15;
        /// <summary>
        /// Milliseconds between automatic retargets, compared with elapsedGameTime, which Update
        /// grows by each frame's elapsed milliseconds.
        /// </summary>
        public int dashDelay = 3000;
        /// <summary>
        /// Amount moved per Update on each axis, so a diagonal dash advances on both axes at once
        /// until one axis snaps onto its target.
        /// </summary>
        public int dashSpeed = 10;

        /// <summary>
        /// Gates the retarget timer and movement in Update; it is cleared when health runs out, and
        /// only init sets it.
        /// </summary>
        bool active;

        public CloudMachine cloudMachine;

        /// <summary>
        /// Point the dasher moves toward: a cloud's destination offset by (5, 5), or a random flee
        /// spot.
        /// </summary>
        Vector2 destinationPosition = new Vector2();
        /// <summary>
        /// Id of the cloud currently targeted. A random pick equal to it is ignored, so the dasher
        /// stays put until the next retarget.
        /// </summary>
        String currentCloudId = "";

        GameScreen gameScreen;

        /// <summary>
        /// Set by dashTowardsCloud once both coordinates equal destinationPosition; while it is
        /// true, no movement happens. Every retarget clears it.
        /// </summary>
        bool InPosition;

        /// <summary>
        /// Facing tracker, so SpriteEffect is only changed when the horizontal direction actually
        /// reverses.
        /// </summary>
        bool movingRight = true;

        //Used to trigger hurting animation if the BallGuy catches up to Sanic.
        public bool isHurting;

        /// <summary>
        /// True only while TheSpikes plays. During that time a BallGuy touch kills the BallGuy
        /// instead of hurting the dasher, and BeScared does nothing.
        /// </summary>
        bool isKiller;

        /// <summary>
        /// Set by BeScared; cleared by the next SetNextCloud or by the end of the Scared animation.
        /// </summary>
        bool isScared;

        public ParticleManager particleManager;
        /// <summary>
        /// Milliseconds since the last retarget; also reset whenever a hit starts the hurt cycle.
        /// </summary>
        float elapsedGameTime;

        /// <summary>
        /// Like the other constructor, ignores textureName and dimensions and always uses this
        /// class's own sheet and cell size.
        /// </summary>
        public CloudDasher(ScreenManager screenManager, TextureManager textureManager, String name, Vector2 Position, float scale, float rotation, bool collidable, float zIdx, String textureName, Point dimensions, String additionalConfig)
            : base(screenManager, textureManager, name, Position, scale, rotation, collidable, zIdx, _textureFileNames[0], _cellDimensions, _framesPerRow)
        {
            if (additionalConfig != null)
            {
                String[] parts = additionalConfig.Split('=');
                if (parts.Length > 1 && parts.Contains("")) { }
            }
            init();
        }
        public CloudDasher(ScreenManager screenManager, TextureManager textureManager, String name, Vector2 Position, float scale, float rotation, bool collidable, float zIdx)
            : base(screenManager, textureManager, name, Position, scale, rotation, collidable, zIdx, _textureFileNames[0], _cellDimensions, _framesPerRow)
        {
            init();
        }

        public override void init()
        {
            if (initializable)
            {
                this.applyPhysics = false;
                this.active = true;

                if (this.particleManager == null)
                {
                    List<Texture2D> particleTexByQuantity = new List<Texture2D>();
                    particleTexByQuantity.Add(this.textureManager.getTexture(@"Textures\Characters\Bosses\CloudBoss\cloud_shit"));
                    // Dash trail of 40 single-texture particles with fixed colours. SetNextCloud
                    // turns generation on, and dashTowardsCloud turns it off on arrival.
                    particleManager = new ParticleManager(screenManager, particleTexByQuantity, this.Position);
                    particleManager.RandomColors = false;
                    particleManager.Quantity = 40;
                }

                if (screenManager.Session != null && screenManager.Session.SelectedStageConfig != null)
                {
                    this.MaxHealth = screenManager.Session.SelectedStageConfig.maxHealth;
                }
                this.CurrentHealth = this.MaxHealth;

                // The cast assumes the active non-popup screen is a GameScreen; otherwise it
                // throws InvalidCastException.
                this.gameScreen = (GameScreen)screenManager.ActiveNonPopupScreen;

                // The starting destination equals the spawn point, so the first dashTowardsCloud
                // call finds it already there and the dasher stays still until the first retarget.
                this.destinationPosition = this.Position;

                this.cloudMachine = new CloudMachine(screenManager, textureManager, "CloudMachine", Position, 1, 0, false, .5f);
                for (int i = 0; i < this.intitialCloudCount; i++)
                {
                    cloudMachine.CreateCloud();
                }

                // Registers the machine under its own id in the same MGSprites dictionary that
                // SetNextCloud searches when it resolves cloud ids.
                this.gameScreen.MGSprites.Add(cloudMachine.id, this.cloudMachine);

                // Idle pose is frame 1 alone. The hurt animations run frames 19–33, hold frame 33
                // for TheSpikes, then run 33–47 back out; Scared uses frames 1–18.
                this.aSprite.AddAnimation(new Animation("Being", 1, 1, 1000000000, _textureFileNames[0]));

                this.aSprite.AddAnimation(new Animation("TheHurtIn", 19, 33, 20, _textureFileNames[0]));
                this.aSprite.AddAnimation(new Animation("TheSpikes", 33, 33, 3000, _textureFileNames[0]));
                this.aSprite.AddAnimation(new Animation("TheHurtOut", 33, 47, 20, _textureFileNames[0]));

                this.aSprite.AddAnimation(new Animation("Scared", 1, 18, 50, _textureFileNames[0]));

                this.aSprite.PlayAnimation("Being", this);

            }
        }


        /// <summary>
        /// Only BallGuy contacts matter. In the spike phase the BallGuy is popped and false is
        /// returned. Otherwise true is returned, and unless a hurt cycle is already running, one
        /// damage point goes to the HUD bar (if enabled) and to CurrentHealth. Example: with
        /// MaxHealth 3, the first two accepted hits retarget at once and start TheHurtIn; the third
        /// takes health to 0, stops the dasher and makes the BallGuy dance.
        /// </summary>
        public override bool handleIncomingCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, String contactRegions)
        {
            bool wasHandled = false;

            if (incCharacter is BallGuy)
            {
                if (this.isKiller)
                {
                    BallGuy bGuy = (BallGuy)incCharacter;
                    bGuy.killCharacter(gameScreen, BallGuy.DeathType.pop, this.deathText);
                }
                else
                {
                    wasHandled = true;
                    if (!this.isHurting)
                    {
                        if (gameScreen.HUD.HealthBarEnabled)
                        {
                            gameScreen.HUD.HealthBar.takeDamage(1);
                        }
                        
                        // isHurting blocks further damage until TheHurtOut completes, so a contact
                        // lasting several frames costs only one point.
                        this.CurrentHealth--;
                        if (this.CurrentHealth <= 0)
                        {
                            this.elapsedGameTime = 0;
                            this.aSprite.PlayAnimation("TheHurtIn", true, this);
                            this.isHurting = true;
                            // Clearing active freezes retargeting and dashing in Update, leaving
                            // the dasher where it was beaten.
                            this.active = false;
                            ((BallGuy)incCharacter).danceCharacter(gameScreen, true);
                        }
                        else
                        {
                            if (this.cloudMachine != null)
                            {
                                // A surviving dasher leaves at once for another cloud and restarts
                                // its dash timer.
                                SetNextCloud();
                            }
                            this.elapsedGameTime = 0;
                            this.aSprite.PlayAnimation("TheHurtIn", false, this);
                            this.isHurting = true;
                        }
                    }
                }

            }

            return wasHandled;
        }


        public override void handleOutgoingCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, String contactRegions){}
        /// <summary>
        /// Plays the woosh sound on every trigger; when the trigger frame is 3, it also moves the
        /// trigger frame to 16. BeScared starts Scared with 3 as its last argument.
        /// </summary>
        public override void handleAnimationFrameTrigger(String animationName) 
        {
            if (this.aSprite.frameToTriggerHandler == 3)
                {
                    AudioManager.PlaySound(AudioManager._Sound_Woosh);
                    this.aSprite.frameToTriggerHandler=16;
                }else{
                AudioManager.PlaySound(AudioManager._Sound_Woosh);
                }
            
        }
        /// <summary>
        /// Completions drive the hurt cycle. TheHurtIn leads to TheSpikes (deadly), TheSpikes to
        /// TheHurtOut (harmless again), and TheHurtOut back to Being, which ends isHurting and
        /// allows the next hit. Scared also returns to Being.
        /// </summary>
        public override void handleCompletedAnimation(String animationName)
        {
            if (animationName.Equals("TheHurtIn"))
            {
                this.aSprite.PlayAnimation("TheSpikes", false, this);
                this.isKiller = true;
            }
            else if (animationName.Equals("TheSpikes"))
            {
                this.aSprite.PlayAnimation("TheHurtOut", false, this);
                this.isKiller = false;
            }
            else if (animationName.Equals("TheHurtOut"))
            {
                this.aSprite.PlayAnimation("Being", this);
                this.isHurting = false;
            }
            else if (animationName.Equals("Scared"))
            {
                this.isScared = false;
                this.aSprite.PlayAnimation("Being", this);  
            }
        }

        /// <summary>
        /// Retargets every dashDelay milliseconds while active; the frame that fires resets the
        /// timer without adding its own elapsed time. Particles are updated outside the active
        /// check, so they continue after defeat.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            if (this.active)
            {
                if (elapsedGameTime >= this.dashDelay)
                {
                    if (this.cloudMachine != null)
                    {
                        this.SetNextCloud();
                    }
                    elapsedGameTime = 0;
                }
                else
                {
                    elapsedGameTime += gameTime.ElapsedGameTime.Milliseconds;
                }
                this.dashTowardsCloud();
            }

            updateParticleManager(gameTime);

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        /// <summary>
        /// Chooses the next destination. A scared dasher flees to a random point drawn with
        /// Next(200, 900) and Next(100, 500), then calms down. Otherwise a random cloud id is drawn
        /// from the machine; if its sprite is found and differs from the current target, the dasher
        /// heads for the cloud's destination plus 5 on each axis and starts its trail. A missing
        /// sprite or an empty cloud list makes it scared instead.
        /// </summary>
        public void SetNextCloud()
        {
            if (this.isScared)
            {
                this.destinationPosition = new Vector2(ScreenManager.randomizer.Next(200, 900), ScreenManager.randomizer.Next(100, 500));
                this.isScared = false;
                this.InPosition = false;
                AudioManager.PlaySound(AudioManager._Sound_Dasher_Zip);
            }
            else if (this.cloudMachine.clouds.Count > 0)
            {
                Cloud aCloud = null;
                int randomIndex = -1;
                String id = "";
                randomIndex = ScreenManager.randomizer.Next(this.cloudMachine.clouds.Count);
                id = this.cloudMachine.clouds[randomIndex];
                if (gameScreen.MGSprites.ContainsKey(id))
                {
                    aCloud = (Cloud)gameScreen.MGSprites[id];
                }


                if (aCloud != null)
                {
                    if (!id.Equals(this.currentCloudId))
                    {
                        this.currentCloudId = id;
                        this.destinationPosition = new Vector2(aCloud.destination.X + 5, aCloud.destination.Y + 5);
                        this.InPosition = false;
                        this.particleManager.IsGeneratingNew = true;
                        AudioManager.PlaySound(AudioManager._Sound_Dasher_Zip);
                    }
                }
                else
                {
                    this.BeScared();
                }
            }
            else
            {
                this.BeScared();
            }
        }

        /// <summary>
        /// Ignored during the spike phase. Otherwise it plays Scared and sends the dasher to a
        /// random spot at once. If the next SetNextCloud runs before Scared ends, isScared is still
        /// set, so it flees to another random spot.
        /// </summary>
        public void BeScared()
        {
            if (!this.isKiller)
            {
                this.isScared = true;
                this.aSprite.PlayAnimation("Scared", false, this, 3);
                this.destinationPosition = new Vector2(ScreenManager.randomizer.Next(200, 900), ScreenManager.randomizer.Next(100, 500));
                AudioManager.PlaySound(AudioManager._Sound_Dasher_Zip);
                this.InPosition = false;
            }
        }

        /// <summary>
        /// Steps each axis by dashSpeed toward destinationPosition and snaps it onto the target
        /// once within dashSpeed. Example with dashSpeed 10: X 100 heading for 104 steps to 110,
        /// then distX 4 &lt; 10 snaps it to 104. Arrival is only recognised on a later call that
        /// starts with both coordinates already on the target; that call sets InPosition and stops
        /// the trail.
        /// </summary>
        public void dashTowardsCloud()
        {
            //moving dasher towards target
            if (!InPosition)
            {
                bool hasArrivedInX = false;

                //Flow values to be set
                float X = this.Position.X;
                float distX = Math.Abs(X - destinationPosition.X);
                float Y = this.Position.Y;
                float distY = Math.Abs(Y - destinationPosition.Y);

                //Work X Position
                if (X < destinationPosition.X)
                {
                    X += dashSpeed;
                }
                else if (X > destinationPosition.X)
                {
                    X -= dashSpeed;
                }
                else
                {
                    hasArrivedInX = true;
                }
                // distX was measured before the step, so a remaining gap under dashSpeed ends
                // exactly on the target instead of overshooting back and forth.
                if (distX < dashSpeed)
                {
                    X = destinationPosition.X;
                }

                //Work Y Position
                if (Y < destinationPosition.Y)
                {
                    Y += dashSpeed;
                }
                else if (Y > destinationPosition.Y)
                {
                    Y -= dashSpeed;
                }
                else
                {
                    if (hasArrivedInX)
                    {
                        InPosition = true;
                        this.particleManager.IsGeneratingNew = false;
                    }
                }
                if (distY < dashSpeed)
                {
                    Y = destinationPosition.Y;
                }

                //Set the Sprite Effects
                if (this.Position.X < X && !movingRight)
                {
                    this.aSprite.SpriteEffect = SpriteEffects.None;
                    movingRight = true;
                }
                else if (this.Position.X > X && movingRight)
                {
                    this.aSprite.SpriteEffect = SpriteEffects.FlipHorizontally;
                    movingRight = false;
                }

                this.Position = new Vector2(X, Y);
            }
        }

        public void updateParticleManager(GameTime gameTime)
        {
            // The emitter sits at the centre of the scaled frame, so the trail comes from the
            // middle of the dasher rather than from Position itself.
            particleManager.EmitterLocation = new Vector2(this.Position.X + this.ScaledCellDimensions.X / 2, this.Position.Y + this.ScaledCellDimensions.Y / 2);
            particleManager.Update(gameTime.ElapsedGameTime.Milliseconds);
        }

        public override void Draw(SpriteBatch spriteBatch, float layerDepth)
        {
            // Both Draw overloads draw the trail first and the dasher afterwards.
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
            // Releases the particle manager before the base class unloads the dasher itself.
            if (this.particleManager != null)
            {
                this.particleManager.UnLoad();
            }

            base.unLoad();
        }
    }
}
