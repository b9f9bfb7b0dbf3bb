/*
 * A HUD banner that, once activated, stays at full colour for FullColorTTL milliseconds and then
 * fades its alpha by fadeSpeed each update. When alpha reaches zero, it removes itself from the
 * HUD and, if a StageCanvas is active, calls its triggerStageNoMoreBoost. Activate adds it to the
 * game screen's HUD and restarts the timer. DeActivate removes it again. Its collision handlers
 * report non-blocking, and it shows a single still frame.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace BallDrop
{
    public class NoMoreBoosts : Character
    {
        /// <summary>
        /// This is the alpha removed per update while fading.
        /// </summary>
        public int fadeSpeed = 5;
        /// <summary>
        /// This is the time in milliseconds spent at full colour before the fade begins.
        /// </summary>
        public float FullColorTTL = 1000;

        public static readonly string[] _textureFileNames = { @"Textures\NoMoreBoosts" };
        public static readonly Point _cellDimensions = new Point(568, 58);
        public static readonly int _framesPerRow = 1;

        private GameScreen gameScreen;
        private bool isFadingOut;
        private Color OriginalColor;
        private Color FadeTint;
        private bool isActive;
        private float elapsedFullColorTTL;

        public NoMoreBoosts(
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
            // Both constructors end with init, which does nothing unless initializable is set.
            init();
        }

        public NoMoreBoosts(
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
                // gameScreen is set only when a GameScreen is active. Activate and DeActivate
                // reach the HUD through it.
                if (screenManager.ActiveNonPopupScreen is GameScreen)
                {
                    this.gameScreen = (GameScreen)screenManager.ActiveNonPopupScreen;
                }

                // Both colours start as the sprite's current tint. FadeTint is the working copy
                // whose alpha drops, and OriginalColor is kept for ResetFade.
                this.FadeTint = aSprite.SpriteTint;
                this.OriginalColor = aSprite.SpriteTint;

                this.aFixed = true;
                this.applyPhysics = false;

                //animations land!
                aSprite.AddAnimation(new Animation("Texting", 1, 1, 1000000000, _textureFileNames[0]));
                aSprite.PlayAnimation("Texting", this);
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

        public bool handleCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, string contactRegions)
        {

            // Returning false makes every incoming collision non-blocking.
            return false;
        }

        public override void handleAnimationFrameTrigger(string animationName)
        {

        }

        public override void handleCompletedAnimation(string animationName)
        {

        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Nothing happens until Activate sets isActive.
            if (isActive)
            {
                if (isFadingOut)
                {
                    if (FadeTint.A > 0)
                    { 
                        // With fadeSpeed 5 and a starting alpha of 255, the alpha steps 250, 245
                        // and so on down to 0 over 51 updates.
                        FadeTint.A -= (byte)fadeSpeed;
                        aSprite.SpriteTint = FadeTint;
                        // fade out by a byte value the fadeSpeed to the FadeTint value
                    }
                    else
                    {
                        // The banner leaves the HUD before the stage trigger runs.
                        DeActivate();

                        // finish the fade and hide the button... also this is where it will trigger the continue point... after a fade.
                        if (screenManager.ActiveNonPopupScreen is StageCanvas)
                        {
                            ((StageCanvas)screenManager.ActiveNonPopupScreen).triggerStageNoMoreBoost();
                        }
                    }
                }
                else
                {
                    // Elapsed time accumulates per update. At 16 ms an update, 63 additions reach
                    // 1008, and the next update switches to fading.
                    if (elapsedFullColorTTL >= FullColorTTL)
                    {
                        isFadingOut = true;
                        elapsedFullColorTTL = 0;
                    }
                    else
                    {
                        elapsedFullColorTTL += gameTime.ElapsedGameTime.Milliseconds;
                    }
                }
            }
        }

        public bool IsActive()
        {
            return isActive;
        }

        public void Activate()
        {
            isActive = true;
            
            // The check stops repeated Activate calls from adding the banner to the HUD twice.
            if (!gameScreen.HUD.CharactersContain(this))
            {
                gameScreen.HUD.AddCharacterToHUD(this);
            }

            ResetFade();
        }

        public void DeActivate()
        {
            isActive = false;
            if (gameScreen.HUD.CharactersContain(this))
            {
                // Removal is by id.
                gameScreen.HUD.RemoveCharacterFromHUD(this.id);
            }
        }

        public void ResetFade()
        {
            // This restores the sprite tint and FadeTint's alpha, so the next fade starts from the
            // original alpha.
            elapsedFullColorTTL = 0;
            isFadingOut = false;
            aSprite.SpriteTint = OriginalColor;
            FadeTint.A = OriginalColor.A;
        }
    }
}
