using System;
using BallDrop;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


namespace BallDrop
{
    /// <summary>
    /// Fixed stick of dynamite. The ball's first touch lights the fuse; when the fuse has burnt
    /// down it explodes, throwing the ball away from it if the ball is within Size pixels, and
    /// then takes itself off the screen.
    /// </summary>
    public class Dynamite : Character
    {
        public static readonly string[] _textureFileNames = new string[] { "Textures\\Characters\\dynamite" };
        public static readonly Point _cellDimensions = new Point(64, 128);
        public static readonly int _framesPerRow = 4;

        /// <summary>
        /// How far, in pixels, the blast reaches past the edges of the dynamite. Set with
        /// "size=" in the stage config.
        /// </summary>
        public int Size = 50;

        /// <summary>
        /// The speed the blast adds to the ball, pointing from the dynamite's centre to the ball's.
        /// Set with "strength=" in the stage config.
        /// </summary>
        public int Strength = 100;

        private GameScreen gameScreen;
        private bool isLit = false;
        private bool hasExploded = false;

        #region ** Constructors **

        //constructors
        public Dynamite(ScreenManager screenManager, TextureManager textureManager, String name, Vector2 Position,
                    float scale, float rotation, bool collidable, float zIdx, String textureName, Point dimensions, String additionalConfig)
            : base(screenManager, textureManager, name, Position, scale, rotation, collidable, zIdx, _textureFileNames[0], _cellDimensions, _framesPerRow)
        {
            //parse the config
            if (additionalConfig != null)
            {
                string[] configSetting = additionalConfig.Split(';');

                foreach (string config in configSetting)
                {
                    // Keys are matched lower-cased; a value that is missing or not a number keeps
                    // the default.
                    string loweredConfig = config.ToLower();
                    if (loweredConfig.StartsWith("size"))
                    {
                        string[] split = loweredConfig.Split('=');
                        if (split.Length > 1)
                        {
                            int size;
                            if (int.TryParse(split[1], out size))
                            {
                                this.Size = size;
                            }
                        }
                    }
                    else if (loweredConfig.StartsWith("strength"))
                    {
                        string[] split = loweredConfig.Split('=');
                        if (split.Length > 1)
                        {
                            int strength;
                            if (int.TryParse(split[1], out strength))
                            {
                                this.Strength = strength;
                            }
                        }
                    }
                }
            }

            init();
        }

        public Dynamite(ScreenManager screenManager, TextureManager textureManager, String name, Vector2 Position,
                    float scale, float rotation, bool collidable, float zIdx)
            : base(screenManager, textureManager, name, Position, scale, rotation, collidable, zIdx, _textureFileNames[0], _cellDimensions, _framesPerRow)
        {
            init();
        }

        public override void init()
        {
            if (initializable)
            {
                this.aFixed = true;
                this.applyPhysics = false;

                // Built while its own game screen is the active one, so it can remove itself
                // after the explosion.
                if (screenManager.ActiveNonPopupScreen is GameScreen)
                    gameScreen = (GameScreen)screenManager.ActiveNonPopupScreen;

                // Frame 1 is the unlit stick, 2 to 5 the fuse burning down over two seconds and 6
                // to 8 the explosion.
                aSprite.AddAnimation(new Animation("Unlit", 1, 1, 1000000000, _textureFileNames[0]));
                aSprite.AddAnimation(new Animation("Burning", 2, 5, 500, _textureFileNames[0]));
                aSprite.AddAnimation(new Animation("Exploding", 6, 8, 100, _textureFileNames[0]));

                aSprite.PlayAnimation("Unlit", this);
            }
        }
        # endregion

        # region ** Event Handling Methods **
        public override bool handleIncomingCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, String contactRegions)
        {
            return this.handleCollision(gameScreen, resultingVelocity, incCharacter, contactRegions);
        }

        public override void handleOutgoingCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, String contactRegions)
        {
            this.handleCollision(gameScreen, resultingVelocity, incCharacter, contactRegions);
        }

        /// <summary>
        /// The ball lights the fuse on its first touch. Returns true, so whatever hits the stick
        /// bounces off it as off any solid object.
        /// </summary>
        public bool handleCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, String contactRegions)
        {
            if (incCharacter is BallGuy)
            {
                LightFuse();
            }
            return true;
        }

        /// <summary>
        /// Does nothing once the fuse is lit.
        /// </summary>
        public void LightFuse()
        {
            if (!isLit)
            {
                isLit = true;
                AudioManager.PlaySound(AudioManager._Sound_FuseBurn);
                aSprite.PlayAnimation("Burning", false, this);
            }
        }

        /// <summary>
        /// The blast reaches Size pixels past every edge of the dynamite. A ball that overlaps that
        /// area gets Strength added to its velocity, pointing away from the dynamite's centre
        /// (straight up if the centres coincide). The stick stops colliding at once.
        /// </summary>
        public void Explode()
        {
            hasExploded = true;
            this.setCollidable(false);
            AudioManager.PlaySound(AudioManager._Sound_Explode);
            aSprite.PlayAnimation("Exploding", false, this);

            if (gameScreen != null && gameScreen.MGSprites.ContainsKey(BallDrop.MainCharID))
            {
                Character ball = gameScreen.MGSprites[BallDrop.MainCharID];

                Rectangle blastArea = this.CollisionRectangle;
                blastArea.Inflate(Size, Size);

                if (ball.Collidable && blastArea.Intersects(ball.CollisionRectangle))
                {
                    Rectangle ballRect = ball.CollisionRectangle;
                    Rectangle dynamiteRect = this.CollisionRectangle;
                    Vector2 push = new Vector2(ballRect.Center.X - dynamiteRect.Center.X, ballRect.Center.Y - dynamiteRect.Center.Y);

                    if (push == Vector2.Zero)
                    {
                        push = new Vector2(0, -1);
                    }
                    push.Normalize();

                    ball.Velocity += push * Strength;
                }
            }
        }

        public override void handleAnimationFrameTrigger(String animationName)
        {
        }

        /// <summary>
        /// The burnt-down fuse sets off the explosion; the finished explosion removes the dynamite
        /// from the screen.
        /// </summary>
        public override void handleCompletedAnimation(String animationName)
        {
            if (animationName.Equals("Burning") && !hasExploded)
            {
                Explode();
            }
            else if (animationName.Equals("Exploding"))
            {
                if (gameScreen != null && gameScreen.MGSprites.ContainsKey(this.id))
                {
                    gameScreen.MGSprites.Remove(this.id);
                }
            }
        }
        # endregion
    }
}
