/*
 * Defines a deadly character that pops any BallGuy touching it, from either collision direction.
 * It has three styles, each facing up or down, chosen by "spiketype" and "spikedirection" entries
 * in the semicolon-separated config string before init builds the animations. Once started, the
 * idle and blink animations alternate through handleCompletedAnimation. Update flips the sprite
 * horizontally depending on which side of the main character the spike stands.
 */
using System;
using BallDrop;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BallDrop
{
    public class Spike : Character
    {
        public enum SpikeType { RomanSpike, MedievalSpike, ForestSpike };

        //exposed resources
        public static readonly string[] _textureFileNames = new string[] { "Textures\\Characters\\spikes" };
        public static readonly Point _cellDimensions = new Point(38, 103);
        public static readonly int _framesPerRow = 8;
        /// <summary>
        /// This timing value goes to every blink animation, while the idle animations get
        /// randomInterval.
        /// </summary>
        public static readonly int BlinkSpeed = 100;

        //exposed, anonymous variables
        public Direction SpikeDirection;

        // private variables
        private SpikeType spikeType = SpikeType.RomanSpike;
        /// <summary>
        /// Both bounds are 5000, and Random.Next returns the lower bound when the two are equal, so
        /// every spike gets an idle timing of exactly 5000.
        /// </summary>
        private int MinBlinkInterval = 5000;
        private int MaxBlinkInterval = 5000;

        /// <summary>
        /// Setting this needs aSprite to already hold the new style's animations, which init adds
        /// for all three styles.
        /// </summary>
        public SpikeType Type
        {
            get { return spikeType; }
            set
            {
                spikeType = value;

                // Plays the new type's animation in the spike's direction.
                aSprite.PlayAnimation(spikeType.ToString() + (SpikeDirection == Direction.Down ? "Down" : ""), this);
            }
        }

        //constructors
        public Spike(ScreenManager screenManager, TextureManager textureManager, String name, Vector2 Position,
                    float scale, float rotation, bool collidable, float zIdx, String textureName, Point dimensions, String additionalConfig)
            : base(screenManager, textureManager, name, Position, scale, rotation, collidable, zIdx, _textureFileNames[0], _cellDimensions, _framesPerRow)
        {
            //parse the config
            if (additionalConfig != null)
            {
                // Keys and values are compared lower-cased, so "SpikeType=Forest" and
                // "spiketype=forest" mean the same. Entries are not trimmed, so a leading space
                // stops a match. Unrecognised values leave the default RomanSpike and the field's
                // initial direction.
                string[] configSetting = additionalConfig.Split(';');

                foreach (string config in configSetting)
                {
                    string loweredConfig = config.ToLower();
                    if (loweredConfig.StartsWith("spiketype"))
                    {
                        string[] split = loweredConfig.Split('=');

                        if (split.Length > 1)
                        {
                            string type = split[1];

                            if (type.ToLower().Equals("roman"))
                            {
                                this.spikeType = SpikeType.RomanSpike;
                            }
                            else if (type.ToLower().Equals("medieval"))
                            {
                                this.spikeType = SpikeType.MedievalSpike;
                            }
                            else if (type.ToLower().Equals("forest"))
                            {
                                this.spikeType = SpikeType.ForestSpike;
                            }
                        }
                    }
                    if (loweredConfig.StartsWith("spikedirection"))
                    {
                        string[] split = loweredConfig.Split('=');
                        if (split.Length > 1)
                        {
                            String dir = split[1];

                            // Only "down" is recognised; any other value leaves SpikeDirection
                            // unchanged.
                            if (dir.ToLower().Equals("down"))
                            {
                                this.SpikeDirection = Direction.Down;
                            }
                        }
                    }

                    this.deathText = new string[] { config };
                }
            }

            // This runs after parsing so that init picks the starting animation from the parsed
            // type and direction.
            init();
        }

        public Spike(ScreenManager screenManager, TextureManager textureManager, String name, Vector2 Position,
                    float scale, float rotation, bool collidable, float zIdx)
            : base(screenManager, textureManager, name, Position, scale, rotation, collidable, zIdx, _textureFileNames[0], _cellDimensions, _framesPerRow)
        {
            init();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Nothing changes outside a GameScreen or when the main character is absent. Otherwise
            // the sprite is flipped when the spike lies to the character's right. For example, a
            // spike at X=400 and a player at X=250 gives FlipHorizontally, while equal X gives
            // None.
            if (screenManager.ActiveNonPopupScreen is GameScreen)
            {
                GameScreen gameScreen = (GameScreen)screenManager.ActiveNonPopupScreen;

                if (gameScreen.MGSprites.ContainsKey(BallDrop.MainCharID))
                {
                    float playerX = gameScreen.MGSprites[BallDrop.MainCharID].Position.X;

                    if (this.Position.X > playerX)
                    {
                        aSprite.SpriteEffect = SpriteEffects.FlipHorizontally;
                    }
                    else
                    {
                        aSprite.SpriteEffect = SpriteEffects.None;
                    }
                }
            }

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public override void init()
        {
            if (initializable)
            {
                //set the deadliness of the spike
                isDeadly = true;
                // Both collision handlers pass deathType and deathText to killCharacter, so these
                // set how the pop death is reported.
                deathType = BallGuy.DeathType.pop;
                deathText = new string[] { "And pop goes the Ball Guy!" };
                //figured out a random animatino state
                int randomInterval = ScreenManager.randomizer.Next(MinBlinkInterval, MaxBlinkInterval);

                //add the animations
                aSprite.AddAnimation(new Animation("RomanSpike", 1, 1, randomInterval, _textureFileNames[0]));
                // Each style takes eight consecutive frames, one row at 8 frames per row. For
                // Roman, frames 1 to 4 point up and 5 to 8 point down; Medieval uses 9 to 16 and
                // Forest 17 to 24. The idle animation shows the first frame of each group of four,
                // and the blink runs the whole group.
                aSprite.AddAnimation(new Animation("RomanSpikeBlink", 1, 4, BlinkSpeed, _textureFileNames[0]));
                aSprite.AddAnimation(new Animation("RomanSpikeDown", 5, 5, randomInterval, _textureFileNames[0]));
                aSprite.AddAnimation(new Animation("RomanSpikeBlinkDown", 5, 8, BlinkSpeed, _textureFileNames[0]));

                aSprite.AddAnimation(new Animation("MedievalSpike", 9, 9, randomInterval, _textureFileNames[0]));
                aSprite.AddAnimation(new Animation("MedievalSpikeBlink", 9, 12, BlinkSpeed, _textureFileNames[0]));
                aSprite.AddAnimation(new Animation("MedievalSpikeDown", 13, 13, randomInterval, _textureFileNames[0]));
                aSprite.AddAnimation(new Animation("MedievalSpikeBlinkDown", 13, 16, BlinkSpeed, _textureFileNames[0]));

                aSprite.AddAnimation(new Animation("ForestSpike", 17, 17, randomInterval, _textureFileNames[0]));
                aSprite.AddAnimation(new Animation("ForestSpikeBlink", 17, 20, BlinkSpeed, _textureFileNames[0]));
                aSprite.AddAnimation(new Animation("ForestSpikeDown", 21, 21, randomInterval, _textureFileNames[0]));
                aSprite.AddAnimation(new Animation("ForestSpikeBlinkDown", 21, 24, BlinkSpeed, _textureFileNames[0]));

                // The name is the style plus an optional "Down", matching the keys added above;
                // for example, MedievalSpike facing Down starts MedievalSpikeDown.
                string animationName = spikeType.ToString();
                if (SpikeDirection == Direction.Down)
                {
                    animationName += "Down";
                }

                //play the initial state of the spike (currently no animatin)
                aSprite.PlayAnimation(animationName, false, this);
            }
        }

        # region ** Event Handling Methods **
        public override bool handleIncomingCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, String contactRegions)
        {
            // Any BallGuy is killed here whether or not isDeadly is set, and false is returned to
            // stop its move. Other characters get true.
            bool shouldMove = true;

            if (incCharacter is BallGuy)
            {
                BallGuy incomingCharacter = (BallGuy)incCharacter;
                incomingCharacter.killCharacter(gameScreen, deathType, deathText);
                shouldMove = false; //incomingCharacter is dead
            }

            return shouldMove;
        }

        //given that the spike is moving toward the incCharacter, perform outgoing collision detection...
        //this should always result in the death of the ball...
        public override void handleOutgoingCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, String contactRegions)
        {
            // Unlike the incoming case, this path checks isDeadly, which init sets to true.
            if (isDeadly && incCharacter is BallGuy)
            {
                BallGuy incomingCharacter = (BallGuy)incCharacter;
                incomingCharacter.killCharacter(gameScreen, deathType, deathText);
            }
        }

        public override void handleAnimationFrameTrigger(String animationName)
        {
        }

        public override void handleCompletedAnimation(String animationName)
        {
            // A finished blink returns to the idle animation, and any other finished animation
            // starts the blink, so the two alternate for as long as the spike lives.
            String spikeName = spikeType.ToString();

            if (SpikeDirection == Direction.Down)
            {
                spikeName += "Down";
            }

            if (animationName.Contains("Blink"))
            {
                aSprite.PlayAnimation(spikeName, false, this);
            }
            else
            {
                // The blink names put Blink before the direction, as in ForestSpikeBlinkDown.
                aSprite.PlayAnimation(spikeName.Insert(spikeType.ToString().Length, "Blink"), false, this);
            }
        }
        # endregion
    }
}
