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
        static readonly List<Keys> pressedKeys = (List<Keys>)typeof(Keyboard)
            .GetField("_keys", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

        public readonly Game Game;
        public readonly string SaveFolder;
        public bool Exited;

        public GameDriver(string saveFolder = null)
        {
            SaveFolder = saveFolder ?? Path.Combine(Path.GetTempPath(), "balldrop-test-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("BALLDROP_SAVE_DIR", SaveFolder);
            Game = new Game();
            Game.Exiting += (s, e) => Exited = true;
            Frames(1);
        }

        public ScreenManager ScreenManager { get { return Game.screenManager; } }

        public Screen Top { get { return ScreenManager.GetScreens().LastOrDefault(); } }

        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Game.RunOneFrame();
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

        public void Dispose()
        {
            pressedKeys.Clear();
            Game.Dispose();
        }
    }
}
