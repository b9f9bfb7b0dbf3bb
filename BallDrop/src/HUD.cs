/*
 * Builds and draws the in-game overlay: a booster icon with the session's boost count, a scroll
 * icon with collected over total tokens for the selected stage, pop-up flyout scrolls and an
 * optional boss health bar. The constructor creates the icons and texts once. Update refreshes
 * both counts from the session every frame and drops flyouts that set destroyMe. Draw renders
 * texts, HUD characters and flyouts in one SpriteBatch and then lets the health bar draw itself.
 */
#region Using Statements

using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

#endregion

namespace BallDrop
{
    public class Hud
    {
        /// <summary>
        /// Only its top-left corner is used, as the origin for the booster icon and the scroll
        /// offset.
        /// </summary>
        Rectangle hudRectangle;

        GameSession session;
        ScreenManager ScreenManager;

		GameScreen gameScreen;

        public NoMoreBoosts noMoreBoosts;

        List<Text> ScreenTexts;
        List<Character> Characters;
        public HealthBar HealthBar;
        Text Tokens;
        Text Boosts;
        public TextureManager textureManager = null;
        
        public List<FlyOutScroll> flyoutScrolls = new List<FlyOutScroll>();
        
        public Hud(Rectangle hudRectangle, ScreenManager manager, TextureManager textureManager)
        {
            this.textureManager = textureManager;
            this.hudRectangle = hudRectangle;
            this.ScreenManager = manager;
            this.session = this.ScreenManager.Session;

            ScreenTexts = new List<Text>();
            Characters = new List<Character>();

            // Counts the selected stage's token configs whose id is in the session's tokens.
            // Without a stage config, both counts stay 0 and the text reads 0/0.
            int collectedTokens = 0;
            int totalTokens = 0;

            if (session.SelectedStageConfig != null)
            {
                totalTokens = session.SelectedStageConfig.tokens.Count;
                foreach (CharacterConfig aToken in session.SelectedStageConfig.tokens)
                {
                    if (session.Tokens.Contains(aToken.id))
                    {
                        collectedTokens++;
                    }
                }
            }
			
            #region Left Corner HUD
			int topEdge = hudRectangle.Top;
			int leftEdge = hudRectangle.Left;


			//Boosters and Tokens

			Vector2 boosterPos = new Vector2(leftEdge,				  topEdge);
            // The scroll icon sits 800 pixels right of the HUD's top-left corner and 10 below it.
            Vector2 scrollPos  = new Vector2(leftEdge + 800, topEdge + 10);


			StaticCharacter boosterHud = new StaticCharacter(this.ScreenManager, textureManager, "hudBooster", boosterPos, 1f, 0f, false, .1f, "Textures\\Characters\\HUD\\BoosterPack_HUD", new Point(68, 77));
			Characters.Add(boosterHud);

            StaticCharacter scrollHud = new StaticCharacter(this.ScreenManager, textureManager, "hudScroll", scrollPos, 1f, 0f, false, .1f, "Textures\\Characters\\HUD\\Scroll_HUD", new Point(54, 72));
			Characters.Add(scrollHud);
			
            noMoreBoosts = new NoMoreBoosts(this.ScreenManager, textureManager, "NoMoreBoostsText", new Vector2(400, 200), 1f, 0f, false, 1f);

            // Each count is placed 10 pixels right of its icon, with its top 15 pixels above the
            // icon's vertical middle.
            Boosts = new Text(this.ScreenManager, "boosts", "x" + session.Boosts, new Vector2(boosterHud.Position.X + boosterHud.ScaledCellDimensions.X + 10, boosterHud.Position.Y + ((boosterHud.ScaledCellDimensions.Y/2) - 15)), Color.White, Fonts.HudTextFont, 0f, 1f);
			Boosts.Alignment = Fonts.Alignment._Left;

			ScreenTexts.Add(Boosts);
            Tokens = new Text(this.ScreenManager, "tokens", " " + collectedTokens + "/" + totalTokens, new Vector2(scrollHud.Position.X + scrollHud.ScaledCellDimensions.X + 10, scrollHud.Position.Y + ((scrollHud.ScaledCellDimensions.Y / 2) - 15)), Color.White, Fonts.HudTextFont, 0f, 1f);
			Tokens.Alignment = Fonts.Alignment._Left;

			ScreenTexts.Add(Tokens);

			//We don't check if the scroll is open so the hud doesnt have to know ;)
			if (this.ScreenManager.ActiveGameScreen != null)
			{
				// Both scroll textures are fetched now from the active game screen's texture
				// manager, and the results are discarded.
				gameScreen = this.ScreenManager.ActiveGameScreen;
				gameScreen.ScreenTextures.getTexture("Textures\\Characters\\scroll_open");
				gameScreen.ScreenTextures.getTexture("Textures\\Characters\\scroll_close");
			}
            #endregion
        }

        public void unLoad()
        {
        }

        public virtual void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            foreach (Text tempText in ScreenTexts)
            {
                tempText.Update(gameTime);
            }

            // A character may remove itself from the list during its own Update. Stepping i back
            // then visits the element that shifted into that slot instead of skipping it.
            for (int i = 0; i < Characters.Count; i++)
            {
                Character incChar = Characters[i];
                incChar.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

                if (!Characters.Contains(incChar))
                    i--;
            }

			for (int i = 0; i < flyoutScrolls.Count; i++)
			{
				FlyOutScroll incScroll = flyoutScrolls[i];

				// Finished flyouts are removed without a final update, and the index steps back
				// for the same reason as above.
				if(incScroll.destroyMe)
				{
					flyoutScrolls.Remove(incScroll);
					i--;
				}
				else
					incScroll.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

			}

			// Recounts every frame, so tokens collected during play show up right away. The
			// recount drops the leading space that the constructor adds to the tokens.
			UpdateTextData(Tokens);
			UpdateTextData(Boosts);
		}

		/// <summary>
		/// Chooses the refresh by the text's ID. "tokens" is recounted the same way as in the
		/// constructor, "boosts" shows x followed by the session's boost count, and any other ID is
		/// left unchanged.
		/// </summary>
		public void UpdateTextData(Text screenText)
		{
			if (screenText.ID.Equals("tokens"))
			{
				int collectedTokens = 0;
				int totalTokens = 0;

				if (session.SelectedStageConfig != null)
				{
					totalTokens = session.SelectedStageConfig.tokens.Count;
					foreach (CharacterConfig aToken in session.SelectedStageConfig.tokens)
					{
						if (session.Tokens.Contains(aToken.id))
						{
							collectedTokens++;
						}
					}
				}
				screenText.TextString = collectedTokens + "/" + totalTokens;
			}
			if (screenText.ID.Equals("boosts"))		
				screenText.TextString = "x" + session.Boosts;
		}

        bool healthBarEnabled = false;
        public bool HealthBarEnabled
        { get { return healthBarEnabled; } }

        /// <summary>
        /// An existing bar is reset for the new boss and maximum; otherwise a new one is created.
        /// </summary>
        public void enableHealthBar(int maxHealth, BossType boss)
        {
            healthBarEnabled = true;

            if (HealthBar == null)
            {
                HealthBar = new HealthBar(ScreenManager, textureManager, boss, maxHealth);
            }
            else
            {
                HealthBar.resetHealthBar(boss, maxHealth);
            }
        }

        /// <summary>
        /// Because the bar is dropped here, the next enableHealthBar builds a new one instead of
        /// resetting.
        /// </summary>
        public void disableHealthBar()
        {
            healthBarEnabled = false;
            HealthBar = null;
        }

        public void Draw()
        {
            // A new SpriteBatch is created on every Draw call and disposed at its end.
            SpriteBatch spriteBatch = new SpriteBatch(ScreenManager.GraphicsDevice);
			
			spriteBatch.Begin();

            foreach (Text screenText in ScreenTexts)
            {
				// Only centred texts use DrawCenteredText; every other alignment, including the
				// _Left set in the constructor, goes through DrawLeftText.
				if (screenText.Alignment == Fonts.Alignment._Center)
					Fonts.DrawCenteredText(spriteBatch, screenText.Font, screenText.TextString, new Vector2(screenText.Position.X, screenText.Position.Y), screenText.Color, screenText.Rotation, screenText.Scale);
				else
					Fonts.DrawLeftText(spriteBatch, screenText.Font, screenText.TextString, new Vector2(screenText.Position.X, screenText.Position.Y), screenText.Color, screenText.Rotation, screenText.Scale);
            }

            foreach (Character incChar in Characters)
            {
                incChar.Draw(spriteBatch, 1f);
            }


			foreach (FlyOutScroll fScroll in flyoutScrolls)
			{
				fScroll.Draw(spriteBatch, 1f);
			}

            spriteBatch.End();
            spriteBatch.Dispose();
		
            // The health bar draws after this batch has ended, and only while it is enabled.
            if (healthBarEnabled && HealthBar != null)
                HealthBar.Draw();
        }

        /// <summary>
        /// Removes only the first character with a matching id, and unknown ids do nothing.
        /// </summary>
        public void RemoveCharacterFromHUD(string id)
        {
            for (int i = 0; i < Characters.Count; i++)
            {

                if (Characters[i].id.Equals(id))
                {
                    Characters.RemoveAt(i);
                    break;
                }
            }
        }

        public void AddCharacterToHUD(Character incChar)
        {
            // Null is ignored, and no duplicate check is made, so the same character can be added
            // twice.
            if (incChar != null)
                Characters.Add(incChar);
        }

        public bool CharactersContain(Character incChar)
        { 
            return Characters.Contains(incChar);
        }


		public void TriggerFlyout(string id, string tokenTip)
		{
			float flyScale = 1f;
			// The flyout starts 20 pixels from the left. Its top is placed so that its scaled cell
			// ends 125 pixels below the title-safe area's height.
			Vector2 startingPos = new Vector2(20, ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Height + 125 - FlyOutScroll._cellDimensions.Y * flyScale);

			// The flyout's id gets a _tip suffix, and its config asks for a duration of 3000 along
			// with the tip text.
			FlyOutScroll fTemp = new FlyOutScroll(ScreenManager, textureManager, id + "_tip", startingPos, flyScale, 0f, false, .1f, "", Point.Zero, "duration=3000;text=" + tokenTip);

			flyoutScrolls.Add(fTemp);
		}
    }
}
