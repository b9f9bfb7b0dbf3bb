/*
 * A boss statue that advances leftward in timed steps toward DestinationX and crumbles when the
 * ball character hits it. Update counts milliseconds while idle, starts a step with the Hobble
 * animation once StepDelay is reached, and hands each later frame of the step to processMovement.
 * processMovement rocks the sprite right, then left, and moves CorePosition to where it lands. A
 * collision from either direction ends any step and starts FallApart1. handleCompletedAnimation
 * then chains the breakup animations and, if the statue is still in the screen's MGSprites, calls
 * ResetStatue to send it back to StartingX walking again.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace BallDrop
{
    public class RomanStatue : Character
    {
        /// <summary>
        /// Sheet layout shared by both constructors: 240×460 pixel cells, four to a row, all from
        /// one texture.
        /// </summary>
        public static readonly String[] _textureFileNames = new String[] {"Textures\\Characters\\Bosses\\RomanBoss\\RomanStatue"};
        public static readonly Point _cellDimensions = new Point(240, 460);
        public static readonly int _framesPerRow = 4;

        /// <summary>
        /// Captured in init from the active non-popup screen; handleCompletedAnimation reads its
        /// MGSprites.
        /// </summary>
        GameScreen gameScreen = null;

        /// <summary>
        /// Milliseconds of idle time between steps; IncreaseSpeed shortens it.
        /// </summary>
        public int StepDelay = 1000;
        /// <summary>
        /// Left-hand stopping point; a step that ends at or left of it is snapped to it. Stays 0
        /// until a caller sets it.
        /// </summary>
        public float DestinationX;
        public float StartingX;

        public bool IsStepping = false;
        /// <summary>
        /// Resting spot for the current step: processMovement rocks the sprite around it and then
        /// moves it to where the step ends.
        /// </summary>
        public Vector2 CorePosition;

        /// <summary>
        /// atDestination halts stepping, whether the goal was reached or the statue was hit;
        /// bobbleBack says the step is still in its rightward phase; backX is that phase's reach in
        /// pixels; elapsedStepTime accumulates idle milliseconds.
        /// </summary>
        private bool atDestination = false;
        private bool bobbleBack = true;
        private int backX = 30;
        private float elapsedStepTime = 0;

        public RomanStatue(ScreenManager screenManager, TextureManager textureManager,
            String name, Vector2 Position, float scale, float rotation, bool collidable, float zIdx,
            string textureName, Point dimensions, string additionalConfig)
            : base(screenManager, textureManager, name, Position, scale, rotation, collidable, zIdx,
            _textureFileNames[0], _cellDimensions, _framesPerRow)
        {
            init();
        }

        public RomanStatue(ScreenManager screenManager, TextureManager textureManager,
           String name, Vector2 Position, float scale, float rotation, bool collidable, float zIdx)
            : base(screenManager, textureManager, name, Position, scale, rotation, collidable, zIdx,
            _textureFileNames[0], _cellDimensions, _framesPerRow)
        {
            init();
        }

        public override void init()
        {
            if (initializable)
            {
                applyPhysics = false;
                // The cast requires a GameScreen to be the active non-popup screen when the statue
                // is built.
                gameScreen = (GameScreen)screenManager.ActiveNonPopupScreen;
                // The build-time position becomes both the first step's core and the X that
                // ResetStatue returns to.
                CorePosition = Position;
                StartingX = CorePosition.X;

                // handleCompletedAnimation chains FallApart1, FallApart2 and Disappear in that
                // order and returns from Hobble to Standing.
                aSprite.AddAnimation(new Animation("Standing", 1, 1, 1000000000, _textureFileNames[0]));
                aSprite.AddAnimation(new Animation("Hobble", 2, 4, 200, _textureFileNames[0]));
                aSprite.AddAnimation(new Animation("FallApart1", 1, 1, 200, _textureFileNames[0]));
                aSprite.AddAnimation(new Animation("FallApart2", 5, 8, 200, _textureFileNames[0]));
                aSprite.AddAnimation(new Animation("Disappear", 8, 12, 200, _textureFileNames[0]));

                aSprite.PlayAnimation("Standing",this);
            }
        }

        public override bool handleIncomingCollision(GameScreen gameScreen, Vector2 resultingVelocity,
            Character incCharacter, string contactRegions)
        {
            return handleCollision(gameScreen,resultingVelocity,incCharacter,contactRegions);
        }

        public override void handleOutgoingCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, string contactRegions)
        {
            handleCollision(gameScreen, resultingVelocity, incCharacter, contactRegions);
        }

        /// <summary>
        /// Only a BallGuy has any effect: its velocity is reversed so it bounces off, and the
        /// statue stops stepping, turns non-collidable and starts breaking apart. Always returns
        /// false, which handleIncomingCollision passes on.
        /// </summary>
        public bool handleCollision(GameScreen gameScreen, Vector2 resultingVelocity,
            Character incCharacter, string contactRegions)
        {
            if (incCharacter is BallGuy)
            {
                incCharacter.Velocity = incCharacter.Velocity * -1;
                AudioManager.PlaySound(AudioManager._Sound_Statue_Fall_Apart);
                aSprite.PlayAnimation("FallApart1", false,this);
                Collidable = false;
                // Setting atDestination keeps Update from starting new steps while the breakup
                // plays.
                atDestination = true;
                IsStepping = false;
            }

            return false;
        }

        public override void handleAnimationFrameTrigger(string animationName) { }

        public override void handleCompletedAnimation(string animationName)
        {
            if (animationName.Equals("Hobble"))
                aSprite.PlayAnimation("Standing",this);
            else if (animationName.Equals("FallApart1"))
                aSprite.PlayAnimation("FallApart2", false,this);
            else if (animationName.Equals("FallApart2"))
                aSprite.PlayAnimation("Disappear", false,this);
            else if (animationName.Equals("Disappear"))
            {
                // The statue only comes back if it is still registered in the screen's MGSprites.
                if (gameScreen.MGSprites.ContainsKey(id))
                {
                    ResetStatue();
                }
            }
                
        }


        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            if (!atDestination)
            {

                // The timer only grows while idle and is zeroed as each step starts, so StepDelay
                // is a pause between steps, not a fixed period.
                if (elapsedStepTime >= StepDelay)
                {
                    IsStepping = true;
                    aSprite.PlayAnimation("Hobble", false,this);
                    elapsedStepTime = 0;
                }
                else if (IsStepping)
                {
                    // Checked before moving, so a statue already at or left of DestinationX snaps
                    // there instead of stepping.
                    if (CorePosition.X <= DestinationX)
                    {
                        CorePosition.X = DestinationX;
                        aSprite.position.X = DestinationX;
                        IsStepping = false;
                        atDestination = true;
                    }
                    else
                    {
                        processMovement();
                    }
                }
                else
                    elapsedStepTime += gameTime.ElapsedGameTime.Milliseconds;
            }
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        /// <summary>
        /// Moves the sprite 5 pixels per call: right until Position.X reaches CorePosition.X +
        /// backX, then left until it reaches CorePosition.X - 2 * backX, where the step ends. With
        /// backX 30 and the core at 1000, the sprite reaches 1030 in 6 calls, then 940 in 18,
        /// netting 60 pixels left. Progress is read from Position while aSprite.position is what
        /// moves.
        /// </summary>
        public void processMovement()
        {
            if (bobbleBack)
            {
                if (Position.X >= CorePosition.X + backX)
                {
                    bobbleBack = false;
                }
                else
                    aSprite.position.X += 5;
            }
            else
            {
                if (Position.X <= (CorePosition.X - backX * 2))
                {
                    AudioManager.PlaySound(AudioManager._Sound_Statue_Move);
                    IsStepping = false;
                    // The landing spot becomes the next core: from 1000 with DestinationX 900,
                    // cores go 940, then 880, which is snapped to 900.
                    CorePosition = Position;
                    bobbleBack = true;
                    if (CorePosition.X <= DestinationX)
                    {
                        CorePosition.X = DestinationX;
                        aSprite.position.X = DestinationX;
                        IsStepping = false;
                        atDestination = true;
                    }
                }
                else
                    aSprite.position.X -= 5;
            }
        }

        /// <summary>
        /// Shortens the idle pause by 100 ms per call, with no lower bound.
        /// </summary>
        public void IncreaseSpeed()
        {
            StepDelay -= 100;
        }

        /// <summary>
        /// IsStepping is set, so unless the leftover idle time already meets StepDelay, the next
        /// Update goes straight into processMovement.
        /// </summary>
        public void ResetStatue()
        {
            aSprite.position.X = StartingX;
            CorePosition.X = StartingX;
            IsStepping = true;
            atDestination = false;

            setCollidable(true);
            aSprite.PlayAnimation("Standing",this);
        }
    }
}
