/*
 * Drives the game from its start menu through GameDriver to check how New Game, Continue and the
 * trial prompt behave with and without a save on disk. FolderWithSave writes a fixed save into a
 * new temp folder for GameDriver.Start, and the tests named for an empty folder start without one.
 * ConsoleCapture redirects Console.Out so a test can count the message boxes the game prints as
 * lines beginning "[Guide] title:". The last two tests call StorageManager directly. Each selects
 * a device and waits for IsReady before saving or loading, then waits on the storage flags,
 * because the work finishes over later frames.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace BallDrop.Tests
{
    /// <summary>
    /// New Game, Continue and the trial prompt on the start menu, and the saved game behind them.
    /// </summary>
    public class SaveTests
    {
        /// <summary>
        /// A save as StageCompleteScreen writes it after the first stage of the Forest.
        /// </summary>
        const string ForestFirstStageSave =
            "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n" +
            "<SaveGameData xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">\n" +
            "  <completedWorlds />\n" +
            "  <completedStages>\n" +
            "    <KeysAndValues>\n" +
            "      <Key>World1stage1-1</Key>\n" +
            "      <Value>\n" +
            "        <WorldID>World1</WorldID>\n" +
            "        <StageID>stage1-1</StageID>\n" +
            "      </Value>\n" +
            "    </KeysAndValues>\n" +
            "  </completedStages>\n" +
            "  <tokens>\n" +
            "    <string>scroll1-1a</string>\n" +
            "  </tokens>\n" +
            "</SaveGameData>";

        static string SaveFile(GameDriver driver)
        {
            // Same relative path that FolderWithSave writes to, so a save made by the game and one
            // seeded by a test are the same file.
            return Path.Combine(driver.SaveFolder, "TheBallGuy", "ballguy.sav");
        }

        static string FolderWithSave()
        {
            // The "N" format gives 32 hex digits with no hyphens, so each call gets its own folder
            // and no two tests share a save.
            string folder = Path.Combine(Path.GetTempPath(), "balldrop-test-" + Guid.NewGuid().ToString("N"));
            // File.WriteAllText does not create directories, so the subfolder has to exist first.
            Directory.CreateDirectory(Path.Combine(folder, "TheBallGuy"));
            File.WriteAllText(Path.Combine(folder, "TheBallGuy", "ballguy.sav"), ForestFirstStageSave);
            return folder;
        }

        static string StoryText(StoryScreen story)
        {
            // The pieces are joined in the dictionary's order with no separator, so a phrase is
            // only found if it sits inside a single piece.
            return string.Join("", story.Texts.Values.Select(t => t.TextString));
        }

        /// <summary>
        /// Story1 then Story2, each typed out with A and closed with A, then level select.
        /// </summary>
        static LevelSelect ThroughStoriesToLevelSelect(GameDriver driver)
        {
            // Each story takes two presses of A: the first finishes typing the text out, which is
            // why the text is checked only after it, and the second closes the screen.
            StoryScreen first = driver.UntilTop<StoryScreen>();
            driver.Press(InputManager.AKey);
            Assert.Contains("small round hero called BallGuy", StoryText(first));
            driver.Press(InputManager.AKey);
            StoryScreen second = driver.UntilTop<StoryScreen>();
            // Without this, UntilTop could return the first story if it were still on top.
            Assert.NotSame(first, second);
            driver.Press(InputManager.AKey);
            Assert.Contains("scattered its scrolls across five worlds", StoryText(second));
            driver.Press(InputManager.AKey);
            return driver.UntilTop<LevelSelect>();
        }

        /// <summary>
        /// Collects what the game writes on the console, where the Guide stand-in prints its
        /// message boxes.
        /// </summary>
        sealed class ConsoleCapture : IDisposable
        {
            /// <summary>
            /// Field initializers run before the constructor body, so this holds the writer from
            /// before the redirect, and Dispose can put it back.
            /// </summary>
            readonly TextWriter original = Console.Out;
            readonly StringWriter text = new StringWriter();
            readonly TextWriter writer;

            public ConsoleCapture()
            {
                // The game may write from threads other than the test's; the synchronized wrapper
                // puts their writes onto the one StringWriter one at a time.
                writer = TextWriter.Synchronized(text);
                Console.SetOut(writer);
            }

            public int Count(string title)
            {
                string all;
                lock (writer) all = text.ToString();
                // Only the start of each line is matched, so a trailing carriage return does no
                // harm. For example, Count("No Save Data Found") counts lines beginning "[Guide]
                // No Save Data Found:".
                return all.Split('\n').Count(line => line.StartsWith("[Guide] " + title + ":"));
            }

            public void Dispose()
            {
                Console.SetOut(original);
            }
        }

        [Fact]
        public void NewGameOnAnEmptyFolderGoesThroughTheFirstStoriesToLevelSelect()
        {
            // The capture is made before the driver starts, so messages printed during start-up
            // are counted. It is also disposed after the driver, so the console stays redirected
            // until the game is gone.
            using (ConsoleCapture console = new ConsoleCapture())
            using (GameDriver driver = GameDriver.Start())
            {
                driver.ToStartMenu();
                // A story may end on its line-break word.
                driver.ScreenManager.Session.StoryConfigs["Story1"].storyText += " /r/n";
                driver.Press(InputManager.AKey);
                ThroughStoriesToLevelSelect(driver);

                // With no save in the folder, New Game must not ask about overwriting.
                Assert.Equal(0, console.Count("Save File Already Exists"));
                Assert.Equal(StageTile.TileMode.playable, driver.ScreenManager.Session.selectedStageTile.Mode);
            }
        }

        [Fact]
        public void NewGameOverASaveAsksOnceToOverwriteAndStartsFresh()
        {
            using (ConsoleCapture console = new ConsoleCapture())
            using (GameDriver driver = GameDriver.Start(FolderWithSave()))
            {
                driver.ToStartMenu();
                // A on the first menu item is New Game.
                driver.Press(InputManager.AKey);
                ThroughStoriesToLevelSelect(driver);

                // Exactly one prompt: a second one would mean the question came up again after it
                // was answered.
                Assert.Equal(1, console.Count("Save File Already Exists"));
                // The seeded save has one completed stage and one token, so empty collections show
                // that the fresh game did not carry them over.
                Assert.Empty(driver.ScreenManager.Session.completedStages);
                Assert.Empty(driver.ScreenManager.Session.Tokens);
                Assert.Equal(StageTile.TileMode.playable, driver.ScreenManager.Session.selectedStageTile.Mode);
            }
        }

        [Fact]
        public void ContinueLoadsTheSaveIntoLevelSelectWithTheStageCompleted()
        {
            using (GameDriver driver = GameDriver.Start(FolderWithSave()))
            {
                driver.ToStartMenu();
                // Down moves the menu to its second item, Continue.
                driver.Press(Keys.Down);
                driver.Press(InputManager.AKey);
                driver.UntilTop<LevelSelect>();

                GameSession session = driver.ScreenManager.Session;
                // The key and the token are the ones in ForestFirstStageSave.
                Assert.Equal(new[] { "World1stage1-1" }, session.completedStages.Keys);
                Assert.Equal(new[] { "scroll1-1a" }, session.Tokens);
                Assert.Equal("stage1-1", session.selectedStageTile.StageConfig.id);
                // The first tile is selected and shown as completed, because the loaded progress
                // marks stage1-1 done.
                Assert.Equal(StageTile.TileMode.completed, session.selectedStageTile.Mode);
            }
        }

        [Fact]
        public void ContinueOnAnEmptyFolderSaysNoSaveDataFoundAndStaysOnTheStartMenu()
        {
            using (ConsoleCapture console = new ConsoleCapture())
            using (GameDriver driver = GameDriver.Start())
            {
                StartMenu menu = driver.ToStartMenu();
                driver.Press(Keys.Down);
                driver.Press(InputManager.AKey);
                // Waits until the message has been printed, giving up after the limit passed as
                // the second argument.
                driver.Until(() => console.Count("No Save Data Found") > 0, 120);
                // Extra frames give any screen change that followed the message time to happen
                // before the checks below.
                driver.Frames(10);

                Assert.Same(menu, driver.Top);
                Assert.Equal(ScreenState.Active, menu.ScreenState);
                // Continue must not have pushed a level select under or over the menu.
                Assert.Empty(driver.ScreenManager.GetScreens().OfType<LevelSelect>());
                Assert.Empty(driver.ScreenManager.Session.completedStages);
            }
        }

        [Fact]
        public void TrialPromptIsOnTheStartMenuAndXGivesTheMarketplaceErrorWithoutEndingTheTrial()
        {
            using (ConsoleCapture console = new ConsoleCapture())
            using (GameDriver driver = GameDriver.Start())
            {
                StartMenu menu = driver.ToStartMenu();
                Assert.Contains(menu.Texts.Values, t => t.TextString == "To Buy Full Version");

                driver.Press(InputManager.XKey);
                // Two frames let the press be handled before the console is read.
                driver.Frames(2);

                Assert.Equal(1, console.Count("Error Opening Marketplace"));
                Assert.Same(menu, driver.Top);
                // The prompt is still shown, so the failed purchase left the game in trial.
                Assert.Contains(menu.Texts.Values, t => t.TextString == "To Buy Full Version");
            }
        }

        [Fact]
        public void SaveGameWritesAFileThatLoadSavedGameReadsBackIntoTheSession()
        {
            using (GameDriver driver = GameDriver.Start())
            {
                ScreenManager sm = driver.ScreenManager;
                StorageManager storage = new StorageManager(sm);
                // The device must be ready before SaveGame is called, hence the wait on IsReady.
                storage.SelectDevice(false);
                driver.Until(() => storage.IsReady);

                GameSession session = sm.Session;
                // One entry of each kind of progress, so the round trip covers stages, tokens and
                // worlds.
                session.completedStages["World1stage1-1"] = CompletedStage.getCompletedStage("World1", "stage1-1");
                session.Tokens.Add("scroll1-1a");
                session.CompletedWorlds.Add("World1");
                // True means the save was started. The wait on InUse below lets the write finish
                // before the file is checked.
                Assert.True(storage.SaveGame(session));
                driver.Until(() => !storage.InUse);
                Assert.True(File.Exists(SaveFile(driver)));

                // Clearing the session means anything found after loading can only have come from
                // the file.
                session.StartNewSession();
                // Loading starts with a return of 1 here, and the session is filled in once
                // IsLoaded is set.
                Assert.Equal(1, storage.LoadSavedGame(session));
                driver.Until(() => storage.IsLoaded);

                GameSession loaded = sm.Session;
                // Loading puts a new session object on the screen manager instead of filling the
                // old one.
                Assert.NotSame(session, loaded);
                Assert.Equal("stage1-1", loaded.completedStages["World1stage1-1"].StageID);
                Assert.Equal(new[] { "scroll1-1a" }, loaded.Tokens);
                Assert.Equal(new[] { "World1" }, loaded.CompletedWorlds);
                // The loaded progress is attached to the same world configs, not to a fresh copy
                // of the content.
                Assert.Same(session.WorldConfigs, loaded.WorldConfigs);
            }
        }

        [Fact]
        public void LoadSavedGameOnAnEmptyFolderGivesMinusThreeAndLoadsNothing()
        {
            using (GameDriver driver = GameDriver.Start())
            {
                StorageManager storage = new StorageManager(driver.ScreenManager);
                storage.SelectDevice(false);
                driver.Until(() => storage.IsReady);

                // With no save file, the call returns -3 at once.
                Assert.Equal(-3, storage.LoadSavedGame(driver.ScreenManager.Session));
                // Neither flag is left set, so the storage is free for a later save or load.
                Assert.False(storage.IsLoading);
                Assert.False(storage.InUse);
            }
        }
    }
}
