/*
 * Runs a boss head whose init puts six stalactites, two slamming arms, three arm pieces and a
 * splatter into the active GameScreen, and reads health from the stage config. A BallGuy hit
 * outside the hurt animation costs one health and one HUD health-bar point, tints the head red and
 * plays TheHurt. A non-lethal hit also shows the splatter and drops grown stalactites, while the
 * hit reaching zero stops arm attacks and makes BallGuy dance. Update slams arms at random
 * intervals while active and times out the HUD splatter. The end of TheHurt lets hits count again.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace BallDrop
{
    public class OctoHead : Character
    {
        /// <summary>
        /// Taken from the active screen in init and used to register spawned sprites; the collision
        /// handlers use the screen passed to them instead.
        /// </summary>
        private GameScreen gameScreen;

        /// <summary>
        /// Bounds in milliseconds for the random wait between arm slams. Update draws each new wait
        /// from this range with ScreenManager.randomizer.
        /// </summary>
        public int MaxSpeed = 3000;
        public int MinSpeed = 500;

        /// <summary>
        /// Wait in milliseconds before the next slam, so the first slam comes after 3000 ms of
        /// active updates.
        /// </summary>
        public float currentSlamTime = 3000;

        /// <summary>
        /// Cleared by the lethal hit. While it is false, Update starts no slams.
        /// </summary>
        private Boolean active;
        private OctoArm armA;
        private OctoArm armB;

        private List<Stalactite> tites = new List<Stalactite>();
        public int MaxHealth;
        public int CurrentHealth;
        private Boolean splatterActive;
        /// <summary>
        /// Set by a damaging hit and cleared when TheHurt finishes. Hits during the hurt animation
        /// deal no damage but still push BallGuy back.
        /// </summary>
        private Boolean isHurting;
        private int numberOfTites = 6;
        private OctoSplatter splatter;
        private StaticCharacter HUDSplatter;
        private float elapsedSplatterGameTime;
        /// <summary>
        /// Milliseconds the HUD splatter stays up once splatterActive is set.
        /// </summary>
        public int SplatterTTL = 1000;
        private float elapsedArmTime;

        /// <summary>
        /// The base constructor's init call is skipped because initializable is not yet true; this
        /// call builds the boss and its parts.
        /// </summary>
        public OctoHead(ScreenManager screenManager, TextureManager textureManager, string name, Vector2 Position, float scale,
            float rotation, bool collidable, float zIdx, string textureName, Point dimensions, string additionalConfig)
            : base(screenManager, textureManager, name, Position, scale, rotation, collidable, zIdx,
                _textureFileNames[0], _cellDimensions, _framesPerRow)
        {
            this.init();
        }

        public OctoHead(ScreenManager screenManager, TextureManager textureManager, string name, Vector2 Position, float scale,
            float rotation, bool collidable, float zIdx)
            : base(screenManager, textureManager, name, Position, scale, rotation, collidable, zIdx,
                _textureFileNames[0], _cellDimensions, _framesPerRow)
        {
            this.init();
        }

        /// <summary>
        /// set up the character management engine
        /// </summary>
        public override void init()
        {
            if (initializable)
            {
                this.applyPhysics = false; 
                this.Collidable = true;

                this.active = true;

                // Requires the active non-popup screen to be a GameScreen. GenerateTites and every
                // sprite registration below use this field, so it must be set first.
                this.gameScreen = (GameScreen)this.screenManager.ActiveNonPopupScreen;

                GenerateTites();

                // Both arms sit 300 to the right of the head at fixed heights. Their ZIndex is
                // just below and just above the head's, so one draws behind it and one in front.
                this.armA = new OctoArm(this.screenManager, this.textureManager, "armBack", new Vector2(Position.X + 300, 600), 1, 0, true, ZIndex - 0.1f);
                this.armB = new OctoArm(this.screenManager, this.textureManager, "armFront", new Vector2(Position.X + 300, 625), 1, 0, true, ZIndex + 0.1f);

                this.armA.octoHead = this;
                this.armB.octoHead = this;

                this.gameScreen.MGSprites[this.armA.id] = this.armA;
                this.gameScreen.MGSprites[this.armB.id] = this.armB;

                // The three arm pieces get fixed ZIndex values of 0.1, 0.9 and 1 rather than
                // values relative to the head.
                OctoArmDummy dummy3 = new OctoArmDummy(this.screenManager, this.textureManager,
                                                       "dummyArm3",
                                                       new Vector2(Position.X + 45, 450),
                                                       1, 0, true, 0.1f);
                this.gameScreen.MGSprites[dummy3.id] = dummy3;

                OctoArmDummy dummy2 = new OctoArmDummy(this.screenManager, this.textureManager,
                                                       "dummyArm2",
                                                       new Vector2(Position.X + 70 + OctoArmDummy._cellDimensions.X/2, 500),
                                                       1, 0, true, 0.9f);
                // dummy2 is shifted right by half an OctoArmDummy cell and mirrored so it faces
                // the other way.
                dummy2.aSprite.SpriteEffect = SpriteEffects.FlipHorizontally;
                this.gameScreen.MGSprites[dummy2.id] = dummy2;

                OctoArmDummy dummy1 = new OctoArmDummy(this.screenManager, this.textureManager,
                                                       "dummyArm1",
                                                       new Vector2(Position.X + 40, 500),
                                                       1, 0, true, 1f);
                this.gameScreen.MGSprites[dummy1.id] = dummy1;

                //-- Generate Character to display when hurt
                splatter = new OctoSplatter(this.screenManager, this.textureManager, "OctoSplatter", 
                    new Vector2(Position.X + 200, 475), 1, 0, true, ZIndex + .1f);
                // The splatter is only created here; a non-lethal hit later puts it into the
                // foreground sprites.
                splatter.octoHead = this;


                // HUDSplatter is built with collision off and appears only through
                // AddSplatterToHUD.
                HUDSplatter = new StaticCharacter(this.screenManager, this.textureManager, "HUDSplatter", 
                    new Vector2(600, 250), 1, 0, false, 1, "Textures\\Characters\\Bosses\\MedievalBoss\\OctoSplatter_HUD", new Point(500, 400));
                // Without a session or stage config, MaxHealth keeps its default of 0, so the
                // first hit takes health to −1 and counts as lethal.
                if (this.screenManager.Session != null && this.screenManager.Session.SelectedStageConfig != null)
                {
                    this.MaxHealth = this.screenManager.Session.SelectedStageConfig.maxHealth;
                }
                this.CurrentHealth = this.MaxHealth;

                this.aSprite.AddAnimation(
                    new Animation("Heading", 1, 1, 1000000000, _textureFileNames[0]));
                this.aSprite.AddAnimation(
                    new Animation("TheHurt", 2, 2, 2000, _textureFileNames[0]));
                this.aSprite.PlayAnimation("Heading", this);
            }
        }

        /// <summary>
        /// Governs how the Master piece will act when it collides with another sprite
        /// </summary>
        /// <param name="resultingVelocity">
        /// The velocity of the collision-resulting change
        /// </param>
        /// <param name="incCharacter">
        /// The character with which it collides
        /// </param>
        /// <param name="contactRegions">
        /// The area (top, bottom, left, right) of contact
        /// </param>
        /// <returns>
        /// Should the object experience the physics of the collision?
        /// </returns>
        public override bool handleIncomingCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, string contactRegions)
        {
            return handleCollision(gameScreen, resultingVelocity, incCharacter, contactRegions);
        }

        public override void handleOutgoingCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, string contactRegions)
        {
            handleCollision(gameScreen, resultingVelocity, incCharacter, contactRegions);
        }

        public bool handleCollision(GameScreen gameScreen, Vector2 resultingVelocity,
            Character incCharacter, string contactRegions)
        {

            // This stays false, so no collision with the head goes through the physics response.
            bool appyPhysics = false;

            if(incCharacter is BallGuy)
            {
                // While isHurting is set the damage block is skipped, giving at most one damage
                // per hurt animation.
                if (!this.isHurting)
                {
                    if (gameScreen.HUD.HealthBarEnabled)
                    {
                        gameScreen.HUD.HealthBar.takeDamage(1);
                    }

                    // Example with MaxHealth 3: hits one and two play TheHurt and drop
                    // stalactites, and the third reaches 0 and takes the lethal branch.
                    CurrentHealth--;

                    //this will kill the octopus
                    if (CurrentHealth <= 0)
                    {                        
                        AudioManager.PlaySound(AudioManager._Sound_Octo_Hit);
                        this.elapsedArmTime = 0;
                        this.aSprite.PlayAnimation("TheHurt", true, this);
                        this.isHurting = true;
                        // Clearing active stops Update from starting further slams, and resetting
                        // elapsedArmTime leaves the timer at zero.
                        this.active = false;
                        this.aSprite.SpriteTint = Color.Red;
                        ((BallGuy)incCharacter).danceCharacter(gameScreen, true);
                    }
                    else
                    {
                        AudioManager.PlaySound(AudioManager._Sound_Octo_Hit);
                        this.aSprite.PlayAnimation("TheHurt", false, this);
                        this.aSprite.SpriteTint = Color.Red;
                        gameScreen.FGSprites[this.splatter.id] = this.splatter;
                        this.isHurting = true;
                        this.DropAllTites();
                    }
                }

                // BallGuy always leaves moving left at no less than 100. Rightward speeds above
                // 100 are mirrored, speeds from −100 to 100 become −100, and faster leftward ones
                // are kept. Example: 250 → −250, 100 → −100, 40 → −100, −300 → −300. Vertical
                // speed is untouched.
                float incVX = incCharacter.Velocity.X;
                if(incVX > 100){
                    incVX *= -1;
                }else if(incVX > -100){
                    incVX = -100;
                }

                incCharacter.Velocity = new Vector2(incVX, incCharacter.Velocity.Y);
            }
            return appyPhysics;
        }

        public override void handleAnimationFrameTrigger(string animationName)
        {
        }

        public override void handleCompletedAnimation(string animationName)
        {
            // Finishing TheHurt lets hits count again, returns to Heading and clears the red tint.
            // This also runs after the lethal hit, but active stays false.
            if (animationName.Equals("TheHurt"))
            {
                this.isHurting = false;
                this.aSprite.PlayAnimation("Heading", this);
                this.aSprite.SpriteTint = Color.White;
            }
        }

        /// <summary>
        /// While active, slams one of the arms down at random intervals,
        /// and removes the HUD splatter once its time is up
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            //if not active:  no attacks
            if (this.active)
            { 
                // When the timer reaches the current wait, a new random wait is drawn and the
                // timer restarts. The frame that triggers a slam adds no time.
                if (elapsedArmTime >= currentSlamTime)
                {
                    currentSlamTime = ScreenManager.randomizer.Next(MinSpeed, MaxSpeed);

                    // Values above 50 prefer armA and the rest prefer armB. If the preferred arm
                    // is mid-slam the other is used, and if both are slamming nothing happens this
                    // round.
                    int PickArm = ScreenManager.randomizer.Next(100);
                    if (PickArm > 50)
                    {
                        if (!this.armA.isSlamming)
                            this.armA.SlamArmDown();
                        else if (!this.armB.isSlamming)
                            this.armB.SlamArmDown();
                    }
                    else
                    {
                        if (!this.armB.isSlamming)
                            this.armB.SlamArmDown();
                        else if (!this.armA.isSlamming)
                            this.armA.SlamArmDown();
                    }
                    this.elapsedArmTime = 0;
                }
                else
                {
                    // ElapsedGameTime.Milliseconds is only the milliseconds part of the TimeSpan
                    // (0–999), which equals the frame's full length for frames shorter than one
                    // second.
                    elapsedArmTime += gameTime.ElapsedGameTime.Milliseconds;
                }
            }

            if (splatterActive)
            {
                // This timer only runs while splatterActive is true and restarts from 0 after each
                // removal.
                if (elapsedSplatterGameTime >= SplatterTTL)
                {
                    RemoveSplatterFromHUD();
                    elapsedSplatterGameTime = 0;
                }
                else
                {
                    elapsedSplatterGameTime += gameTime.ElapsedGameTime.Milliseconds;
                }
            }

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        /// <summary>
        /// A random stalactite is tried first. If it is not grown or is already falling, the first
        /// ready one in list order drops instead. The fall sound plays only when something actually
        /// dropped.
        /// </summary>
        public void DropRandomTite()
        {
            Boolean dropped = false;

            //get random tite
            int titeIndex = ScreenManager.randomizer.Next(tites.Count);
            Stalactite candidate = tites[titeIndex];
            if (candidate.IsGrown && !candidate.IsFalling)
            {
                candidate.Drop();
                dropped = true;
            }
            else
            {
                //if the random tite is already falling, drop another random tite
                foreach(Stalactite tite_que in tites)
                {
                    if (tite_que.IsGrown && !tite_que.IsFalling)
                    {
                        tite_que.Drop();
                        dropped = true;
                        break;
                    }
                }
            }

            if (dropped)
            {
                AudioManager.PlaySound(AudioManager._Sound_Tite_Fall);    
            }       
        }

        /// <summary>
        /// Drops every grown stalactite without checking IsFalling, and plays the fall sound even
        /// when none are grown.
        /// </summary>
        public void DropAllTites()
        {
            foreach (Stalactite tite_que in tites)
            {
                if (tite_que.IsGrown)
                {
                    tite_que.Drop();
                }
            }

            AudioManager.PlaySound(AudioManager._Sound_Tite_Fall);
        }

        /// <summary>
        /// Both HUD methods go through the screen that is active at call time rather than the
        /// stored gameScreen.
        /// </summary>
        public void RemoveSplatterFromHUD()
        {
            splatterActive = false;
            ((GameScreen)this.screenManager.ActiveNonPopupScreen).HUD.RemoveCharacterFromHUD(HUDSplatter.id);
        }

        public void AddSplatterToHUD()
        {
            splatterActive = true;
            ((GameScreen)this.screenManager.ActiveNonPopupScreen).HUD.AddCharacterToHUD(HUDSplatter);
        }

        /// <summary>
        /// Places numberOfTites stalactites at height 80, side by side going left from 100 left of
        /// the head. With head X 1000 and cell width w they start at 900, 900 − w, 900 − 2w, and so
        /// on. Ids run from "tite0" upward, and each goes into MGSprites as well as the local list.
        /// </summary>
        public void GenerateTites()
        {
            for (int i = 0; i < numberOfTites; i++)
            {
                Stalactite tite = new Stalactite(this.screenManager, this.textureManager,
                                                 "tite" + i,
                                                 new Vector2(Position.X - 100 - (i * Stalactite._cellDimensions.X), 80),
                                                 1, 0, true, 0.7f);
                tites.Add(tite);
                this.gameScreen.MGSprites[tite.id] = tite;
            }
        }

        #region Constants
        //static members
        public static readonly string[] _textureFileNames = { "Textures\\Characters\\Bosses\\MedievalBoss\\OctoHead" };
        public static readonly Point _cellDimensions = new Point(499, 720);
        public static readonly int _framesPerRow  = 2;
        #endregion
    }
}
