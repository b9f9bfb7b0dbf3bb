/*
 * Scatters a configurable number of fog cloud sprites at random points inside a rectangle and adds
 * them to the active game screen's BG1Sprites layer. The constructor parses a semicolon-separated
 * key=value string for the rectangle and density, then calls Init. The base constructor also calls
 * Init, but initializable is still false then, so only the second call does any work. The clouds
 * are created once, and the per-frame overrides do nothing.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BallDrop
{
    public class FogControl : HiddenControl
    {
        public Rectangle Bounds = new Rectangle();
        public int Density = 100;
        GameScreen gameScreen;
        public List<FogCloud> FogClouds;

        public FogControl(ScreenManager screenManager, string name, Vector2 Position, float zIdx, string additionalConfig)
            : base(screenManager, name, Position, zIdx)
        {
            //setup the initial values
            int boundsX = 0;
            int boundsY = 0;
            int boundsWidth = 1;
            int boundsheight = 1;

            if (additionalConfig != null)
            {
                string[] configs = additionalConfig.Split(';');

                foreach (string conf in configs)
                {
                    // Keys are matched by prefix after lowercasing, so "x=40" and "X=40" both set
                    // X. A malformed number is swallowed by the empty catch and leaves the default
                    // in place.
                    if (conf.ToLower().StartsWith("x"))
                    {
                        // Only the piece after the first '=' is used, so "x=10=5" still gives 10.
                        // An entry with no '=' changes nothing.
                        string[] x = conf.Split('=');

                        if (x.Length > 1)
                        {
                            string xpos = x[1];

                            try
                            {
                                boundsX = int.Parse(xpos);
                            }
                            catch (Exception){}
                        }

                    }
                    else if (conf.ToLower().StartsWith("y"))
                    {
                        string[] y = conf.Split('=');

                        if (y.Length > 1)
                        {
                            string ypos = y[1];

                            try
                            {
                                boundsY = int.Parse(ypos);
                            }
                            catch (Exception){}
                        }
                    }
                    else if (conf.ToLower().StartsWith("height"))
                    {
                        string[] h = conf.Split('=');

                        if (h.Length > 1)
                        {
                            string height = h[1];

                            try
                            {
                                boundsheight = int.Parse(height);
                            }
                            catch (Exception){}
                        }
                    }
                    else if (conf.ToLower().StartsWith("density"))
                    {
                        string[] d = conf.Split('=');

                        if (d.Length > 1)
                        {
                            try
                            {
                                Density = int.Parse(d[1]);
                            }
                            catch (Exception){}
                        }
                    }
                    else if (conf.ToLower().StartsWith("width"))
                    {
                        string[] w = conf.Split('=');

                        if (w.Length > 1)
                        {
                            string width = w[1];

                            try
                            {
                                boundsWidth = int.Parse(width);
                            }
                            catch (Exception){}
                        }
                    }
                }
            }
            // A width or height of 0 makes every cloud share that coordinate, because Random.Next
            // returns its lower bound when both bounds are equal.
            Bounds = new Rectangle(boundsX, boundsY, boundsWidth, boundsheight);
            Init();
        }

        public override void Init()
        {
            // This is false during the base constructor's call, so clouds are created only from
            // the constructor's closing Init call or later calls.
            if (initializable)
            {
                // if it is getting initialized for the first time.. add to scene
                if (gameScreen == null 
                    && screenManager.ActiveNonPopupScreen is GameScreen)
                {
                    this.gameScreen = (GameScreen)screenManager.ActiveNonPopupScreen;
                    // ADD SOME DENSITY FOG CLOUDS!
                    for (int i = 0; i < Density; i++)
                    {
                        // The upper bound of Random.Next is exclusive. With Bounds (0, 0, 100,
                        // 50), y falls in 0..49 and x in 0..99.
                        float y = ScreenManager.randomizer.Next(Bounds.Y, Bounds.Y + Bounds.Height);
                        float x = ScreenManager.randomizer.Next(Bounds.X, Bounds.X + Bounds.Width);

                        // pass off the bounds as min and max values.
                        int minX = Bounds.X;
                        // Each cloud receives the horizontal span as text in its config, for
                        // example "minX=0;maxX=100".
                        int maxX = Bounds.X + Bounds.Width;
                        FogCloud fc = new FogCloud(screenManager, screenManager.GlobalTextures, "fogCloud" + i, new Vector2(x, y), 1,
                            0, false, .4f, "",
                            Point.Zero, 
                            "minX=" + minX + ";maxX=" + maxX);

                        // Clouds are keyed by their id, so a cloud whose id matches an existing
                        // entry replaces it in the layer.
                        this.gameScreen.BG1Sprites[fc.id] = fc;
                    }
                }
            }
        }

        /// <summary>
        /// The control does nothing per frame itself; the clouds it made live in the game screen's
        /// sprite layer.
        /// </summary>
        public override void HandleInput()
        {

        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
        }

        public override void UnLoad()
        {
        }
    }
}
