using System;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace BallDrop.Tests
{
    /// <summary>
    /// The Forest, Cloud and Medieval bosses, reached through New Game, the stories and the level
    /// select, and beaten by boosting the ball into them.
    /// </summary>
    public class BossTestsA
    {
        /// <summary>
        /// The health bar is up at the stage's full health of 3, over the boss's name plate.
        /// </summary>
        static void AssertHealthBar(StageCanvas stage, string namePlate)
        {
            Assert.True(stage.HUD.HealthBarEnabled);
            Assert.Equal(3, stage.HUD.HealthBar.MaxHealth);
            Assert.Equal(3, stage.HUD.HealthBar.CurrentHealth);
            Character name = (Character)typeof(HealthBar).GetField("BossName", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(stage.HUD.HealthBar);
            Assert.Equal("Textures\\HUD\\" + namePlate, name.textureFileName);
        }

        /// <summary>
        /// Once ready holds, puts the ball at the spot just left of the boss and boosts it in with
        /// Right, as a player does, until the boss has lost one health (the boss may have moved off
        /// meanwhile); then, unless that was the last hit, takes the ball to a spot nothing falls on.
        /// </summary>
        static void BoostInto(GameDriver driver, BallGuy ball, Func<Vector2> spot, Func<int> health, Func<bool> ready, Vector2 safe)
        {
            int before = health();
            for (int tries = 0; health() == before; tries++)
            {
                Assert.True(tries < 10, "the ball did not hit the boss");
                driver.Until(ready);
                ball.Position = spot();
                ball.Velocity = Vector2.Zero;
                driver.Press(Keys.Right);
                for (int i = 0; i < 20 && health() == before; i++)
                {
                    driver.Frames(1);
                }
            }
            Assert.Equal(before - 1, health());
            Assert.False(ball.IsDead);
            if (!ball.IsWinning)
            {
                ball.Position = safe;
                ball.Velocity = Vector2.Zero;
            }
        }

        /// <summary>
        /// The last hit makes the ball dance and then the stage complete; A opens the boss's
        /// post-story and A through it the level select, on the next world, whose first stage is
        /// now playable.
        /// </summary>
        static void AssertBeaten(GameDriver driver, StageCanvas stage, BallGuy ball, int world)
        {
            Assert.Equal(0, stage.HUD.HealthBar.CurrentHealth);
            Assert.True(ball.IsWinning);
            driver.UntilTop<StageCompleteScreen>();
            GameSession session = driver.ScreenManager.Session;
            Assert.Contains("World" + world + "stageboss" + world, session.completedStages.Keys);
            Assert.Contains("World" + world, session.CompletedWorlds);

            driver.Press(InputManager.AKey);
            StoryScreen story = driver.UntilTop<StoryScreen>();
            StoryScreenConfig config = (StoryScreenConfig)typeof(StoryScreen).GetField("config", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(story);
            Assert.Equal("Boss" + world + "_Post", config.id);
            driver.Press(InputManager.AKey);
            driver.Press(InputManager.AKey);
            driver.UntilTop<LevelSelect>();
            Assert.Equal("World" + (world + 1), session.SelectedWorldConfig.id);
            Assert.Equal("stage" + (world + 1) + "-1", session.SelectedStageConfig.id);
            Assert.Equal(StageTile.TileMode.playable, session.selectedStageTile.Mode);
        }

        [Fact]
        public void TreeBossCriesAtEachHitAndBeatenCompletesTheForestAndOpensTheCloudWorld()
        {
            using (GameDriver driver = GameDriver.Start())
            {
                StageCanvas stage = driver.ToBossStage(1);
                AssertHealthBar(stage, "name_tree");
                TreeBoss tree = (TreeBoss)stage.MGSprites["treeBoss"];
                BallGuy ball = (BallGuy)stage.MGSprites[BallDrop.MainCharID];
                Assert.Equal(3, tree.branches.Count(id => stage.MGSprites[id] is TreeBranch));

                // Hits count while the tree is idle; the ball is boosted in once no berry falls
                // from the branch above that spot, and then waits where no berry falls.
                Func<bool> ready = () => (tree.aSprite.CurrentAnimation.Name.Equals("Chillin") || tree.aSprite.CurrentAnimation.Name.Equals("Breathe"))
                    && !stage.MGSprites.ContainsKey("Branch1Berry");
                Func<Vector2> spot = () => new Vector2(tree.Position.X - 135, 400);
                Vector2 safe = new Vector2(190, 420);
                BoostInto(driver, ball, spot, () => tree.CurrentHealth, ready, safe);
                Assert.Equal(2, stage.HUD.HealthBar.CurrentHealth);

                // While it cries its branches are still and a second hit costs it nothing.
                Assert.All(tree.branches, id => Assert.False(((TreeBranch)stage.MGSprites[id]).Active));
                tree.handleIncomingCollision(stage, ball.Velocity, ball, "right");
                Assert.Equal(2, tree.CurrentHealth);
                ball.Position = safe;
                ball.Velocity = Vector2.Zero;

                BoostInto(driver, ball, spot, () => tree.CurrentHealth, ready, safe);
                BoostInto(driver, ball, spot, () => tree.CurrentHealth, ready, safe);
                AssertBeaten(driver, stage, ball, 1);
            }
        }

        [Fact]
        public void CloudDasherDashesBetweenTheMachinesCloudsAndBeatenCompletesTheCloudWorld()
        {
            using (GameDriver driver = GameDriver.Start())
            {
                StageCanvas stage = driver.ToBossStage(2);
                AssertHealthBar(stage, "name_dasher");
                CloudDasher dasher = (CloudDasher)stage.MGSprites["cloudDasher"];
                BallGuy ball = (BallGuy)stage.MGSprites[BallDrop.MainCharID];

                // The machine keeps making clouds, and the dasher leaves its start for one of them.
                int clouds = dasher.cloudMachine.clouds.Count;
                Assert.True(clouds >= dasher.intitialCloudCount);
                Assert.Same(dasher.cloudMachine, stage.MGSprites["CloudMachine"]);
                Vector2 start = dasher.Position;
                driver.Until(() => dasher.Position != start && dasher.cloudMachine.clouds.Count > clouds);

                // A new delay retimes the two waits of the machine's cycle.
                dasher.cloudMachine.CloudDelay = 3000;
                Assert.Equal(1000, dasher.cloudMachine.aSprite.GetAnimation("CloudDelay1").Interval);
                Assert.Equal(1000, dasher.cloudMachine.aSprite.GetAnimation("CloudDelay3").Interval);

                // Hits count while it is not hurt. From here it dashes off only when hit, and the
                // ball is boosted once it sits still (a first boost may only pop the cloud it sits
                // on); the ball then waits left of every cloud.
                dasher.dashDelay = int.MaxValue;
                Vector2 last = new Vector2(float.NaN);
                Func<bool> ready = () =>
                {
                    bool still = dasher.Position == last;
                    last = dasher.Position;
                    return still && !dasher.isHurting;
                };
                Func<Vector2> spot = () => new Vector2(dasher.Position.X - 135, dasher.Position.Y - 10);
                Vector2 safe = new Vector2(25, 420);
                BoostInto(driver, ball, spot, () => dasher.CurrentHealth, ready, safe);
                Assert.Equal(2, stage.HUD.HealthBar.CurrentHealth);
                BoostInto(driver, ball, spot, () => dasher.CurrentHealth, ready, safe);
                BoostInto(driver, ball, spot, () => dasher.CurrentHealth, ready, safe);
                AssertBeaten(driver, stage, ball, 2);
            }
        }

        [Fact]
        public void OctoHeadDropsItsStalactitesWhenHitAndBeatenCompletesTheMedievalWorld()
        {
            using (GameDriver driver = GameDriver.Start())
            {
                StageCanvas stage = driver.ToBossStage(3);
                AssertHealthBar(stage, "name_medieval");
                OctoHead head = (OctoHead)stage.MGSprites["octoHead"];
                BallGuy ball = (BallGuy)stage.MGSprites[BallDrop.MainCharID];
                Stalactite[] tites = stage.MGSprites.Values.OfType<Stalactite>().ToArray();
                Assert.Equal(6, tites.Length);
                Assert.Equal(2, stage.MGSprites.Values.OfType<OctoArm>().Count());

                // Hits count once the head has got over the last one; the ball is boosted in once
                // no stalactite is falling over that spot, and then waits left of them all.
                Func<bool> ready = () => head.aSprite.CurrentAnimation.Name.Equals("Heading")
                    && tites.All(t => !t.IsFalling || t.Position.X + Stalactite._cellDimensions.X < head.Position.X - 135);
                Func<Vector2> spot = () => new Vector2(head.Position.X - 135, 400);
                Vector2 safe = new Vector2(25, 420);
                driver.Until(() => tites.All(t => t.IsGrown));
                BoostInto(driver, ball, spot, () => head.CurrentHealth, ready, safe);
                Assert.Equal(2, stage.HUD.HealthBar.CurrentHealth);
                // A hit that leaves it alive drops every grown stalactite.
                Assert.All(tites, t => Assert.True(t.IsFalling || !t.IsGrown));

                // They grow back, and its arms slam by themselves, each shaking one loose.
                bool[] falling = tites.Select(t => t.IsFalling).ToArray();
                bool shaken = false;
                driver.Until(() =>
                {
                    shaken = shaken || tites.Where((t, i) => t.IsFalling && !falling[i]).Any();
                    falling = tites.Select(t => t.IsFalling).ToArray();
                    return shaken;
                });

                BoostInto(driver, ball, spot, () => head.CurrentHealth, ready, safe);
                BoostInto(driver, ball, spot, () => head.CurrentHealth, ready, safe);
                AssertBeaten(driver, stage, ball, 3);
            }
        }

        [Fact]
        public void SpikyCloudDasherPopsTheBallInsteadOfTakingAHit()
        {
            using (GameDriver driver = GameDriver.Start())
            {
                StageCanvas stage = driver.ToBossStage(2);
                CloudDasher dasher = (CloudDasher)stage.MGSprites["cloudDasher"];
                BallGuy ball = (BallGuy)stage.MGSprites[BallDrop.MainCharID];
                BoostInto(driver, ball, () => new Vector2(dasher.Position.X - 135, dasher.Position.Y - 10), () => dasher.CurrentHealth, () => !dasher.isHurting, new Vector2(25, 420));

                // Once its hurt turns to spikes, touching it pops the ball and costs it nothing.
                driver.Until(() => dasher.aSprite.CurrentAnimation.Name.Equals("TheSpikes"));
                dasher.handleIncomingCollision(stage, ball.Velocity, ball, "right");
                Assert.True(ball.IsDead);
                Assert.Equal(2, dasher.CurrentHealth);
                driver.UntilTop<StageCompleteScreen>();
                Assert.DoesNotContain("World2", driver.ScreenManager.Session.CompletedWorlds);
            }
        }
    }
}
