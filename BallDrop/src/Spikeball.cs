/*
 * Places a stationary deadly spike ball in one of three styles, chosen from the level's
 * additionalConfig, that pops the BallGuy on contact. Each style has a still animation and a Blink
 * animation on the same sheet. handleCompletedAnimation alternates between them, so the ball idles
 * for a random interval picked in init, blinks, and repeats. Every update it mirrors itself to
 * face the main character. Animation names are built from the SpikeType member names, so the enum
 * and the strings in init must stay in step.
 */
using System;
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
    public class SpikeBall : Character
    {
        /// <summary>
        /// Member names double as animation names through ToString(). RomanSpike, the first member,
        /// is the default when no valid type is configured.
        /// </summary>
        public enum SpikeType
        {
            RomanSpike,
            MedievalSpike,
            ForestSpike
        }

        public static readonly String[] _textureFileNames = { @"Textures\Characters\SpikeBall" };
        public static readonly Point _cellDimensions = new Point(150, 150);
        public static readonly int _framesPerRow = 4;

        private SpikeBall.SpikeType spikeType;

        /// <summary>
        /// Setting Type after construction switches to that style's still animation at once. The
        /// constructor instead writes the field directly, before init has added the animations.
        /// </summary>
        public SpikeBall.SpikeType Type
        {
            get
            {
                return spikeType;
            }
            set
            {
                spikeType = value;
                aSprite.PlayAnimation(spikeType.ToString(), this);
            }
        }

        /// <summary>
        /// Bounds in milliseconds for the random still-pose duration drawn in init.
        /// </summary>
        int MinBlinkInterval = 1000;
        int MaxBlinkInterval = 5000;
        /// <summary>
        /// Frame duration of every blink animation, shared by all styles.
        /// </summary>
        public static readonly int BlinkSpeed = 100;

        public SpikeBall(ScreenManager screenManager, TextureManager textureManager, String name, Vector2 Position, float scale, float rotation, bool collidable, float zIdx, String textureName, Point dimensions, String additionalConfig)
            : base(screenManager, textureManager, name, Position, scale, rotation, collidable, zIdx, _textureFileNames[0], _cellDimensions, _framesPerRow)
        {
            // additionalConfig is a ';'-separated list. An entry whose lowercased text starts with
            // "spiketype" selects the style from the text after '=', compared case-insensitively.
            // Example: "SpikeType=Forest" gives ForestSpike, while "spiketype=ice" leaves the type
            // unchanged.
            if (additionalConfig != null)
            {
                String[] parts = additionalConfig.Split(';');
                foreach (String part in parts)
                {
                    if (part.ToLower().StartsWith("spiketype"))
                    {
                        String[] sliceAndDice = part.Split('=');
                        if (sliceAndDice.Length > 1)
                        {
                            String s = sliceAndDice[1];
                            if (s.ToLower().Equals("roman"))
                            {
                                this.spikeType = SpikeBall.SpikeType.RomanSpike;
                            }
                            else if (s.ToLower().Equals("medieval"))
                            {
                                this.spikeType = SpikeBall.SpikeType.MedievalSpike;
                            }
                            else if (s.ToLower().Equals("forest"))
                            {
                                this.spikeType = SpikeBall.SpikeType.ForestSpike;
                            }
                        }
                    }
                    this.deathText = new String[] { part };
                }
            }
            init();
        }
        public SpikeBall(ScreenManager screenManager, TextureManager textureManager, String name, Vector2 Position, float scale, float rotation, bool collidable, float zIdx)
            : base(screenManager, textureManager, name, Position, scale, rotation, collidable, zIdx, _textureFileNames[0], _cellDimensions, _framesPerRow)
        {
            init();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Turns the ball toward the main character: mirrored while it is right of the
            // character's X, unmirrored otherwise. Nothing changes when the active screen is not a
            // GameScreen or the main character is not in MGSprites.
            if (screenManager.ActiveNonPopupScreen is GameScreen)
            {
                GameScreen gameScreen = (GameScreen)screenManager.ActiveNonPopupScreen;
                if (gameScreen.MGSprites.ContainsKey(BallDrop.MainCharID))
                {
                    float MCPos = gameScreen.MGSprites[BallDrop.MainCharID].Position.X;
                    if (this.Position.X > MCPos)
                    {
                        this.aSprite.SpriteEffect = Microsoft.Xna.Framework.Graphics.SpriteEffects.FlipHorizontally;
                    }
                    else
                    {
                        this.aSprite.SpriteEffect = Microsoft.Xna.Framework.Graphics.SpriteEffects.None;
                    }
                }
            }

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public override void init()
        {
            if (initializable)
            {
                this.isDeadly = true;
                this.deathType = BallGuy.DeathType.pop;
                this.deathText = new String[] { "And pop goes the Ball Guy!" };

                // Picked once per ball, so balls created together do not blink in step.
                int SpikeInterval = ScreenManager.randomizer.Next(MinBlinkInterval, MaxBlinkInterval);

                // Each style uses four sheet frames: its first frame is held as the still pose,
                // and all four play as the blink. For example, Medieval holds frame 5, then blinks
                // through 5–8.
                this.aSprite.AddAnimation(new Animation("RomanSpike", 1, 1, SpikeInterval, _textureFileNames[0]));
                this.aSprite.AddAnimation(new Animation("RomanSpikeBlink", 1, 4, BlinkSpeed, _textureFileNames[0]));

                this.aSprite.AddAnimation(new Animation("MedievalSpike", 5, 5, SpikeInterval, _textureFileNames[0]));
                this.aSprite.AddAnimation(new Animation("MedievalSpikeBlink", 5, 8, BlinkSpeed, _textureFileNames[0]));

                this.aSprite.AddAnimation(new Animation("ForestSpike", 9, 9, SpikeInterval, _textureFileNames[0]));
                this.aSprite.AddAnimation(new Animation("ForestSpikeBlink", 9, 12, BlinkSpeed, _textureFileNames[0]));

                this.aSprite.PlayAnimation(spikeType.ToString(), false, this);

            }
        }
        /// <summary>
        /// A BallGuy is popped and gets false, and so does a Cannonball, with no other effect; any
        /// other character gets true.
        /// </summary>
        public override bool handleIncomingCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, String contactRegions)
        {
            bool wasHandled = true;

            if (incCharacter is BallGuy)
            {
                BallGuy bGuy = (BallGuy)incCharacter;
                bGuy.killCharacter(gameScreen, this.deathType, this.deathText);
                wasHandled = false;
            }
            else if (incCharacter is Cannonball)
            {

                wasHandled = false;
            }

            return wasHandled;
        }

        /// <summary>
        /// Outgoing contacts also pop the BallGuy, but only while isDeadly is set, which init does.
        /// </summary>
        public override void handleOutgoingCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, String contactRegions)
        {
            if (this.isDeadly)
            {
                if (incCharacter is BallGuy)
                {
                    BallGuy bGuy = (BallGuy)incCharacter;
                    bGuy.killCharacter(gameScreen, this.deathType, this.deathText);
                }
            }
        }


        public override void handleAnimationFrameTrigger(String animationName) { }
        /// <summary>
        /// After a blink the style's still pose plays again; after the still pose ends, its Blink
        /// plays, giving an endless cycle.
        /// </summary>
        public override void handleCompletedAnimation(String animationName) 
        {
            if (animationName.Contains("Blink"))
            {
                this.aSprite.PlayAnimation(spikeType.ToString(), false, this);
            }
            else
            {
                this.aSprite.PlayAnimation(spikeType.ToString() + "Blink", false, this);
            }
        }
    }
}
