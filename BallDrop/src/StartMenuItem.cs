/*
 * A start-menu button with a LawnGreen button color and Tomato text in the header font, moved 5
 * pixels down. Its background and foreground textures each hold two frames side by side. The left
 * half is used for the inactive and unhighlighted states and the right half for the highlighted
 * state. For example, a 400-pixel-wide texture gives (0,0,200,h) and (200,0,200,h). Integer
 * division means an odd width such as 401 also gives 200-pixel halves, and the last column is
 * never shown.
 */
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace BallDrop
{
    public class StartMenuItem : MenuItem
    {
        public static readonly string BGTextureFileName = "Textures\\Menu\\StartMenu\\button_back";
        public static readonly string FGTextureFileName = "Textures\\Menu\\StartMenu\\button_front";
        public StartMenuItem(ScreenManager sm, TextureManager textureManager, string id, Vector2 position, float scale, float rotation, string text) : base(sm, textureManager, id, position, scale, rotation, text, StartMenuItem.BGTextureFileName, StartMenuItem.FGTextureFileName)
        {
            ButtonColor = Color.LawnGreen;
            this.Text.Font = Fonts.HeaderFont;
            this.Text.Color = Color.Tomato;
            this.Text.Position.Y += 5f;

            inActiveBackGroundOffset = new Rectangle(0, 0, this.BackgroundSprite.Texture.Width / 2, this.BackgroundSprite.Texture.Height);
            unHighlightedBackGroundOffset = new Rectangle(0, 0, this.BackgroundSprite.Texture.Width / 2, this.BackgroundSprite.Texture.Height);
            highlightedBackGroundOffset = new Rectangle(this.BackgroundSprite.Texture.Width / 2, 0, this.BackgroundSprite.Texture.Width / 2, this.BackgroundSprite.Texture.Height);

            inActiveForeGroundOffset = new Rectangle(0, 0, this.ForegroundSprite.Texture.Width / 2, this.ForegroundSprite.Texture.Height);
            unHighlightedForeGroundOffset = new Rectangle(0, 0, this.ForegroundSprite.Texture.Width / 2, this.ForegroundSprite.Texture.Height);
            highlightedForeGroundOffset = new Rectangle(this.ForegroundSprite.Texture.Width / 2, 0, this.ForegroundSprite.Texture.Width / 2, this.ForegroundSprite.Texture.Height);

            this.IsActive = true;
        }

    }
}
