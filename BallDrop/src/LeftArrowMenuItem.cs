/*
 * Builds a menu button from the credits screen's left-arrow back and front textures. It is styled
 * with a lawn-green button and a tomato-coloured sub-header font label, and is active as soon as
 * it is created.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace BallDrop
{
    public class LeftArrowMenuItem : MenuItem
    {
        public static readonly String BGTextureFileName = @"Textures\Menu\Credits\LeftArrow_Back";
        public static readonly String FGTextureFileName = @"Textures\Menu\Credits\LeftArrow_Front";

        public LeftArrowMenuItem(ScreenManager sm, TextureManager textureManager, String id, Vector2 position, float scale, float rotation, String text)
            : base(
                sm,
                textureManager,
                id,
                position,
                scale,
                rotation,
                text,
                BGTextureFileName,
                FGTextureFileName
            )
        {
            this.ButtonColor = Color.LawnGreen;
            this.Text.Font = Fonts.SubHeaderFont;
            this.Text.Color = Color.Tomato;
            // Shifts the label 5 units down from where the base constructor placed it.
            this.Text.Position.Y += 5;
            this.IsActive = true;
        }
    }
}
