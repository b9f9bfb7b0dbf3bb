using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace BallDrop.Tests
{
    /// <summary>
    /// The level select, an action stage played to its goal, and losing a stage, played through
    /// the game's screens; then the boost, collision and token rules those rest on.
    /// </summary>
    public class StageTests
    {
        static void AssertTile(GameSession session, string stageId, StageTile.TileMode mode)
        {
            Assert.Equal(stageId, session.SelectedStageConfig.id);
            Assert.Same(session.SelectedStageConfig, session.selectedStageTile.StageConfig);
            Assert.True(session.selectedStageTile.IsSelected);
            Assert.Equal(mode, session.selectedStageTile.Mode);
        }

        [Fact]
        public void LevelSelectMovesBetweenTilesAndWorldsAndRunsPreStoryLoadingThenStage()
        {
            using (GameDriver driver = GameDriver.Start())
            {
                LevelSelect levelSelect = driver.ToLevelSelect();
                GameSession session = driver.ScreenManager.Session;

                // A deadly particle made off a stage has no ball to burn.
                new DeadlyParticle(driver.ScreenManager, TextureManager.GetSinglePixelTexture(), Vector2.Zero, Vector2.Zero, 0f, 0f, Color.White, 1f, 100, 1).Update();

                // A new game: the forest's stages are playable, and so is its boss tile.
                AssertTile(session, "stage1-1", StageTile.TileMode.playable);
                driver.Press(Keys.Right);
                AssertTile(session, "stage1-2", StageTile.TileMode.playable);
                driver.Press(Keys.Right);
                AssertTile(session, "stageboss1", StageTile.TileMode.none);
                Assert.Equal(StageTile.TileType.boss_forest, session.selectedStageTile.Type);
                driver.Press(Keys.Left);
                AssertTile(session, "stage1-2", StageTile.TileMode.playable);

                // Shoulders and triggers change worlds; a world whose previous world is not beaten
                // is locked, and A on a locked tile starts nothing.
                driver.Press(InputManager.RightShoulderKey);
                Assert.Equal("World2", session.SelectedWorldConfig.id);
                AssertTile(session, "stage2-1", StageTile.TileMode.locked);
                driver.Press(InputManager.AKey);
                driver.Frames(2);
                Assert.Same(levelSelect, driver.Top);
                driver.Press(InputManager.RightTriggerKey);
                Assert.Equal("World3", session.SelectedWorldConfig.id);
                driver.Press(InputManager.LeftTriggerKey);
                Assert.Equal("World2", session.SelectedWorldConfig.id);
                driver.Press(InputManager.LeftShoulderKey);
                Assert.Equal("World1", session.SelectedWorldConfig.id);
                AssertTile(session, "stage1-1", StageTile.TileMode.playable);

                // A on the boss tile: its pre-story screen comes up over the loading screen, then
                // the loading screen loads the stage.
                driver.Press(Keys.Right);
                driver.Press(Keys.Right);
                driver.Press(InputManager.AKey);
                driver.UntilTop<StoryScreen>();
                Screen[] screens = driver.ScreenManager.GetScreens();
                Assert.IsType<LoadingScreen>(screens[screens.Length - 2]);
                Assert.DoesNotContain(levelSelect, screens);
                driver.Press(InputManager.AKey);
                driver.Press(InputManager.AKey);
                driver.Until(() => driver.Top is LoadingScreen);
                StageCanvas stage = driver.UntilStage();
                Assert.Equal("stageboss1", stage.stageId);
                Assert.Empty(driver.ScreenManager.GetScreens().OfType<LoadingScreen>());
            }
        }

        [Fact]
        public void StagePlayedToItsGoalEndsInStageCompleteWithAQuoteThenLevelSelect()
        {
            using (GameDriver driver = GameDriver.Start())
            {
                driver.ToLevelSelect();
                GameSession session = driver.ScreenManager.Session;
                driver.Press(InputManager.AKey);
                StageCanvas stage = driver.UntilStage();
                Assert.Equal("stage1-1", stage.stageId);
                BallGuy ball = (BallGuy)stage.MGSprites[BallDrop.MainCharID];

                // Pinned at its start until the first press, with the stage's boosts on the HUD.
                driver.Frames(10);
                Assert.True(ball.aFixed);
                Assert.Equal(new Vector2(120, 200), ball.Position);
                Assert.Equal("x5", HudText(stage, "Boosts"));
                Assert.Equal("0/1", HudText(stage, "Tokens"));

                // One boost right: gravity bends it down through the booster pack (+2) and the
                // scroll, and on into the goal.
                driver.Press(Keys.Right);
                driver.Until(() => ball.Velocity.X > 0);
                Assert.False(ball.aFixed);
                driver.Until(() => ball.IsWinning);
                Assert.Equal(6, session.Boosts);
                Assert.Equal("x6", HudText(stage, "Boosts"));
                Assert.Equal("1/1", HudText(stage, "Tokens"));
                Assert.Contains("scroll1-1a", session.Tokens);
                Assert.Equal("HourglassMan", ball.aSprite.CurrentAnimation.Name);

                StageCompleteScreen complete = driver.UntilTop<StageCompleteScreen>();
                Assert.Equal(StageCompleteScreenType.StageComplete, ScreenType(complete));
                string quote = complete.Texts["StageQuote"].TextString.Replace("\n", " ");
                Assert.Contains(session.QuoteCollection.Quotes, q => quote.Contains(q.Author));
                CompletedStage done = session.CompletedStages["World1stage1-1"];
                Assert.Equal("World1", done.WorldID);
                Assert.Equal("stage1-1", done.StageID);

                // A: the level select, on the next stage, with the one just played completed.
                driver.Press(InputManager.AKey);
                driver.UntilTop<LevelSelect>();
                Assert.Empty(driver.ScreenManager.GetScreens().OfType<StageCanvas>());
                AssertTile(session, "stage1-2", StageTile.TileMode.playable);
                driver.Press(Keys.Left);
                AssertTile(session, "stage1-1", StageTile.TileMode.completed);
            }
        }

        [Fact]
        public void HazardKillsTheBallThenDeathScreenRetriesAndLastBoostGivesNoMoreBoostsScreen()
        {
            using (GameDriver driver = GameDriver.Start())
            {
                driver.ToLevelSelect();
                GameSession session = driver.ScreenManager.Session;
                driver.Press(Keys.Right);
                driver.Press(InputManager.AKey);
                StageCanvas stage = driver.UntilStage();
                Assert.Equal("stage1-2", stage.stageId);
                BallGuy ball = (BallGuy)stage.MGSprites[BallDrop.MainCharID];

                // Boosted right, the ball runs into the thorns: it pops, then the death screen.
                driver.Press(Keys.Right);
                driver.Until(() => ball.IsDead);
                Assert.Equal("PoppedMan", ball.aSprite.CurrentAnimation.Name);
                Assert.Equal(new[] { "And pop goes the Ball Guy!" }, ball.deathText);
                Assert.False(ball.Collidable);
                StageCompleteScreen death = driver.UntilTop<StageCompleteScreen>();
                Assert.Equal(StageCompleteScreenType.Death, ScreenType(death));
                Assert.Empty(session.CompletedStages);

                // B retries: a fresh stage with a full boost supply.
                driver.Press(InputManager.BKey);
                StageCanvas retried = driver.UntilStage();
                Assert.NotSame(stage, retried);
                stage = retried;
                Assert.Equal("stage1-2", stage.stageId);
                Assert.Equal(1, driver.ScreenManager.GetScreens().OfType<StageCanvas>().Count());
                Assert.Equal(6, session.Boosts);

                // Every boost spent straight up, then one more press: the warning, then the
                // no-more-boosts screen, whose A goes back to the level select.
                for (int i = 0; i < 6; i++)
                {
                    driver.Press(Keys.Up);
                    driver.Frames(3);
                }
                Assert.Equal(0, session.Boosts);
                Assert.False(stage.HUD.noMoreBoosts.IsActive());
                driver.Press(Keys.Up);
                Assert.True(stage.HUD.noMoreBoosts.IsActive());
                StageCompleteScreen noBoosts = driver.UntilTop<StageCompleteScreen>();
                Assert.Equal(StageCompleteScreenType.NoBoosts, ScreenType(noBoosts));
                driver.Press(InputManager.AKey);
                driver.UntilTop<LevelSelect>();
                AssertTile(session, "stage1-2", StageTile.TileMode.playable);
            }
        }

        [Fact]
        public void DiagonalPressCostsOneBoostAnEmptySupplyBoostsNothingAndABoosterPackRefills()
        {
            using (GameDriver driver = GameDriver.Start())
            {
                StageCanvas stage = LoadStage(driver, "World1", 0);
                GameSession session = driver.ScreenManager.Session;
                BallGuy ball = (BallGuy)stage.MGSprites[BallDrop.MainCharID];
                Assert.Equal(5, session.Boosts);

                // Two directions in one frame make a single diagonal boost.
                driver.Press(Keys.Up, Keys.Right);
                driver.Until(() => session.Boosts < 5);
                Assert.Equal(4, session.Boosts);
                Assert.True(ball.Velocity.X > 250 && ball.Velocity.Y < -250, "velocity " + ball.Velocity);
                Assert.StartsWith("UpRight", ball.aSprite.CurrentAnimation.Name);

                // With none left, a press leaves the ball, here still in open air, as it is and
                // raises the warning.
                session.Boosts = 0;
                ball.Position = new Vector2(150, 100);
                ball.Velocity = Vector2.Zero;
                driver.Press(Keys.Left);
                driver.Frames(4);
                Assert.Equal(0, session.Boosts);
                Assert.Equal(0f, ball.Velocity.X);
                Assert.True(stage.HUD.noMoreBoosts.IsActive());

                // Touching the booster pack adds its boosts, clears the warning and removes it.
                BoosterPack pack = (BoosterPack)stage.MGSprites["booster1"];
                Assert.Equal(2, pack.boosterCount);
                ball.Position = pack.Position;
                driver.Until(() => session.Boosts > 0);
                Assert.Equal(2, session.Boosts);
                Assert.False(stage.HUD.noMoreBoosts.IsActive());
                Assert.False(stage.MGSprites.ContainsKey("booster1"));
            }
        }

        [Fact]
        public void BallHittingAWallFromEachSideStrikesThatSideAndBouncesOffIt()
        {
            using (GameDriver driver = GameDriver.Start())
            {
                ScreenManager sm = driver.ScreenManager;
                StageCanvas canvas = new StageCanvas();
                BallGuy ball = new BallGuy(sm, sm.GlobalTextures, BallDrop.MainCharID, Vector2.Zero, 1f, 0f, true, 0.9f);
                // A 150x2000 wall from x 1000 and a 2000x150 floor from y 1000; the 130x130 ball
                // overlaps each by 10 pixels.
                BorderV wall = new BorderV(sm, sm.GlobalTextures, "wall", new Vector2(1000, -500), 1f, 0f, true, 0.4f, null, Point.Zero, null);
                BorderH floor = new BorderH(sm, sm.GlobalTextures, "floor", new Vector2(-500, 1000), 1f, 0f, true, 0.4f, null, Point.Zero, null);
                canvas.MGSprites[ball.id] = ball;
                canvas.MGSprites[wall.id] = wall;
                canvas.MGSprites[floor.id] = floor;

                Vector2 bounce;
                CollisionResult hit = Hit(canvas, ball, new Vector2(880, 0), new Vector2(300, 20), wall, out bounce);
                Assert.Equal(CollisionType.Left, hit.collisionType);
                Assert.Equal(new Vector2(-300, 20), bounce);
                Assert.Equal(-bounce, hit.Velocity);
                Assert.Equal(new[] { 120, 0, 129, 129 }, new[] { hit.minX, hit.minY, hit.maxX, hit.maxY });

                hit = Hit(canvas, ball, new Vector2(1140, 0), new Vector2(-300, 20), wall, out bounce);
                Assert.Equal(CollisionType.Right, hit.collisionType);
                Assert.Equal(new Vector2(300, 20), bounce);
                Assert.Equal(new[] { 0, 0, 9, 129 }, new[] { hit.minX, hit.minY, hit.maxX, hit.maxY });

                hit = Hit(canvas, ball, new Vector2(0, 880), new Vector2(20, 300), floor, out bounce);
                Assert.Equal(CollisionType.Top, hit.collisionType);
                Assert.Equal(new Vector2(20, -300), bounce);
                Assert.Equal(new[] { 0, 120, 129, 129 }, new[] { hit.minX, hit.minY, hit.maxX, hit.maxY });

                hit = Hit(canvas, ball, new Vector2(0, 1140), new Vector2(20, -300), floor, out bounce);
                Assert.Equal(CollisionType.Bottom, hit.collisionType);
                Assert.Equal(new Vector2(20, 300), bounce);
                Assert.Equal(new[] { 0, 0, 129, 9 }, new[] { hit.minX, hit.minY, hit.maxX, hit.maxY });

                // Already moving away from the side it touches, the ball keeps its motion.
                hit = Hit(canvas, ball, new Vector2(880, 0), new Vector2(-300, 20), wall, out bounce);
                Assert.Equal(CollisionType.Left, hit.collisionType);
                Assert.Equal(new Vector2(-300, 20), bounce);

                // Clear of both: no collision.
                ball.Position = new Vector2(300, 300);
                Dictionary<Character, CollisionResult> none;
                Assert.False(canvas.collision.collide(sm.GraphicsDevice, ball, out none, out bounce, true));
                Assert.Empty(none);
            }
        }

        [Fact]
        public void OnlyTheBallCollectsATokenWhichLeavesTheStageForGood()
        {
            using (GameDriver driver = GameDriver.Start())
            {
                StageCanvas stage = LoadStage(driver, "World1", 0);
                GameSession session = driver.ScreenManager.Session;
                BallGuy ball = (BallGuy)stage.MGSprites[BallDrop.MainCharID];
                Token token = (Token)stage.MGSprites["scroll1-1a"];

                // Anything but the ball is blocked by it and collects nothing.
                Assert.True(token.handleIncomingCollision(stage, Vector2.Zero, stage.MGSprites["wallLeft"], ""));
                Assert.Empty(session.Tokens);
                Assert.True(token.Collidable);

                // The ball, released and put on it, collects it: counted on the HUD at once, then
                // gone from the stage with its tip flying out.
                driver.Press(Keys.Down);
                ball.Position = token.Position;
                driver.Frames(2);
                Assert.Equal(new[] { "scroll1-1a" }, session.Tokens);
                Assert.False(token.Collidable);
                Assert.Equal("1/1", HudText(stage, "Tokens"));
                driver.Until(() => !stage.MGSprites.ContainsKey(token.id));
                Assert.Contains(stage.HUD.flyoutScrolls, scroll => scroll.id == "scroll1-1a_tip");

                // A tip entry in the config is the tip, and a colour entry picks the row of frames
                // that the token spins through.
                Token tip = new Token(driver.ScreenManager, stage.ScreenTextures, "tip", new Vector2(-3000, -3000), 1f, 0f, true, 0.6f, "", Point.Zero, "tokentip=Boost up;color=green");
                Assert.Equal("boost up", typeof(Token).GetField("tokenTip", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(tip));
                Assert.Equal(new[] { 6, 10 }, new[] { tip.aSprite.GetAnimation("Main").StartingFrame, tip.aSprite.GetAnimation("Main").EndingFrame });
                tip.TokenColor = Token.TokenColors.blue;
                Assert.Equal(new[] { 21, 25 }, new[] { tip.aSprite.GetAnimation("Main").StartingFrame, tip.aSprite.GetAnimation("Main").EndingFrame });
                Assert.Equal(21, tip.aSprite.GetAnimation("Vanish").EndingFrame);

                // A stopped sprite keeps updating, and a run played once with no character stops
                // at its end.
                tip.aSprite.StopAnimation();
                tip.aSprite.UpdateAnimation(0.25f);
                tip.aSprite.PlayAnimation("Main", false, null);
                for (int i = 1; i <= 8; i++)
                {
                    tip.aSprite.UpdateAnimation(0.25f);
                    Assert.Equal(i >= 5, tip.aSprite.IsPlaybackComplete);
                }

                // Played again, the stage leaves the collected scroll out.
                stage.ExitScreen();
                StageCanvas.NewScreen(driver.ScreenManager, "again");
                stage = driver.UntilStage();
                Assert.False(stage.MGSprites.ContainsKey("scroll1-1a"));
                Assert.Equal("1/1", HudText(stage, "Tokens"));
            }
        }

        [Fact]
        public void ForestBlockOneTileWideStacksDownwardLizardHopsAndDownwardThornBlinks()
        {
            using (GameDriver driver = GameDriver.Start())
            {
                StageCanvas stage = LoadStage(driver, "World1", 0);
                Block column = new Block(driver.ScreenManager, stage.ScreenTextures, "column", new Vector2(-3000, -3000), 1f, 0f, true, 0.5f, "", Point.Zero, "width=1;height=3");
                float tile = column.ScaledCellDimensions.Y;
                Assert.Equal(new Vector2(-3000, -3000 + tile), stage.MGSprites["column_child_2"].Position);
                Assert.Equal(new Vector2(-3000, -3000 + 2 * tile), stage.MGSprites["column_child_3"].Position);

                // A hop rises off the ground line and comes back down to it.
                LizardHorse lizard = (LizardHorse)stage.BG2Sprites["lizard"];
                float ground = lizard.Position.Y;
                lizard.MakeErJump();
                driver.Until(() => lizard.Position.Y < ground, 10);
                driver.Until(() => lizard.Position.Y == ground, 20);

                // A thorn pointing down blinks downward.
                stage = LoadStage(driver, "World1", 1);
                Spike thorn = (Spike)stage.MGSprites["thorn4"];
                Assert.Equal(Direction.Down, thorn.SpikeDirection);
                thorn.handleCompletedAnimation("ForestSpikeDown");
                Assert.Equal("ForestSpikeBlinkDown", thorn.aSprite.CurrentAnimation.Name);
                thorn.handleCompletedAnimation("ForestSpikeBlinkDown");
                Assert.Equal("ForestSpikeDown", thorn.aSprite.CurrentAnimation.Name);
            }
        }

        [Fact]
        public void TextBreaksKeepEveryLineWithinTheMaximumAndImpactLineFindsEachContactSwitch()
        {
            string text = "aaa bbb ccc ddd eee fff ggg hhh";
            foreach (string lines in new[] { Fonts.BreakTextIntoLines(text, 8), Fonts.BreakTextIntoLines(text, 8, 10) })
            {
                Assert.Equal(text, lines.Replace('\n', ' '));
                Assert.All(lines.Split('\n'), line => Assert.True(line.Length <= 8, "line '" + line + "'"));
            }

            // Contact on the right side's three sectors, from righta to rightc.
            Dictionary<CollisionSector, bool> sectors = new Dictionary<CollisionSector, bool>();
            for (CollisionSector sector = CollisionSector.topleft; sector < CollisionSector.total; sector++)
            {
                sectors[sector] = sector >= CollisionSector.righta && sector <= CollisionSector.rightc;
            }
            Collision.Line line = new Collision(null).getImpactAngle(sectors);
            Assert.Equal(new Vector2(125, 50), line.PointA);
            Assert.Equal(new Vector2(125, 100), line.PointB);

        }

        /// <summary>
        /// Loads a stage from its world's config through the loading screen, as the level select
        /// does, over whatever screen is up.
        /// </summary>
        static StageCanvas LoadStage(GameDriver driver, string worldId, int index)
        {
            GameSession session = driver.ScreenManager.Session;
            session.SelectedWorldConfig = session.WorldConfigs[worldId];
            session.SelectedStageConfig = session.SelectedWorldConfig.stages[index];
            StageCanvas.NewScreen(driver.ScreenManager, session.SelectedStageConfig.id + "_screen");
            return driver.UntilStage();
        }

        static CollisionResult Hit(StageCanvas canvas, BallGuy ball, Vector2 position, Vector2 velocity, Character wall, out Vector2 bounce)
        {
            ball.Position = position;
            ball.Velocity = velocity;
            Dictionary<Character, CollisionResult> hits;
            Assert.True(canvas.collision.collide(ball.screenManager.GraphicsDevice, ball, out hits, out bounce, true));
            Assert.Equal(new[] { wall }, hits.Keys);
            return hits[wall];
        }

        static string HudText(StageCanvas stage, string name)
        {
            return ((Text)typeof(Hud).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(stage.HUD)).TextString;
        }

        static StageCompleteScreenType ScreenType(StageCompleteScreen screen)
        {
            return (StageCompleteScreenType)typeof(StageCompleteScreen).GetField("screenType", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(screen);
        }
    }
}
