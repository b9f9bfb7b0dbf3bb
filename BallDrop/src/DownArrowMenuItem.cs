/*
 * A menu item that draws a down arrow from fixed back and front textures, passed to the MenuItem
 * base with the caller's id, position, scale, rotation and text. The constructor then gives it a
 * lawn-green button and tomato sub-header text 0.2 smaller than the base text scale, and marks it
 * active.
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
    /// <summary>
    /// Just a simple menu item that displays an arrow pointing down
    /// </summary>
    public class DownArrowMenuItem : MenuItem
    {
        public static readonly string BGTextureFileName = @"Textures\Menu\OptionsMenu\DownArrow_Back";
        public static readonly string FGTextureFileName = @"Textures\Menu\OptionsMenu\DownArrow_Front";

        public DownArrowMenuItem(ScreenManager sm, TextureManager textureManager, string id, Vector2 position, float scale, float rotation, string text) : base(sm, textureManager, id, position, scale, rotation, text,
            BGTextureFileName, FGTextureFileName)
        {
            ButtonColor = Color.LawnGreen;
            this.Text.Font = Fonts.SubHeaderFont;
            this.Text.Color = Color.Tomato;
            this.Text.Scale = this.Text.Scale - 0.2f;
            IsActive = true;
        }
    }
}
