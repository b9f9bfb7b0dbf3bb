/*
 * Runs a single test stage: the constructor sets world size and physics constants, LoadContent
 * fills the sprite layers, HandleInput turns directional presses into velocity boosts, Update
 * applies gravity and drag and then resolves collisions, and Draw paints each layer with its own
 * camera parallax. All of them work on the sprite dictionaries, session, camera and collision
 * helper inherited from GameScreen. Only midground sprites (MGSprites) move and collide; the other
 * layers are drawn only. The stage-end triggers open a StageCompleteScreen, and a win also records
 * the stage and world in the session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;



namespace BallDrop
{
    public class TestCanvas : GameScreen
    {
        /// <summary>
        /// Held in world units per second; this field is set in the constructor but not read
        /// anywhere in this class.
        /// </summary>
        private Vector2 _terminalVel;
        /// <summary>
        /// Added to every physics-enabled sprite's velocity on each Update call, so downward speed
        /// grows by 5 per frame rather than per second.
        /// </summary>
        private Vector2 _gravity;
        /// <summary>
        /// Horizontal drag applied against the current X direction each frame; it has no Y part, so
        /// vertical motion is slowed by nothing here.
        /// </summary>
        private Vector2 _resistance;

        private int _worldHeight;
        private int _worldWidth;

        /// <summary>
        /// Speed added along one axis for each triggered direction; presses in two directions in
        /// the same frame stack, for example left plus up adds (-500, -500).
        /// </summary>
        private int boostPower = 500;

        public static readonly string MainCharName = "BallGuy";

        public TestCanvas()
        {

            this.TransitionOn = false;
            this.TransitionOff = false;

            // The collision helper gets this screen so it can reach the sprites that Update tests
            // against.
            this.collision = new Collision(this);
            this._terminalVel = new Vector2(0, 350);
            this._gravity = new Vector2(0, 5);
            this._resistance = new Vector2(3, 0);

            // The 1280 by 720 world size is handed to the camera in LoadContent.
            this._worldHeight = 720;
            this._worldWidth = 1280;
        }

        public override void UnloadContent()
        {
            HUD.unLoad();
            base.UnloadContent();
        }

        public override void LoadContent()
        {
            base.LoadContent();
            // Clears whatever sprites the layers already hold so a reload does not leave earlier
            // instances behind next to the new ones.
            this.unLoadAllSprites();
            this.session = base.ScreenManager.Session;
            // Each load resets the shared session to five boosts; HandleInput spends one per frame
            // in which any boost fires.
            this.session.Boosts = 5;
            this.worldId = "testWorld";
            this.stageId = "testStage";

            // Camera starts at the world origin with zoom 1 and no rotation; Update later
            // recentres it on the main character every frame.
            this.camera = new Camera2D(base.ScreenManager.GraphicsDevice.Viewport, new Vector2(0, 0), 1f, 0f, this._worldWidth, this._worldHeight);


            String cloudPath = "Textures\\Backgrounds\\Cloud";
            Point cloudDims = new Point(2048, 768);

            StaticCharacter bg2 = new StaticCharacter(
                this.ScreenManager,
                this.ScreenTextures, 
                "BackGround", 
                new Vector2(-500, -270), 
                1f, 
                0f, 
                false,
                .1f,
                cloudPath, cloudDims
                );
            // Goes into the farthest background layer, which Draw paints with the smallest
            // parallax factor and a fixed extra offset.
            this.BG0Sprites [bg2.id] = bg2;

            BallGuy ball = new BallGuy(this.ScreenManager, this.ScreenTextures,  "BallGuy", new Vector2(0, 0), 1f, 0f, true, .5f);
            // Keyed by its id, which HandleInput and Update later look up through
            // BallDrop.MainCharID to find the player.
            this.MGSprites.Add(ball.id, ball);
            // The last string is handed to Dynamite as its settings; how it is parsed is up to
            // that class.
            Dynamite d = new Dynamite(this.ScreenManager, this.ScreenTextures, "dynamite1", new Vector2(600, 200), 1f, 0f, true, .5f, "", Point.Zero, "size=50;strength=100");
            this.MGSprites.Add(d.AssetName, d);

            EvilBall nemesis = null;
            if (nemesis != null)
            {
                HUD.enableHealthBar(nemesis.MaxHealth, BossType.Future);
            }

        }


        /// <summary>
        /// Copies the midground values into a new list so Update walks a snapshot in the
        /// dictionary's enumeration order; background and foreground sprites never take part in
        /// collisions.
        /// </summary>
        public override List<Character> getCollisionSprites()
        {
            List<Character> spriteList = new List<Character>();
            foreach (KeyValuePair<string, Character> entry in MGSprites)
            {
                spriteList.Add(entry.Value);
            }
            return spriteList;
        }

        /// <summary>
        /// Reads input only while the screen is active, and only when the main character entry is a
        /// BallGuy.
        /// </summary>
        public override void HandleInput()
        {
            base.HandleInput();
            if (this.IsActive)
            {

                Character mainChar = this.MGSprites[BallDrop.MainCharID];
                bool boosted = false;

                // The four direction blocks follow one pattern: a dead or winning ball ignores
                // input, the first press of any direction starts the stage and releases the ball
                // from aFixed, and a ball that is not fixed gets the boost and matching animation.
                if (mainChar is BallGuy)
                {
                    BallGuy ball = (BallGuy)mainChar;
                    if (this.InputManager.IsGamePadDPadLeftTriggered() || this.InputManager.IsGamePadLeftStickLeftTriggered())
                    {
                        if (!ball.IsDead && !ball.IsWinning)
                        {
                            // Starting the stage unfixes the ball first, which is why the very
                            // first press also boosts instead of only starting.
                            if (!this.StageStarted)
                            {
                                ball.aFixed = false;
                                this.StageStarted = true;
                            }

                            if (!ball.aFixed)
                            { // boost left
                                ball.aSprite.Velocity += new Vector2(-this.boostPower, 0);
                                ball.aSprite.PlayAnimation("Left", true, ball);
                                boosted = true;
                            }
                        }
                    }

                    if (this.InputManager.IsGamePadDPadRightTriggered() || this.InputManager.IsGamePadLeftStickRightTriggered())
                    {
                        if (!ball.IsDead && !ball.IsWinning)
                        {
                            if (!this.StageStarted)
                            {
                                ball.aFixed = false;
                                this.StageStarted = true;
                            }

                            if (!ball.aFixed)
                            { // boost right
                                ball.aSprite.Velocity += new Vector2(this.boostPower, 0);
                                ball.aSprite.PlayAnimation("Right", true, ball);
                                boosted = true;
                            }
                        }
                    }

                    if (this.InputManager.IsGamePadDPadUpTriggered() || this.InputManager.IsGamePadLeftStickUpTriggered())
                    {
                        if (!ball.IsDead && !ball.IsWinning)
                        {
                            if (!this.StageStarted)
                            {
                                ball.aFixed = false;
                                this.StageStarted = true;
                            }

                            if (!ball.aFixed)
                            { // boost up
                                ball.aSprite.Velocity += new Vector2(0, -this.boostPower);
                                ball.aSprite.PlayAnimation("Up", true, ball);
                                boosted = true;
                            }
                        }
                    }

                    if (this.InputManager.IsGamePadDPadDownTriggered() || this.InputManager.IsGamePadLeftStickDownTriggered())
                    {
                        if (!ball.IsDead && !ball.IsWinning)
                        {
                            if (!this.StageStarted)
                            {
                                ball.aFixed = false;
                                this.StageStarted = true;
                            }

                            if (!ball.aFixed)
                            { // boost down
                                ball.aSprite.Velocity += new Vector2(0, this.boostPower);
                                ball.aSprite.PlayAnimation("Down", true, ball);
                                boosted = true;
                            }
                        }
                    }


                    // One boost is spent per frame no matter how many directions fired together,
                    // so pressing left and up at once takes Boosts from 5 to 4, not 3.
                    if (boosted)
                    {
                        this.session.Boosts -= 1;
                    }

                    if (this.InputManager.IsKeyTriggered(Keys.Y))
                    {
                        this.camera.shakeCamera();
                    }

                    if (this.InputManager.IsGamePadStartTriggered() || this.InputManager.IsGamePadBackTriggered())
                    {
                        PauseMenu.NewScreen(this.ScreenManager);
                    }

                    // Puts the ball back at the world origin at rest; aFixed and StageStarted are
                    // left as they are.
                    if (this.InputManager.IsGamePadATriggered())
                    {
                        ball.aSprite.Velocity = new Vector2(0, 0);
                        ball.aSprite.Position = new Vector2(0, 0);
                    }

                    // Toggling aFixed stops both boosting here and the physics step in Update, so
                    // a fixed ball hangs in place until Q is pressed again.
                    if (this.InputManager.IsKeyTriggered(Keys.Q))
                    {
                        ball.aFixed = !ball.aFixed;
                    }

                }//end main char

            }//end if is active
        }

        /// <summary>
        /// Overwrites the velocity outright instead of adding to it; a null sprite is ignored.
        /// </summary>
        public void bounce(Sprite sprite, Vector2 velocity)
        {
            if (sprite != null)
            {
                sprite.Velocity = velocity;
            }
        }


        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // The camera updates even while the screen is inactive; it receives IsActive so it can
            // decide what to do itself.
            this.camera.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen, this.IsActive);
            if (this.IsActive)
            {

                base.UpdateAllCharacters(gameTime, otherScreenHasFocus, coveredByOtherScreen);

                Dictionary<string, Sprite> canHandleNoMoreCollisions = new Dictionary<string, Sprite>();

                List<Character> collisionCheckSprites = this.getCollisionSprites();
                for (int i = 0; i < collisionCheckSprites.Count; i++)
                {
                    Character primarySprite = collisionCheckSprites[i];
                    
                    // Fixed sprites skip both physics and collision resolution, but the camera
                    // check below still runs for them.
                    if(!primarySprite.aFixed && !canHandleNoMoreCollisions.ContainsKey(primarySprite.id))
                    {
                        Vector2 attemptVel = primarySprite.aSprite.Velocity;
                        // Worked example: velocity (10, 0) becomes (10, 5) after gravity and then
                        // (7, 5) after drag; drag is chosen by the sign of the velocity before
                        // gravity, and an X of exactly zero gets none.
                        if (primarySprite.applyPhysics)
                        {
                            attemptVel += this._gravity;
                            if (primarySprite.aSprite.Velocity.X > 0)
                            {
                                attemptVel -= this._resistance;
                            } else if (primarySprite.aSprite.Velocity.X < 0)
                            {
                                attemptVel += this._resistance;
                            }
                        }


                        primarySprite.aSprite.Velocity = attemptVel;
                        // Moves the sprite with the new velocity; the position it returns is not
                        // used afterwards.
                        Vector2 attemptPos = primarySprite.UpdatePosition(gameTime, attemptVel);


                        Dictionary<Character, CollisionResult> collidedComrades;
                        Vector2 originalVel = primarySprite.aSprite.Velocity;
                        Vector2 newVel = primarySprite.aSprite.Velocity;

                        bool isInCollision = false;
                        int iterations = 0;

                        // Each pass asks the collision helper whether the sprite overlaps
                        // anything, which fills the collided sprites with their results and
                        // proposes a bounce velocity; the loop runs until no overlap is reported
                        // or the sprite stops being collidable.
                        while (collision.collide(this.ScreenManager.GraphicsDevice, primarySprite, out collidedComrades, out newVel, true) && primarySprite.Collidable)
                        {
                            // Passes after the first only notify the sprites that are still
                            // touching and step the primary sprite again; the bounce itself is
                            // worked out only once per frame.
                            if (isInCollision)
                            {
                                // The counter also counts the first pass, so this fires on the
                                // 102nd pass and moves the sprite to (400, 400) to end the loop.
                                if (iterations > 100)
                                {
                                    primarySprite.Position = new Vector2(400, 400);
                                    break;
                                }

                                foreach (Character collidedSprite in collidedComrades.Keys)
                                {
                                    CollisionResult result = collidedComrades[collidedSprite];
                                    collidedSprite.handleIncomingCollision(this, result.Velocity, primarySprite, result.ContactRegions);
                                }

                                primarySprite.UpdatePosition(gameTime, primarySprite.Velocity);
                            } // end is in collision loop
                            else
                            {
                                // The first pass lets every collided sprite react to being hit,
                                // then tells the primary sprite about each hit with the proposed
                                // bounce velocity.
                                isInCollision = true;

                                bool colHandled = false;
                                foreach (KeyValuePair<Character, CollisionResult> collisionEntry in collidedComrades)
                                {
                                    Character collidedSprite = collisionEntry.Key;
                                    CollisionResult result = collisionEntry.Value;

                                    // colHandled is overwritten on every entry, so when several
                                    // sprites are hit only the last entry's answer decides whether
                                    // the primary sprite's velocity is damped below.
                                    colHandled = collidedSprite.handleIncomingCollision(this, result.Velocity, primarySprite, result.ContactRegions);

                                    // Only movable sprites that accepted the hit take the damped
                                    // velocity; a fixed sprite keeps its own.
                                    if (!collisionEntry.Key.aFixed)
                                    {
                                        if (colHandled)
                                        {
                                            Vector2 hitOtherVel = result.Velocity;
                                            // Damping takes 10 off horizontal speed above 10 and
                                            // off upward speed above 10, moving each toward zero;
                                            // downward speed is left alone, so (25, -30) becomes
                                            // (15, -20) while (5, 40) stays unchanged.
                                            int gap = 10;
                                            if (hitOtherVel.X > gap)
                                            {
                                                hitOtherVel.X = hitOtherVel.X - gap;
                                            }
                                            if (hitOtherVel.X < -gap)
                                            {
                                                hitOtherVel.X = hitOtherVel.X + gap;
                                            }

                                            if (hitOtherVel.Y < -gap)
                                            {
                                                hitOtherVel.Y = hitOtherVel.Y + gap;
                                            }

                                            collisionEntry.Key.aSprite.Velocity = hitOtherVel;
                                        }
                                    }

                                    primarySprite.handleOutgoingCollision(this, newVel, collidedSprite, result.ContactRegions);
                                }

                                if (colHandled)
                                {
                                    // The primary sprite gets the same damping, so for example a
                                    // proposed (-18, -4) becomes (-8, -4).
                                    int gap = 10;
                                    
                                    if (newVel.X > gap)
                                    {
                                        newVel.X = newVel.X - gap;
                                    }

                                    if (newVel.X < -gap)
                                    {
                                        newVel.X = newVel.X + gap;
                                    }

                                    if (newVel.Y < -gap)
                                    {
                                        newVel.Y = newVel.Y + gap;
                                    }

                                    // A NaN from the collision maths would carry into every later
                                    // frame, so the velocity from before resolution, gravity and
                                    // drag included, is restored instead.
                                    if (Single.IsNaN(newVel.X) || Single.IsNaN(newVel.Y))
                                    {
                                        //skip if so
                                        primarySprite.aSprite.Velocity = originalVel;
                                    }
                                    else
                                    {
                                        primarySprite.aSprite.Velocity = newVel;
                                    }
                                }
                                // Moves the sprite with whatever velocity it ended up with so the
                                // next pass tests overlap from the new spot.
                                primarySprite.UpdatePosition(gameTime, primarySprite.aSprite.Velocity);

                            }

                            ++iterations;
                            // Some collision handling can make the sprite non-collidable, and the
                            // loop stops at once when that happens.
                            if (!primarySprite.Collidable)
                            {
                                break;
                            }
                        }// end collision while/loop
                    }

                    // The camera follows the main character after its motion and collisions are
                    // settled, so it frames the final position for this frame.
                    if (primarySprite.aSprite.id.Equals(BallDrop.MainCharID))
                    {
                        this.camera.CenterCamera(primarySprite.aSprite.Position, true);
                    }
                }//end collidable sprite check

            }


            // Session and base updates run whether or not the screen is active.
            this.session.update(gameTime);
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public override void Draw(GameTime gameTime)
        {
            // A hidden screen draws only what the base class draws, skipping every layer and the
            // HUD.
            if (this.IsHidden)
            {
                base.Draw(gameTime);
                return;
            }


            SpriteBatch spriteBatch = base.ScreenManager.SpriteBatch;


            // Each layer gets its own batch and camera transform; the factor sets how fast the
            // layer scrolls against the camera, from 0.25 for the far background up to 1.5 for the
            // foreground.
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend, null, null, null, null, camera.GetTransformation(new Vector2(.25f)));

            List<Character> sprites = new List<Character>(this.BG0Sprites.Values);
            // With immediate sort mode sprites are drawn in the order given, so sorting by ZIndex
            // makes higher values paint over lower ones.
            var sortedChars = sprites.OrderBy(sprite => sprite.ZIndex);

            foreach (Character character in sortedChars)
            {
                // Only this farthest layer passes a fixed (20, -70) draw offset; the other layers
                // use the overload without one.
                character.Draw(spriteBatch, new Vector2(20, -70), 1f);
            }

            sprites = null;
            sortedChars = null;


            spriteBatch.End();
            





            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend, null, null, null, null, camera.GetTransformation(new Vector2(.5f)));

            sprites = new List<Character>(this.BG1Sprites.Values);
            sortedChars = sprites.OrderBy(sprite => sprite.ZIndex);

            foreach (Character character in sortedChars)
            {
                character.Draw(spriteBatch, 1f);
            }


            sprites = null;
            sortedChars = null;

            spriteBatch.End();

            

            

            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend, null, null, null, null, camera.GetTransformation(new Vector2(.75f)));

            sprites = new List<Character>(this.BG2Sprites.Values);
            sortedChars = sprites.OrderBy(sprite => sprite.ZIndex);

            foreach (Character character in sortedChars)
            {
                character.Draw(spriteBatch, 1f);
            }


            sprites = null;
            sortedChars = null;

            spriteBatch.End();
            

            // The midground uses factor 1, so it moves exactly with the camera, matching the world
            // positions that Update works with.
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend, null, null, null, null, camera.GetTransformation(new Vector2(1f)));

            sprites = new List<Character>(this.MGSprites.Values);
            sortedChars = sprites.OrderBy(sprite => sprite.ZIndex);

            foreach (Character character in sortedChars)
            {
                character.Draw(spriteBatch, 1f);
            }


            sprites = null;
            sortedChars = null;

            spriteBatch.End();

            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend, null, null, null, null, camera.GetTransformation(new Vector2(1.50f)));

            sprites = new List<Character>(this.FGSprites.Values);
            sortedChars = sprites.OrderBy(sprite => sprite.ZIndex);

            foreach (Character character in sortedChars)
            {
                character.Draw(spriteBatch, 1f);
            }


            sprites = null;
            sortedChars = null;

            spriteBatch.End();

            // The HUD is drawn after the world layers so it sits above them.
            HUD.Draw();

            
            // No transform is given, so texts are placed in screen space and do not scroll with
            // the camera.
            spriteBatch.Begin();

            List<Text> texts = new List<Text>(this.Texts.Values);
            var ordedTexts = texts.OrderBy(t => t.ZIndex);
            int i = 0;
            foreach (Text text in ordedTexts)
            {
                text.Draw(spriteBatch, 1f);
                i++;
            }
            texts = null;
            ordedTexts = null;

            spriteBatch.End();


            

            // Hidden controls are drawn last in ZIndex order, on top of everything but the base
            // screen's own drawing.
            List<HiddenControl> controls = new List<HiddenControl>(this.HiddenControls.Values);
            var orderedControls = controls.OrderBy(c => c.ZIndex);

            foreach (HiddenControl c in orderedControls)
            {
                c.Draw(spriteBatch);
            }

            controls = null;
            orderedControls = null;
            

            base.Draw(gameTime);
        }

        /// <summary>
        /// Opens the completion screen first and then records the result in the shared session.
        /// </summary>
        public override void triggerStageComplete()
        {
            StageCompleteScreen.NewScreen(this.ScreenManager);


            // The key joins world and stage ids, so here it is "testWorld" followed by "testStage"
            // as one string, and a later completion overwrites the same entry.
            this.session.completedStages[this.worldId + this.stageId] = CompletedStage.getCompletedStage(this.worldId, this.ID);
            this.session.CompletedWorlds.Add(this.worldId);
            

        }

        public override void triggerStageNoMoreBoost()
        {
            StageCompleteScreen.NewScreen(this.ScreenManager, StageCompleteScreenType.NoBoosts);
        }

        public override void triggerStageDeath()
        {
            StageCompleteScreen.NewScreen(this.ScreenManager, StageCompleteScreenType.Death);
        }

        /// <summary>
        /// Hides the base class's static NewScreen; the stage config is cleared before the screen
        /// is added, so this stage never reads a chosen stage config.
        /// </summary>
        public new static void NewScreen(ScreenManager sm)
        {
            TestCanvas screen = new TestCanvas();
            screen.ID = "TestCanvasGameScreen";
            sm.Session.SelectedStageConfig = null;
            sm.AddScreen(screen);
        }

    }
}
