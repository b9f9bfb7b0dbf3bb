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
    /// object that opens/closes and displays a scroll with text on it
    /// </summary>
    public class FlyOutScroll : Character
    {
        #region Static / Const
        /// <summary>
        /// Index 0 is the opening sheet and index 1 the closing sheet; "displaying" holds a frame
        /// from the closing sheet.
        /// </summary>
        public static readonly string[] _textureFileNames = { @"Textures\Characters\scroll_open",
             @"Textures\Characters\scroll_close" };
        public static readonly Point _cellDimensions = new Point(400, 325);
        public static readonly int _framesPerRow = 3;
        #endregion
        #region Variables
        private Dictionary<string, Text> textAnimations = new Dictionary<string, Text>();
        public int duration = 3000;
        public bool isDisplaying = false;
        public string textString = "";
        public bool destroyMe = false;
        /// <summary>
        /// Moving the scroll rebuilds the text lines, since their positions are fixed when the
        /// lines are built.
        /// </summary>
        public new Vector2 Position
        {
            get { return aSprite.Position; }
            set
            {
                aSprite.Position = value;
                updateText(textString);
            }
        }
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
        public FlyOutScroll(ScreenManager screenManager, TextureManager textureManager, string name, Vector2 Position, float scale, float rotation, bool collidable, float zIdx, string textureName,
                        Point dimensions, string additionalConfig)
            : base(screenManager, textureManager, name, Position, scale, rotation, collidable, zIdx, _textureFileNames[0],
                _cellDimensions, _framesPerRow)
        {
            if (additionalConfig != null)
            {
                string[] extraFields = additionalConfig.Split(';');
                foreach (string extraField in extraFields)
                {
                    // Unlike Block, keys here need the '=' in the prefix. A value that fails to
                    // parse leaves the 3000 ms default.
                    if (extraField.ToLower().StartsWith("duration="))
                    {
                        string[] keyVPair = extraField.Split('=');
                        if (keyVPair.Length > 1)
                        {
                            string durationVal = keyVPair[1];
                            try
                            {
                                duration = Int32.Parse(durationVal);
                            }
                            catch (Exception)
                            {

                            }
                        }
                    }
                    else if (extraField.ToLower().StartsWith("text="))
                    {
                        // Split('=') keeps only the text up to the next '=', and ';' already split
                        // the config, so scroll text can contain neither.
                        string[] keyVPair = extraField.Split('=');
                        if (keyVPair.Length > 1)
                        {
                            string textVal = keyVPair[1];
                            textString = textVal;
                            updateText(textVal);
                        }
                    }
                }
            }
            // init must run after duration is parsed, because the "displaying" animation captures
            // duration when it is created.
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
        public FlyOutScroll(ScreenManager screenManager, TextureManager textureManager, string name, Vector2 Position, float scale, float rotation, bool collidable, float zIdx)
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
                aSprite.AddAnimation(new Animation("closed", 1, 1, 50, _textureFileNames[0]));
                aSprite.AddAnimation(new Animation("opening", 2, 10, 50, _textureFileNames[0]));
                aSprite.AddAnimation(new Animation("closing", 2, 10, 50, _textureFileNames[1]));
                aSprite.AddAnimation(new Animation("displaying", 1, 1, duration,
                    _textureFileNames[1]));
                // The scroll runs closed, opening, displaying and closing by itself, each step
                // started by handleCompletedAnimation.
                aSprite.PlayAnimation("closed", false, this);
            }
        }
        /// <summary>
        /// formats the text that is dispalyed on this scroll
        /// </summary>
        /// <param name="incText"></param>
        public void updateText(string incText)
        {
            // Words wrap when the measured width plus 35 px on each side exceeds the scaled cell
            // width. A single word too wide for the line still gets a line to itself.
            int margin = 35;
            if (incText != null)
            {
                string[] words = incText.Split(new string[]{" "}, StringSplitOptions.None);
                string currentLine = "";
                Vector2 textDims = Vector2.Zero;
                if (words.Length > 0)
                {
                    int line = 1;
                    textAnimations.Clear();
                    foreach (string word in words)
                    {
                        // Empty entries come from repeated spaces and are skipped.
                        if (word.Length > 0)
                        {
                            string newLine = currentLine + word;
                            textDims = Fonts.FlyOutFont.MeasureString(newLine);
                            if (textDims.X + (margin * 2) > ScaledCellDimensions.X)
                            {
                                // The line's Y uses the height of the measured string, which
                                // includes the word that overflowed. Each line sits at line times
                                // that height below the top margin.
                                Text lineText = new Text(screenManager, "flyout_line_" + line, currentLine, new Vector2(Position.X + margin, (Position.Y + (textDims.Y * line)) + margin),
                                    new Color(150, 150, 150, 80), Fonts.FlyOutFont, 0f, 1f);
                                lineText.Alignment = Fonts.Alignment._Left;
                                textAnimations.Add(lineText.ID, lineText);
                                line++;
                                currentLine = word + " ";
                            }
                            else
                            {
                                currentLine = newLine + " ";
                            }
                        }
                    }
                    // currentLine always ends with a trailing space, so any text at all yields a
                    // final line.
                    if (currentLine.Length > 0)
                    {
                        Text lineText = new Text(screenManager, "flyout_line_" + line, currentLine, new Vector2(Position.X + margin, (Position.Y + (textDims.Y * line)) + margin),
                            new Color(150, 150, 150, 80), Fonts.FlyOutFont, 0f, 1f);
                        lineText.Alignment = Fonts.Alignment._Left;
                        textAnimations.Add(lineText.ID, lineText);
                        line++;
                    }
                }
            }
        }
        #region Incoming / Outgoing Collisions
        /// <summary>
        /// override inherited incoming collision True = Pass collision to incoming object
        /// </summary>
        /// <param name="incCharacter">character we are colliding with</param>
        /// <returns></returns>
        public override bool handleIncomingCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, string contactRegions)
        {
            // The scroll consumes every incoming collision.
            return true;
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
        /// <summary>
        /// triggered whem the aSprite finishes an animation
        /// </summary>
        /// <param name="animationName"></param>
        public override void handleCompletedAnimation(string animationName)
        {
            switch(animationName)
            {
                case "closed":
                    aSprite.PlayAnimation("opening", false, this);
                    break;
                case "opening":
                    aSprite.PlayAnimation("displaying", false, this);
                    isDisplaying = true;
                    break;
                case "displaying":
                    aSprite.PlayAnimation("closing", false, this);
                    isDisplaying = false;
                    break;
                case "closing":
                    // The scroll only marks itself for removal with destroyMe; the owner is
                    // expected to remove it.
                    textAnimations.Clear();
                    destroyMe = true;
                    break;
            }
        }
        #endregion
        /// <summary>
        /// draws the sprite and the new text lines if we've updated them
        /// </summary>
        /// <param name="spriteBatch"></param>
        /// <param name="layerDepth"></param>
        public override void Draw(SpriteBatch spriteBatch, float layerDepth)
        {
            base.Draw(spriteBatch, layerDepth);
            // Text is drawn only while the scroll is fully open, not while it opens or closes.
            if (isDisplaying)
            {
                List<Text> textLines = new List<Text>(textAnimations.Values);
                textLines = textLines.OrderBy(t => t.ZIndex).ToList();
                foreach (Text textLine in textLines)
                {
                    textLine.Draw(spriteBatch, 1f);
                }
            }
        }
        /// <summary>
        /// draws the sprite and the new text lines if we've updated them
        /// </summary>
        /// <param name="spriteBatch"></param>
        /// <param name="layerDepth"></param>
        public override void Draw(SpriteBatch spriteBatch, Vector2 augPosition, float layerDepth)
        {
            base.Draw(spriteBatch, augPosition, layerDepth);
            if(isDisplaying)
            {
                List<Text> textLines = new List<Text>(textAnimations.Values);
                textLines = textLines.OrderBy(t => t.ZIndex).ToList();
                foreach (Text textLine in textLines)
                {
                    // The text lines are moved by the same offset as the scroll sprite.
                    textLine.Position += augPosition;
                    textLine.Draw(spriteBatch, 1f);
                    textLine.Position -= augPosition;
                }
            }
        }
    }
}
