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
    /// <summary>
    /// In charge of handling everything about the cloud machine
    /// </summary>
    public class CloudMachine : Character
    {
        /// <summary>
        /// Get or set the value determining how long this machine should wait before the spud is created
        /// </summary>
        public int CloudDelay
        {
            // Setting the delay rebuilds the CloudDelay1 and CloudDelay3 stages, which init timed
            // from cloudDelay.
            get
            {
                return cloudDelay;
            }
            set
            {
                cloudDelay = value;
                updateDelayAnimation();
            }
        }
        public bool IsRunning
        {
            get
            {
                return isRunning;
            }
            set
            {
                // Stopping plays the NotRunning frame; a restart begins the cycle again at
                // CloudDelay3.
                isRunning = value;
                if (isRunning)
                    aSprite.PlayAnimation("CloudDelay3", false, this);
                else
                    killMachine();
            }
        }
        #region Fields
        #region Inherited
        // Logic & working variables
        // Drawing
        // Media
        #endregion
        #region Fixed
        // Local and static reference variables
        public static readonly string[] _textureFileNames = { @"Textures\Characters\Bosses\CloudBoss\cloudMachine" };
        public static readonly Point _cellDimensions = new Point(408, 280);
        public static readonly int _framesPerRow = 3;
        #endregion
        #region Marked
        // Logic & working variables
        public List<string> clouds = new List<string>();

        // Local and static reference variables
        private GameScreen gameScreen;
        private CloudMachineCore machineCore;
        private int cloudDelay = 2000;
        private bool isRunning = true;
        // Drawing

        // Media
        #endregion
        #endregion
        #region Constructors
        /// <summary>
        /// Constructor where we just pass in the values we know for sure.
        /// Intended to be overridden.
        /// </summary>
        /// <param name="name">Sprite name</param>
        /// <param name="Position">Position as a vector2 where we draw on the screen</param>
        /// <param name="scale">Size modifier to parent sprite 1:1</param>
        /// <param name="rotation">Rotation quantifier in radian to use when
        /// sprite is first drawn</param>
        /// <param name="collidable">Boolean value to determine how this sprite
        /// should be treated as far as collisions go</param>
        /// <param name="zIdx">Z-Index that tells the camera which order to
        /// display our drawable sprites</param>
        /// <param name="textureName">the texture map filename we want to use for this sprite</param>
        /// <param name="dimensions">the cell size dimensions for this sprite's texture map</param>
        /// <param name="additionalConfig">additional values in a string to define characteristics about this sprite</param>
        public CloudMachine(ScreenManager screenManager, TextureManager textureManager, string name, Vector2 Position, float scale, float rotation, bool collidable, float zIdx, string textureName,
                        Point dimensions, string additionalConfig)
            : base(screenManager, textureManager, name, Position, scale, rotation, collidable, zIdx, _textureFileNames[0],
                _cellDimensions, _framesPerRow)
        {
            init();
        }
        /// <summary>
        /// Constructor where we just pass in the values we know for sure.
        /// Intended to be overridden.
        /// </summary>
        /// <param name="name">Sprite name</param>
        /// <param name="Position">Position as a vector2 where we draw on the screen</param>
        /// <param name="scale">Size modifier to parent sprite 1:1</param>
        /// <param name="rotation">Rotation quantifier in radian to use when
        /// sprite is first drawn</param>
        /// <param name="collidable">Boolean value to determine how this sprite
        /// should be treated as far as collisions go</param>
        /// <param name="zIdx">Z-Index that tells the camera which order to
        /// display our drawable sprites</param>
        public CloudMachine(ScreenManager screenManager, TextureManager textureManager, string name, Vector2 Position, float scale, float rotation, bool collidable, float zIdx)
            : base(screenManager, textureManager, name, Position, scale, rotation, collidable, zIdx, _textureFileNames[0],
                _cellDimensions, _framesPerRow)
        {
            init();
        }
        #endregion
        public override void init()
        {
            if(initializable)
            {
                applyPhysics = false;
                Collidable = false;
                gameScreen = (GameScreen)screenManager.ActiveNonPopupScreen;
                // The core is offset from the machine's top-left by (16,130) and drawn just in
                // front of it, since its z is lower by 0.1.
                machineCore = new CloudMachineCore(screenManager, textureManager, "CloudMachineCore",
                    new Vector2(Position.X+16, Position.Y+130), aSprite.Scale, aSprite.Rotation, true, ZIndex - 0.1f);
                machineCore.parentMachine = this;
                gameScreen.MGSprites.Add(machineCore.id, machineCore);
                aSprite.AddAnimation(new Animation("NotRunning", 13, 13, 100000000,
                    _textureFileNames[0]));
                // Each delay stage is a third of cloudDelay; with the default 2000 that is 666 ms.
                aSprite.AddAnimation(new Animation("CloudDelay1", 11, 11, cloudDelay/3,
                    _textureFileNames[0]));
                aSprite.AddAnimation(new Animation("CloudDelay2", 12, 12, 100,
                    _textureFileNames[0]));
                aSprite.AddAnimation(new Animation("CloudDelay3", 1, 1, cloudDelay/3,
                    _textureFileNames[0]));
                aSprite.AddAnimation(new Animation("CreateCloud", 1, 10, 150,
                    _textureFileNames[0]));
                // The cycle starts at CloudDelay3, then goes CreateCloud, CloudDelay2 and
                // CloudDelay3 again, as driven by handleCompletedAnimation.
                aSprite.PlayAnimation("CloudDelay3", false, this);
            }
        }
        public void CreateCloud()
        {
            // Cloud ids come from clouds.Count. After a cloud is removed the count can repeat an
            // id still in use; the indexer below then overwrites that entry instead of throwing.
            CloudSpud newCloud = new CloudSpud(screenManager, textureManager, "Cloud"+clouds.Count,
                    new Vector2(Position.X + 233, Position.Y + 89), aSprite.Scale, aSprite.Rotation, true, ZIndex - 0.1f);
            // Random.Next has an exclusive upper bound, so the destination lies inside the cloud's
            // safe rectangle. An empty rectangle gives its X or Y itself.
            int destX = ScreenManager.randomizer.Next(newCloud.cloudSafeRectangle.X, newCloud.cloudSafeRectangle.X + newCloud.cloudSafeRectangle.Width);
            int destY = ScreenManager.randomizer.Next(newCloud.cloudSafeRectangle.Y, newCloud.cloudSafeRectangle.Y + newCloud.cloudSafeRectangle.Height);
            newCloud.parentMachine = this;
            newCloud.destination = new Vector2(destX, destY);
            clouds.Add(newCloud.id);
            gameScreen.MGSprites[newCloud.id] = newCloud;
        }
        public void updateDelayAnimation()
        {
            // Rebuilds the two delay stages that init timed from cloudDelay.
            aSprite.AddAnimation(new Animation("CloudDelay1", 11, 11, cloudDelay/3,
                    _textureFileNames[0]));
            aSprite.AddAnimation(new Animation("CloudDelay3", 1, 1, cloudDelay/3,
                    _textureFileNames[0]));
        }
        #region Incoming / Outgoing Collisions
        /// <summary>
        /// override inherited incoming collision True = Pass collision to incoming object
        /// </summary>
        /// <param name="incCharacter">character we are colliding with</param>
        /// <returns></returns>
        public override bool handleIncomingCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, string contactRegions)
        {
            return false;
        }
        /// <summary>
        /// override inherited outgoing collision
        /// </summary>
        /// <param name="incCharacter"></param>
        public override void handleOutgoingCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, string contactRegions)
        {
        }
        /// <summary>
        /// triggered when the aSprite characters hits a frame on which we recall
        /// </summary>
        /// <param name="animationName"></param>
        public override void handleAnimationFrameTrigger(string animationName)
        {
        }
        public void killMachine()
        {
            aSprite.PlayAnimation("NotRunning", this);
        }
        /// <summary>
        /// triggered whem the aSprite finishes an animation
        /// </summary>
        /// <param name="animationName"></param>
        public override void handleCompletedAnimation(string animationName)
        {
            // Once stopped, every completion replays NotRunning, so the machine stays idle until
            // isRunning is set again.
            if (isRunning)
            {
                switch(animationName)
                {
                    case "CloudDelay3":
                        aSprite.PlayAnimation("CreateCloud", false, this);
                        break;
                    case "CloudDelay2":
                        CreateCloud();
                        AudioManager.PlaySound(AudioManager._Sound_Machine_Running);
                        aSprite.PlayAnimation("CloudDelay3", false, this);
                        break;
                    case "CloudDelay1":
                        aSprite.PlayAnimation("CloudDelay2", false, this);
                        break;
                    // This also covers "CreateCloud": after the spawn animation ends, CloudDelay2
                    // plays and the cloud itself is created when CloudDelay2 completes.
                    default:
                        aSprite.PlayAnimation("CloudDelay2", false, this);
                        break;
                }
            }
            else
            {
                aSprite.PlayAnimation("NotRunning", this);
            }
        }
        #endregion
    }
}
