/*
 * Runs one playable stage. It reads the selected stage configuration from the session and builds
 * the ball character, camera and layered sprites, then drives input, physics, collision and
 * drawing each frame. HandleInput turns directional presses into a pending boost velocity, which
 * is batched and applied to the ball, spending one of the session's boosts each time. Update
 * applies gravity and horizontal resistance to non-fixed mid-ground sprites, resolves collisions
 * through the shared Collision instance, damps the resulting velocities and keeps the camera on
 * the ball. Draw paints five sprite layers with different camera factors, then the HUD, texts and
 * hidden controls; the trigger methods open the completion, no-boost or death screens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace BallDrop
{
    public class StageCanvas : GameScreen
    {
        /// <summary>
        /// Assigned in LoadContent from the session. Update and the trigger methods read it
        /// afterwards.
        /// </summary>
        private StageConfig stageConfig;

        /// <summary>
        /// These are defaults only. LoadContent replaces all four physics values and the start
        /// position with the stage configuration's values.
        /// </summary>
        private Vector2 _terminalVel = new Vector2(0, 350);
        private Vector2 _gravity = new Vector2(0, 2);
        private Vector2 _resistance = new Vector2(1, 0);
        private Vector2 _startingPosition = new Vector2(20, 20);
        /// <summary>
        /// World size from the stage configuration, handed to the camera in LoadContent.
        /// </summary>
        private int _worldHeight;
        private int _worldWidth;

        public StageCanvas()
            : base()
        {
            TransitionOn = false;
            TransitionOff = false;

            // Collision is built against this canvas, and Update calls it for each moving sprite.
            collision = new Collision(this);
        }

        public override void UnloadContent()
        {
            base.UnloadContent();
        }

        public override void LoadContent()
        {
            base.LoadContent();
            unLoadAllSprites();

            // The session is shared state: boosts, collected tokens and completed stages are read
            // and written through it.
            session = ScreenManager.Session;
            stageConfig = session.SelectedStageConfig;

            // With no selected stage, the canvas opens the test canvas, exits itself and skips the
            // rest of setup.
            if (stageConfig == null)
            {
                TestCanvas.NewScreen(ScreenManager);
                ExitScreen();
                return;
            }

            worldId = stageConfig.worldId;
            stageId = stageConfig.id;
            _startingPosition = stageConfig._startingPosition;
            _terminalVel = stageConfig._terminalVel;
            _gravity = stageConfig._gravity;
            _resistance = stageConfig._resistance;
            _worldHeight = stageConfig._worldHeight;
            _worldWidth = stageConfig._worldWidth;

            // Music and the boost count are reset on every load, and resetStage repeats both.
            AudioManager.PlayMusic(stageConfig.stageMusicName);
            session.Boosts = stageConfig.startingBoostCount;

            // The ball is created under the fixed main character id. HandleInput, Update and
            // resetStage use that id to find it in the mid-ground layer.
            BallGuy mainChar = new BallGuy(
                ScreenManager,
                ScreenManager.GlobalTextures,
                BallDrop.MainCharID,
                _startingPosition,
                1f,
                0f,
                true,
                0f
                );

            mainChar.aSprite.Velocity = new Vector2(0, 0);
            // The ball starts fixed, so Update's physics skips it until the first directional
            // press frees it.
            mainChar.aFixed = true;
            mainChar.Density = 1f;

            mainChar.ZIndex = 0.9f;

            MGSprites[mainChar.id] = mainChar;

            // The camera receives the viewport, an origin of (0,0) and the stage's world width and
            // height.
            camera = new Camera2D(
                ScreenManager.GraphicsDevice.Viewport,
                new Vector2(0, 0),
                1,
                0,
                _worldWidth,
                _worldHeight
                );

            // Centring here means the first frame already shows the ball's start position.
            camera.CenterCamera(mainChar.aSprite.Position, true);

            // Add instruction sprite to level 1-1
            if (stageConfig.id.Equals("stage1-1"))
            {
                // Only stage1-1 gets the instruction sign. It sits at (-500,-200) in BG0, the
                // first layer Draw paints, with a (200,200,200) tint.
                StaticCharacter instructionBg = new StaticCharacter(
                this.ScreenManager,
                ScreenTextures,
                "instructionbg1",
                new Vector2(-500, -200),
                1.0f,
                0.0f,
                false,
                0.3f,
                "Textures\\Backgrounds\\InstructionSigns_XBOX",
                new Point(1280,720));
                instructionBg.aSprite.SpriteTint = new Color(200, 200, 200);
                BG0Sprites[instructionBg.id] = instructionBg;
            }

            // Add all the characters in the stageConfig.
            foreach (CharacterConfig charConfig in stageConfig.bg0Sprites)
            {
                Character bg = createCharacter(charConfig);
                // Configured BG0 sprites get the same (200,200,200) tint as the instruction sign.
                bg.aSprite.SpriteTint = new Color(200, 200, 200);
                // Each layer is keyed by character id, so ids must be distinct within a layer. The
                // mid-ground layer already holds the ball under the main character id.
                BG0Sprites.Add(bg.id, bg);
            }
            foreach (CharacterConfig charConfig in stageConfig.bg1Sprites)
            {
                Character bg = createCharacter(charConfig);
                BG1Sprites.Add(bg.id, bg);
            }
            foreach (CharacterConfig charConfig in stageConfig.bg2Sprites)
            {
                Character bg = createCharacter(charConfig);
                BG2Sprites.Add(bg.id, bg);
            }
            foreach (CharacterConfig charConfig in stageConfig.fgSprites)
            {
                Character fg = createCharacter(charConfig);
                FGSprites.Add(fg.id, fg);
            }
            // Mid-ground sprites, tokens and goals all share MGSprites, the only layer that
            // Update's physics and collision see.
            foreach (CharacterConfig charConfig in stageConfig.mgSprites)
            {
                Character mg = createCharacter(charConfig);
                MGSprites.Add(mg.id, mg);
            }
            foreach (CharacterConfig charConfig in stageConfig.tokens)
            {
                // Tokens whose id the session already lists are not created, so collected tokens
                // stay absent on later loads.
                if (!session.Tokens.Contains(charConfig.id))
                {
                    Character tokenChar = createCharacter(charConfig);
                    // The configured class must derive from Token, or this cast throws
                    // InvalidCastException.
                    Token token = (Token)tokenChar;
                    token.stageId = stageConfig.id;
                    token.worldId = stageConfig.worldId;
                    MGSprites.Add(token.id, token);
                }
            }
            foreach (CharacterConfig charConfig in stageConfig.goals)
            {
                Character goal = createCharacter(charConfig);
                MGSprites.Add(goal.id, goal);
            }
            // Hidden controls are built through createControl and kept apart from the sprite
            // layers. Draw paints them last.
            foreach (HiddenControlConfig hcConfig in stageConfig.hiddenControls)
            {
                HiddenControl control = createControl(hcConfig);
                HiddenControls.Add(control.id, control);
            }
        }

        /// <summary>
        /// Restarts the run state without rebuilding any sprites. It clears StageStarted, replays
        /// the music, restores the boost count and recentres the camera on the ball's current
        /// position; the ball itself is not moved.
        /// </summary>
        private void resetStage()
        {
            this.StageStarted = false;
            AudioManager.PlayMusic(stageConfig.stageMusicName);

            session.Boosts = stageConfig.startingBoostCount;

            BallGuy mainChar = (BallGuy)MGSprites[BallDrop.MainCharID];

            camera.CenterCamera(mainChar.aSprite.Position, true);
        }

        public Character createCharacter(CharacterConfig config)
        {
            // With a name that is not assembly-qualified, Type.GetType searches only the calling
            // assembly and the core library. An unknown name yields null, and CreateInstance then
            // throws.
            System.Type type = System.Type.GetType(config.characterClass ?? "");

            // The class needs a public constructor that takes exactly these eleven arguments in
            // this order; otherwise CreateInstance throws MissingMethodException.
            Character sprite = (Character)Activator.CreateInstance(type, ScreenManager, ScreenTextures, config.id, config.position, config.scale, config.rotation, config.collidable, config.zIndex, config.textureNameFN, config.textureDimensions, config.additionalConfig);
            // zIndex is passed to the constructor and set again afterwards, together with aFixed
            // and density, so the configured values override anything the constructor chose.
            sprite.ZIndex = config.zIndex;
            sprite.aFixed = config.aFixed;
            sprite.Density = config.density;

            return sprite;
        }

        public HiddenControl createControl(HiddenControlConfig config)
        {
            // Get the class
            System.Type type = System.Type.GetType(config.controlClass ?? "");

            // Uses the same reflection pattern with a five-argument constructor: manager, id,
            // position, zIndex and the extra config.
            return (HiddenControl)Activator.CreateInstance(type, ScreenManager, config.id, config.position, config.zIndex, config.additionalConfig);
        }

        /// <summary>
        /// Only mid-ground sprites take part in physics and collision. Each call builds a new list
        /// from the current MGSprites values.
        /// </summary>
        public override List<Character> getCollisionSprites()
        {
            List<Character> tmpSprites = new List<Character>();
            foreach(KeyValuePair<string, Character> pair in MGSprites)
            {
                tmpSprites.Add(pair.Value);
            }
            return tmpSprites;
        }

        /// <summary>
        /// framesSinceLast counts HandleInput calls while a boost is pending, and the boost fires
        /// once it reaches framesPerBoost.
        /// </summary>
        private int framesSinceLast = 0;
        private int framesPerBoost = 3;
        /// <summary>
        /// The pending boost velocity. Presses in the waiting window add to it, and it is cleared
        /// when the boost is applied or refused.
        /// </summary>
        private Vector2 newVelocity = Vector2.Zero;
        /// <summary>
        /// Velocity added per directional press. Negative Y is up, so an up press adds (0,-350).
        /// </summary>
        private int boostPower = 350;
        private bool boosted = false;
        public override void HandleInput()
        {
            base.HandleInput();
            if (IsActive)
            {
                // Player's Main Character: the BallGuy.
                Character mainGuy = MGSprites[BallDrop.MainCharID];
                if (mainGuy is BallGuy)
                {
                    BallGuy mainChar = (BallGuy)mainGuy;
                    // The first directional press while the ball is alive and not winning starts
                    // the stage. Because that unfixes the ball, the same press also counts as a
                    // boost in the same call.
                    if (InputManager.IsGamePadDPadLeftTriggered() || InputManager.IsGamePadLeftStickLeftTriggered())
                    {
                        if (!mainChar.IsDead && !mainChar.IsWinning)
                        {
                            if (!StageStarted)
                            {
                                mainChar.aFixed = false;
                                StageStarted = true;
                            }
                            if (!mainChar.aFixed)
                            {
                                boosted = true;
                                newVelocity.X -= boostPower;
                            }
                        }
                    }
                    // Directions are checked independently, so pressing right and up in one call
                    // makes the pending velocity (350,-350).
                    if (InputManager.IsGamePadDPadRightTriggered() || InputManager.IsGamePadLeftStickRightTriggered())
                    {
                        if(!mainChar.IsDead && !mainChar.IsWinning)
                        {
                            if (!StageStarted)
                            {
                                mainChar.aFixed = false;
                                StageStarted = true;
                            }
                            if(!mainChar.aFixed)
                            {
                                boosted = true;
                                newVelocity.X += boostPower;
                            }
                        }
                    }
                    if(InputManager.IsGamePadDPadUpTriggered() || InputManager.IsGamePadLeftStickUpTriggered())
                    {
                        if(!mainChar.IsDead && !mainChar.IsWinning)
                        {
                            if (!StageStarted)
                            {
                                mainChar.aFixed = false;
                                StageStarted = true;
                            }
                            if(!mainChar.aFixed)
                            {
                                boosted = true;
                                newVelocity.Y -= boostPower;
                            }
                        }
                    }
                    if (InputManager.IsGamePadDPadDownTriggered() || InputManager.IsGamePadLeftStickDownTriggered())
                    {
                        if (!mainChar.IsDead && !mainChar.IsWinning)
                        {
                            if (!StageStarted)
                            {
                                mainChar.aFixed = false;
                                StageStarted = true;
                            }
                            if (!mainChar.aFixed)
                            {
                                boosted = true;
                                newVelocity.Y += boostPower;
                            }
                        }
                    }

                    // Trace from framesSinceLast 0: the press call raises it to 1, and the next
                    // two calls raise it to 2 and 3. The fourth call applies the summed velocity,
                    // resets the counter and spends one boost. Presses made during those calls
                    // join the same boost.
                    if(boosted)
                    {
                        if (session.Boosts > 0)
                        {
                            if (framesSinceLast >= framesPerBoost)
                            {
                                framesSinceLast = 0;
                                mainChar.HandleBoost(newVelocity);
                                newVelocity.Y = 0;
                                newVelocity.X = 0;
                                session.Boosts -= 1;
                                boosted = false;
                            }
                            else
                            {
                                framesSinceLast++;
                            }
                        }
                        else if (!HUD.noMoreBoosts.IsActive())
                        {
                            // With no boosts left, the pending boost is dropped and the
                            // no-more-boosts notice is shown. While the notice is already active,
                            // boosted stays set and the pending velocity is kept.
                            HUD.noMoreBoosts.Activate();
                            framesSinceLast = 0;
                            newVelocity.Y = 0;
                            newVelocity.X = 0;
                            boosted = false;
                        }
                    }

                    InputManager.IsGamePadBTriggered();
                    InputManager.IsGamePadYTriggered();
                    // Manages the game menu.
                    if (InputManager.IsGamePadStartTriggered() || InputManager.IsGamePadBackTriggered())
                    {
                        AudioManager.PlaySound(AudioManager._Sound_Click);
                        // Start or Back opens the pause menu with a click sound.
                        PauseMenu.NewScreen(ScreenManager);
                    }

                    InputManager.IsKeyTriggered(Keys.Q);
                    InputManager.IsKeyTriggered(Keys.S);
                }

                // Open Pause Menu if controller disconnected
                if(!InputManager.gamepadConnected)
                {
                    // Checked on each active call, outside the BallGuy test, so a disconnected pad
                    // opens the pause menu.
                    AudioManager.PlaySound(AudioManager._Sound_Click);
                    PauseMenu.NewScreen(ScreenManager);
                }
            }
        }

        /// <summary>
        /// The seven sort keys here are identical ZIndex selectors, one per draw pass.
        /// </summary>
        private static Func<Character, float> bg0ZOrder = (Character sprite) =>
        {
            return sprite.ZIndex;
        };

        private static Func<Character, float> bg1ZOrder = (Character sprite) =>
        {
            return sprite.ZIndex;
        };

        private static Func<Character, float> bg2ZOrder = (Character sprite) =>
        {
            return sprite.ZIndex;
        };

        private static Func<Character, float> mgZOrder = (Character sprite) =>
        {
            return sprite.ZIndex;
        };

        private static Func<Character, float> fgZOrder = (Character sprite) =>
        {
            return sprite.ZIndex;
        };

        private static Func<Text, float> textZOrder = (Text t) =>
        {
            return t.ZIndex;
        };

        private static Func<HiddenControl, float> controlZOrder = (HiddenControl c) =>
        {
            return c.ZIndex;
        };

        /// <summary>
        /// One-shot flag: the HUD health bar is configured on the first Update only. stageConfig is
        /// assigned only in LoadContent.
        /// </summary>
        private bool barHandled = false;

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {

            // The camera updates on every call, before the active check, and is told whether the
            // screen is active.
            camera.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen, IsActive);

            if (!barHandled)
            {
                if (stageConfig.stageType == StageConfig.StageType.BossStage)
                {
                    // Boss ids stageboss2 to stageboss5 map to Cloud, Medieval, Roman and Future.
                    // Any other boss stage id falls back to Forest.
                    BossType bossType = BossType.Forest;

                    if (stageConfig.id.Equals("stageboss2"))
                    {
                        bossType = BossType.Cloud;
                    }
                    else if (stageConfig.id.Equals("stageboss3"))
                    {
                        bossType = BossType.Medieval;
                    }
                    else if (stageConfig.id.Equals("stageboss4"))
                    {
                        bossType = BossType.Roman;
                    }
                    else if (stageConfig.id.Equals("stageboss5"))
                    {
                        bossType = BossType.Future;
                    }

                    // Show the health bar if this is a boss stage
                    HUD.enableHealthBar(stageConfig.maxHealth, bossType);
                }
                else
                {
                    // Hide it otherwise.
                    HUD.disableHealthBar();
                }
                barHandled = true;
            }

            if (IsActive)
            {
                //Update all characters.
                UpdateAllCharacters(gameTime, otherScreenHasFocus, coveredByOtherScreen);

                Dictionary<String, Sprite> processedSprites = new Dictionary<string, Sprite>();

                // Perform physics
                List<Character> sprites = getCollisionSprites();
                // Walks a fresh snapshot list in MGSprites' enumeration order. Fixed sprites skip
                // the physics but still reach the camera check below.
                for (int y = 0; y < sprites.Count; y++)
                {
                    Character sprite = sprites[y];
                    if (!sprite.aFixed && !processedSprites.ContainsKey(sprite.id))
                    {
                        //Save default sprite velocity.
                        Vector2 velocity = sprite.aSprite.Velocity;
                        // Gravity is added each frame, and resistance moves X against its sign,
                        // judged by the velocity before this step. With gravity (0,2) and
                        // resistance (1,0), (5,10) becomes (4,12) and (-5,10) becomes (-4,12). An
                        // X of exactly 0 gets no resistance.
                        if (sprite.applyPhysics)
                        {
                            velocity += _gravity;
                            if (sprite.aSprite.Velocity.X > 0)
                            {
                                velocity -= _resistance;
                            }
                            else if (sprite.aSprite.Velocity.X < 0)
                            {
                                velocity += _resistance;
                            }
                        }
                        // The velocity is stored before UpdatePosition so that the sprite moves
                        // with it. incomingVelocity is read afterwards and serves as the fallback
                        // for a NaN result.
                        sprite.aSprite.Velocity = velocity;
                        Vector2 newPosition = sprite.UpdatePosition(gameTime, velocity);
                        Dictionary<Character, CollisionResult> collidedSprites = new Dictionary<Character, CollisionResult>();
                        Vector2 incomingVelocity = sprite.aSprite.Velocity;
                        Vector2 earlyOutgoingVelocity = sprite.aSprite.Velocity;
                        // collide fills in the hit sprites with their collision results and the
                        // outgoing velocity for this sprite. As out arguments, the values assigned
                        // above are replaced.
                        if (collision.collide(ScreenManager.GraphicsDevice, sprite, out collidedSprites, out earlyOutgoingVelocity, true))
                        {
                            // Collision responses run only for collidable sprites.
                            if (sprite.Collidable)
                            {
                                bool handledIncomingCollision = false;
                                foreach (KeyValuePair<Character, CollisionResult> collidedSprite in collidedSprites)
                                {
                                    Character incomingSprite = collidedSprite.Key;
                                    CollisionResult collisionResult = collidedSprite.Value;
                                    // Update velocity of sprite that collided with us
                                    bool handledCollisionForSprite = incomingSprite.handleIncomingCollision(this, collisionResult.Velocity, sprite, collisionResult.ContactRegions);
                                    // The flag is never reset inside the loop. Once any hit sprite
                                    // handles the collision, every later non-fixed hit sprite also
                                    // gets its damped velocity assigned.
                                    if (handledCollisionForSprite)
                                    {
                                        handledIncomingCollision = true;
                                    }
                                    if (!collidedSprite.Key.aFixed)
                                    {
                                        if (handledIncomingCollision)
                                        {
                                            Vector2 tmp = collisionResult.Velocity;
                                            // Damping: components beyond ±10 move 10 toward zero,
                                            // but only upward (negative) Y is reduced. (25,-30)
                                            // becomes (15,-20), (-12,40) becomes (-2,40), and
                                            // (8,-9) is unchanged.
                                            int velocityCap = 10;
                                            if (tmp.X > velocityCap)
                                            {
                                                tmp.X = tmp.X - velocityCap;
                                            }
                                            if (tmp.X < -velocityCap)
                                            {
                                                tmp.X = tmp.X + velocityCap;
                                            }
                                            if (tmp.Y < -velocityCap)
                                            {
                                                tmp.Y = tmp.Y + velocityCap;
                                            }
                                            collidedSprite.Key.aSprite.Velocity = tmp;
                                        }
                                    }
                                    // The moving sprite is told about each hit along with its
                                    // undamped outgoing velocity.
                                    sprite.handleOutgoingCollision(this, earlyOutgoingVelocity, incomingSprite, collisionResult.ContactRegions);
                                }
                                // The moving sprite's outgoing velocity is damped by the same rule
                                // after all hit sprites have been notified.
                                if (handledIncomingCollision)
                                {
                                    int velocityCap = 10;
                                    if (earlyOutgoingVelocity.X > velocityCap)
                                    {
                                        earlyOutgoingVelocity.X = earlyOutgoingVelocity.X - velocityCap;
                                    }
                                    if (earlyOutgoingVelocity.X < -velocityCap)
                                    {
                                        earlyOutgoingVelocity.X = earlyOutgoingVelocity.X + velocityCap;
                                    }
                                    if (earlyOutgoingVelocity.Y < -velocityCap)
                                    {
                                        earlyOutgoingVelocity.Y = earlyOutgoingVelocity.Y + velocityCap;
                                    }
                                    // A NaN component in the outgoing velocity from collide falls
                                    // back to the velocity read just after the position update.
                                    if (float.IsNaN(earlyOutgoingVelocity.X) || float.IsNaN(earlyOutgoingVelocity.Y))
                                    {
                                        sprite.aSprite.Velocity = incomingVelocity;
                                    }
                                    else
                                    {
                                        sprite.aSprite.Velocity = earlyOutgoingVelocity;
                                    }
                                }
                            }
                        }
                    }

                    // Update camera's position to center on the main character
                    if (sprite.aSprite.id.Equals(BallDrop.MainCharID))
                    {
                        // Runs for every sprite visited, fixed or not, so the camera follows the
                        // ball even before the stage starts.
                        camera.CenterCamera(sprite.aSprite.Position, true);
                    }
                }
            }

            // Session timing advances on every call, active or not.
            session.update(gameTime);

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public override void Draw(GameTime gameTime)
        {
            if (!IsHidden)
            {
                SpriteBatch sb = ScreenManager.SpriteBatch;
                // Each layer gets its own batch and a different factor for the camera
                // transformation: 0.25 for BG0, 0.5, 0.75, 1 for the mid-ground and 1.5 for the
                // foreground. Each End flushes its batch, so later layers paint over earlier ones.
                sb.Begin(SpriteSortMode.BackToFront, null, null, null, null, null, camera.GetTransformation(new Vector2(0.25f)));

                List<Character> moveSprites = new List<Character>(BG0Sprites.Values);
                // The lists are ordered by ZIndex before submission, and BackToFront also lets
                // SpriteBatch sort within the batch by layer depth.
                IOrderedEnumerable<Character> sortedMoveSprites = moveSprites.OrderBy(bg0ZOrder);

                foreach (Character sprite in sortedMoveSprites)
                {
                    // Only BG0 uses the Draw overload with the extra (20,-70) vector.
                    sprite.Draw(sb, new Vector2(20, -70), 1.0f);
                }
                moveSprites = null;
                sortedMoveSprites = null;
                sb.End();

                sb.Begin(SpriteSortMode.BackToFront, null, null, null, null, null, camera.GetTransformation(new Vector2(0.5f)));

                moveSprites = new List<Character>(BG1Sprites.Values);
                sortedMoveSprites = moveSprites.OrderBy(bg1ZOrder);

                foreach (Character sprite in sortedMoveSprites)
                {
                    sprite.Draw(sb, 1.0f);
                }
                moveSprites = null;
                sortedMoveSprites = null;
                sb.End();

                sb.Begin(SpriteSortMode.BackToFront, null, null, null, null, null, camera.GetTransformation(new Vector2(0.75f)));

                moveSprites = new List<Character>(BG2Sprites.Values);
                sortedMoveSprites = moveSprites.OrderBy(bg2ZOrder);

                foreach (Character sprite in sortedMoveSprites)
                {
                    sprite.Draw(sb, 1.0f);
                }
                moveSprites = null;
                sortedMoveSprites = null;
                sb.End();

                sb.Begin(SpriteSortMode.BackToFront, null, null, null, null, null, camera.GetTransformation(new Vector2(1f)));


                moveSprites = new List<Character>(MGSprites.Values);
                sortedMoveSprites = moveSprites.OrderBy(mgZOrder);


                foreach (Character sprite in sortedMoveSprites)
                {
                    sprite.Draw(sb, 1.0f);
                }

                moveSprites = null;
                sortedMoveSprites = null;
                sb.End();

                sb.Begin(SpriteSortMode.BackToFront, null, null, null, null, null, camera.GetTransformation(new Vector2(1.5f)));
                // Draw foreground
                moveSprites = new List<Character>(FGSprites.Values);
                sortedMoveSprites = moveSprites.OrderBy(fgZOrder);

                foreach (Character sprite in sortedMoveSprites)
                {
                    sprite.Draw(sb, 1.0f);
                }

                moveSprites = null;
                sortedMoveSprites = null;
                sb.End();

                // The HUD draws between the world layers and the texts.
                HUD.Draw();

                // Draw texts
                sb.Begin();

                // Texts are drawn in a batch with no camera transform, so they stay fixed on
                // screen.
                List<Text> temp = new List<Text>(Texts.Values);
                IOrderedEnumerable<Text> sortedList = temp.OrderBy(textZOrder);
                int countTemp = 0;
                foreach (Text t in sortedList)
                {
                    t.Draw(sb, 1.0f);
                    countTemp++;
                }
                temp = null;
                sortedList = null;
                sb.End();

                // Hidden controls are drawn after the text batch ends, so c.Draw receives the
                // batch outside any Begin/End pair opened here.
                List<HiddenControl> tmpControls = new List<HiddenControl>(HiddenControls.Values);
                IOrderedEnumerable<HiddenControl> sortedControls = tmpControls.OrderBy(controlZOrder);
                foreach (HiddenControl c in sortedControls)
                {
                    c.Draw(sb);
                }
                tmpControls = null;
                sortedControls = null;
            }

            base.Draw(gameTime);
        }

        /**
         * A method to trigger the stage complete state.
         * **/
        public override void triggerStageComplete()
        {
            // Opens the completion screen, then records the stage under its world id joined with
            // its stage id. Clearing a boss stage also marks its world as complete.
            StageCompleteScreen.NewScreen(ScreenManager);
            // write to the session's completed stage list
            session.completedStages[this.worldId + this.stageId] = CompletedStage.getCompletedStage(this.worldId, this.stageId);

            if (this.stageConfig.stageType == StageConfig.StageType.BossStage)
            {
                session.CompletedWorlds.Add(this.stageConfig.worldId);
            }
        }

        /**
         * A method to trigger the no more boost state.
         * **/
        public override void triggerStageNoMoreBoost()
        {
            // Reuses the completion screen in its no-boosts variant.
            StageCompleteScreen.NewScreen(ScreenManager, StageCompleteScreenType.NoBoosts);
        }

        /**
         * A method to trigger the death screen.
         * **/
        public override void triggerStageDeath()
        {
            // Reuses the completion screen in its death variant.
            StageCompleteScreen.NewScreen(ScreenManager, StageCompleteScreenType.Death);
        }

        /// <summary>
        /// The id only names the screen. The stage itself comes from the session's
        /// SelectedStageConfig when LoadContent runs, so that must be set first.
        /// </summary>
        public static void NewScreen(ScreenManager sm, string id)
        {
            StageCanvas sc = new StageCanvas();
            sc.ID = id;
            sm.AddScreen(sc);
        }
    }
}
