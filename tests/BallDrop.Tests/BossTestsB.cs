using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace BallDrop.Tests
{
    /// <summary>
    /// The Roman and Future boss stages, reached through New Game, the stories and the level
    /// select, beaten through the bosses' own hit handling; then the last story's way to the
    /// credits.
    /// </summary>
    public class BossTestsB
    {
        static string BossNameTexture(StageCanvas stage)
        {
            FieldInfo bossName = typeof(HealthBar).GetField("BossName", BindingFlags.NonPublic | BindingFlags.Instance);
            return ((Character)bossName.GetValue(stage.HUD.HealthBar)).textureFileName;
        }

        /// <summary>
        /// Once the boss is over its last hurt, hits it the way the stage's collision code does
        /// when the ball runs into it.
        /// </summary>
        static void Hit(GameDriver driver, StageCanvas stage, Character boss, BallGuy ball)
        {
            driver.Until(() => boss.aSprite.SpriteTint != Color.Red);
            Assert.True(boss.Collidable);
            boss.handleIncomingCollision(stage, ball.Velocity, ball, "left");
        }

        [Fact]
        public void HatGuyBeatenCompletesTheRomanStageAndItsStoryOpensTheFutureBoss()
        {
            using (GameDriver driver = GameDriver.Start())
            {
                StageCanvas stage = driver.ToBossStage(4);
                GameSession session = driver.ScreenManager.Session;
                Assert.Equal("stageboss4", session.SelectedStageConfig.id);
                Assert.True(stage.HUD.HealthBarEnabled);
                Assert.Equal(3, stage.HUD.HealthBar.CurrentHealth);
                Assert.Equal("Textures\\HUD\\name_roman", BossNameTexture(stage));
                HatGuy hatGuy = (HatGuy)stage.MGSprites["hatGuy"];
                Assert.Equal(5, hatGuy.statues.Count);
                Assert.Same(hatGuy.airship, stage.BG1Sprites[hatGuy.airship.id]);
                BallGuy ball = (BallGuy)stage.MGSprites[BallDrop.MainCharID];
                // Only the boss's hits are played here; the ball is kept out of the falling
                // fireballs' way.
                ball.Collidable = false;

                Hit(driver, stage, hatGuy, ball);
                // A second hit while the boss is still hurt costs it nothing.
                hatGuy.handleIncomingCollision(stage, ball.Velocity, ball, "left");
                Assert.Equal(2, stage.HUD.HealthBar.CurrentHealth);
                Assert.Equal(800, hatGuy.statues[0].StepDelay);
                Hit(driver, stage, hatGuy, ball);
                Hit(driver, stage, hatGuy, ball);
                Assert.Equal(0, stage.HUD.HealthBar.CurrentHealth);
                Assert.False(hatGuy.airship.active);
                Assert.True(ball.IsWinning);

                driver.UntilTop<StageCompleteScreen>();
                Assert.Contains("World4", session.CompletedWorlds);
                driver.Press(InputManager.AKey);
                driver.UntilTop<StoryScreen>();
                driver.Press(InputManager.AKey);
                driver.Press(InputManager.AKey);
                driver.UntilTop<LevelSelect>();
                Assert.Equal("World5", session.SelectedWorldConfig.id);
                driver.Press(Keys.Down);
                driver.Press(InputManager.AKey);
                driver.UntilTop<StoryScreen>();
                Assert.Equal("stageboss5", session.SelectedStageConfig.id);
            }
        }

        [Fact]
        public void EvilBallHittableOnlyWithAllFourCauldronsLitAndBeatenCompletesTheFutureStage()
        {
            using (GameDriver driver = GameDriver.Start())
            {
                StageCanvas stage = driver.ToBossStage(5);
                GameSession session = driver.ScreenManager.Session;
                Assert.Equal("stageboss5", session.SelectedStageConfig.id);
                Assert.True(stage.HUD.HealthBarEnabled);
                Assert.Equal(3, stage.HUD.HealthBar.CurrentHealth);
                Assert.Equal("Textures\\HUD\\name_future", BossNameTexture(stage));
                EvilBall evilBall = (EvilBall)stage.MGSprites["evilBall"];
                Assert.False(evilBall.Collidable);
                BallGuy ball = (BallGuy)stage.MGSprites[BallDrop.MainCharID];
                // The ball is kept out of the way of the boss's fireballs.
                ball.Collidable = false;

                // The ball lights each cauldron it runs into.
                List<FireBarrel> cauldrons = stage.MGSprites.Values.OfType<FireBarrel>().ToList();
                Assert.Equal(4, cauldrons.Count);
                for (int i = 0; i < 3; i++)
                {
                    cauldrons[i].handleIncomingCollision(stage, ball.Velocity, ball, "left");
                }
                driver.Until(() => cauldrons.Take(3).All(c => c.aSprite.CurrentAnimation.Name.Equals("Lit")));
                Assert.False(evilBall.Collidable);
                cauldrons[3].handleIncomingCollision(stage, ball.Velocity, ball, "left");
                driver.Until(() => evilBall.IsHittable);

                for (int i = 0; i < 3; i++)
                {
                    Hit(driver, stage, evilBall, ball);
                }
                Assert.Equal(0, stage.HUD.HealthBar.CurrentHealth);
                Assert.True(ball.IsWinning);
                // The beaten boss puts its cauldrons out of play.
                Assert.All(cauldrons, c => Assert.False(c.active));

                driver.UntilTop<StageCompleteScreen>();
                Assert.Contains("World5", session.CompletedWorlds);
                driver.Press(InputManager.AKey);
                driver.UntilTop<StoryScreen>();
            }
        }

        [Fact]
        public void LastBossStoryLeadsToTheCredits()
        {
            using (GameDriver driver = GameDriver.Start())
            {
                driver.ToStartMenu();
                // As the stage-complete screen opens it after the last boss.
                StoryScreen.NewScreen(driver.ScreenManager, driver.ScreenManager.Session.StoryConfigs["Boss5_Post"]);
                driver.UntilTop<StoryScreen>();
                // A first finishes the text, then closes the story.
                driver.Press(InputManager.AKey);
                Assert.IsType<StoryScreen>(driver.Top);
                driver.Press(InputManager.AKey);
                driver.UntilTop<CreditsScreen>();
            }
        }
    }
}
