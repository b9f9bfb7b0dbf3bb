/*
 * Keeps listed characters inside a rectangle by reversing their velocity at its edges. The
 * constructor reads x, y, width and height from the semicolon-separated additionalConfig into
 * Bounds and then calls Init. Init binds the active GameScreen and sets ReflectingCharacters to
 * hold only BallDrop.MainCharID. Each Update looks up those IDs in gameScreen.MGSprites and flips
 * a velocity component when the character is past an edge and still moving outward. Drawing, input
 * and unloading do nothing.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

//This class makes sure that any characters in its bounds are only in that area. This works like a hidden wall.
namespace BallDrop
{
    /// <summary>
    /// The class has no visible or input behavior; everything it does happens in Update.
    /// </summary>
    public class BoundaryControl : HiddenControl
    {
        /// <summary>
        /// Bound in Init to the ScreenManager's ActiveGameScreen. Update dereferences it, so a game
        /// screen must be active by the time Init runs.
        /// </summary>
        private GameScreen gameScreen;

        /// <summary>
        /// IDs that are looked up in gameScreen.MGSprites. It stays null until Init runs with
        /// initializable set, and each such Init replaces it with a list holding only
        /// BallDrop.MainCharID, dropping any earlier additions.
        /// </summary>
        public List<string> ReflectingCharacters = null;

        /// <summary>
        /// Edges compared against character positions in Update; built once in the constructor from
        /// the parsed values.
        /// </summary>
        public Rectangle Bounds = new Rectangle();

        public BoundaryControl(ScreenManager screenManager,
            string name,
            Vector2 Position,
            float zIdx,
            string additionalConfig)
            : base(screenManager, name, Position, zIdx)
        {
            // These defaults give a 1x1 box at the origin when additionalConfig is null or a key
            // is absent or fails to parse.
            int x = 0;
            int y = 0;
            int width = 1;
            int height = 1;

            if (additionalConfig != null)
            {
                // Expected form is "x=100;y=50;width=800;height=600", which gives Bounds (100, 50,
                // 800, 600); if a key repeats, the last value that parses wins.
                string[] config = additionalConfig.Split(';');

                foreach (string c in config)
                {
                    //some exceptions are not handled because we want the default value to be left behind if we can't parse it.
                    if (c.ToLower().StartsWith("x"))
                    {
                        // Keys are matched by lowercase prefix, so "X=5" and "xPos=5" both set x,
                        // but " y=5" with a leading space matches nothing. The value is the text
                        // between the first and any second '='.
                        string[] zConfig = c.Split('=');
                        if (zConfig.Length > 1)
                        {
                            string value = zConfig[1];

                            try
                            {
                                x = int.Parse(value);
                            }
                            catch (Exception) { }
                        }
                    }
                    else if (c.ToLower().StartsWith("y"))
                    {
                        string[] zConfig = c.Split('=');
                        if (zConfig.Length > 1)
                        {
                            string value = zConfig[1];

                            try
                            {
                                y = int.Parse(value);
                            }
                            catch (Exception) { }
                        }
                    }
                    else if (c.ToLower().StartsWith("height"))
                    {
                        string[] zConfig = c.Split('=');
                        if (zConfig.Length > 1)
                        {
                            string value = zConfig[1];

                            try
                            {
                                height = int.Parse(value);
                            }
                            catch (Exception) { }
                        }
                    }
                    else if (c.ToLower().StartsWith("width"))
                    {
                        string[] zConfig = c.Split('=');
                        if (zConfig.Length > 1)
                        {
                            string value = zConfig[1];

                            try
                            {
                                width = int.Parse(value);
                            }
                            catch (Exception) { }
                        }
                    }
                }
            }

            //make the bounding box
            Bounds = new Rectangle(x, y, width, height);

            // Runs only after Bounds is built, to bind the screen and the character list.
            Init();
        }

        public override void Init()
        {
            if (initializable)
            {
                // Assigned only while still null, so later Init calls keep the first screen found.
                if (gameScreen == null)
                {
                    if (screenManager.ActiveGameScreen != null)
                    {
                        gameScreen = screenManager.ActiveGameScreen;
                    }
                }

                ReflectingCharacters = new List<string>() { BallDrop.MainCharID };
            }
        }

        public override void HandleInput()
        {
            
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Characters whose ID is not in MGSprites are skipped. An axis flips only when the
            // character is past an edge and still moving outward, so one already turned around is
            // left alone until it comes back inside.
            for (int i = 0; i < ReflectingCharacters.Count; i++)
            {
                string id = ReflectingCharacters[i];

                if (gameScreen.MGSprites.ContainsKey(id))
                {

                    bool hasBeenAdjusted = false; //have we adjusted this sprite before

                    Character bGuy = gameScreen.MGSprites[id];

                    // Example with Bounds X=0 and Width=800: Position.X 810 with velocity X 200
                    // becomes -200. Only Position is compared, not the sprite's size.
                    float x = bGuy.Velocity.X;
                    float y = bGuy.Velocity.Y;

                    //reflect left/right
                    if (bGuy.Position.X > Bounds.X + Bounds.Width && x > 0)
                    {
                        x *= -1;
                        hasBeenAdjusted = true;
                    }
                    else if (bGuy.Position.X < Bounds.X && x < 0)
                    {
                        x *= -1;
                        hasBeenAdjusted = true;
                    }

                    //reflect top bottom
                    if (bGuy.Position.Y > Bounds.Y + Bounds.Height && y > 0)
                    {
                        y *= -1;
                        hasBeenAdjusted = true;
                    }
                    else if (bGuy.Position.Y < Bounds.Y && y < -50)
                    {
                        // The top edge reflects only when upward speed is greater than 50.
                        // Velocity Y of -40 above the box is left as is, while -120 becomes 120.
                        y *= -1;
                        hasBeenAdjusted = true;
                    }

                    if (hasBeenAdjusted)
                    {
                        // Velocity is written back only when at least one axis flipped.
                        bGuy.Velocity = new Vector2(x, y);
                        hasBeenAdjusted = false;
                    }
                }
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            
        }

        public override void UnLoad()
        { 

        }
    }
}
