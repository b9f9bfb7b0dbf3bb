/*
 * Defines a deadly electric wire that kills any BallGuy on contact, blocks cannonballs without
 * harm and lets other characters pass. It first plays a delay animation whose timing can be set by
 * an "initialdelay=<number>" config entry. When that finishes, handleCompletedAnimation starts the
 * running animation. handleAnimationFrameTrigger then alternates the trigger frame between 3 and 6
 * and plays a short electric sound on every other call.
 */
using System;
using BallDrop;
using Microsoft.Xna.Framework;

namespace BallDrop
{
    public class Wire : Character
    {
        //exposed resources
        public static readonly string[] _textureFileNames = new string[] { "Textures\\Characters\\Wire" };
        public static readonly Point _cellDimensions = new Point(158, 85);
        public static readonly int _framesPerRow = 2;

        //private variables
        private int initialDelay = 500;
        private bool soundToggle = true;

        //constructors
        public Wire(ScreenManager screenManager, TextureManager textureManager, String name, Vector2 Position,
                    float scale, float rotation, bool collidable, float zIdx, String textureName, Point dimensions, String additionalConfig)
            : base(screenManager, textureManager, name, Position, scale, rotation, collidable, zIdx, _textureFileNames[0], _cellDimensions, _framesPerRow)
        {
            //parse the config
            if (additionalConfig != null)
            {
                string[] configSetting = additionalConfig.Split(';');

                foreach (string config in configSetting)
                {
                    // Each entry is trimmed and lower-cased, so " InitialDelay=1200" sets 1200,
                    // while "initialdelay=abc" throws inside the try and keeps the earlier value.
                    string loweredConfig = config.ToLower().Trim();

                    if (loweredConfig.StartsWith("initialdelay"))
                    {
                        if (loweredConfig.Split('=').Length > 1)
                        {
                            try
                            {
                                this.initialDelay = int.Parse(loweredConfig.Split('=')[1]);
                            }
                            catch (System.Exception)
                            {
                            }
                        }
                    }
                }
            }

            // This is called after parsing so the initialDelay animation is built with the parsed
            // value.
            init();
        }

        public Wire(ScreenManager screenManager, TextureManager textureManager, String name, Vector2 Position,
                    float scale, float rotation, bool collidable, float zIdx)
            : base(screenManager, textureManager, name, Position, scale, rotation, collidable, zIdx, _textureFileNames[0], _cellDimensions, _framesPerRow)
        {
            init();
        }

        public override void init()
        {
            if (initializable)
            {
                //set the deadliness of the wire
                isDeadly = true;
                deathType = BallGuy.DeathType.electric;
                deathText = new string[] { "Zappity Zap zap!" };

                //add the animations
                aSprite.AddAnimation(new Animation("initialDelay", 2, 2, initialDelay, _textureFileNames[0]));
                aSprite.AddAnimation(new Animation("off", 2, 2, 1000000000, _textureFileNames[0]));
                aSprite.AddAnimation(new Animation("on", 1, 1, 1000000000, _textureFileNames[0]));
                aSprite.AddAnimation(new Animation("running", 1, 6, 500, _textureFileNames[0]));

                //play desired animation...
                aSprite.PlayAnimation("initialDelay", false, this);
            }
        }

        # region ** Event Handling Methods **
        public override bool handleIncomingCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, String contactRegions)
        {
            bool shouldMove = true;

            // A BallGuy switches the sprite to "on" before being killed. The returned false stops
            // the move for BallGuy and Cannonball alike, and any other character gets true.
            if (incCharacter is BallGuy)
            {
                //play the on animation and kill the incoming character
                aSprite.PlayAnimation("on", true, this);
                BallGuy incomingCharacter = (BallGuy)incCharacter;
                incomingCharacter.killCharacter(gameScreen, deathType, deathText);
                shouldMove = false;
            }
            else if (incCharacter is Cannonball)
            {
                shouldMove = false;
            }

            return shouldMove;
        }

        public override void handleOutgoingCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, String contactRegions)
        {
            if (isDeadly && incCharacter is BallGuy)
            {
                BallGuy incomingCharacter = (BallGuy)incCharacter;
                incomingCharacter.killCharacter(gameScreen, deathType, deathText);
            }
        }

        public override void handleAnimationFrameTrigger(String animationName)
        {
            // Each call flips the trigger frame between 3 and 6, so successive triggers land on
            // alternating frames.
            if (aSprite.frameToTriggerHandler == 3)
            {
                aSprite.frameToTriggerHandler = 6;
            }
            else
            {
                aSprite.frameToTriggerHandler = 3;
            }

            // soundToggle starts true and flips on each call, so the sound plays on the first,
            // third, fifth call and so on. With the trigger started at 3, that falls on each
            // frame-3 trigger.
            if (soundToggle)
            {
                AudioManager.PlaySound(AudioManager._Sound_Electric_Short_1);
                soundToggle = false;
            }
            else
            {
                soundToggle = true;
            }
        }

        //play next animation...
        public override void handleCompletedAnimation(String animationName)
        {
            // Only the end of initialDelay leads on; running is started with 3, the same frame the
            // trigger toggle expects first.
            if (animationName.Equals("initialDelay"))
            {
                aSprite.PlayAnimation("running", true, this, 3);
            }
        }
        # endregion
    }
}
