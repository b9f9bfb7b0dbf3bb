/*
 * Runs a boss that stays at a fixed spot, bounces in place and loses one health point each time
 * the ball character touches it. init adds a shadow, five statues and an airship to the active
 * game screen, and Update drives the bounce while the boss is active. A hit plays TheHurt and
 * blocks further hits until handleCompletedAnimation sees that animation end, which also resumes
 * bouncing. Each hit the boss survives speeds up the airship and shortens the statues' StepDelay.
 * The last hit switches off the boss and the airship.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace BallDrop
{
    public class HatGuy : Character
    {
		/// <summary>
		/// Cleared on defeat; while it is false, Update skips Bounce.
		/// </summary>
		private bool active;
		private GameScreen gameScreen;

		public static readonly String[] _textureFileNames = { "Textures\\Characters\\Bosses\\RomanBoss\\HatGuy" };
		public static readonly Point _cellDimensions = new Point(286, 300);
		public static readonly int _framesPerRow = 4;

        // Stats
		public int MaxHealth;
		public int CurrentHealth;

		// State
		private bool isHurting = false;

		// Positioning
		public Vector2 CorePosition;

		public RomanAirship airship = null;

		public int MaxSpeedStatueGen = 3000;
		public int MinSpeedStatueGen = 500;

		public int MaxBounceHeight = 70;
		public int MinBounceHeight = 40;
		/// <summary>
		/// Used both as the minimum milliseconds between bounce steps and as the pixels moved per
		/// step.
		/// </summary>
		public int BounceSpeed = 5; //# milliseconds 
		private float elapsedBounceTime = 0.0f;
		/// <summary>
		/// Starts at 0, so the first climb ends at once; later heights are drawn in Bounce.
		/// </summary>
		private float currentBouncHeight = 0.0f;

		public List<RomanStatue> statues = new List<RomanStatue>();
		/// <summary>
		/// Number of statues built in init; the placement cases there cover indices 0 to 4.
		/// </summary>
		private int concurrentStatues = 5;
		/// <summary>
		/// Gives each statue a distinct name suffix.
		/// </summary>
		private int statueCount = 0;

		private bool isBouncing = true;
		private bool goingUp = true;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="screenManager">ScreenManager For This Game Sprite</param>
		/// <param name="textureManager">The Texture Manager For This Game sprite</param>
		public HatGuy(ScreenManager screenManager, TextureManager textureManager,
						String name, Vector2 Position, float scale, float rotation,
						bool collidable, float zIdx, String textureName, Point dimensions, String additionalConfig)
            : base(screenManager, textureManager, name, Position, scale, rotation, collidable, zIdx, _textureFileNames[0], _cellDimensions, _framesPerRow)
		{
            this.init();
		}

		public HatGuy(ScreenManager screenManager, TextureManager textureManager,
						String name, Vector2 Position, float scale, float rotation,
						bool collidable, float zIdx)
            : base(screenManager, textureManager, name, Position, scale, rotation, collidable, zIdx, _textureFileNames[0], _cellDimensions, _framesPerRow)
        {
            this.init();
        }

        public override void init()
        {
            // Setup runs only when the inherited initializable flag is set.
            if (initializable)
            {
                active = true;
                // Physics is off and the boss is fixed, so only Bounce moves it; CorePosition
                // keeps the resting spot each bounce returns to.
                applyPhysics = false;
                Collidable = true;
                aFixed = true;
                CorePosition = Position;

                // The active non-popup screen must be a GameScreen or the cast throws; the
                // reference is used to register sprites here and in GenerateAirship and
                // GenerateStatue.
                gameScreen = (GameScreen)screenManager.ActiveNonPopupScreen;

				if (screenManager.Session != null && screenManager.Session.SelectedStageConfig != null)
				{
					MaxHealth = screenManager.Session.SelectedStageConfig.maxHealth;
				}

				// Without a session stage config, MaxHealth keeps its public field value, 0 unless
				// set elsewhere, so the first hit takes CurrentHealth to -1 and defeats the boss.
				CurrentHealth = MaxHealth;

                // The shadow sits 20 pixels above the bottom of the boss's cell, just behind it in
                // z order, and nothing here moves it while the boss bounces.
                StaticCharacter shadow = new StaticCharacter(screenManager, textureManager, "HatGuyShadow", new Vector2(Position.X, Position.Y+(cellDimensions.Y-20)), 1.0f, 0.0f, false, ZIndex - 0.1f, "Textures\\Characters\\Bosses\\RomanBoss\\HatGuyShadow", new Point(244, 34));
                gameScreen.MGSprites[shadow.id] = shadow;

                // Falls back to the viewport width when the stage config gives none; statues are
                // placed from this right edge.
                float _worldWidth = screenManager.GraphicsDevice.Viewport.Width;

                if (screenManager.Session.SelectedStageConfig != null)
                {
                    _worldWidth = screenManager.Session.SelectedStageConfig._worldWidth;
                }

                int xOffsetScaler = 0;
                int yOffset = 0;
                float zidx = ZIndex;
                int statuePositionOffSet = 0;

                // Each case sets where a statue stops relative to the boss, how far left of the
                // world edge it appears, its row height, and whether it draws behind the boss (0
                // and 1) or in front (2 to 4). With the boss at X 600 and a world width of 1280,
                // statue 2 appears at X 830 with DestinationX 430, 105 pixels above the boss.
                for (int s = 0; s < concurrentStatues; s++)
                {
                    if (s == 0)
                    {
                        xOffsetScaler = -250;
                        yOffset = -165;
                        zidx = ZIndex - 0.1f;
                        statuePositionOffSet = 250;
                    }
                    else if (s == 1)
                    {
                        xOffsetScaler = 150;
                        yOffset = -165;
                        zidx = ZIndex - 0.1f;
                        statuePositionOffSet = 50;
                        
                    }
                    else if (s == 2)
                    {
                        xOffsetScaler = -170;
                        yOffset = -105;
                        zidx = ZIndex + 0.1f;
                        statuePositionOffSet = 450;
                        
                    } 
                    else if (s == 3)
                    {
                        xOffsetScaler = 30;
                        yOffset = -105;
                        zidx = ZIndex + 0.1f;
                        statuePositionOffSet = 250;
                        
                    } 
                    else
                    {
                        xOffsetScaler = 230;
                        yOffset = -105;
                        zidx = ZIndex + 0.1f;
                        statuePositionOffSet = 50;
                    }
                    
                    // GenerateStatue has already registered the sprite, so only positions and z
                    // index are set here; the 0.1 z index from construction is replaced.
                    RomanStatue statue = GenerateStatue();
                    statue.DestinationX = Position.X + xOffsetScaler;

                    statue.aSprite.position.X = _worldWidth - statuePositionOffSet;
                    statue.StartingX = _worldWidth; 
                    statue.CorePosition.X = _worldWidth - statuePositionOffSet;

                    statue.aSprite.position.Y = Position.Y + yOffset;
                    statue.CorePosition.Y = Position.Y + yOffset;
                    statue.ZIndex = zidx; 
                }

                // Kept so hits can speed the airship up and defeat can switch it off.
                airship = GenerateAirship();
                airship.LeftToRight = true;

                aSprite.AddAnimation(new Animation("Hatting", 1, 1, (int)1e9, _textureFileNames[0]));
                aSprite.AddAnimation(new Animation("TheHurt", 5, 5, 2000, _textureFileNames[0]));
                aSprite.AddAnimation(new Animation("BounceSquish", 2, 4, 100, _textureFileNames[0]));
                // Hatting is the resting animation and is restored when TheHurt or BounceSquish
                // completes.
                aSprite.PlayAnimation("Hatting", this);
            }
        }

        public override bool handleIncomingCollision(GameScreen gameScreen,
                                           Vector2 resultingVelocity,
                                           Character incCharacter,
                                           String contactRegions)
        {
            // Both collision directions share handleCollision; only the incoming path returns its
            // result.
            return handleCollision(gameScreen, resultingVelocity, incCharacter, contactRegions);

		}

        public override void handleOutgoingCollision(GameScreen gameScreen,
                                           Vector2 resultingVelocity,
                                           Character incCharacter,
                                           String contactRegions)
        {
			handleCollision(gameScreen, resultingVelocity, incCharacter, contactRegions);

		}

        public bool handleCollision(GameScreen gameScreen,
											Vector2 resultingVelocity,
											Character incCharacter,
											String contactRegions)
        {
            bool retVal = false;
            // Only the ball character counts; any other character leaves the result false.
            if((incCharacter as BallGuy) != null)
            {
				// While isHurting is set, further contacts cost nothing until TheHurt completes.
				if (!isHurting)
				{
					if (gameScreen.HUD.HealthBarEnabled)
					{
						// The HUD bar is only decremented when it is enabled; CurrentHealth always
						// is.
						gameScreen.HUD.HealthBar.takeDamage(1);
					}

					CurrentHealth -= 1;

					// Defeat stops the airship and marks the boss inactive, so Bounce no longer
					// runs. It then tints the boss red and makes the ball character dance.
					if (CurrentHealth <= 0)
					{
						AudioManager.PlaySound(AudioManager._Sound_HatGuy_Hit);
                        airship.active = false;
                        aSprite.PlayAnimation("TheHurt", true, this);
						isHurting = true;
						active = false;
						aSprite.SpriteTint = Color.Red;
						((BallGuy)incCharacter).danceCharacter(gameScreen, true);

					}
					else
					{
						aSprite.PlayAnimation("TheHurt", false, this);
						aSprite.SpriteTint = Color.Red;

						AudioManager.PlaySound(AudioManager._Sound_HatGuy_Hit);

						// Bouncing pauses until TheHurt completes. Each surviving hit also lowers
						// every statue's StepDelay by 200, so after three such hits it is 600
						// lower.
						isBouncing = false;
						isHurting = true;
						airship.IncreaseSpeed();

						foreach (RomanStatue statue in statues)
						{
							statue.StepDelay -= 200;
						}
					}
				}

                // True for every ball contact, including ones ignored while hurting.
                retVal = true;
            }

            return retVal;
        }


        public override void handleAnimationFrameTrigger(string animationName)
        {

        }

        public override void handleCompletedAnimation(string animationName)
        {
			if (animationName.Equals("TheHurt"))
			{
				// Ending TheHurt re-enables hits and bouncing and clears the red tint.
				isHurting = false;
				isBouncing = true;
                aSprite.PlayAnimation("Hatting", this);
				aSprite.SpriteTint = Color.White;
            }
            else if (animationName.Equals("BounceSquish"))
            {
                aSprite.PlayAnimation("Hatting", this);

                isBouncing = true;
                // Setting the timer to BounceSpeed lets the next Bounce call step immediately
                // instead of waiting another interval.
                elapsedBounceTime = BounceSpeed;
            }
            
        }


		public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
		{
			if (active)
			{
                Bounce(gameTime);
            }
            
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        /// <summary>
        /// Moves the boss BounceSpeed pixels once at least BounceSpeed milliseconds have passed. It
        /// rises until it is currentBouncHeight above CorePosition, then falls back to
        /// CorePosition. On landing it plays BounceSquish, picks a new height and stops until that
        /// animation completes. With BounceSpeed 5 and a height of 50, the climb takes 10 steps.
        /// </summary>
        public void Bounce(GameTime gameTime)
        {
            if (isBouncing)
            {
                if (elapsedBounceTime >= BounceSpeed)
                {
                    if (goingUp)
                    {
                        // On the first bounce the height is 0, so this turns downward at once and
                        // the next step lands.
                        if (Position.Y <= CorePosition.Y - currentBouncHeight)
                        {
                            goingUp = false;
                        }
                        else
                        {
                            aSprite.position.Y -= BounceSpeed;
                        }
                    }
                    else
                    {
                        if (Position.Y >= CorePosition.Y)
                        {
                            aSprite.PlayAnimation("BounceSquish", false, this);
                            AudioManager.PlaySound(AudioManager._Sound_HatGuy_Bounce);
                            goingUp = true;
                            isBouncing = false;
                            // Random.Next excludes the upper bound, so the defaults give heights
                            // from 40 to 69.
                            currentBouncHeight = ScreenManager.randomizer.Next(MinBounceHeight, MaxBounceHeight);
                        }
                        else
                        {
                            aSprite.position.Y += BounceSpeed;
                        }
                    }

                    elapsedBounceTime = 0.0f;
                }
                else
                {
                    // Milliseconds is only the millisecond part of the frame's TimeSpan.
                    elapsedBounceTime += gameTime.ElapsedGameTime.Milliseconds;
                }
            }
        }

        /// <summary>
        /// Creates the airship at (100, 0) and puts it in the game screen's BG1Sprites layer;
        /// gameScreen must already be set by init.
        /// </summary>
        public RomanAirship GenerateAirship()
        {
            Vector2 pos = new Vector2(100, 0);
            RomanAirship airship = new RomanAirship(screenManager, textureManager, "RomanAirship", pos, 1.0f, 0.0f, true, 0.5f);
            gameScreen.BG1Sprites[airship.id] = airship;

            return airship;
        }

        /// <summary>
        /// Each statue is named from the running statueCount. It is kept in statues for the per-hit
        /// StepDelay change and registered in the game screen's MGSprites.
        /// </summary>
        public RomanStatue GenerateStatue()
        {
            RomanStatue statue = new RomanStatue(screenManager, textureManager, "statue" + statueCount, Vector2.Zero, 1.0f, 0.0f, true, 0.1f);

            statues.Add(statue);
            gameScreen.MGSprites[statue.id] = statue;

            statueCount++;

            return statue;
        }
    }
}
