/*
 * A pickup that gives the ball character more boosts. It plays a four-frame spinning animation
 * from a 59x114 cell sheet. Its boost count defaults to 3 and can be set through additionalConfig
 * as a "key=value" string. When BallGuy touches it, the boosts are added to the session, the HUD's
 * no-more-boosts notice is turned off and the pack removes itself from the screen's MG sprites.
 */
using System;
using Microsoft.Xna.Framework;
using System.Collections.Generic;

namespace BallDrop
{
    public class BoosterPack : Character
    {
        public static readonly String[] _textureFileNames = { "Textures\\Characters\\boosterpack" };
        public static readonly Point _cellDimensions = new Point(59, 114);
        public static readonly int _framesPerRow = 4;
        /// <summary>
        /// Boosts given per pickup; set once in the constructor.
        /// </summary>
        public int boosterCount = 3;
        public BoosterPack(ScreenManager screenManager, TextureManager textureManager, string name, Vector2 Position, float scale, float rotation, bool collidable, float zIdx, string textureName, Point dimensions, String additionalConfig)
            : base(screenManager, textureManager, name, Position, scale, rotation, collidable, zIdx, _textureFileNames[0], _cellDimensions, _framesPerRow)
        {
            if (additionalConfig != null)
            {
                // Only the text after the first '=' is used, so "boosts=5" gives 5 and
                // "boosts=5=6" also gives 5. A string with no '=' leaves the default of 3.
                String[] pair = additionalConfig.Split('=');
                if (pair.Length > 1)
                {
                    try
                    {
                        // Non-numeric or out-of-range text such as "boosts=abc" makes int.Parse
                        // throw, and the catch below puts the count back to 3.
                        boosterCount = int.Parse(pair[1]);
                    }
                    catch (Exception)
                    {
                        boosterCount = 3;
                    }
                }
            }
            init();
        }
        public BoosterPack(ScreenManager screenManager, TextureManager textureManager, string name, Vector2 Position, float scale, float rotation, bool collidable, float zIdx)
            : base(screenManager, textureManager, name, Position, scale, rotation, collidable, zIdx, _textureFileNames[0], _cellDimensions, _framesPerRow)
        {
            init();
        }
        public override void init()
        {
            if (initializable)
            {
                aSprite.AddAnimation(new Animation("SpinngPack", 1, 4, 200, _textureFileNames[0]));
                aSprite.PlayAnimation("SpinngPack", this);
            }
        }
        public override bool handleIncomingCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, String contactRegions)
        {
            bool retVal = true;
            if (incCharacter is BallGuy)
            {
                // The ball and the cannonball return false; any other character returns true.
                AudioManager.PlaySound(AudioManager._Sound_ReloadBooster);
                screenManager.Session.Boosts += boosterCount;
                // Turns the no-more-boosts notice off only when it is showing, because the player
                // has boosts again.
                if (gameScreen.HUD.noMoreBoosts.IsActive())
                {
                    gameScreen.HUD.noMoreBoosts.DeActivate();
                }
                // Removing the pack by its id makes the pickup happen only once.
                gameScreen.MGSprites.Remove(this.id);
                retVal = false;
            }
            else if (incCharacter is Cannonball) 
            {
                retVal = false; 
            }
            return retVal;
        }

        public override void handleOutgoingCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, String contactRegions)
        {
        }
        public override void handleAnimationFrameTrigger(String animationName) { }
        public override void handleCompletedAnimation(String animationName) { }

    }


}
