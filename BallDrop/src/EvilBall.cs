/*
 * Runs a boss ball that moves between fixed X stopping points, fires at the main character each
 * time it arrives, and loses health when a BallGuy bounces off it. init builds the arena around
 * it: a trail particle emitter, a pool of fireballs, the blur shader control, a princess, four
 * cauldrons and a flag, each registered in the game screen's sprite or control tables. Update,
 * handleCompletedAnimation and handleCollision share the flags moveTriggered, atDestination and
 * isHurting. Arriving at a destination starts ShootingFireball, and the end of that animation
 * fires a shot and triggers the next move. A non-fatal hit also triggers a move.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using System.Linq;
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
	public class EvilBall : Character
	{
		public static readonly string[] _textureFileNames = new string[] { "Textures\\Characters\\Bosses\\FutureBoss\\EvilBall" };
		/// <summary>
		/// Each animation frame is a 200 by 300 cell, ten to a row of the sheet, and both
		/// constructors pass these values to the base class.
		/// </summary>
		public static readonly Point _cellDimensions = new Point(200, 300);
		public static readonly int _framesPerRow = 10;

        private GameScreen gameScreen;

        private bool active;

        public int MaxHealth;
        public int CurrentHealth;
        private bool isHurting;
        public Vector2 CorePosition;
        public ParticleManager particleManager;
        public string boundaryControlID = null;
        private FutureBossShaderControl shaderControl;

        /// <summary>
        /// Candidate X destinations, 150 to 750 in steps of 50 (13 values). Update picks one at
        /// random that differs from the current destination, so its redraw loop needs at least two
        /// entries to end.
        /// </summary>
        private List<int> StoppingPoints = new List<int>() {150, 200, 250, 300, 350, 400, 450, 500, 550, 600, 650, 700, 750 };

        /// <summary>
        /// After each non-fatal hit these grow by 5 pixels per frame and 100 respectively, so the
        /// boss moves and fires faster as its health drops.
        /// </summary>
        public int MovementSpeed = 15;
        public float FireballSpeed = 1000f;

        /// <summary>
        /// Number of EvilFireball objects created once in init, which shootFireball reuses instead
        /// of creating new ones.
        /// </summary>
        private int cachedFireballs = 10;
        private List<EvilFireball> fireballs = new List<EvilFireball>();

        public List<FireBarrel> cauldrons = new List<FireBarrel>();
        private bool isHittable = false;
        /// <summary>
        /// Setting this also changes the ball's collidability through setCollidable.
        /// </summary>
        public bool IsHittable { get { return isHittable; }
                                 set { isHittable = value; setCollidable(value); }
                               }
        /// <summary>
        /// destinationX starts at 0 and atDestination starts false, so the first Update frames walk
        /// the ball toward X 0 before the first shot.
        /// </summary>
        private bool moveTriggered = false;
        private bool atDestination = false;
        private int destinationX = 0;

        public EvilBall(ScreenManager screenManager, TextureManager textureManager, string name, Vector2 Position, float scale,
            float rotation, bool collidable, float zIdx, string textureName, Point dimensions, string additionalConfig)
            : base(screenManager, textureManager, name, Position, scale, rotation, collidable, zIdx,
                _textureFileNames[0], _cellDimensions, _framesPerRow)
        {
            this.init();
        }

        public EvilBall(ScreenManager screenManager, TextureManager textureManager, string name, Vector2 Position, float scale,
            float rotation, bool collidable, float zIdx)
            : base(screenManager, textureManager, name, Position, scale, rotation, collidable, zIdx,
                _textureFileNames[0], _cellDimensions, _framesPerRow)
        {
            this.init();
        }

        
        public override void init()
        {
            if (initializable){
                active = true;
                applyPhysics = false;
                aFixed = true;
                CorePosition = Position;
                // The cast requires the active non-popup screen to be a GameScreen, because the
                // rest of init adds sprites and controls to its tables.
                gameScreen = (GameScreen)screenManager.ActiveNonPopupScreen;

                // Our config may have changed what the maxhealth is.
                if (screenManager.Session != null && screenManager.Session.SelectedStageConfig != null)
                    MaxHealth = screenManager.Session.SelectedStageConfig.maxHealth;

				CurrentHealth = MaxHealth;

                // A manager assigned from outside is kept; otherwise trail particles are built so
                // that they stay where they are emitted and fade out.
                if (particleManager == null)
                {
                    
                    List<Texture2D> EmitterTex = new List<Texture2D>();
                    EmitterTex.Add(textureManager.getTexture("Textures\\Characters\\Bosses\\FutureBoss\\EvilBallTrail"));
                    particleManager = new ParticleManager(screenManager, EmitterTex, Position);
                    particleManager.RandomColors = false;
                    particleManager.Quantity = 20;
                    particleManager.ParticleTTL = 50;
                    particleManager.ParticleGenerationSpeed = 25f;
                    particleManager.RotateParticles = false;
                    particleManager.VariousSizes = false;
                    particleManager.MoveParticles = false;
                    particleManager.VariousTTL = false;
                    particleManager.FadeParticles = true;
                }
                               

                // A comma-separated list of IDs that the shader leaves unblurred, starting with
                // the main character and extended with each fireball ID.
                string excludedIDs = BallDrop.MainCharID;

                //Sane defaults so we shoot the right things depending on conf or not
                BoundaryControl boundaryControl = null;
                // Fireballs are registered for reflection only when boundaryControlID is set and
                // names an existing hidden control.
                if (boundaryControlID != null  &&  gameScreen.HiddenControls.ContainsKey(boundaryControlID)) 
                    boundaryControl = (BoundaryControl)gameScreen.HiddenControls[boundaryControlID]; 
     
                for (int i = 0; i < cachedFireballs; i++)
                {

                    EvilFireball tempBall = new EvilFireball(screenManager, textureManager, "Fireball"+i, Position, 1f, 0f, true, ZIndex + 1f);
					fireballs.Add(tempBall);
					excludedIDs += "," + tempBall.id;
                    if (boundaryControl != null) {
                        boundaryControl.ReflectingCharacters.Add(tempBall.id);
                    }
						
                }
				//The ball and the fireballs are in the background, so they should not blur
				shaderControl = new FutureBossShaderControl(screenManager, "FBShader", Vector2.Zero, 0.1f, "ExcludedIDs=" + excludedIDs);
                shaderControl.evilBall = this;

                // The control is stored under its own id, so a second init on the same screen
                // replaces the earlier shader control.
                gameScreen.HiddenControls[shaderControl.id] = shaderControl;

                // Going through the IsHittable setter means this also sets whether the ball is
                // collidable.
                if (shaderControl != null)
                    IsHittable = false;
                else
                    IsHittable = true;

				Princess tempPrincess = new Princess(screenManager, textureManager, "Princess", new Vector2(400, -100), 1f, 0f, false, 0.5f);
				gameScreen.BG0Sprites[tempPrincess.id] = tempPrincess;
				shaderControl.AddExcludeId(tempPrincess.id);

				// Cauldrons
				int lastCauldronIndex = 3;
				bool isInFront = true;
				
				// Four cauldrons sit at X 185, 460, 735 and 1010 and alternate around the ball.
				// Cauldrons 0 and 2 are 100 below Position.Y, one layer in front. Cauldrons 1 and
				// 3 are 60 below, one layer behind. Each one gets the shader and is excluded from
				// blur.
				for (int i = 0; i <= lastCauldronIndex; i++)
				{
					int yOffset = 60;
					if (isInFront) yOffset = 100;

					float zIdx = ZIndex - .1f;
					if (isInFront) zIdx = ZIndex + .1f;

					isInFront = !isInFront;

					FireBarrel tempCauldron = new FireBarrel(screenManager, textureManager, "cauldron" + i, new Vector2(185 + (i * 275), Position.Y + yOffset), 1f, 0f, true, zIdx);
					gameScreen.MGSprites[tempCauldron.id] = tempCauldron;
					this.cauldrons.Add(tempCauldron);
					tempCauldron.shader = shaderControl;
					shaderControl.AddExcludeId(tempCauldron.id);
				}

				StaticCharacter tempFlag = new StaticCharacter(screenManager, textureManager, "flagSprite", new Vector2(-180, 250), 1f, 0f, false, 0.1f, "Textures\\Characters\\Bosses\\FutureBoss\\Flag", new Point(107, 159), "");
                gameScreen.BG1Sprites[tempFlag.id] = tempFlag;
                shaderControl.AddExcludeId(tempFlag.id); //The flag should not blur

				// Moving is a single frame held for a very long time, so its end is not what
				// drives the cycle. ShootingFireball runs 30 frames at 75 ms, about 2.25 seconds,
				// and its end fires the shot. TheHurt holds one frame for 3000 ms.
				aSprite.AddAnimation(new Animation("Moving", 1, 1, 1000000000, _textureFileNames[0]));
				aSprite.AddAnimation(new Animation("ShootingFireball", 1, 30, 75, _textureFileNames[0]));
				aSprite.AddAnimation(new Animation("TheHurt", 1, 1, 3000, _textureFileNames[0]));
				aSprite.PlayAnimation("Moving", this);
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
        /// Bounces the incoming character away and, for a BallGuy outside the hurt window, deals
        /// one point of damage. The result is always false.
        /// </summary>
        public bool handleCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, string contactRegions)
        {
            bool retVal = false;

            contactRegions = contactRegions.ToLower();

			// Y velocity is reversed and capped at -100, so the bouncer leaves upward at 100 or
			// faster. For example, 300 becomes -300, while -50 becomes 50 and is then raised to
			// -100.
			float newYVel = incCharacter.Velocity.Y * -1;

            //Buffer velocity
            if (newYVel > -100)
                newYVel = -100;

            float newXVel = incCharacter.Velocity.X;

            // Left contact reverses X and forces at least 100 leftward, while right contact forces
            // at least 100 rightward. With neither region, X is kept. For example, X 40 hitting
            // the left becomes -40 and then -100.
            if (contactRegions.Contains("left"))
            {
                newXVel = newXVel * -1; //Needs to reverse if from left

                if (newXVel > -100)
                    newXVel = -100;
            }
            else if (contactRegions.Contains("right"))
            {
                newXVel = newXVel * -1;
                if (newXVel < 100)
                    newXVel = 100;
			}

            incCharacter.Velocity = new Vector2(newXVel, newYVel);

            // isHurting blocks repeated damage until TheHurt completes or the ball reaches its
            // next destination.
            if (incCharacter is BallGuy && !isHurting)
            {
                if (gameScreen.HUD.HealthBarEnabled)
                    gameScreen.HUD.HealthBar.takeDamage(1);

                CurrentHealth--;

                // On the fatal hit, clearing active stops all movement in Update, the cauldrons
                // are switched off and the BallGuy starts its dance.
                if (CurrentHealth <= 0)
                {
                    AudioManager.PlaySound(AudioManager._Sound_Evil_Ball_Hit);

                    aSprite.PlayAnimation("TheHurt", true, this);
                    for (int i = 0; i < cauldrons.Count; i++)
                    {
                        cauldrons[i].active = false;
                    }
                    isHurting = true;
                    active = false;

                    aSprite.SpriteTint = Color.Red;

					((BallGuy)incCharacter).danceCharacter(gameScreen, true);
                }
                else
                {
                    AudioManager.PlaySound(AudioManager._Sound_Evil_Ball_Hit);

					aSprite.PlayAnimation("TheHurt", false, this);
                    aSprite.SpriteTint = Color.Red;
                    isHurting = true;
                    // A non-fatal hit sends the boss to a new stopping point at once, faster each
                    // time, and shortens every cauldron's burn time.
                    moveTriggered = true;

                    MovementSpeed = MovementSpeed + 5;
                    FireballSpeed = FireballSpeed + 100f;

                    foreach (FireBarrel barrel in cauldrons)
                    {
                        barrel.DecreaseBurnTime();
                    }
                }
            }

            return retVal;
        }

        public override void handleAnimationFrameTrigger(string animationName)
        {
        }

        /// <summary>
        /// When TheHurt ends, the hurt state and red tint are cleared. When ShootingFireball ends,
        /// one shot is fired and the next move is queued for Update.
        /// </summary>
        public override void handleCompletedAnimation(string animationName)
        {
            if (animationName.Equals("TheHurt"))
            {
                isHurting = false;
                aSprite.PlayAnimation("Moving", this);
                aSprite.SpriteTint = Color.White;
            }
            else if (animationName.Equals("ShootingFireball"))
            {
                shootFireball();
                aSprite.PlayAnimation("Moving", this);
                moveTriggered = true;
			}
        }

        public void shootFireball()
        {
            EvilFireball tempBall = fireballs[0];

            Character mainCharacter = gameScreen.MGSprites[BallDrop.MainCharID];

            // The start point is 100 pixels below the ball's top, lifted by the fireball's height,
            // and offset horizontally by half the ball's width less half the fireball's height.
            Vector2 startingPos = new Vector2(Position.X + (ScaledCellDimensions.X / 2 - tempBall.ScaledCellDimensions.Y / 2), Position.Y + 100 - tempBall.ScaledCellDimensions.Y);

            float diffX = mainCharacter.Position.X - Position.X;
            float diffY = mainCharacter.Position.Y - Position.Y;

            //X and Y should be related based on the total speed then
            float fireBallVelX = diffX / ((Math.Abs(diffX) + Math.Abs(diffY)) / FireballSpeed);
            float fireBallVelY = diffY / ((Math.Abs(diffX) + Math.Abs(diffY)) / FireballSpeed);


            tempBall.LaunchFireball(startingPos, new Vector2(fireBallVelX, fireBallVelY));
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
		{
			if (active)
			{
				if (moveTriggered)
				{
					// Draws again until the new point differs from the current destination, so
					// every move actually travels.
					int newStoppingPoint = StoppingPoints[ScreenManager.randomizer.Next(StoppingPoints.Count)];

					while (newStoppingPoint == destinationX)
					{
						newStoppingPoint = StoppingPoints[ScreenManager.randomizer.Next(StoppingPoints.Count)];
					}

					destinationX = newStoppingPoint;
					moveTriggered = false;
					atDestination = false;

                    // Trail emission is on only while travelling, and the particle manager is
                    // reset at both ends of a move.
                    particleManager.resetParticleManager();
                    particleManager.IsGeneratingNew = true;

                    AudioManager.PlaySound(AudioManager._Sound_Evil_Ball_Move);
                }

				if (!atDestination)
				{
					// Exact equality works because the clamps below land exactly on destinationX,
					// and arrival is noticed on the following frame. For example, X 180 with
					// target 150 and speed 15 goes to 165, then 150, then counts as arrived.
					if (Position.X == destinationX)
					{
						atDestination = true;
                        particleManager.resetParticleManager();
                        particleManager.IsGeneratingNew = false;

                        // Arriving also ends a hurt state early, so the ball can be damaged again
                        // while it winds up its shot.
                        if (isHurting) {
							isHurting = false;
							aSprite.SpriteTint = Color.White;
						}
						
						aSprite.PlayAnimation("ShootingFireball", false, this);
					}
					else
					{
						if (Position.X > destinationX)
							aSprite.position.X = MathHelper.Clamp(Position.X - MovementSpeed, destinationX, Position.X);
						else
							aSprite.position.X = MathHelper.Clamp(Position.X + MovementSpeed, Position.X, destinationX);
                           
                    }
				}
			}
            
            // Runs even while inactive, so particles already emitted keep updating after defeat.
            updateParticleManager(gameTime);
			base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);		
		}

        public void updateParticleManager(GameTime gameTime)
        {
            // The emitter follows the centre of the ball's scaled cell and is advanced by the
            // frame's elapsed milliseconds.
            particleManager.EmitterLocation = new Vector2(Position.X + ScaledCellDimensions.X/2, Position.Y + ScaledCellDimensions.Y / 2);
            particleManager.Update(gameTime.ElapsedGameTime.Milliseconds);
			
        }

        public override void Draw(SpriteBatch spriteBatch, float layerDepth)
        {
            // Particles go into the same batch as the ball, ahead of it.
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
            // The particle manager is unloaded before the base class unloads the sprite.
            if (particleManager != null)
            {
                particleManager.UnLoad();
            }
            base.unLoad();
        }
    }
}
