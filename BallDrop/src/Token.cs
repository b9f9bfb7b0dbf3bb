/*
 * A collectible that plays a five-frame animation from one of five colour rows. When the main
 * character touches it, it stops colliding, records its id in the session's token list and plays a
 * one-frame Vanish animation. When Vanish completes, it plays a pickup sound, removes itself from
 * the game screen's MGSprites and triggers a HUD flyout with its tip. The colour and tip come from
 * a semicolon-separated config. Setting TokenColor later rebuilds the animations.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace BallDrop
{
    public class Token : Character
    {
        public static readonly string[] _textureFileNames = { @"Textures\Characters\book" };
        /// <summary>
        /// Each frame is a 98 by 96 cell in the sheet.
        /// </summary>
        public static readonly Point _cellDimensions = new Point(98, 96);
        // cells in a row in your texture image
        public static readonly int _framesPerRow = 5;
        public string worldId = "";
        public string stageId = "";
        /// <summary>
        /// Each value is the first frame of that colour's row, spaced by _framesPerRow: purple 1 to
        /// 5, green 6 to 10.
        /// </summary>
        public enum TokenColors
        {
            purple = 1,
            green = 6,
            pink = 11,
            yellow = 16,
            blue = 21,
        }
        /// <summary>
        /// The setter rebuilds and restarts the animations right away. The constructor writes the
        /// backing field directly, so init builds the animations there instead.
        /// </summary>
        public TokenColors TokenColor
        {
            get { return tokenColor; }
            set
            {
                tokenColor = value;
                updateTokenAnimation();
            }
        }
        GameScreen gameScreen;
        string tokenTip = "No tip";
        TokenColors tokenColor = TokenColors.purple;

        public Token(
            ScreenManager screenManager, 
            TextureManager textureManager, 
            string name, 
            Vector2 Position, 
            float scale, 
            float rotation,
            bool collidable, 
            float zIdx,
            string textureName, 
            Point dimensions,
            string additionalConfig)
            : base(screenManager, textureManager, name, Position, scale, rotation, collidable, zIdx,
            _textureFileNames[0], _cellDimensions, _framesPerRow)
        {
            // A null config keeps the "No tip" default and the colour purple.
            if (additionalConfig != null)
            {
                // The whole config string is the tip unless a tokentip entry gives one.
                tokenTip = additionalConfig;
                #region new
                string[] configs = additionalConfig.Split(';');
                foreach (string conf in configs)
                {
                    // Keys match case-insensitively, and the tip value is lowercased. Only the
                    // text between the first and second '=' is kept, so "tokentip=a=b" gives "a".
                    // A tip cannot contain ';' because the string was already split on it.
                    if (conf.ToLower().StartsWith("tokentip="))
                    {
                        string[] keyVPair = conf.Split('=');

                        if (keyVPair.Length > 1)
                        {
                            tokenTip = keyVPair[1].ToLower();
                        }
                    }
                    else if (conf.ToLower().StartsWith("color="))
                    {
                        string[] keyVPair = conf.Split('=');

                        if (keyVPair.Length > 1)
                        {
                            string enumValue = keyVPair[1].ToLower();
                            // IsDefined matches names case-sensitively, and the lowercased value
                            // fits the lowercase member names. "red" or a number string such as
                            // "6" is not a name, so the colour stays purple.
                            if (Enum.IsDefined(typeof(TokenColors), enumValue))
                            {
                                tokenColor = (TokenColors)Enum.Parse(typeof(TokenColors), enumValue, true);
                            }
                        }
                    }
                }
                #endregion
            }
            init();
        }

        public Token(
            ScreenManager screenManager,
            TextureManager textureManager,
            string name,
            Vector2 Position,
            float scale,
            float rotation,
            bool collidable,
            float zIdx)
            : base(screenManager, textureManager, name, Position, scale, rotation, collidable, zIdx,
            _textureFileNames[0], _cellDimensions, _framesPerRow)
        {
            init();
        }


        public override void init()
        {
            if (initializable)
            {
                // Main plays the five frames of the colour's row, for example green is 6 to 10.
                // Vanish shows only the row's first frame for 100 ms.
                int firstFrame = (int)tokenColor;
                //animations land!
                aSprite.AddAnimation(new Animation("Main", firstFrame, firstFrame + (_framesPerRow - 1), 200, _textureFileNames[0]));
                aSprite.AddAnimation(new Animation("Vanish", firstFrame, firstFrame, 100, _textureFileNames[0]));
                aSprite.PlayAnimation("Main", this);
            }
        }

        public override bool handleIncomingCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, string contactRegions)
        {
            bool blocking = true;

            // The screen is kept for handleCompletedAnimation, which removes the token from it.
            // This is the only place it is set.
            this.gameScreen = gameScreen;
            if (incCharacter.id.Equals(BallDrop.MainCharID))
            {
                Collidable = false;
                aSprite.PlayAnimation("Vanish", false, this, -1);
                // The check keeps the session's token list free of duplicate ids.
                if (!screenManager.Session.Tokens.Contains(this.id))
                {
                    screenManager.Session.Tokens.Add(this.id);
                }

                blocking = false;
            }
            else if (incCharacter is Cannonball)
            {
                // Cannonballs pass through without collecting the token. Every other character
                // except the main one is blocked.
                blocking = false;
            }

            return blocking;
        }

        public override void handleOutgoingCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, string contactRegions)
        {

        }
        
        public override void handleAnimationFrameTrigger(string animationName)
        {

        }

        public override void handleCompletedAnimation(string animationName)
        {
            // remove the token, awww.
            if (animationName.Equals("Vanish"))
            {
                AudioManager.PlaySound(AudioManager._Sound_Scroll_Pickup);
                gameScreen.MGSprites.Remove(id);
                gameScreen.HUD.TriggerFlyout(id, tokenTip);
            }
        }
        /// <summary>
        /// Rebuilds both animations for the current colour as init builds them; for blue, Main spans
        /// frames 21 to 25.
        /// </summary>
        public void updateTokenAnimation()
        {
            int firstFrame = (int)tokenColor;
            // ReplaceAnimation is used because init may already have added both names.
            aSprite.ReplaceAnimation(new Animation("Vanish", firstFrame, firstFrame, 100, _textureFileNames[0]));
            aSprite.ReplaceAnimation(new Animation("Main", firstFrame, firstFrame + (_framesPerRow - 1), 200, _textureFileNames[0]));
            aSprite.PlayAnimation("Main", this);
        }
    }
}
