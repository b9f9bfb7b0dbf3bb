/*
 * Drives a decorative fog sprite that slides back and forth horizontally. The long constructor
 * first reads optional bounds and a starting direction from a semicolon-separated config string.
 * Both constructors then call init, which may flip the direction at random and registers a
 * single-frame animation. Each Update nudges the sprite toward the current bound and turns it
 * around on reaching it. Every collision callback reports nothing handled.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace BallDrop
{
    /// <summary>
    /// Background fog that drifts 0.5 pixels per frame between minX and maxX and reverses direction
    /// at each edge.
    /// </summary>
    public class FogCloud : Character
    {
		/// <summary>
		/// Both constructors hand these to base instead of their own texture arguments, so every
		/// fog cloud uses this single texture and a 797 by 206 cell.
		/// </summary>
		public static readonly String[] _textureFileNames = { "Textures\\Characters\\Background\\backgroundFog" };
		public static readonly Point _cellDimensions = new Point(797, 206);
		public static readonly int _framesPerRow = 1;

		/// <summary>
		/// Default travel bounds in pixels for Position.X, used when the config string omits or
		/// fails to set minx or maxx.
		/// </summary>
		float minX = -100.0f; 
		float maxX = 1200.0f;
		bool flyingLeft = true;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="screenManager">ScreenManager For This Game Sprite</param>
		/// <param name="textureManager">The Texture Manager For This Game sprite</param>
		public FogCloud(ScreenManager screenManager, TextureManager textureManager,
						String name, Vector2 Position, float scale, float rotation,
						bool collidable, float zIdx, String textureName,
						Point dimensions, String additionalConfig)
            : base(screenManager, textureManager, name, Position, scale, rotation, collidable, zIdx, _textureFileNames[0], _cellDimensions, _framesPerRow)
		{
            
            // Reads options such as "minx=-50;maxx=900;goingleft=true". Keys are matched
            // case-insensitively by prefix. A value that fails to parse is ignored and the default
            // stays.
            if (additionalConfig != null && additionalConfig != null)
            {
                // Example: "minx=-50;maxx=900" splits into two entries. An empty entry from a
                // trailing semicolon matches no key and is skipped.
                String[] configs = additionalConfig.Split(';');
                foreach (String conf in configs)
                {
                    if (conf.ToLower().StartsWith("minx"))
                    {
                        String[] s = conf.Split('=');

                        // An entry with no '=' yields one element and keeps the default. With more
                        // than one '=', only the text between the first and second is parsed, so
                        // "minx=1=2" sets minX to 1.
                        if (s.Length > 1)
                        {
                            try
                            {
                                // float.Parse follows the current culture, so the decimal
                                // separator in the config must match it.
                                minX = float.Parse(s[1]);
                            }
                            catch(Exception e)
                            {}
                        }
                    }

                    if (conf.ToLower().StartsWith("maxx"))
                    {
                        String[] s = conf.Split('=');

                        if (s.Length > 1)
                        {
                            try
                            {
                                maxX = float.Parse(s[1]);
                            }
                            catch (Exception e)
                            { }
                        }
                    }

                    if (conf.ToLower().StartsWith("goingleft"))
                    {
                        String[] s = conf.Split('=');

                        if (s.Length > 1)
                        {
                            try
                            {
                                flyingLeft = bool.Parse(s[1]);
                            }
                            catch (Exception e)
                            { }
                        }
                    }
                }
            }

            // init runs after parsing and randomly clears flyingLeft about half the time, so it
            // overrides a configured goingleft=true.
            this.init();
		}

        public FogCloud(ScreenManager screenManager, TextureManager textureManager,
						String name, Vector2 Position, float scale, float rotation,
						bool collidable, float zIdx)
            : base(screenManager, textureManager, name, Position, scale, rotation, collidable, zIdx, _textureFileNames[0], _cellDimensions, _framesPerRow)
        {
            this.init();
        }

        public override void init()
        {
            // When initializable is false, no animation is added and flyingLeft keeps its parsed
            // or default value.
            if (initializable)
            {
                // Next(0,100) > 50 holds for 51..99, which is 49 values out of 100.
                if (ScreenManager.randomizer.Next(0, 100) > 50)
                {
                    flyingLeft = false;
                }

                // A single frame with a duration of a billion milliseconds shows the fog texture
                // as a still image.
                aSprite.AddAnimation(new Animation("Cloud", 1, 1, (int)1e9, _textureFileNames[0]));
                aSprite.PlayAnimation("Cloud", false, this);
            }
        }

        public override bool handleIncomingCollision(GameScreen gameScreen,
                                           Vector2 resultingVelocity,
                                           Character incCharacter,
                                           String contactRegions)
        {
            // Both collision directions route to handleCollision, which always returns false, so
            // the fog never reports a contact as handled.
            return handleCollision(gameScreen, resultingVelocity, incCharacter, contactRegions);

		}

        public override void handleOutgoingCollision(GameScreen gameScreen,
                                           Vector2 resultingVelocity,
                                           Character incCharacter,
                                           String contactRegions)
        {
			handleCollision(gameScreen, resultingVelocity, incCharacter, contactRegions);

		}

        public bool handleCollision(GameScreen gameScreen,
											Vector2 resultingVelocity,
											Character incCharacter,
											String contactRegions)
        {
            return false;
        }

        public override void handleAnimationFrameTrigger(string animationName)
        {

        }

        public override void handleCompletedAnimation(string animationName)
        {
            
        }


		/// <summary>
		/// Movement is per frame, not per elapsed time, so drift speed depends on frame rate.
		/// base.Update is never called here.
		/// </summary>
		public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
		{
			if (flyingLeft)
			{
				// Position is read but aSprite.position is written. On the frame a bound is
				// reached, only the direction flips, so the cloud rests one frame at each edge.
				// Example: at X -99.5 going left it moves to -100, then the next frame turns it
				// right.
				if (Position.X <= minX)
				{
					flyingLeft = false;
				}
				else
				{
					// At 60 frames per second this is 30 pixels per second, so crossing the
					// default 1300-pixel span takes about 43 seconds.
					aSprite.position.X -= 0.5f;
				}
			}
			else
			{
				// A cloud placed outside the bounds turns around on its first Update and then
				// walks back. Example: starting at X 1300 going right, it flips left at once.
				if (Position.X >= maxX)
				{
					flyingLeft = true;
				}
				else
				{
					aSprite.position.X += 0.5f;
				}
			}
        }
    }
}
