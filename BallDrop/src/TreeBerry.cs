using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Xml.Serialization;

namespace BallDrop
{
    /// <summary>
    /// A berry grown by a TreeBranch. The branch puts it into MGSprites to drop it; it falls under
    /// gravity, kills the ball it lands on, splats on anything else and then takes itself out of
    /// MGSprites, ready for the branch to drop it again.
    /// </summary>
    public class TreeBerry : Character
    {
        public static readonly string[] _textureFileNames = { "Textures\\Characters\\Bosses\\TreeBoss\\TreeBerry" };
        public static readonly Point _cellDimensions = new Point(64, 64);
        public static readonly int _framesPerRow = 4;

        private GameScreen gameScreen;

        /// <summary>
        /// The id of the branch that dropped this berry, set by the branch on every drop.
        /// </summary>
        private string branchID;
        public string BranchID
        {
            get { return this.branchID; }
            set { this.branchID = value; }
        }

        /// <summary>
        /// Remembers the current animation so the Active setter can replay it with the other row
        /// of frames.
        /// </summary>
        private string activeAnimation = "Falling";

        private int activeVal;

        private bool isSplatting = false;

        private bool active = true;
        /// <summary>
        /// Follows its tree: while the tree cries the berry is inactive, drawn from the second row
        /// of frames (activeVal shifts every frame by one row of four) and harmless.
        /// </summary>
        public bool Active
        {
            get { return this.active; }
            set
            {
                this.active = value;
                this.isDeadly = value;
                if (value)
                    activeVal = 0;
                else
                    activeVal = _framesPerRow;

                updateActive();
            }
        }

        public TreeBerry(ScreenManager screenManager, TextureManager textureManager, string name, Vector2 Position, float scale, float rotation, bool collidable, float zIdx, string textureName, Point dimensions, string additionalConfig)
            : base(screenManager, textureManager, name, Position, scale, rotation, collidable, zIdx, _textureFileNames[0], _cellDimensions, _framesPerRow)
        {
            init();
        }

        public TreeBerry(ScreenManager screenManager, TextureManager textureManager, string name, Vector2 Position, float scale, float rotation, bool collidable, float zIdx)
            : base(screenManager, textureManager, name, Position, scale, rotation, collidable, zIdx, _textureFileNames[0], _cellDimensions, _framesPerRow)
        {
            init();
        }

        public override void init()
        {
            if (initializable)
            {
                if (screenManager.ActiveNonPopupScreen is GameScreen)
                    gameScreen = (GameScreen)screenManager.ActiveNonPopupScreen;

                // Not in MGSprites until the branch drops it, so it can be ready to fall from the
                // start.
                applyPhysics = true;
                aFixed = false;
                isDeadly = true;
                deathType = BallGuy.DeathType.berry;
                deathText = new string[] { "Berry-splatted by a crying tree...", "Watch out for falling fruit!" };

                addAnimations();
                aSprite.PlayAnimation("Falling", this);
            }
        }

        /// <summary>
        /// Frame 1 is the falling berry and frames 2 to 4 its splat; the inactive berry uses frames
        /// 5 to 8.
        /// </summary>
        private void addAnimations()
        {
            aSprite.AddAnimation(new Animation("Falling", 1 + activeVal, 1 + activeVal, 1000000000, _textureFileNames[0]));
            aSprite.AddAnimation(new Animation("Splat", 2 + activeVal, 4 + activeVal, 100, _textureFileNames[0]));
        }

        private void updateActive()
        {
            if (aSprite != null)
            {
                // AddAnimation replaces animations of the same name, so the current one is replayed
                // with the new frames.
                addAnimations();
                aSprite.PlayAnimation(activeAnimation, activeAnimation.Equals("Falling"), this);
            }
        }

        /// <summary>
        /// A berry that fell past the bottom of the world without hitting anything is taken out
        /// too, so it is not dropped again with the speed it had built up.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (!isSplatting && gameScreen != null)
            {
                float worldBottom = screenManager.GraphicsDevice.Viewport.Y + screenManager.GraphicsDevice.Viewport.Height;
                if (screenManager.Session != null && screenManager.Session.SelectedStageConfig != null)
                {
                    worldBottom = screenManager.Session.SelectedStageConfig._worldHeight;
                }

                if (Position.Y > worldBottom)
                {
                    removeBerry();
                }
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
        /// An active berry kills the ball it touches; any contact with something else splats it.
        /// An inactive berry passes through the ball. Returns false in every case, so nothing
        /// bounces off it.
        /// </summary>
        public bool handleCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, string contactRegions)
        {
            if (!isSplatting)
            {
                if (incCharacter is BallGuy)
                {
                    if (active)
                    {
                        BallGuy bGuy = (BallGuy)incCharacter;
                        bGuy.killCharacter(gameScreen, deathType, deathText);
                        Splat();
                    }
                }
                else
                {
                    Splat();
                }
            }
            return false;
        }

        /// <summary>
        /// Stops the berry where it is and turns off its collisions so it cannot hit twice.
        /// </summary>
        public void Splat()
        {
            isSplatting = true;
            applyPhysics = false;
            aFixed = true;
            Velocity = Vector2.Zero;
            this.setCollidable(false);
            aSprite.PlayAnimation("Splat", false, this);
            activeAnimation = "Splat";
        }

        /// <summary>
        /// Takes the berry out of MGSprites and makes it ready to fall again the next time its
        /// branch drops it. It goes back to active too: the branch only passes its state on to a
        /// berry that is in MGSprites, and marks a berry inactive again when it drops it while
        /// inactive.
        /// </summary>
        private void removeBerry()
        {
            if (gameScreen != null && gameScreen.MGSprites.ContainsKey(this.id))
            {
                gameScreen.MGSprites.Remove(this.id);
            }

            isSplatting = false;
            applyPhysics = true;
            aFixed = false;
            Velocity = Vector2.Zero;
            this.setCollidable(true);
            activeAnimation = "Falling";

            if (active)
            {
                aSprite.PlayAnimation("Falling", this);
            }
            else
            {
                // The setter replays activeAnimation with the active frames.
                Active = true;
            }
        }

        public override void handleAnimationFrameTrigger(string animationName)
        {

        }

        public override void handleCompletedAnimation(string animationName)
        {
            if (animationName.Equals("Splat"))
            {
                removeBerry();
            }
        }
    }
}
