using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace BallDrop
{
    /// <summary>
    /// An options-menu up-arrow button with a LawnGreen button color and Tomato text in the
    /// sub-header font. The text scale is lowered by 0.2 from the value the base MenuItem gave it,
    /// so 1.0 becomes 0.8. Unlike StartMenuItem it sets no texture offset rectangles, and the
    /// button is marked active.
    /// </summary>
    public class UpArrowMenuItem : MenuItem
    {
        public static readonly string BGTextureFileName = "Textures\\Menu\\OptionsMenu\\UpArrow_Back";
        public static readonly string FGTextureFileName = "Textures\\Menu\\OptionsMenu\\UpArrow_Front";
        public UpArrowMenuItem(ScreenManager sm, TextureManager textureManager, string id, Vector2 position, float scale, float rotation, string text) : base(sm, textureManager, id, position, scale, rotation, text, UpArrowMenuItem.BGTextureFileName, UpArrowMenuItem.FGTextureFileName)
        {
            ButtonColor = Color.LawnGreen;
            this.Text.Font = Fonts.SubHeaderFont;
            this.Text.Color = Color.Tomato;
            this.Text.Scale -= 0.2f;
            this.IsActive = true;
        }

    }
}
