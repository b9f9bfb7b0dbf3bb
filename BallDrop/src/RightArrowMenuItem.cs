/*
 * A menu button that loads the credits right-arrow textures and is active from the start.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

#endregion

namespace BallDrop
{
    public class RightArrowMenuItem : MenuItem
    {
        #region Assets
        /// <summary>
        /// These static paths hide the inherited fields of the same name. The constructor hands
        /// them to the base, which stores them before Init loads the sprites.
        /// </summary>
        public static readonly string BGTextureFileName = "Textures\\Menu\\Credits\\RightArrow_Back";
        public static readonly string FGTextureFileName = "Textures\\Menu\\Credits\\RightArrow_Front";
        #endregion
        public RightArrowMenuItem(ScreenManager sm, TextureManager textureManager, string id, Vector2 position, float scale, float rotation, string text)
            : base(sm, textureManager, id, position, scale, rotation, text, BGTextureFileName, FGTextureFileName)
        {
            ButtonColor = Color.LawnGreen;
            Text.Font = Fonts.SubHeaderFont;
            Text.Color = Color.Tomato;
            // Moves the label 5 down. IsActive makes the button draw its active frames.
            Text.Position.Y += 5;

            IsActive = true;
        }

    }
}
