/*
 * Moves an eagle back and forth between two X bounds and alternates its "Flying" and "Shitting"
 * animations. Constructor config can override the bounds and the starting direction. init then
 * sets the horizontal flip, registers both animations and starts "Flying". Each Update steps 3
 * units toward the current bound and reverses there, and handleCompletedAnimation chooses the next
 * animation from a counter kept across calls. handleCollision returns false and changes no state.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BallDrop
{
    public class Eagle : Character
    {
        /// <summary>
        /// The base always receives this texture, 150×200 cells and 7 frames per row, whatever the
        /// textureName and dimensions arguments hold.
        /// </summary>
        public static readonly string[] _textureFileNames = { @"Textures\Characters\Background\eagle" };
        public static readonly Point _cellDimensions = new Point(150, 200);
        public static readonly int _framesPerRow = 7;

        /// <summary>
        /// By default the eagle starts moving right and turns at X = -100 and X = 1200.
        /// additionalConfig may override all three values before init reads flyingLeft.
        /// </summary>
        private bool flyingLeft = false;
        private float minX = -100;
        private float maxX = 1200;

        /// <summary>
        /// This starts at 3 rather than 0, so the first "Shitting" comes sooner than later ones.
        /// </summary>
        int shitCounter = 3;

        public Eagle(ScreenManager screenManager, TextureManager textureManager, string name, Vector2 Position, float scale, float rotation, bool collidable, float zIdx, string textureName, Point dimensions, string additionalConfig)
            : base(screenManager, textureManager, name, Position, scale, rotation, collidable, zIdx, _textureFileNames[0], _cellDimensions, _framesPerRow)
        {
            if (additionalConfig != null)
            {
                if (additionalConfig != null)
                {
                    // The config is a semicolon-separated list such as
                    // "minx=50;maxx=900;goingleft=true". Keys match by lower-cased prefix. The
                    // value is the text between the first '=' and any second '='. A piece with no
                    // '=' is skipped.
                    string[] configPieces = additionalConfig.Split(';');
                    foreach (string configPiece in configPieces)
                    {
                        if (configPiece.ToLower().StartsWith("minx"))
                        {
                            string[] minXConfigPieces = configPiece.Split('=');
                            if (minXConfigPieces.Length > 1)
                            {
                                try
                                {
                                    // A value that int.Parse rejects, such as "abc", leaves the
                                    // default bound in place; goingleft is handled the same way.
                                    minX = int.Parse(minXConfigPieces[1]);
                                }
                                catch (Exception)
                                {
                                    //do nothing
                                }
                            }
                        }
                        if (configPiece.ToLower().StartsWith("maxx"))
                        {
                            string[] maxXConfigPieces = configPiece.Split('=');
                            if (maxXConfigPieces.Length > 1)
                            {
                                try
                                {
                                    maxX = int.Parse(maxXConfigPieces[1]);
                                }
                                catch (Exception)
                                {
                                    //do nothing
                                }
                            }
                        }

                        if (configPiece.ToLower().StartsWith("goingleft"))
                        {
                            string[] goingLeftConfigPieces = configPiece.Split('=');
                            if (goingLeftConfigPieces.Length > 1)
                            {
                                try
                                {
                                    flyingLeft = bool.Parse(goingLeftConfigPieces[1]);
                                }
                                catch (Exception)
                                {
                                    //do nothing
                                }
                            }
                        }
                    }
                }
            }
            // This runs after parsing so that init flips the sprite when goingleft=true was given.
            init();
        }

        public Eagle(ScreenManager screenManager, TextureManager textureManager, string name, Vector2 Position, float scale, float rotation, bool collidable, float zIdx)
            : base(screenManager, textureManager, name, Position, scale, rotation, collidable, zIdx, _textureFileNames[0], _cellDimensions, _framesPerRow)
        {
            init();
        }

        public override void init()
        {
            // When initializable is false, no animations are added and no flip is set here.
            if (initializable)
            {
                if (flyingLeft)
                {
                    aSprite.SpriteEffect = SpriteEffects.FlipHorizontally;
                }
                applyPhysics = false;
                aSprite.AddAnimation(new Animation("Flying", 1, 14, 100, _textureFileNames[0]));
                aSprite.AddAnimation(new Animation("Shitting", 15, 21, 100, _textureFileNames[0]));
                aSprite.PlayAnimation("Flying", false, this);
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

        /// <summary>
        /// Both collision directions land here, and the result is false for every input.
        /// </summary>
        public bool handleCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, string contactRegions)
        {
            return false;
        }

        public override void handleAnimationFrameTrigger(string animationName)
        {
        }

        public override void handleCompletedAnimation(string animationName)
        {
            // Trace: the counter starts at 3, so eight calls raise it to 11. The ninth call plays
            // the eagle sound and "Shitting" and resets the counter to 0. After that, every
            // twelfth call does the same, and every other call replays "Flying".
            if (shitCounter >= 11)
            {
                AudioManager.PlaySound(AudioManager._Sound_Eagle);
                shitCounter = 0;
                aSprite.PlayAnimation("Shitting", false, this);
            }
            else
            {
                shitCounter++;
                aSprite.PlayAnimation("Flying", false, this);
            }
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // The bound check reads Position while the step writes aSprite.position. On the call
            // that reaches a bound, the sprite does not move; it only reverses direction and flip.
            // base.Update runs in every case.
            if (flyingLeft)
            {
                if (Position.X <= minX)
                {
                    flyingLeft = false;
                    aSprite.SpriteEffect = SpriteEffects.None;
                }
                else
                {
                    aSprite.position.X -= 3;
                }
            }
            else
            {
                if (Position.X >= maxX)
                {
                    flyingLeft = true;
                    aSprite.SpriteEffect = SpriteEffects.FlipHorizontally;
                }
                else
                {
                    aSprite.position.X += 3;
                }
            }
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }
    }
}
