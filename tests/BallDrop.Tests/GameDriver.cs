using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework.Input;
using Xunit;
using Game = BallDrop.BallDrop;

// One game window at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BallDrop.Tests
{
    /// <summary>
    /// Runs the real game in a window, frame by frame, with its own empty save folder, and presses
    /// keys through MonoGame's keyboard state, which the game's InputManager reads.
    /// </summary>
    public sealed class GameDriver : IDisposable
    {
        static readonly List<Keys> pressedKeys = new List<Keys>();
        static readonly FieldInfo keyboardKeys = typeof(Keyboard).GetField("_keys", BindingFlags.NonPublic | BindingFlags.Static);
        static readonly FieldInfo soundState = typeof(Microsoft.Xna.Framework.Audio.SoundEffect)
            .GetField("_systemState", BindingFlags.NonPublic | BindingFlags.Static);
        static readonly MethodInfo runUIThreadWork = typeof(Microsoft.Xna.Framework.Game).Assembly
            .GetType("Microsoft.Xna.Framework.Threading").GetMethod("Run", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static);

        public readonly Game Game;
        public readonly string SaveFolder;
        public bool Exited;

        /// <summary>
        /// MonoGame carries two things from one game to the next in a process: once a game is
        /// disposed, SoundEffect stays marked initialized though OpenAL has been shut down, and each
        /// new game hands Keyboard a key list of its own. So sound is marked uninitialized before
        /// the game is made, and Keyboard is pointed at the driver's key list after.
        /// </summary>
        GameDriver(string saveFolder)
        {
            SaveFolder = saveFolder ?? Path.Combine(Path.GetTempPath(), "balldrop-test-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("BALLDROP_SAVE_DIR", SaveFolder);
            soundState.SetValue(null, Enum.Parse(soundState.FieldType, "NotInitialized"));
            Game = new Game();
            keyboardKeys.SetValue(null, pressedKeys);
            Game.Exiting += (s, e) => Exited = true;
            Frames(1);
        }

        public static GameDriver Start(string saveFolder = null)
        {
            return new GameDriver(saveFolder);
        }

        public ScreenManager ScreenManager { get { return Game.screenManager; } }

        public Screen Top { get { return ScreenManager.GetScreens().LastOrDefault(); } }

        public void Frames(int count)
        {
            // The graphics work that the loading screen's thread hands to the game thread is done
            // between frames, as MonoGame's game loop does and RunOneFrame does not.
            for (int i = 0; i < count; i++)
            {
                Game.RunOneFrame();
                runUIThreadWork.Invoke(null, null);
            }
        }

        /// <summary>
        /// Holds the keys down for one frame, then lets them go for one.
        /// </summary>
        public void Press(params Keys[] keys)
        {
            pressedKeys.AddRange(keys);
            Frames(1);
            foreach (Keys key in keys) pressedKeys.Remove(key);
            Frames(1);
        }

        /// <summary>
        /// Runs frames until the condition holds, failing after maxFrames.
        /// </summary>
        public void Until(Func<bool> condition, int maxFrames = 1200)
        {
            for (int i = 0; i < maxFrames && !condition(); i++)
            {
                Frames(1);
            }
            Assert.True(condition(), "the game did not reach the expected state; top screen: " + Top);
        }

        public T UntilTop<T>(int maxFrames = 1200) where T : Screen
        {
            Until(() => Top is T && Top.ScreenState == ScreenState.Active, maxFrames);
            return (T)Top;
        }

        /// <summary>
        /// From the start: the splash, then Start on the press-start screen, up to the start menu.
        /// </summary>
        public StartMenu ToStartMenu()
        {
            UntilTop<PressStartScreen>();
            Press(InputManager.StartKey);
            return UntilTop<StartMenu>();
        }

        /// <summary>
        /// New Game on the start menu, then A through the story screens up to the level select.
        /// </summary>
        public LevelSelect ToLevelSelect()
        {
            ToStartMenu();
            Press(InputManager.AKey);
            Until(() =>
            {
                if (Top is StoryScreen && Top.ScreenState == ScreenState.Active)
                {
                    Press(InputManager.AKey);
                }
                return Top is LevelSelect && Top.ScreenState == ScreenState.Active;
            });
            return (LevelSelect)Top;
        }

        /// <summary>
        /// To the level select, where the worlds before the given one count as beaten; then the
        /// right shoulder to that world, Down to its boss tile, A, and A through the boss's
        /// pre-story to the loaded stage, whose health bar is set up on its first update.
        /// </summary>
        public StageCanvas ToBossStage(int world)
        {
            ToLevelSelect();
            for (int w = 1; w < world; w++)
            {
                ScreenManager.Session.CompletedWorlds.Add("World" + w);
                Press(InputManager.RightShoulderKey);
            }
            Press(Keys.Down);
            Assert.Equal("stageboss" + world, ScreenManager.Session.SelectedStageConfig.id);
            Press(InputManager.AKey);
            UntilTop<StoryScreen>();
            Press(InputManager.AKey);
            Press(InputManager.AKey);
            StageCanvas stage = UntilStage();
            Frames(2);
            return stage;
        }

        public StageCanvas UntilStage(int maxFrames = 1200)
        {
            return UntilTop<StageCanvas>(maxFrames);
        }

        public void Dispose()
        {
            pressedKeys.Clear();
            Game.Dispose();
        }
    }
}
