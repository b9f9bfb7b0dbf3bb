/*
 * Checks GameSession's walk through worlds and stages on the content that GameDriver.Start loads.
 * getNextWorld and getPreviousWorld step through worlds in order, and getNextStage and
 * getPreviousStage step through stages, with null at either end of the walk. A null argument
 * stands for the selected world or stage. Clone gives a session whose progress changes apart from
 * the original but which shares its world configs, and StartNewSession clears only the session it
 * is called on.
 */
using System.Linq;
using Xunit;

namespace BallDrop.Tests
{
    /// <summary>
    /// The session's walk through worlds and stages, on the worlds the game loads from its content.
    /// </summary>
    public class SessionTests
    {
        [Fact]
        public void WorldsAreWalkedInWorldOrderAndNullMeansTheSelectedWorld()
        {
            using (GameDriver driver = GameDriver.Start())
            {
                GameSession session = driver.ScreenManager.Session;
                Assert.Equal("World2", session.getNextWorld("World1").id);
                // World5 is the last world and World1 the first, so each has nothing beyond it in
                // that direction.
                Assert.Null(session.getNextWorld("World5"));
                Assert.Equal("World4", session.getPreviousWorld("World5").id);
                Assert.Null(session.getPreviousWorld("World1"));

                // With World3 selected, null steps from it: next gives World4 and previous gives
                // World2.
                session.SelectedWorldConfig = session.WorldConfigs["World3"];
                Assert.Equal("World4", session.getNextWorld(null).id);
                Assert.Equal("World2", session.getPreviousWorld(null).id);
            }
        }

        [Fact]
        public void NextStageCrossesIntoTheNextWorldButPreviousStageStaysInItsWorld()
        {
            using (GameDriver driver = GameDriver.Start())
            {
                GameSession session = driver.ScreenManager.Session;
                Assert.Equal("stage1-2", session.getNextStage("stage1-1").id);
                // stageboss1 ends World1, so the next stage is the first one in World2.
                Assert.Equal("stage2-1", session.getNextStage("stageboss1").id);
                Assert.Null(session.getNextStage("stageboss5"));
                Assert.Null(session.getNextStage(null));

                Assert.Equal("stage1-2", session.getPreviousStage("stageboss1").id);
                // stage2-1 is first in its world, and the previous stage does not go back into
                // World1.
                Assert.Null(session.getPreviousStage("stage2-1"));

                // Null means the selected stage.
                session.SelectedWorldConfig = session.WorldConfigs["World1"];
                // The last stage of World1 is stageboss1, so the previous stage is stage1-2.
                session.SelectedStageConfig = session.SelectedWorldConfig.stages.Last();
                Assert.Equal("stage1-2", session.getPreviousStage(null).id);
            }
        }

        [Fact]
        public void CloneKeepsProgressApartAndANewSessionClearsIt()
        {
            using (GameDriver driver = GameDriver.Start())
            {
                GameSession session = driver.ScreenManager.Session;
                session.Tokens.Add("token");
                GameSession clone = session.Clone();
                clone.Tokens.Add("another");
                // The token added to the clone is not in the original, so the two sessions hold
                // separate token lists.
                Assert.Single(session.Tokens);
                Assert.Same(session.WorldConfigs, clone.WorldConfigs);

                clone.StartNewSession();
                Assert.Empty(clone.Tokens);
                // Starting the clone over leaves the original's single token in place.
                Assert.Single(session.Tokens);
            }
        }
    }
}
