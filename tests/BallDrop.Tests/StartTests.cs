/*
 * Drives the game to its start menu, checks it has five items, then expects Up followed by the A
 * key to exit.
 */
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace BallDrop.Tests
{
    public class StartTests
    {
        [Fact]
        public void SplashGivesWayToPressStartThenStartMenuAndExitGameCloses()
        {
            using (GameDriver driver = GameDriver.Start())
            {
                StartMenu menu = driver.ToStartMenu();
                Assert.Equal(5, menu.MenuItems.Count);
                driver.Press(Keys.Up);
                driver.Press(InputManager.AKey);
                // Exited is checked only after two more frames have run.
                driver.Frames(2);
                Assert.True(driver.Exited);
            }
        }
    }
}
