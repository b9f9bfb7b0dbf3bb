/*
 * Makes a small menu button: a MenuItem whose background and foreground both use the small button
 * texture. Every other argument goes straight to the MenuItem constructor, so position, scale,
 * rotation and text behave as in any menu item.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace BallDrop
{
    public class SmallMenuItem : MenuItem
    {
        public static readonly string BGTextureFileName = "Textures\\Menu\\menubtn_small";
        public static readonly string FGTextureFileName = "Textures\\Menu\\menubtn_small";

        public SmallMenuItem(ScreenManager sm, TextureManager textureManager, string id, Vector2 position, float scale, float rotation, String text)
            : base(sm, textureManager, id, position, scale, rotation, text, SmallMenuItem.BGTextureFileName, SmallMenuItem.FGTextureFileName)
        {

        }
    }
}
