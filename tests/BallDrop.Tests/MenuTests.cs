/*
 * Plays the real game through GameDriver key presses and checks the pause menu, the options, the
 * Did You Know screen with its scrolling credits, the test canvas with its dynamite, and the
 * per-screen texture managers. Each test starts its own driver and walks the menus by row, with
 * Down, Left, Right and A, so the tests depend on the order of each menu's rows. Screen and sprite
 * state that has no public member is read by name through reflection. Results are checked on the
 * session, on AudioManager's volumes, on ScreenManager.Brightness, and on pixels read back from
 * the drawn frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace BallDrop.Tests
{
    /// <summary>
    /// The pause menu, the options, Did You Know with its credits, the test canvas with its
    /// dynamite, and the texture managers behind the screens, played through the game's screens.
    /// </summary>
    public class MenuTests
    {
        /// <summary>
        /// Reads a private instance field by name. The lookup uses the runtime type of the owner,
        /// and with these flags it does not see private fields declared on a base class. A name
        /// that is not found gives a null FieldInfo, so the call throws.
        /// </summary>
        static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>
        /// New Game, A through the stories, then A on the first tile of the level select.
        /// </summary>
        static StageCanvas ToFirstStage(GameDriver driver)
        {
            // On entering the level select its first tile is already selected, so a single A opens
            // the first stage.
            driver.ToLevelSelect();
            driver.Press(InputManager.AKey);
            return driver.UntilStage();
        }

        /// <summary>
        /// Reads one pixel from the back buffer, which holds whatever the last run frame drew.
        /// </summary>
        static Color Pixel(GameDriver driver, int x, int y)
        {
            Color[] data = new Color[1];
            driver.Game.GraphicsDevice.GetBackBufferData(new Rectangle(x, y, 1, 1), data, 0, 1);
            return data[0];
        }

        /// <summary>
        /// Returns the current text of one of the screen's labels, looked up by its id.
        /// </summary>
        static string Label(MenuScreen screen, string id)
        {
            return screen.Texts[id].TextString;
        }

        [Fact]
        public void PauseMenuInAStageResumesRetriesOpensLevelSelectOptionsAndMainMenu()
        {
            using (GameDriver driver = GameDriver.Start())
            {
                StageCanvas stage = ToFirstStage(driver);
                string stageId = stage.ID;

                // Start pauses, B closes and the same stage goes on.
                driver.Press(InputManager.StartKey);
                driver.UntilTop<PauseMenu>();
                driver.Press(InputManager.BKey);
                // Resuming gives back the very same stage object; it is not rebuilt.
                Assert.Same(stage, driver.UntilTop<StageCanvas>());

                // Back pauses too; Retry Stage (the first row) starts the stage again.
                driver.Press(InputManager.BackKey);
                driver.UntilTop<PauseMenu>();
                driver.Press(InputManager.AKey);
                // Retry builds a new stage with the same ID and takes the old one off the screen
                // list.
                Assert.NotSame(stage, driver.UntilStage());
                Assert.Equal(stageId, driver.Top.ID);
                Assert.DoesNotContain(stage, driver.ScreenManager.GetScreens());
                // The later steps work on the new stage, because the one from before the retry has
                // left the screen list.
                stage = (StageCanvas)driver.Top;

                // Level Select leaves the stage for the level select.
                driver.Press(InputManager.StartKey);
                driver.UntilTop<PauseMenu>();
                driver.Press(Keys.Down);
                driver.Press(InputManager.AKey);
                driver.UntilTop<LevelSelect>();
                Assert.DoesNotContain(stage, driver.ScreenManager.GetScreens());

                // Options opens over the pause menu and B comes back to it.
                driver.Press(InputManager.AKey);
                stage = driver.UntilStage();
                driver.Press(InputManager.StartKey);
                PauseMenu pause = driver.UntilTop<PauseMenu>();
                // Two Downs from Retry Stage pass Level Select and land on Options, the third row.
                driver.Press(Keys.Down);
                driver.Press(Keys.Down);
                driver.Press(InputManager.AKey);
                driver.UntilTop<OptionsMenu>();
                driver.Press(InputManager.BKey);
                // Options is pushed over the pause menu, so B returns to the same object. Its
                // selection is still on Options, which is why a single Down then reaches Main
                // Menu.
                Assert.Same(pause, driver.UntilTop<PauseMenu>());

                // Main Menu, the row after Options, ends the stage for the start menu.
                driver.Press(Keys.Down);
                driver.Press(InputManager.AKey);
                driver.UntilTop<StartMenu>();
                Assert.DoesNotContain(stage, driver.ScreenManager.GetScreens());
            }
        }

        [Fact]
        public void PauseMenuSelectionWrapsFromTheFirstRowToMainMenu()
        {
            using (GameDriver driver = GameDriver.Start())
            {
                ToFirstStage(driver);
                driver.Press(InputManager.StartKey);
                driver.UntilTop<PauseMenu>();
                // Up from the first row wraps to the last row, Main Menu, so A leaves the stage
                // altogether.
                driver.Press(Keys.Up);
                driver.Press(InputManager.AKey);
                driver.UntilTop<StartMenu>();
                Assert.Empty(driver.ScreenManager.GetScreens().OfType<StageCanvas>());
            }
        }

        [Fact]
        public void OptionsFromTheStartMenuTurnVolumesAndBrightnessUpAndDownAndTheVeilFollows()
        {
            using (GameDriver driver = GameDriver.Start())
            {
                driver.ToStartMenu();
                // Two Downs on the start menu select Options, its third row.
                driver.Press(Keys.Down);
                driver.Press(Keys.Down);
                driver.Press(InputManager.AKey);
                OptionsMenu options = driver.UntilTop<OptionsMenu>();
                // Taken before any option changes, at the starting brightness, for the ratio
                // checked further down.
                Color at200 = Pixel(driver, 400, 150);

                // The music minus arrow starts selected.
                driver.Press(InputManager.AKey);
                Assert.Equal(4, AudioManager.MusicVolume);
                driver.Press(Keys.Right);
                driver.Press(InputManager.AKey);
                driver.Press(InputManager.AKey);
                Assert.Equal(6, AudioManager.MusicVolume);

                // Down keeps the plus column, so the first A raises sound from 5 to 6. After Left
                // selects minus, two presses bring it to 4.
                driver.Press(Keys.Down);
                driver.Press(InputManager.AKey);
                Assert.Equal(6, AudioManager.SoundVolume);
                driver.Press(Keys.Left);
                driver.Press(InputManager.AKey);
                driver.Press(InputManager.AKey);
                Assert.Equal(4, AudioManager.SoundVolume);

                driver.Press(Keys.Down);
                // Minus is still the selected column, so one press takes brightness from its start
                // down by one step, to 195.
                driver.Press(InputManager.AKey);
                Assert.Equal(195, driver.ScreenManager.Brightness);
                driver.Press(Keys.Right);
                // With steps of 5, twelve presses take 195 to exactly 255.
                for (int i = 0; i < 12; i++)
                {
                    driver.Press(InputManager.AKey);
                }
                Assert.Equal(255, driver.ScreenManager.Brightness);
                Assert.Equal("6", Label(options, "MusicVol"));
                Assert.Equal("4", Label(options, "SoundVol"));
                Assert.Equal("255", Label(options, "brightnessVol"));

                // The brightness veil multiplies the picture by brightness / 255.
                Color at255 = Pixel(driver, 400, 150);
                // At 255 the veil does nothing, so the earlier pixel over this one, scaled to 255,
                // gives back the starting brightness. For example, if green is 128 at 255 and 100
                // at the start, the ratio is about 199. The window of 195 to 205 allows for
                // rounding, and the sampled pixel must have nonzero green at 255.
                Assert.InRange(at200.G * 255.0 / at255.G, 195, 205);

                // B closes; the values stay and the options open with them again.
                driver.Press(InputManager.BKey);
                driver.UntilTop<StartMenu>();
                // The start menu's selection stays on Options, so A with no Down reopens it.
                driver.Press(InputManager.AKey);
                options = driver.UntilTop<OptionsMenu>();
                Assert.Equal("6", Label(options, "MusicVol"));
                Assert.Equal("4", Label(options, "SoundVol"));
                Assert.Equal("255", Label(options, "brightnessVol"));
            }
        }

        [Fact]
        public void OptionsHoldVolumesWithin0To10AndBrightnessWithin0To255()
        {
            using (GameDriver driver = GameDriver.Start())
            {
                driver.ToStartMenu();
                driver.Press(Keys.Down);
                driver.Press(Keys.Down);
                driver.Press(InputManager.AKey);
                OptionsMenu options = driver.UntilTop<OptionsMenu>();

                // Six minus presses from 5 reach 0. The sixth is one press past the floor and must
                // leave it at 0.
                for (int i = 0; i < 6; i++)
                {
                    driver.Press(InputManager.AKey);
                }
                Assert.Equal(0, AudioManager.MusicVolume);
                driver.Press(Keys.Right);
                // Eleven plus presses from 0 reach 10 and try once more past the top.
                for (int i = 0; i < 11; i++)
                {
                    driver.Press(InputManager.AKey);
                }
                Assert.Equal(10, AudioManager.MusicVolume);

                driver.Press(Keys.Down);
                // Two Downs skip the sound row. The plus column is still selected, so the presses
                // raise the brightness.
                driver.Press(Keys.Down);
                // Twelve steps of 5 from the start would pass 255, so the last press checks the
                // upper clamp.
                for (int i = 0; i < 12; i++)
                {
                    driver.Press(InputManager.AKey);
                }
                Assert.Equal(255, driver.ScreenManager.Brightness);
                driver.Press(Keys.Left);
                // Fifty-one steps of 5 take 255 to 0, and the fifty-second press checks the lower
                // clamp.
                for (int i = 0; i < 52; i++)
                {
                    driver.Press(InputManager.AKey);
                }
                Assert.Equal(0, driver.ScreenManager.Brightness);
                Assert.Equal("10", Label(options, "MusicVol"));
                Assert.Equal("0", Label(options, "brightnessVol"));
            }
        }

        [Fact]
        public void DidYouKnowBrowsesStagesWithTheArrowsAndScrollsTheCredits()
        {
            using (GameDriver driver = GameDriver.Start())
            {
                driver.ToStartMenu();
                // Three Downs on the start menu select Did You Know, which opens the credits
                // screen.
                for (int i = 0; i < 3; i++)
                {
                    driver.Press(Keys.Down);
                }
                driver.Press(InputManager.AKey);
                CreditsScreen credits = driver.UntilTop<CreditsScreen>();
                // Lines come four times as fast and move four times as far, so they keep their
                // spacing.
                credits.TextScrollSpeed = 4f;
                credits.DelayBetweenLines = 250f;
                Assert.Equal("World 1", Label(credits, "CurrentSelectedWorldText"));
                Assert.Equal("First Drop", Label(credits, "CurrentSelectedStageText"));
                // The background is checked by waiting through frames with Until, not asserted at
                // once.
                driver.Until(() => credits.BGSprites["CreditsScreenBackGround"].textureFileName == "Textures\\Story\\Story-1");

                // The right arrow starts selected: A steps forward.
                driver.Press(InputManager.AKey);
                Assert.Equal("Thorny Thicket", Label(credits, "CurrentSelectedStageText"));
                driver.Until(() => credits.BGSprites["CreditsScreenBackGround"].textureFileName == "Textures\\Story\\Story-2");
                // The save starts with no tokens, so both facts of the second stage show the
                // not-collected text.
                List<Text> facts = Field<List<Text>>(credits, "DidYouKnows");
                Assert.Equal(2, facts.Count);
                Assert.All(facts, t => Assert.StartsWith("This Scroll Has Not Been Collected Yet!", t.TextString));

                // Left selects the left arrow, and A steps back.
                driver.Press(Keys.Left);
                driver.Press(InputManager.AKey);
                Assert.Equal("First Drop", Label(credits, "CurrentSelectedStageText"));
                driver.Until(() => credits.BGSprites["CreditsScreenBackGround"].textureFileName == "Textures\\Story\\Story-1");

                // The credits scroll up line by line from Data/CreditsInfo, one under the other.
                List<string> lines = Field<List<string>>(credits, "CreditsLines");
                List<Text> scrolling = Field<List<Text>>(credits, "ScrollingTexts");
                Assert.Equal("{Title}BallDrop", lines[0]);
                List<Text> seen = new List<Text>();
                // Lines leave ScrollingTexts as they scroll away, so every distinct Text is
                // gathered in the order it first appears. Gathering more than lines.Count of them
                // means the whole list was shown and the first line was shown again.
                driver.Until(() =>
                {
                    foreach (Text t in scrolling)
                    {
                        if (!seen.Contains(t)) seen.Add(t);
                    }
                    return seen.Count > lines.Count;
                }, 600);
                // The {Title} markup is stripped from the shown text, and the entry at index
                // lines.Count is the title again, so the credits start over after the last line.
                Assert.Equal("BallDrop", seen[0].TextString);
                Assert.Equal(lines[1], seen[1].TextString);
                Assert.Equal("BallDrop", seen[lines.Count].TextString);
                for (int i = 1; i < seen.Count; i++)
                {
                    // Each line's top must sit at or below the bottom of the one gathered before
                    // it, where the bottom is its Y plus the measured text height.
                    float bottomOfEarlier = seen[i - 1].Position.Y + seen[i - 1].Font.MeasureString(seen[i - 1].TextString).Y;
                    Assert.True(seen[i].Position.Y >= bottomOfEarlier, "credits line " + i + " overlaps the line before it");
                }

                // B goes back to the start menu.
                driver.Press(InputManager.BKey);
                driver.UntilTop<StartMenu>();
            }
        }

        [Fact]
        public void DidYouKnowStopsAtTheEndsLocksUnfinishedStagesAndShowsCollectedFacts()
        {
            using (GameDriver driver = GameDriver.Start())
            {
                GameSession session = driver.ScreenManager.Session;
                // Added before the menus are opened, so the first stage's scroll counts as
                // collected when the screen builds its facts.
                session.Tokens.Add("scroll1-1a");
                driver.ToStartMenu();
                for (int i = 0; i < 3; i++)
                {
                    driver.Press(Keys.Down);
                }
                driver.Press(InputManager.AKey);
                CreditsScreen credits = driver.UntilTop<CreditsScreen>();
                LeftArrowMenuItem left = Field<LeftArrowMenuItem>(credits, "leftArrow");
                RightArrowMenuItem right = Field<RightArrowMenuItem>(credits, "rightArrow");

                // A collected scroll shows its fact; the first stage has no left arrow to go to.
                List<Text> facts = Field<List<Text>>(credits, "DidYouKnows");
                Assert.StartsWith("Press a direction to launch the ball.", facts[0].TextString);
                Assert.Equal(Color.FloralWhite, facts[0].Color);
                // On the first stage the left arrow is inactive; Left cannot select it, and the
                // left shoulder does not step back.
                Assert.False(left.IsActive);
                driver.Press(Keys.Left);
                Assert.True(right.IsSelected);
                driver.Press(InputManager.LeftShoulderKey);
                Assert.Equal("First Drop", Label(credits, "CurrentSelectedStageText"));

                // A stage with an opening story shows the locked picture until it is completed.
                for (int i = 0; i < 3; i++)
                {
                    driver.Press(InputManager.RightShoulderKey);
                }
                Assert.Equal("World 2", Label(credits, "CurrentSelectedWorldText"));
                driver.Until(() => credits.BGSprites["CreditsScreenBackGround"].textureFileName == "Textures\\Menu\\Credits\\StageLocked");
                // Completed stages are keyed by the world id followed by the stage id.
                session.completedStages["World2stage2-1"] = CompletedStage.getCompletedStage("World2", "stage2-1");
                // The picture is checked again after stepping away and back, so the screen reads
                // the new completion when the stage is selected once more.
                driver.Press(InputManager.RightShoulderKey);
                driver.Press(InputManager.LeftShoulderKey);
                driver.Until(() => credits.BGSprites["CreditsScreenBackGround"].textureFileName == "Textures\\Story\\Story-World2");

                // The last stage of the last world has no right arrow, and stepping on stays put.
                for (int i = 0; i < 12; i++)
                {
                    driver.Press(InputManager.RightShoulderKey);
                }
                Assert.Equal("World 5", Label(credits, "CurrentSelectedWorldText"));
                Assert.False(right.IsActive);
                string last = Label(credits, "CurrentSelectedStageText");
                driver.Press(InputManager.RightShoulderKey);
                Assert.Equal(last, Label(credits, "CurrentSelectedStageText"));
            }
        }

        [Fact]
        public void YBBYOnTheStartMenuOpensTheTestCanvasWhoseDynamiteTheBallSetsOff()
        {
            using (GameDriver driver = GameDriver.Start())
            {
                driver.ToStartMenu();
                // A B too few breaks the code.
                driver.Press(Keys.Y);
                driver.Press(InputManager.BKey);
                driver.Press(Keys.Y);
                driver.Frames(2);
                Assert.IsType<StartMenu>(driver.Top);

                driver.Press(Keys.Y);
                driver.Press(InputManager.BKey);
                driver.Press(InputManager.BKey);
                driver.Press(Keys.Y);
                TestCanvas canvas = driver.UntilTop<TestCanvas>();
                // Assert.IsType also returns the sprite cast to Dynamite.
                Dynamite dynamite = Assert.IsType<Dynamite>(canvas.MGSprites["dynamite1"]);
                Character ball = canvas.MGSprites[BallDrop.MainCharID];

                // Boosted right, the ball runs into the dynamite and lights its fuse; the fuse
                // burns for two seconds, then the stick blows up and leaves the canvas.
                driver.Press(Keys.Right);
                // Lighting is waited for with a cap of 120 frames, and the explosion with a cap of
                // 180, before the sticks' removal is checked.
                driver.Until(() => Field<bool>(dynamite, "isLit"), 120);
                Assert.True(ball.Velocity.X < 0, "the ball bounces back off the stick");
                Assert.False(Field<bool>(dynamite, "hasExploded"));
                driver.Until(() => Field<bool>(dynamite, "hasExploded"), 180);
                Assert.False(dynamite.Collidable);
                driver.Until(() => !canvas.MGSprites.ContainsKey("dynamite1"), 60);
                Assert.True(canvas.MGSprites.ContainsKey(BallDrop.MainCharID));

                // Pause -> Retry Stage hands the stage over to a new test canvas, alone on the
                // screen list, whose ball starts at the origin, boosts, resets and pauses; twice.
                for (int retry = 0; retry < 2; retry++)
                {
                    driver.Press(InputManager.StartKey);
                    driver.UntilTop<PauseMenu>();
                    driver.Press(InputManager.AKey);
                    TestCanvas next = driver.UntilTop<TestCanvas>();
                    Assert.NotSame(canvas, next);
                    // The retried canvas is the only screen: neither the old canvas nor the pause
                    // menu remains.
                    Assert.Equal(new Screen[] { next }, driver.ScreenManager.GetScreens());
                    canvas = next;
                    ball = canvas.MGSprites[BallDrop.MainCharID];
                    Assert.Equal(Vector2.Zero, ball.Position);
                    Assert.True(canvas.MGSprites.ContainsKey("dynamite1"));
                    driver.Press(Keys.Right);
                    Assert.True(ball.Velocity.X > 0, "the new canvas's ball boosts");
                    driver.Press(InputManager.AKey);
                    // A resets the ball. A small range is allowed, because the ball can move a
                    // little in the frames after the reset.
                    Assert.InRange(ball.Position.Length(), 0, 5);
                }
            }
        }

        [Fact]
        public void DynamiteBlastThrowsANearbyBallAwayFromTheStickAtItsStrength()
        {
            using (GameDriver driver = GameDriver.Start())
            {
                driver.ToStartMenu();
                driver.Press(Keys.Y);
                driver.Press(InputManager.BKey);
                driver.Press(InputManager.BKey);
                driver.Press(Keys.Y);
                TestCanvas canvas = driver.UntilTop<TestCanvas>();
                Dynamite dynamite = (Dynamite)canvas.MGSprites["dynamite1"];
                Character ball = canvas.MGSprites[BallDrop.MainCharID];

                // The ball is held still 30 pixels left of the stick, inside the 50 pixel blast.
                ball.aFixed = true;
                Rectangle stick = dynamite.CollisionRectangle;
                Rectangle ballRect = ball.CollisionRectangle;
                // Moves the ball's right edge to 30 pixels left of the stick and lines up their
                // vertical centers. For example, with stick.Left at 200 and ballRect.Right at 100,
                // X moves by 200 - 30 - 100 = 70.
                ball.Position += new Vector2(stick.Left - 30 - ballRect.Right, stick.Center.Y - ballRect.Center.Y);
                ball.Velocity = Vector2.Zero;
                dynamite.LightFuse();
                driver.Until(() => !canvas.MGSprites.ContainsKey("dynamite1"), 240);

                // With the centers level, the blast points straight left. X must equal minus the
                // stick's Strength and Y stay near 0, within one decimal place.
                Assert.Equal(-dynamite.Strength, ball.Velocity.X, 1);
                Assert.Equal(0, ball.Velocity.Y, 1);
            }
        }

        [Fact]
        public void EachScreenLoadsATextureOnceAndReleasesItWhenItCloses()
        {
            using (GameDriver driver = GameDriver.Start())
            {
                StartMenu menu = driver.ToStartMenu();
                // A start-menu button texture, kept to check that closing another screen leaves it
                // alive.
                Texture2D menuButton = menu.MenuItems.Values.First().BackgroundSprite.Texture;
                for (int i = 0; i < 3; i++)
                {
                    driver.Press(Keys.Down);
                }
                driver.Press(InputManager.AKey);
                CreditsScreen credits = driver.UntilTop<CreditsScreen>();
                // The right arrow starts selected, so A moves to the second stage.
                driver.Press(InputManager.AKey);

                // Both unticked boxes of the second stage share the one texture the screen loaded.
                List<Character> boxes = Field<List<Character>>(credits, "Checkboxes");
                Assert.Equal(2, boxes.Count);
                // The screen's own texture manager hands out one object per file name, so both
                // boxes hold the same instance. That manager's Content is separate from the global
                // one.
                Texture2D box = credits.ScreenTextures.getTexture("Textures\\Menu\\Credits\\CheckboxBad");
                Assert.All(boxes, b => Assert.Same(box, b.aSprite.Texture));
                Assert.NotSame(credits.ScreenTextures.Content, driver.ScreenManager.GlobalTextures.Content);

                // Closing the screen releases its textures and keeps the global ones.
                driver.Press(InputManager.BKey);
                StartMenu next = driver.UntilTop<StartMenu>();
                // Closing the credits screen disposes its own textures; the global button texture
                // is neither disposed nor reloaded, and the new start menu uses the same object.
                Assert.True(box.IsDisposed);
                Assert.False(menuButton.IsDisposed);
                Assert.Same(menuButton, next.MenuItems.Values.First().BackgroundSprite.Texture);
            }
        }
    }
}
