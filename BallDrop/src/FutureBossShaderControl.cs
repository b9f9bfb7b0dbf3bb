using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

namespace BallDrop
{
    public class FutureBossShaderControl : HiddenControl
    {
        GameScreen gameScreen;
        public EvilBall evilBall;
        private int shaderLevel;
        public List<string> ExcludedIDs = new List<string>();
        private bool levelChanged = true;

        public FutureBossShaderControl(ScreenManager screenManager, string name, Vector2 Position, float zIdx, string additionalConfig)
            : base(screenManager, name, Position, zIdx)
        {
            if (additionalConfig != null)
            {
                // Config is a semicolon-separated list; an entry of the form excludedids=a,b,c
                // adds each id to the exclusion list. The key match ignores case; the ids do not.
                string[] configs = additionalConfig.Split(';');
                foreach (String config in configs)
                {
                    if (config.ToLower().StartsWith("excludedids"))
                    {
                        string[] subparts = config.Split('=');
                        if (subparts.Length > 1)
                        {
                            string ids = subparts[1];
                            string[] subsubparts = ids.Split(',');
                            if (subsubparts.Length > 0)
                            {
                                foreach (string id in subsubparts)
                                {
                                    this.ExcludedIDs.Add(id);
                                }
                            }
                        }
                    }
                }
            }
            Init();
        }

        public override void Init()
        {
            // Captures the active non-popup screen once; if it is not a GameScreen, gameScreen
            // stays null and Update will fail.
            if (this.initializable)
                if (gameScreen == null)
                    if (this.screenManager.ActiveNonPopupScreen is GameScreen)
                        gameScreen = (GameScreen)screenManager.ActiveNonPopupScreen;
        }

        public override void HandleInput()
        {

        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Tints are reapplied only when the level or exclusions change, not every frame.
            if (levelChanged)
            {
                int colorShade = getColorShade();

                // All five layers get the same grey tint; excluded ids keep whatever tint they
                // already had.
                foreach (Character character in gameScreen.BG2Sprites.Values) // It gets the character of each Tile
                {
                    if (!ExcludedIDs.Contains(character.id))
                    {
                        character.aSprite.SpriteTint = new Color(colorShade, colorShade, colorShade, 255);
                    }
                }
                foreach (Character character in gameScreen.BG1Sprites.Values) // It gets the character of each Tile
                {
                    if (!ExcludedIDs.Contains(character.id))
                    {
                        character.aSprite.SpriteTint = new Color(colorShade, colorShade, colorShade, 255);
                    }
                }
                foreach (Character character in gameScreen.BG0Sprites.Values) // It gets the character of each Tile
                {
                    if (!ExcludedIDs.Contains(character.id))
                    {
                        character.aSprite.SpriteTint = new Color(colorShade, colorShade, colorShade, 255);
                    }
                }
                foreach (Character character in gameScreen.MGSprites.Values) // It gets the character of each Tile
                {
                    if (!ExcludedIDs.Contains(character.id))
                    {
                        character.aSprite.SpriteTint = new Color(colorShade, colorShade, colorShade, 255);
                    }
                }
                foreach (Character character in gameScreen.FGSprites.Values) // It gets the character of each Tile
                {
                    if (!ExcludedIDs.Contains(character.id))
                    {
                        character.aSprite.SpriteTint = new Color(colorShade, colorShade, colorShade, 255);
                    }
                }

                levelChanged = false;
            }
        }

        /// <summary>
        /// Resets the first sprite whose id matches to full white and stops searching, so only one
        /// sprite per id is restored.
        /// </summary>
        public void RemoveShade(string characterID)
        {
            int colorShade = getColorShade();

            foreach (Character character in gameScreen.BG2Sprites.Values) // It gets the character of each Tile
            {
                if (character.id.Equals(characterID))
                {
                    character.aSprite.SpriteTint = Color.White;
                    return;
                }
            }
            foreach (Character character in gameScreen.BG1Sprites.Values) // It gets the character of each Tile
            {
                if (character.id.Equals(characterID))
                {
                    character.aSprite.SpriteTint = Color.White;
                    return;
                }
            }
            foreach (Character character in gameScreen.BG0Sprites.Values) // It gets the character of each Tile
            {
                if (character.id.Equals(characterID))
                {
                    character.aSprite.SpriteTint = Color.White;
                    return;
                }
            }
            foreach (Character character in gameScreen.MGSprites.Values) // It gets the character of each Tile
            {
                if (character.id.Equals(characterID))
                {
                    character.aSprite.SpriteTint = Color.White;
                    return;
                }
            }
            foreach (Character character in gameScreen.FGSprites.Values) // It gets the character of each Tile
            {
                if (character.id.Equals(characterID))
                {
                    character.aSprite.SpriteTint = Color.White;
                    return;
                }
            }
        }

        public int getColorShade()
        {
            // Each level adds 63 of brightness: level 0 is black, 2 is 126, 4 is 252, so higher
            // levels mean lighter scenery.
            return MathHelper.Clamp(shaderLevel * 63, 0, 255);
        }

        public override void UnLoad()
        {
        }

        /// <summary>
        /// Raises the shade level by one.
        /// </summary>
        public void IncreaseShade()
        {
            SetShader(this.shaderLevel+1);
        }

        /// <summary>
        /// Lowers the shade level by one.
        /// </summary>
        public void DecreaseShade()
        {
            SetShader(this.shaderLevel - 1);
        }

        /// <summary>
        /// Sets the shade level (0 to 4) applied to the stage sprites.
        /// At the highest level the evil ball becomes hittable.
        /// </summary>
        public void SetShader(int level)
        {
            // Any level below the maximum leaves the evil ball not hittable.
            evilBall.IsHittable = false; //Default - not hittable...

            //If the level is higher than what is acceptible, we default it to level 4, the max level we want it at...
            if (level > 3)
            {
                this.shaderLevel = 4;
                AudioManager.PlaySound(AudioManager._Sound_Evil_Ball_Alert);
                evilBall.IsHittable = true;
            }
            else if (level < 0)
                this.shaderLevel = 0;
            else  //If its 0 to 3
                this.shaderLevel = level;
            levelChanged = true;
        }

        public void AddExcludeId(string id)
        {
            if (!ExcludedIDs.Contains(id))
            {
                ExcludedIDs.Add(id);

                // The sprite's tint was set earlier by shading and the exclusion only skips future
                // updates, so it is reset to white here.
                RemoveShade(id); //Removes the Tint From The Last Colour Tints If Necessary...
                levelChanged = true;
            }
        }

        public void RemoveExcludeId(string id)
        {
            if (ExcludedIDs.Contains(id))
            {
                ExcludedIDs.Remove(id);
                // The reshade on the next Update tints the re-included sprite again.
                levelChanged = true;
            }
        }

        /// <summary>
        /// This control draws nothing.
        /// </summary>
        /// <param name="spriteBatch">The sprite batch to draw the sprite.</param>
        public override void Draw(SpriteBatch spriteBatch) 
        {
        }
    }
}
