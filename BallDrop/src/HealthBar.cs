/*
 * Shows a boss's name and a health bar whose fill shrinks and changes colour as the boss takes
 * damage. One source texture is cut into three equal horizontal strips: a background, the fill and
 * an overlay. rebuildHealthBar paints the tinted fill into an off-screen render target, with the
 * overlay across the lost part. Draw then places that image on the background strip at Position,
 * along with the boss name image, which shares the same Position. The constructor and
 * resetHealthBar refill health and lay the bar out, and takeDamage lowers health and repaints. The
 * constructor needs ScreenManager.ActiveGameScreen to be set, because the source texture is taken
 * from it.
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
    public class HealthBar
    {
        #region Attributes

        /// <summary>
        /// gets a reference to the BallDropsGame.ScreenManager. Helps Screens communicate.
        /// </summary>
        private ScreenManager ScreenManager;

        /// <summary>
        /// Loaded once in init and kept; resetHealthBar reuses it rather than loading it again.
        /// </summary>
        private Texture2D SourceHealthBarTexture;

        /// <summary>
        /// the health bar's position on screen
        /// </summary>
        public Vector2 Position = new Vector2(200, 200);

        /// <summary>
        /// final image of healthBar
        /// </summary>
        private Texture2D HealthBarTexture;

        /// <summary>
        /// Source rectangles into SourceHealthBarTexture, each the texture's full width. Background
        /// is the top third, Full the middle third and Alpha the bottom third.
        /// </summary>
        private Rectangle HealthBarBackground;

        private Rectangle HealthBarFull;

        private Rectangle HealthBarAlpha;

      

        public TextureManager textureManager;

        /// <summary>
        /// Name image for the current boss, drawn at Position and created again each time the
        /// layout is rebuilt.
        /// </summary>
        private StaticCharacter BossName;

        private BossType bossType;
        /// <summary>
        /// total amount of health
        /// </summary>
        private int maxHealth = 1;

        /// <summary>
        /// Gets the max health.
        /// </summary>
        /// <value>
        /// The max health.
        /// </value>
        public int MaxHealth
        {
            get { return maxHealth; }
        }

        /// <summary>
        /// current amount of health
        /// </summary>
        private int currentHealth = 1;

        /// <summary>
        /// Gets the current health.
        /// </summary>
        /// <value>
        /// The current health.
        /// </value>
        public int CurrentHealth
        {
            get { return currentHealth; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is dead.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is dead; otherwise, <c>false</c>.
        /// </value>
        public bool IsDead
        {
            // True at zero and also for any value below it.
            get { return (currentHealth <= 0); }
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="HealthBar"/> class.
        /// </summary>
        /// <param name="sm">The screen manager.</param>
        /// <param name="maxHealth">The max health.</param>
        public HealthBar(ScreenManager sm, TextureManager textureManager, BossType boss, int maxHealth)
        {
            // These fields are set before init because init and rebuildHealthBar read bossType and
            // both health values.
            this.textureManager = textureManager;
            this.bossType = boss;
            this.ScreenManager = sm;
            this.maxHealth = maxHealth;
            this.currentHealth = maxHealth;
            init();
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        private void init()
        {
            // The source texture comes from the active game screen's texture collection, so a game
            // screen must be active when a health bar is built.
            GameScreen gameScreen = this.ScreenManager.ActiveGameScreen;

            SourceHealthBarTexture = gameScreen.ScreenTextures.getTexture("Textures\\HUD\\HealthBar");

            // Integer division splits the height into three equal strips. A texture 600 wide and
            // 90 high gives three 600 by 30 strips at y 0, 30 and 60; any leftover rows beyond
            // three equal strips are never used.
            int stateHeight = SourceHealthBarTexture.Height / 3;
            int stateWidth = SourceHealthBarTexture.Width;
            int padding = 25;
            // Centres the bar horizontally in the title-safe area, shifts it 25 pixels left and
            // puts it at the area's top. Example: safe area X 0 and width 1280 with a bar 600 wide
            // gives X = 0 + 640 - 300 - 25 = 315.
            Position = new Vector2(ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.X +
                (ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Width / 2) - (stateWidth/2) - padding, ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Y);
            
            HealthBarBackground = new Rectangle(0, 0, stateWidth, stateHeight);
            HealthBarFull = new Rectangle(0, stateHeight, stateWidth, stateHeight);
            HealthBarAlpha = new Rectangle(0, stateHeight * 2, stateWidth, stateHeight);
      
            // Each of the four named boss types gets its own name texture, and any other BossType
            // value falls through to the last one. All of them use the same 478 by 100 size, depth
            // .1f and the bar's Position, so Position must be computed first.
            if (bossType == BossType.Cloud)
            {
                BossName = new StaticCharacter(ScreenManager, textureManager, "BossName", this.Position,
                1.0f, 0, false, .1f, "Textures\\HUD\\name_dasher", new Point(478, 100));           
            }
            else if (bossType == BossType.Medieval)
            {
                BossName = new StaticCharacter(ScreenManager, textureManager, "BossName", this.Position,
                1.0f, 0, false, .1f, "Textures\\HUD\\name_medieval", new Point(478, 100));
            }
            else if (bossType == BossType.Roman)
            {
                BossName = new StaticCharacter(ScreenManager, textureManager, "BossName", this.Position,
                1.0f, 0, false, .1f, "Textures\\HUD\\name_roman", new Point(478, 100));
            }
            else if (bossType == BossType.Future)
            {
                BossName = new StaticCharacter(ScreenManager, textureManager, "BossName", this.Position,
            1.0f, 0, false, .1f, "Textures\\HUD\\name_future", new Point(478, 100));
            }
            else
            {
                BossName = new StaticCharacter(ScreenManager, textureManager, "BossName", this.Position,
            1.0f, 0, false, .1f, "Textures\\HUD\\name_tree", new Point(478,100));
            }
            // Paints the first bar image, which at full health is filled end to end.
            rebuildHealthBar();
        }

        /// <summary>
        /// Resets the health bar.
        /// </summary>
        public void resetHealthBar(BossType boss, int maxHealth)
        {
            // Health is refilled to the new maximum. The source texture loaded by init is reused
            // here, and the constructor always runs init first.
            this.bossType = boss;
            this.maxHealth = maxHealth;
            this.currentHealth = maxHealth;

            int stateHeight = SourceHealthBarTexture.Height / 3;
            int stateWidth = SourceHealthBarTexture.Width;
            int padding = 25;
            // Same layout as init; the result only differs if the viewport's title-safe area has
            // changed since construction.
            Position = new Vector2(ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.X +
                (ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Width / 2) - (stateWidth / 2) - padding, ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Y);

            HealthBarBackground = new Rectangle(0, 0, stateWidth, stateHeight);
            HealthBarFull = new Rectangle(0, stateHeight, stateWidth, stateHeight);
            HealthBarAlpha = new Rectangle(0, stateHeight * 2, stateWidth, stateHeight);

            // A new BossName is created even when the boss type is unchanged.
            if (bossType == BossType.Cloud)
            {
                BossName = new StaticCharacter(ScreenManager, textureManager, "BossName", this.Position,
                1.0f, 0, false, .1f, "Textures\\HUD\\name_dasher", new Point(478, 100));
            }
            else if (bossType == BossType.Medieval)
            {
                BossName = new StaticCharacter(ScreenManager, textureManager, "BossName", this.Position,
                1.0f, 0, false, .1f, "Textures\\HUD\\name_medieval", new Point(478, 100));
            }
            else if (bossType == BossType.Roman)
            {
                BossName = new StaticCharacter(ScreenManager, textureManager, "BossName", this.Position,
                1.0f, 0, false, .1f, "Textures\\HUD\\name_roman", new Point(478, 100));
            }
            else if (bossType == BossType.Future)
            {
                BossName = new StaticCharacter(ScreenManager, textureManager, "BossName", this.Position,
            1.0f, 0, false, .1f, "Textures\\HUD\\name_future", new Point(478, 100));
            }
            else
            {
                BossName = new StaticCharacter(ScreenManager, textureManager, "BossName", this.Position,
            1.0f, 0, false, .1f, "Textures\\HUD\\name_tree", new Point(478, 100));
            }
            
            // Repaints so the full bar and its new colour show at once.
            rebuildHealthBar();
        }

        #region Helpers

        /// <summary>
        /// Gets the color of the health bar.
        /// </summary>
        /// <returns></returns>
        private Color GetHealthBarColor()
        {
            // White is never returned, since every branch below assigns a colour.
            Color fullHealthBarColor = Color.White;

            // Splits health into thirds with integer division. With maxHealth 10 the third is 3,
            // so health 7 to 10 is dark green, 4 to 6 gold, and 3 or less dark red. With maxHealth
            // below 3 the third is 0, so any positive health is green and zero or less is red.
            int healthThird = maxHealth / 3;
            if (currentHealth > (healthThird * 2))
            {
                fullHealthBarColor = Color.DarkGreen;
            }
            else if (currentHealth > healthThird)
            {
                fullHealthBarColor = Color.Gold;
            }
            else
            {
                fullHealthBarColor = Color.DarkRed;
            }

            return fullHealthBarColor;
        }

        /// <summary>
        /// Gets the width of the health bar.
        /// </summary>
        /// <returns></returns>
        private int GetHealthBarWidth()
        {
            int healthWidth = 0;

            if (currentHealth > 0)
            {
                // Fill width is proportional to health and truncated: strip width 600, maxHealth
                // 10 and health 7 give 4200 / 10 = 420 pixels. The clamps keep the width between 0
                // and the strip width, for example if a negative damage raised health above
                // maxHealth.
                healthWidth = (HealthBarAlpha.Width * currentHealth) / maxHealth;
                if (healthWidth <= 0)
                {
                    healthWidth = 0;
                }
                else if (healthWidth > HealthBarAlpha.Width)
                {
                    healthWidth = HealthBarAlpha.Width;
                }
            }
            else
            {
                // Zero or negative health gives an empty bar.
                healthWidth = 0;
            }
            return healthWidth;
        }

        /// <summary>
        /// Rebuilds the health bar.
        /// </summary>
        private void rebuildHealthBar()
        {
            // The off-screen target is the size of one strip, so the composed image lines up with
            // the background strip when drawn at the same Position.
            RenderTarget2D healthBarTarget = new RenderTarget2D(this.ScreenManager.GraphicsDevice, HealthBarBackground.Width, HealthBarBackground.Height);
            // The flag stays set from here until the default target is restored below.
            this.ScreenManager.RenderTargetInUse = true;
            this.ScreenManager.GraphicsDevice.SetRenderTarget(healthBarTarget);
            // Cleared to transparent so any pixel the strips leave transparent stays transparent
            // in the finished image.
            this.ScreenManager.GraphicsDevice.Clear(Color.Transparent);

            using (SpriteBatch TempSpriteBatch = new SpriteBatch(this.ScreenManager.GraphicsDevice))
            {
                TempSpriteBatch.Begin();

                // First the whole fill strip, tinted by GetHealthBarColor.
                TempSpriteBatch.Draw(SourceHealthBarTexture, new Vector2(0, 0),
                   HealthBarFull, GetHealthBarColor(),
                   0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0);

                int width = GetHealthBarWidth();

                // Then the untinted overlay strip from x = width to its right end, covering the
                // part of the fill that health no longer reaches. With width 420 of 600, the
                // overlay covers x 420 to 600, a 180-pixel slice taken from the same x range of
                // the source strip. At zero health it covers the whole bar, and at full health it
                // has zero width.
                TempSpriteBatch.Draw(SourceHealthBarTexture, new Vector2(width, 0),
                    new Rectangle(HealthBarAlpha.X + width,
                        HealthBarAlpha.Y,
                        HealthBarAlpha.Width - width,
                        HealthBarAlpha.Height),
                    Color.White, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0);

                TempSpriteBatch.End();
                // The default target is restored before the image is kept, because a render target
                // cannot be drawn as a texture while it is still set on the device.
                this.ScreenManager.GraphicsDevice.SetRenderTarget(null);
                this.ScreenManager.RenderTargetInUse = false;

                // The image it replaces is released.
                if (HealthBarTexture != null)
                {
                    HealthBarTexture.Dispose();
                }
                // The render target itself becomes the bar image, since RenderTarget2D is a
                // Texture2D.
                HealthBarTexture = healthBarTarget;

                healthBarTarget = null;
            }

        }

        #endregion

        /// <summary>
        /// Takes the damage.
        /// </summary>
        /// <param name="damage">The damage.</param>
        public void takeDamage(int damage)
        {
            // No lower bound: health may go negative, which IsDead and the width clamp both treat
            // as empty. Every hit allocates a new render target for the bar image, and the old one
            // is released.
            currentHealth -= damage;
            this.rebuildHealthBar();
        }

        /// <summary>
        /// Draws this instance.
        /// </summary>
        public void Draw()
        {
            // A new sprite batch is created on every call and disposed after it. Any exception
            // while drawing is swallowed so End still runs and the batch is left closed.
            SpriteBatch spriteBatch = new SpriteBatch(this.ScreenManager.GraphicsDevice);
            spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend);

            try
            {
                // Nothing is drawn until both the source texture and the composed image exist. The
                // composed bar uses the same Position and size as the background strip.
                if (SourceHealthBarTexture != null && HealthBarTexture != null)
                {
                    BossName.Draw(spriteBatch, 1f);

                    spriteBatch.Draw(SourceHealthBarTexture, Position, HealthBarBackground, Color.White, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0);

                    //draw health bar
                    spriteBatch.Draw(HealthBarTexture, Position, HealthBarTexture.Bounds, Color.White, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0);
                }
            }
            catch (Exception)
            {
            }
            
            spriteBatch.End();
            spriteBatch.Dispose();
        }
    }
}
