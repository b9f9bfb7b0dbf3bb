/*
 * Runs a tree branch that grows a berry and drops it, again and again, while swaying around the
 * point where it was placed. Completed animations move the branch through the stages Empty, Grow1,
 * Grow2, Grow3 and Holding. When Holding ends, dropBerry puts the branch's single TreeBerry into
 * the game screen's MGSprites and the cycle starts again at Empty. Active picks which set of
 * frames the stages use and is passed on to the berry, while DropTime sets how long Holding lasts.
 * init creates the animations and the berry that dropBerry and updateActive rely on.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Xml.Serialization;

namespace BallDrop
{
    public class TreeBranch : Character
    {
        public static readonly string[] _textureFileNames = { "Textures\\Characters\\Bosses\\TreeBoss\\TreeBranch" };
        public static readonly Point _cellDimensions = new Point(260, 390);
        /// <summary>
        /// Also used as the frame offset for an inactive branch.
        /// </summary>
        public static readonly int _framesPerRow = 5;

        /// <summary>
        /// Centre of the sway; bounceALittle keeps the branch near this point within maxBounceX and
        /// maxBounceY.
        /// </summary>
        public Vector2 originalPosition;

        /// <summary>
        /// Null unless a GameScreen was the active non-popup screen when the branch was built.
        /// </summary>
        private GameScreen gameScreen;

        /// <summary>
        /// Stage currently shown, so updateActive can replay the same stage after switching frame
        /// sets.
        /// </summary>
        private string activeAnimation = "Empty";

        /// <summary>
        /// Frame offset: 0 when active and _framesPerRow (5) when inactive, so an inactive branch's
        /// Empty stage uses frame 6 instead of 1.
        /// </summary>
        private int activeVal;

        private bool active = true;
        public bool Active
        {
            get { return this.active; }
            set
            {
                this.active = value;
                // If the sprite does not exist yet, updateActive does nothing, and init applies
                // the recorded offset later.
                if (value)
                    activeVal = 0;
                else
                    activeVal = _framesPerRow;

                updateActive();
            }
        }

        private TreeBerry berry;

        /// <summary>
        /// Duration passed to the Holding stage; every other stage uses 1000.
        /// </summary>
        private int dropTime = 5000;
        public int DropTime
        {
            get { return this.dropTime; }
            set
            {
                this.dropTime = value;
                updateDropTime();
            }
        }
        public int maxBounceX = 15;
        public int maxBounceY = 3;

        public float bounceSpeed = 0.5f;
        private bool leftToRight = true;
        private bool topToBottom = true;

        public TreeBranch(ScreenManager screenManager, TextureManager textureManager, string name, Vector2 Position, float scale, float rotation, bool collidable, float zIdx, string textureName, Point dimensions, string additionalConfig)
            : base(screenManager, textureManager, name, Position, scale, rotation, collidable, zIdx, _textureFileNames[0], _cellDimensions, _framesPerRow)
        {
            if (screenManager.ActiveNonPopupScreen is GameScreen)
                gameScreen = (GameScreen)screenManager.ActiveNonPopupScreen;

            // Read after the base constructor has set Position.
            originalPosition = this.Position;
        }

        public TreeBranch(ScreenManager screenManager, TextureManager textureManager, string name, Vector2 Position, float scale, float rotation, bool collidable, float zIdx)
            : base(screenManager, textureManager, name, Position, scale, rotation, collidable, zIdx, _textureFileNames[0], _cellDimensions, _framesPerRow)
        {
            if (screenManager.ActiveNonPopupScreen is GameScreen)
                gameScreen = (GameScreen)screenManager.ActiveNonPopupScreen;

            originalPosition = this.Position;
        }

        public override void init()
        {
            // Each stage is given one frame number twice, shifted by activeVal. Its duration alone
            // decides how long it shows before handleCompletedAnimation moves on.
            aSprite.AddAnimation(new Animation("Empty", 1 + activeVal, 1 + activeVal, 1000, _textureFileNames[0]));
            aSprite.AddAnimation(new Animation("Grow1", 2 + activeVal, 2 + activeVal, 1000, _textureFileNames[0]));
            aSprite.AddAnimation(new Animation("Grow2", 3 + activeVal, 3 + activeVal, 1000, _textureFileNames[0]));
            aSprite.AddAnimation(new Animation("Grow3", 4 + activeVal, 4 + activeVal, 1000, _textureFileNames[0]));
            aSprite.AddAnimation(new Animation("Holding", 5 + activeVal, 5 + activeVal, dropTime, _textureFileNames[0]));
            aSprite.PlayAnimation("Empty", false, this);

            // One berry is created here and reused for every drop. Its id is the branch id plus
            // "Berry", and that is how updateActive finds it in MGSprites. Its start point, 10
            // right of and 90 below the branch, matches the drop point in dropBerry.
            berry = new TreeBerry(screenManager, textureManager, id + "Berry", new Vector2(this.Position.X + 10, this.Position.Y + 90), 1.0f, 0, true, .7f);
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // The base update runs first, then the sway moves the branch.
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            bounceALittle();
        }

        public void bounceALittle()
        {
            // Each axis moves by bounceSpeed per call toward its bound; on the call that finds the
            // bound reached, it only flips direction and stays put. With bounceSpeed 0.5 and
            // maxBounceX 15, X climbs from the origin to +15 in 30 calls, pauses for one call,
            // then heads down toward -15. Y does the same within 3, taking 6 calls from the origin
            // to +3.
            float newX = Position.X;
            float newY = Position.Y;
            if (leftToRight)
            {
                if (Position.X >= originalPosition.X + maxBounceX)
                {
                    leftToRight = false;
                }
                else
                {
                    newX = Position.X + bounceSpeed;
                }
            }
            else
            {
                if (Position.X <= originalPosition.X - maxBounceX)
                {
                    leftToRight = true;
                }
                else
                {
                    newX = Position.X - bounceSpeed;
                }
            }

            if (topToBottom)
            {
                if (Position.Y >= originalPosition.Y + maxBounceY)
                {
                    topToBottom = false;
                }
                else
                {
                    newY = Position.Y + bounceSpeed;
                }
            }
            else
            {
                if (Position.Y <= originalPosition.Y - maxBounceY)
                {
                    topToBottom = true;
                }
                else
                {
                    newY = Position.Y - bounceSpeed;
                }
            }

            this.Position = new Vector2(newX, newY);
        }

        private void updateActive()
        {
            if (aSprite != null)
            {
                // The five stages are added again under the same names with the new activeVal
                // offset. The current stage is then replayed so the change shows at once.
                aSprite.AddAnimation(new Animation("Empty", 1 + activeVal, 1 + activeVal, 1000, _textureFileNames[0]));
                aSprite.AddAnimation(new Animation("Grow1", 2 + activeVal, 2 + activeVal, 1000, _textureFileNames[0]));
                aSprite.AddAnimation(new Animation("Grow2", 3 + activeVal, 3 + activeVal, 1000, _textureFileNames[0]));
                aSprite.AddAnimation(new Animation("Grow3", 4 + activeVal, 4 + activeVal, 1000, _textureFileNames[0]));
                aSprite.AddAnimation(new Animation("Holding", 5 + activeVal, 5 + activeVal, dropTime, _textureFileNames[0]));
                aSprite.PlayAnimation(activeAnimation, false, this);

                // The berry only receives the flag while it is in MGSprites; dropBerry checks
                // active again when it puts the berry back.
                if (gameScreen.MGSprites.ContainsKey(berry.id))
                {
                    ((TreeBerry)gameScreen.MGSprites[berry.id]).Active = active;
                }
            }
        }

        private void updateDropTime()
        {
            // Holding is the only stage that uses dropTime, so it is the only one added again.
            aSprite.AddAnimation(new Animation("Holding", 5 + activeVal, 5 + activeVal, dropTime, _textureFileNames[0]));
        }

        private void dropBerry()
        {
            // The drop point follows the branch's current swayed position, not originalPosition.
            berry.Position = new Vector2(this.Position.X + 10, this.Position.Y + 90);
            berry.BranchID = this.id;
            // The same berry instance goes in under its fixed id each time, and it learns which
            // branch dropped it.
            gameScreen.MGSprites[berry.id] = berry;

            AudioManager.PlaySound(AudioManager._Sound_Berry_Drop);

            // Restarts the cycle at Empty and records that stage for updateActive.
            aSprite.PlayAnimation("Empty", false, this);
            activeAnimation = "Empty";

            // An inactive branch still drops its berry, but the berry is marked inactive.
            if (!active)
            {
                berry.Active = false;
            }
        }

        public override bool handleIncomingCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, string contactRegions)
        {
            // Nothing that collides with a branch affects it, and the result is false for every
            // character.
            return false;
        }

        public override void handleOutgoingCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, string contactRegions)
        {

        }

        public override void handleAnimationFrameTrigger(string animationName)
        {

        }

        public override void handleCompletedAnimation(string animationName)
        {
            // Each completed stage starts the next one; any other name, Holding included, drops
            // the berry.
            if (animationName.Equals("Empty"))
            {
                aSprite.PlayAnimation("Grow1", false, this);
                activeAnimation = "Grow1";
            }
            else if (animationName.Equals("Grow1"))
            {
                aSprite.PlayAnimation("Grow2", false, this);
                activeAnimation = "Grow2";
            }
            else if (animationName.Equals("Grow2"))
            {
                aSprite.PlayAnimation("Grow3", false, this);
                activeAnimation = "Grow3";
            }
            else if (animationName.Equals("Grow3"))
            {
                aSprite.PlayAnimation("Holding", false, this);
                activeAnimation = "Holding";
            }
            else
            {
                dropBerry();
            }

        }
    }
}
