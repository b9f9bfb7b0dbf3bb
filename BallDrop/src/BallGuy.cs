/*
 * Drives the player's ball character. It loads one sprite sheet per facing and per ending, turns
 * velocity into a facing animation on each update, and swaps in boost, win or death animations
 * when asked. Facing updates stop while a boost, win or death animation plays.
 * handleCompletedAnimation turns them back on after a boost, chains the boxing win sequence, and,
 * once an ending animation finishes, tells the active game screen a single time that the stage was
 * won or lost. Hazards cause deaths by calling killCharacter, while callers start boosts through
 * HandleBoost and wins through danceCharacter. init must run first, since it registers every
 * animation name these play.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace BallDrop
{
    public class BallGuy : Character
    {
        /// <summary>
        /// Index 0 is the sheet handed to the base constructor. Indexes 1–10 are the ten facings,
        /// each holding a normal and a boost animation. Indexes 11–20 hold the burn, evil burn,
        /// zap, pop, cannon, berry, smash, tite, hourglass and boxing animations. init picks sheets
        /// by index, so inserting or reordering names changes which animation uses which sheet.
        /// </summary>
        public static readonly string[] _textureFileNames = 
        { 
            "Textures\\Characters\\BallGuy\\ballGuy_Core",
            "Textures\\Characters\\BallGuy\\ballGuy_L",  //left
            "Textures\\Characters\\BallGuy\\ballGuy_D_L", //down-left
            "Textures\\Characters\\BallGuy\\ballGuy_DL",  //further down-left
            "Textures\\Characters\\BallGuy\\ballGuy_UL",  //further up-left
            "Textures\\Characters\\BallGuy\\ballGuy_U_L", //up-left
            "Textures\\Characters\\BallGuy\\ballGuy_U_R", //up-right
            "Textures\\Characters\\BallGuy\\ballGuy_UR",  //further up-right
            "Textures\\Characters\\BallGuy\\ballGuy_R",   //right
            "Textures\\Characters\\BallGuy\\ballGuy_DR",  //further down-right
            "Textures\\Characters\\BallGuy\\ballGuy_D_R", //down-right
            "Textures\\Characters\\BallGuy\\ballGuy_burn",
            "Textures\\Characters\\BallGuy\\ballGuy_burnEvil",
            "Textures\\Characters\\BallGuy\\ballGuy_zap",
            "Textures\\Characters\\BallGuy\\ballGuy_pop",
            "Textures\\Characters\\BallGuy\\ballGuy_cannon",
            "Textures\\Characters\\BallGuy\\ballGuy_berry",
            "Textures\\Characters\\BallGuy\\ballGuy_smash",
            "Textures\\Characters\\BallGuy\\ballGuy_tite",
            "Textures\\Characters\\BallGuy\\ballguy_hourglass",//hourglass
            "Textures\\Characters\\BallGuy\\ballguy_boxing"    //boxing
        };

        /// <summary>
        /// Frame cell size and frames per row of these sheets; both constructors pass them to the
        /// base.
        /// </summary>
        public static readonly Point _cellDimensions = new Point(130, 130);
        public static readonly int _framesPerRow = 4;
        /// <summary>
        /// Per-axis speed that must be exceeded before Update counts movement on that axis. A
        /// component between -10 and 10 inclusive counts as no movement on that axis.
        /// </summary>
        private int dirThreshold = 10;
        /// <summary>
        /// Facing name last started by Update, so the same facing is not started again every
        /// update. It starts empty, so the first non-empty facing always plays.
        /// </summary>
        private string prevDir = "";
        /// <summary>
        /// True while Update may pick facings from velocity. HandleBoost, danceCharacter and the
        /// three-argument killCharacter clear it, and only completion of a boost animation sets it
        /// again.
        /// </summary>
        private bool updateDir = true;
        /// <summary>
        /// Side ("L" or "R") of the last horizontal movement Update saw, appended to a purely
        /// vertical facing; starts at right.
        /// </summary>
        private string prevHorStr = "R";
        /// <summary>
        /// Makes the stage-death trigger in handleCompletedAnimation fire at most once, even if
        /// more animations complete afterwards.
        /// </summary>
        private bool isDeadDone = false;
        /// <summary>
        /// Set by killCharacter. It blocks boosts and makes the next completion that reaches the
        /// final branch of handleCompletedAnimation report a stage death.
        /// </summary>
        private bool isDead = false;

        /// <summary>
        /// Makes the stage-complete trigger fire at most once.
        /// </summary>
        private bool isWinDone = false;
        /// <summary>
        /// Set by danceCharacter. It blocks boosts and makes the win animation's completion report
        /// stage complete.
        /// </summary>
        private bool isWinning = false;
        /// <summary>
        /// Plain accessors: setting IsDead or IsWinning here changes only the flag, without the
        /// aFixed, collision, animation or sound changes that killCharacter and danceCharacter
        /// apply.
        /// </summary>
        public bool IsDead
        {
            get { return isDead; }
            set { isDead = value; }
        }
        public bool IsWinning
        {
            get { return isWinning; }
            set { isWinning = value; }
        }

        /// <summary>
        /// Hop state for the boxing cheer. bounce starts a hop, Update drives it through
        /// handleBounceUpdate while facing updates are off, and stopBounce ends it.
        /// </summary>
        private bool isBouncing = false;
        /// <summary>
        /// With maxCheer at 3, the held both-hands pose alternates with three cheers before the
        /// final pose.
        /// </summary>
        private int cheerCount = 0;
        private int maxCheer = 3;
        /// <summary>
        /// False while rising, true while falling back toward origPos.
        /// </summary>
        private bool bounceDirDown = false;
        /// <summary>
        /// Position captured when a hop starts; the fall ends there and stopBounce restores its Y.
        /// </summary>
        private Vector2 origPos = new Vector2();
        /// <summary>
        /// Bounce height and bounceSpeed are in the same units as Position: the hop rises up to 16
        /// above origPos.Y in steps of 2 per update.
        /// </summary>
        private float bounceHeight = 16;
        private float bounceSpeed = 2.0f;

        /// <summary>
        /// Side that straight up or down boosts lean toward. Only HandleBoost updates it, from the
        /// boost's direction, separately from prevHorStr, which Update keeps from velocity.
        /// </summary>
        private Direction prevHor = Direction.Right;
        /// <summary>
        /// Both constructors always build on sheet 0 with this class's cell size and frames per
        /// row, whatever texture name, dimensions or config is passed.
        /// </summary>
        public BallGuy(ScreenManager screenManager, TextureManager textureManager, string name, Vector2 Position, float scale,
                        float rotation, bool collidable, float zIdx, string textureName, Point dimensions, string additionalConfig)
            : base(screenManager, textureManager, name, Position, scale, rotation, collidable, zIdx, _textureFileNames[0], BallGuy._cellDimensions, BallGuy._framesPerRow)
        {
        }

        public BallGuy(ScreenManager screenManager, TextureManager textureManager, string name, Vector2 Position, float scale,
                        float rotation, bool collidable, float zIdx)
            : base(screenManager, textureManager, name, Position, scale, rotation, collidable, zIdx, _textureFileNames[0], BallGuy._cellDimensions, BallGuy._framesPerRow)
        {
        }


        /// <summary>
        /// Loads every sheet, then registers each animation by name against its sheet. Update,
        /// HandleBoost, danceCharacter and killCharacter play these names, so renaming one here
        /// requires the same change there.
        /// </summary>
        public override void init()
        {
            //Load ball guy texture
            foreach (string _textureFileName in _textureFileNames)
            {
                textureManager.LoadTexture(_textureFileName);
            }

            //BallGuy animations
            aSprite.AddAnimation(
                new Animation("Left", 1, 4, 100,
                BallGuy._textureFileNames[1]));

            aSprite.AddAnimation(
                new Animation("Left_Boost", 5, 8, 100,
                    BallGuy._textureFileNames[1]));

            aSprite.AddAnimation(
                new Animation("Down_L", 1, 4, 100,
                    BallGuy._textureFileNames[2]));

            aSprite.AddAnimation(
                new Animation("Down_L_Boost", 5, 8, 100,
                BallGuy._textureFileNames[2]));

            aSprite.AddAnimation(
                new Animation("DownLeft", 1, 4, 100,
                BallGuy._textureFileNames[3]));

            aSprite.AddAnimation(
                new Animation("DownLeft_Boost", 5, 8, 100,
                BallGuy._textureFileNames[3]));

            aSprite.AddAnimation(
                new Animation("UpLeft", 1, 4, 100,
                BallGuy._textureFileNames[4]));

            aSprite.AddAnimation(
                new Animation("UpLeft_Boost", 5, 8, 100,
                BallGuy._textureFileNames[4]));

            aSprite.AddAnimation(
                new Animation("Up_L", 1, 4, 100,
                BallGuy._textureFileNames[5]));

            aSprite.AddAnimation(
                new Animation("Up_L_Boost", 5, 8, 100,
                BallGuy._textureFileNames[5]));

            aSprite.AddAnimation(
                new Animation("Up_R", 1, 4, 100,
                BallGuy._textureFileNames[6]));

            aSprite.AddAnimation(
                new Animation("Up_R_Boost", 5, 8, 100,
                BallGuy._textureFileNames[6]));


            aSprite.AddAnimation(
                new Animation("UpRight", 1, 4, 100,
                BallGuy._textureFileNames[7]));

            aSprite.AddAnimation(
                new Animation("UpRight_Boost", 5, 8, 100,
                BallGuy._textureFileNames[7]));

            aSprite.AddAnimation(
                new Animation("Right", 1, 4, 100,
                    BallGuy._textureFileNames[8]));

            aSprite.AddAnimation(
                new Animation("Right_Boost", 5, 8, 100,
                    BallGuy._textureFileNames[8]));

            aSprite.AddAnimation(
                new Animation("DownRight", 1, 4, 100,
                BallGuy._textureFileNames[9]));

            aSprite.AddAnimation(
                new Animation("DownRight_Boost", 5, 8, 100,
                BallGuy._textureFileNames[9]));

            aSprite.AddAnimation(
                new Animation("Down_R", 1, 4, 100,
                BallGuy._textureFileNames[10]));

            aSprite.AddAnimation(
                new Animation("Down_R_Boost", 5, 8, 100,
                BallGuy._textureFileNames[10]));

            // One death animation per DeathType that killCharacter plays. Frame counts and timing
            // vary, and completing one is what reports the stage death.
            aSprite.AddAnimation(
                new Animation("BurninMan", 1, 12, 100,
                BallGuy._textureFileNames[11]));

            aSprite.AddAnimation(
                new Animation("EvilBurninMan", 1, 12, 100,
                BallGuy._textureFileNames[12]));

            aSprite.AddAnimation(
                new Animation("ElectroMan", 1, 12, 200,
                BallGuy._textureFileNames[13]));

            aSprite.AddAnimation(
                new Animation("PoppedMan", 1, 10, 150,
                BallGuy._textureFileNames[14]));

            aSprite.AddAnimation(
                new Animation("CannonMan", 1, 16, 100,
                BallGuy._textureFileNames[15]));

            aSprite.AddAnimation(
                new Animation("BerryMan", 1, 12, 200,
                BallGuy._textureFileNames[16]));

            aSprite.AddAnimation(
                new Animation("SmashMan", 1, 16, 200,
                BallGuy._textureFileNames[17]));

            aSprite.AddAnimation(
                new Animation("TiteMan", 1, 16, 200,
                BallGuy._textureFileNames[18]));

            // Win animation for non-boss stages; its completion reports stage complete.
            aSprite.AddAnimation(
                new Animation("HourglassMan", 1, 13, 100,
                BallGuy._textureFileNames[19]));

            // Boxing win sequence on one sheet: raise hands (frames 1–7), a held frame 7, cheer
            // (frames 7–10) and a final one-frame pose. handleCompletedAnimation chains them, and
            // only completion of BoxingMan_Complete falls through to report the win.
            aSprite.AddAnimation(
                new Animation("BoxingMan_Raise_Hands", 1, 7, 100,
                BallGuy._textureFileNames[20]));

            aSprite.AddAnimation(
                new Animation("BoxingMan_Both_Hands", 7, 7, 500,
                BallGuy._textureFileNames[20]));

            aSprite.AddAnimation(
                new Animation("BoxingMan_Cheer", 7, 10, 100,
                BallGuy._textureFileNames[20]));

            aSprite.AddAnimation(
                new Animation("BoxingMan_Complete", 7, 7, 1,
                BallGuy._textureFileNames[20]));

            //Play first animation
            aSprite.PlayAnimation("Right", true, this, -1);

            return;
        }

        /// <summary>
        /// BallGuy reacts to no collision itself: incoming contacts always answer true and outgoing
        /// ones are ignored. Deaths come from the other character's handler calling killCharacter.
        /// </summary>
        public override bool handleIncomingCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, string contactRegions)
        {
            return handleCollision(gameScreen, resultingVelocity, incCharacter, contactRegions);
        }
        public override void handleOutgoingCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, string contactRegions)
        {
            return; 
        }

        public bool handleCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, string contactRegions)
        {
            return true;
        }

        /// <summary>
        /// Facing is chosen only while updateDir is true. Otherwise, as during a win, any running
        /// cheer hop is advanced. base.Update runs in every case.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            if (updateDir)
            {
                //updates the direction the ballguy should be animated in based on its velocity only
                //if the velocity is above the threshold
                string newDir = "";
                // The vertical part comes first, then the horizontal, giving names such as
                // "UpRight" that match the registered animations. Example: velocity (15, -20)
                // gives "Up" then "Right", so "UpRight", and records "R".
                if (Velocity.Y < -dirThreshold)
                {
                    //up
                    newDir += "Up";
                }
                else if (Velocity.Y > dirThreshold)
                {
                    newDir += "Down";
                }

                if (Velocity.X > dirThreshold)
                {
                    //right
                    newDir += "Right";
                    prevHorStr = "R";
                }
                else if (Velocity.X < -dirThreshold)
                {
                    //left
                    newDir += "Left";
                    prevHorStr = "L";
                }

                // Only left- and right-leaning up and down sheets exist, so a purely vertical
                // result borrows the last horizontal side. Example: velocity (3, 20) after last
                // moving right gives "Down_R".
                if (newDir.Equals("Up") || newDir.Equals("Down"))
                {
                    newDir += "_" + prevHorStr;
                }

                // Empty means both axes are within the threshold, so the current facing is kept.
                if (!newDir.Equals(string.Empty) && !newDir.Equals(prevDir))
                {
                    aSprite.PlayAnimation(newDir, this);
                    prevDir = newDir;
                }
            }
            else if (isBouncing)
            {
                handleBounceUpdate();
            }
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public override void handleAnimationFrameTrigger(String animationName) { }
        /// <summary>
        /// Completion of any boost animation hands facing back to Update, which then picks a facing
        /// from the velocity the boost left. The boxing branches chain the win sequence, and any
        /// other completion is checked against the win and death flags.
        /// </summary>
        public override void handleCompletedAnimation(String animationName)
        {
            if (animationName.Equals("Up_L_Boost"))
            {
                updateDir = true;
            }
            else if (animationName.Equals("Up_R_Boost"))
            {
                updateDir = true;
            }
            else if (animationName.Equals("Down_R_Boost"))
            {
                updateDir = true;
            }
            else if (animationName.Equals("Down_L_Boost"))
            {
                updateDir = true;
            }
            else if (animationName.Equals("UpLeft_Boost"))
            {
                updateDir = true;
            }
            else if (animationName.Equals("Left_Boost"))
            {
                updateDir = true;
            }
            else if (animationName.Equals("DownLeft_Boost"))
            {
                updateDir = true;
            }
            else if (animationName.Equals("UpRight_Boost"))
            {
                updateDir = true;
            }
            else if (animationName.Equals("Right_Boost"))
            {
                updateDir = true;
            }
            else if (animationName.Equals("DownRight_Boost"))
            {
                updateDir = true;
            }
            else if (animationName.Equals("BoxingMan_Raise_Hands"))
            {
                // Raised hands lead into the held both-hands pose, which then alternates with
                // cheers.
                aSprite.PlayAnimation("BoxingMan_Both_Hands", false, this, -1);
            }
            else if (animationName.Equals("BoxingMan_Cheer"))
            {
                // Each finished cheer starts one hop before returning to the held pose.
                bounce();
                aSprite.PlayAnimation("BoxingMan_Both_Hands", false, this, -1);

            }
            else if (animationName.Equals("BoxingMan_Both_Hands"))
            {
                // cheerCount goes 0→1→2→3 over three cheers. The fourth time the held pose ends it
                // is 3, so it resets to 0 and the final pose plays.
                if (cheerCount < maxCheer)
                {
                    cheerCount++;
                    aSprite.PlayAnimation("BoxingMan_Cheer", false, this, -1);
                }
                else
                {
                    cheerCount = 0;
                    aSprite.PlayAnimation("BoxingMan_Complete", false, this, -1);
                }
            }
            else
            {
                // Reached when a death, hourglass or final boxing animation ends, and by any other
                // completion not named above. The flags decide whether anything happens, and the
                // Done flags keep each trigger to one call.
                if (isWinning && !isWinDone)
                {
                    screenManager.ActiveGameScreen.triggerStageComplete();
                    isWinDone = true;
                }
                if (isDead && !isDeadDone)
                {
                    screenManager.ActiveGameScreen.triggerStageDeath();
                    isDeadDone = true;
                }
            }
        }

        /// <summary>
        /// Starts a hop from the current position; called once per finished cheer.
        /// </summary>
        private void bounce()
        {
            isBouncing = true;
            bounceDirDown = false;
            origPos = this.Position;
        }

        /// <summary>
        /// Sets Y back to exactly origPos.Y in case the last step went past it.
        /// </summary>
        private void stopBounce()
        {
            this.aSprite.position.Y = origPos.Y;
            bounceDirDown = false;
            isBouncing = false;
        }

        /// <summary>
        /// Rising moves the sprite up (smaller Y) by bounceSpeed each update until Position.Y is no
        /// longer above origPos.Y minus bounceHeight. Falling then moves it down until Position.Y
        /// reaches origPos.Y, and stopBounce ends the hop. X is never touched.
        /// </summary>
        private void handleBounceUpdate()
        {
            if(bounceDirDown)
            {
                if(this.Position.Y < origPos.Y)
                {
                    this.aSprite.position.Y += bounceSpeed;
                }
                else
                {
                    stopBounce();
                }
            }
            else
            { 
                if(this.Position.Y > origPos.Y - bounceHeight)
                {
                    this.aSprite.position.Y -= bounceSpeed;
                }
                else
                {
                    bounceDirDown = true;
                }
            }
        }

        /// <summary>
        /// Ignored once dead or winning. The boost is added to the current velocity, so it combines
        /// with existing motion. The boost animation follows the boost's own direction, not the
        /// resulting velocity, and facing updates stay off until it completes.
        /// </summary>
        public void HandleBoost(Vector2 newVelocity)
        {
            if (!isDead && !isWinning)
            {
                //apply boost
                this.aSprite.Velocity += newVelocity;
                updateDir = false;
                AudioManager.PlaySound(AudioManager._Sound_Rocket_Boost);

                Direction dir = DirectionHelper.GetDirection(newVelocity);

                switch (dir)
                {
                    // A straight up or down boost has no side of its own, so it leans toward the
                    // side of the last sideways or diagonal boost, or right if there was none.
                    case Direction.Up://left or right
                        if (prevHor == Direction.Left)
                        {
                            aSprite.PlayAnimation("Up_L_Boost", false, this);
                        }
                        else
                        {
                            aSprite.PlayAnimation("Up_R_Boost", false, this);
                        }
                        break;
                    case Direction.Down: //left or right
                        if (prevHor == Direction.Left)
                        {
                            aSprite.PlayAnimation("Down_L_Boost", false, this);
                        }
                        else
                        {
                            aSprite.PlayAnimation("Down_R_Boost", false, this);
                        }
                        break;
                    // Diagonal and sideways boosts record the side that later straight vertical
                    // boosts lean toward.
                    case Direction.UpLeft:
                        aSprite.PlayAnimation("UpLeft_Boost", false, this);
                        prevHor = Direction.Left;
                        break;
                    case Direction.Left:
                        aSprite.PlayAnimation("Left_Boost", false, this);
                        prevHor = Direction.Left;
                        break;
                    case Direction.DownLeft:
                        aSprite.PlayAnimation("DownLeft_Boost", false, this);
                        prevHor = Direction.Left;
                        break;
                    case Direction.UpRight:
                        aSprite.PlayAnimation("UpRight_Boost", false, this);
                        prevHor = Direction.Right;
                        break;
                    case Direction.Right:
                        aSprite.PlayAnimation("Right_Boost", false, this);
                        prevHor = Direction.Right;
                        break;
                    case Direction.DownRight:
                        aSprite.PlayAnimation("DownRight_Boost", false, this);
                        prevHor = Direction.Right;
                        break;
                }


            }
        }

        /// <summary>
        /// Sets aFixed, turns off collisions and facing updates, and marks the character winning,
        /// so boosts are refused and stage complete is reported when the win animation ends. Boss
        /// stages get the boxing sequence; others get the hourglass.
        /// </summary>
        public void danceCharacter(GameScreen gameScreen, bool boss)
        {
            this.aFixed = true;
            this.Collidable = false;
            isWinning = true;
            updateDir = false;
            if (boss)
            {
                aSprite.PlayAnimation("BoxingMan_Raise_Hands", false, this, -1);
                AudioManager.PlaySound(AudioManager._Sound_BallGuy_Boxing);
            }
            else
            {
                aSprite.PlayAnimation("HourglassMan", false, this, -1);
                AudioManager.PlaySound(AudioManager._Sound_BallGuy_Hourglass);
            }
        }

        /// <summary>
        /// Acts only on DeathType.burn; any other type leaves the character unchanged. Unlike the
        /// three-argument form, it plays no sound and changes neither updateDir nor deathText.
        /// </summary>
        public void killCharacter(GameScreen gameScreen, DeathType type)
        {
            if (type.Equals(DeathType.burn))
            {
                this.aFixed = true;
                this.Collidable = false;
                isDead = true;
                aSprite.PlayAnimation("BurninMan", false, this, -1);
            }
        }

        /// <summary>
        /// Applies the shared death state for every type, including none, before choosing the sound
        /// and animation. The death text is stored only for types that play an animation.
        /// </summary>
        public void killCharacter(GameScreen gameScreen, DeathType type, string[] deathText)
        {
            this.aFixed = true;
            this.Collidable = false;
            isDead = true;
            updateDir = false;

            switch (type)
            {
                case DeathType.burn:
                    AudioManager.PlaySound(AudioManager._Sound_Burn);
                    this.deathText = deathText;
                    aSprite.PlayAnimation("BurninMan", false, this, -1);
                    break;
                case DeathType.pop:
                    AudioManager.PlaySound(AudioManager._Sound_Pop);
                    this.deathText = deathText;
                    aSprite.PlayAnimation("PoppedMan", false, this, -1);
                    break;
                case DeathType.electric:
                    AudioManager.PlaySound(AudioManager._Sound_Electric);
                    this.deathText = deathText;
                    aSprite.PlayAnimation("ElectroMan", false, this, -1);
                    break;
                case DeathType.cannon:
                    AudioManager.PlaySound(AudioManager._Sound_Gulp_Explode);
                    this.deathText = deathText;
                    aSprite.PlayAnimation("CannonMan", false, this, -1);
                    break;
                case DeathType.evilburn:
                    AudioManager.PlaySound(AudioManager._Sound_Burn);
                    this.deathText = deathText;
                    aSprite.PlayAnimation("EvilBurninMan", false, this, -1);
                    break;
                case DeathType.berry:
                    AudioManager.PlaySound(AudioManager._Sound_Splat);
                    this.deathText = deathText;
                    aSprite.PlayAnimation("BerryMan", false, this, -1);
                    break;
                case DeathType.tite:
                    AudioManager.PlaySound(AudioManager._Sound_Dizzy);
                    this.deathText = deathText;
                    aSprite.PlayAnimation("TiteMan", false, this, -1);
                    break;
                case DeathType.smash:
                    AudioManager.PlaySound(AudioManager._Sound_Splat);
                    this.deathText = deathText;
                    aSprite.PlayAnimation("SmashMan", false, this, -1);
                    // Smash also moves the character to a Y of 555, keeping its X.
                    this.Position = new Vector2(this.Position.X, 555);
                    break;
                // Leaves the character fixed, non-collidable and marked dead, with no sound or
                // animation. The death is reported only when some later completion reaches the
                // final branch of handleCompletedAnimation.
                case DeathType.none:
                    break;
                // All nine DeathType members have their own case, so this catches only values
                // outside the enum, which get the burn death.
                default:
                    AudioManager.PlaySound(AudioManager._Sound_Burn);
                    this.deathText = deathText;
                    aSprite.PlayAnimation("BurninMan", false, this, -1);
                    break;
            }
        }

        /// <summary>
        /// Death kinds killCharacter tells apart. Hazards such as EvilFireball and Stalactite keep
        /// one in their deathType field and pass it in when they hit the character.
        /// </summary>
        public enum DeathType { none, burn, pop, electric, cannon, berry, tite, smash, evilburn };
    }
}
