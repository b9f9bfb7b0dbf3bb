/*
 * Shows the stage grid of one world, lets the player move a cursor over stage tiles or onto two
 * world-switch arrows, and launches the chosen stage. LoadContent creates the fixed sprites and
 * arrows once. ReLoadContent(WorldConfig) then rebuilds everything world-specific: backgrounds,
 * StageTile objects in stageTiles with lock states derived from completed stages, arrow modes and
 * the selection. The selection lives in the shared session (SelectedStageConfig,
 * selectedStageTile, selectedTileIndex), so updateSelectedTile, updateSelectedTileInSession and
 * each rebuild read and write the same fields. A monitor panel is filled by updateMonitorText and
 * typed out step by step by updateMonitor from Update. ReLoadContent must run after LoadContent,
 * since it uses the arrows and fixed sprites created there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Xml.Serialization;

namespace BallDrop
{
    /// <summary>
    /// Uses the BGSprites, FGSprites and Texts dictionaries and the IsActive and IsExiting flags of
    /// MenuScreen. stageTiles and the two arrows sit outside those dictionaries, so Update and Draw
    /// handle them explicitly.
    /// </summary>
    public class LevelSelect : MenuScreen
    {
        /// <summary>
        /// Number of row breaks made while laying out the current world's tiles, including the
        /// extra break before a boss tile. resetScreen and ReLoadContent set it back to zero before
        /// each layout.
        /// </summary>
        private int totalRowCount = 0;
        /// <summary>
        /// Shared game session taken from ScreenManager in LoadContent. The selected world, stage,
        /// tile and tile index live there rather than on this screen, so they survive rebuilds.
        /// </summary>
        private GameSession session;

        #region CONTENT
        
        /// <summary>
        /// The label, instruction strip, button icons and their texts are built once in
        /// LoadContent. They are re-registered in FGSprites and Texts on every ReLoadContent, after
        /// that method has unloaded the screen's sprites.
        /// </summary>
        private StaticCharacter ScreenLabel;
        private StaticCharacter InstructionsBackground;
        private StaticCharacter AButton;
        private StaticCharacter BButton;
        private Text ContinueText;
        private Text BackText;
        /// <summary>
        /// Tiles of the world on display, keyed by id: "tile_N" for the Nth normal stage and
        /// "tile_N-boss" for the boss. updateSelectedTile reads its Values by position, so the
        /// order in which ReLoadContent adds tiles is the order selectedTileIndex counts through.
        /// </summary>
        private Dictionary<string, StageTile> stageTiles = new Dictionary<string, StageTile>();
        /// <summary>
        /// World-switch arrows beside the grid. Mode is inactive when there is no world on that
        /// side, active when there is one, and selected when the cursor sits on the arrow instead
        /// of a tile.
        /// </summary>
        private Arrow leftArrow;
        private Arrow rightArrow;
        #endregion

        /// <summary>
        /// Only sets transition flags. All sprites, tiles and the session reference are created in
        /// LoadContent, which must run before ReLoadContent or input handling.
        /// </summary>
        public LevelSelect()
            : base()
        {
            TransitionOn = true;
            TransitionOff = true;
        }

        public override void LoadContent()
        {
            base.LoadContent();

            // Stored before any ReLoadContent call below, since every rebuild reads and writes
            // selection state through this reference.
            session = ScreenManager.Session;

            // Both arrows start inactive at initial positions, which ReLoadContent replaces with
            // positions beside the grid; it then activates them according to the world order.
            leftArrow = new Arrow(ScreenManager, this.ScreenManager.GlobalTextures, "leftArrow",
                new Vector2(801, 100), Arrow.ArrowDirection.left, Arrow.ArrowMode.inactive);
            rightArrow = new Arrow(ScreenManager, ScreenManager.GlobalTextures, "rightArrow",
                new Vector2(1075, 100), Arrow.ArrowDirection.right, Arrow.ArrowMode.inactive);

             ScreenLabel = new StaticCharacter(ScreenManager, this.ScreenManager.GlobalTextures, "ScreenLabel",
                new Vector2(490, -5), 1.0f, 0f, false, 1.0f,
                "Textures\\Menu\\LevelSelect\\ScreenLabel", new Point(288, 75));
             InstructionsBackground = new StaticCharacter(ScreenManager, this.ScreenManager.GlobalTextures, "InstructionsBkgd",
                new Vector2(280, 650), 1.0f, 0f, false, 1.0f,
                "Textures\\Menu\\LevelSelect\\InstructionBackground", new Point(723, 73));
            AButton = new StaticCharacter(ScreenManager, ScreenTextures, "AButton",
                new Vector2(300, 660), .5f, 0f, false, 1.8f,
                TextureManager._AButtonFN, TextureManager._AButtonDim);
            // The label is placed 15 pixels right of the A button's scaled width and 5 pixels
            // below its top, so it follows the icon if that icon's position or scale changes.
            // BackText uses the same offsets from the B button.
            ContinueText = new Text(ScreenManager, "continueText", "To Select",
                new Vector2(AButton.Position.X + (AButton.ScaledCellDimensions.X) + 15, AButton.Position.Y + 5), 
                Color.Orange, Fonts.HudTextFont, 0, 1.0f);
            ContinueText.Alignment = Fonts.Alignment._Left;
            BButton = new StaticCharacter(ScreenManager, ScreenTextures, "BButton",
                new Vector2(690, 660), .5f, 0f, false, 1.8f,
                TextureManager._BButtonFN, TextureManager._BButtonDim);
            BackText = new Text(ScreenManager, "backText", "To Go Back",
                new Vector2(BButton.Position.X + (BButton.ScaledCellDimensions.X) + 15, BButton.Position.Y + 5),
                Color.Orange, Fonts.HudTextFont, 0, 1.0f);
            BackText.Alignment = Fonts.Alignment._Left;

            // With no world selected yet, the loop takes only the first world enumerated from
            // WorldConfigs.Values and then breaks. If WorldConfigs is empty, nothing is built and
            // the screen has no tiles.
            if (session.SelectedWorldConfig == null)
            {
                foreach(WorldConfig world in session.WorldConfigs.Values)
                {
                    ReLoadContent(world);
                    break;
                }
            }
            else
            {
                ReLoadContent(session.SelectedWorldConfig);
            }
        }

        /// <summary>
        /// Overload taking a world id. A null, empty or unknown id is ignored without any rebuild;
        /// otherwise the matching WorldConfig is passed to the main overload.
        /// </summary>
        public void ReLoadContent(string worldid)
        {
            if ((worldid != null) && !worldid.Equals(string.Empty) &&
                session.WorldConfigs.ContainsKey(worldid))
            {
                ReLoadContent(session.WorldConfigs[worldid]);
            }
        }

        /// <summary>
        /// Rebuilds the whole screen for one world: clears old sprites and tiles, adds fixed and
        /// world-specific layers, lays out and unlocks the stage tiles, restores or defaults the
        /// selection, sets the arrows and refreshes the monitor. A null world does nothing. The
        /// world is stored in the session first, so later reads of session.SelectedWorldConfig here
        /// and in updateMonitorText see the new world.
        /// </summary>
        public void ReLoadContent(WorldConfig world)
        {
            if (world != null)
            {
                session.SelectedWorldConfig = world;

                // worldUnlocked decides whether the first row of this world starts playable.
                bool worldUnlocked = false;
                WorldConfig prevWorld = session.getPreviousWorld(null);
                // If there is no previous world, this world is unlocked outright. Otherwise it
                // opens only when the previous world's id is in CompletedWorlds.
                if (prevWorld == null)
                {
                    worldUnlocked = true;
                }
                else if (session.CompletedWorlds.Contains(prevWorld.id))
                {
                    worldUnlocked = true;
                }

                // resetScreen clears session.selectedStageTile and the index but keeps
                // SelectedStageConfig. That lets the loop below find the previously chosen stage
                // among the new tiles by id and select it again.
                resetScreen();
                unLoadAllSprites();

                // FILL FG SPRITES AND TEXT CONTENT WITH REMAINING CHILD-ASSIGNED UNIQUE CONTENT

                // FG CONTENT
                FGSprites[ScreenLabel.id] = ScreenLabel;
                FGSprites[InstructionsBackground.id] = InstructionsBackground;
                if (AButton != null)
                {
                    FGSprites[AButton.id] = AButton;
                }
                Texts[ContinueText.ID] = ContinueText;
                if (BButton != null)
                {
                    FGSprites[BButton.id] = BButton;
                }
                Texts[BackText.ID] = BackText;

                // BG CONTENT
                StaticCharacter BackLayer = new StaticCharacter(ScreenManager, this.ScreenManager.GlobalTextures, "lsBackLayer",
                    new Vector2(0f, 0f), 1.0f, 0f, false, 1.0f,
                    "Textures\\Menu\\LevelSelect\\LevelSelect_BackLayer", new Point(1280, 720));
                BGSprites[BackLayer.id] = BackLayer;

                // The porthole background is chosen by exact world id: World2 to World5 each have
                // their own texture, and every other id falls back to the forest one.
                string tsBackgound = "Textures\\Menu\\LevelSelect\\bg\\Forest_LS_Background";
                if (session.SelectedWorldConfig.id.Equals("World2"))
                {
                    tsBackgound = "Textures\\Menu\\LevelSelect\\bg\\Cloud_LS_Background";
                } else if (session.SelectedWorldConfig.id.Equals("World3"))
                {
                    tsBackgound = "Textures\\Menu\\LevelSelect\\bg\\Medieval_LS_Background";
                } else if (session.SelectedWorldConfig.id.Equals("World4"))
                {
                    tsBackgound = "Textures\\Menu\\LevelSelect\\bg\\Roman_LS_Background";
                }
                else if (session.SelectedWorldConfig.id.Equals("World5"))
                {
                    tsBackgound = "Textures\\Menu\\LevelSelect\\bg\\Future_LS_Background";
                }
                StaticCharacter PortHoleBackLayer = new StaticCharacter(ScreenManager, this.ScreenManager.GlobalTextures, "lsPortHoleBackLayer",
                    new Vector2(0f, 0f), 1.0f, 0f, false, 1.0f,
                    tsBackgound, new Point(488, 587));
                BGSprites[PortHoleBackLayer.id] = PortHoleBackLayer;

                // The monitor frame is a background sprite and its gloss a foreground sprite at
                // the same position. The typed monitor text is drawn after both in Draw.
                StaticCharacter monitor = new StaticCharacter(ScreenManager, this.ScreenManager.GlobalTextures, "wiMonitor",
                    new Vector2(599, 23), 1.0f, 0f, false, 2.0f,
                    "Textures\\Menu\\LevelSelect\\monitor", new Point(446, 285));
                BGSprites[monitor.id] = monitor;

                StaticCharacter monitorOverLay = new StaticCharacter(ScreenManager, this.ScreenManager.GlobalTextures, "wiOverlay",
                    new Vector2(599, 23), 1.0f, 0f, false, .6f,
                    "Textures\\Menu\\LevelSelect\\monitor_gloss", new Point(446, 285));
                FGSprites[monitorOverLay.id] = monitorOverLay;

                // startingPos is the grid's top-left corner. The tile backing sits 10 units,
                // scaled by StageTile.Scale, up and to the left of it; with a Scale of 1 that puts
                // it at (685, 312).
                Vector2 startingPos = new Vector2(695,312+10);
                StaticCharacter tileBG = new StaticCharacter(ScreenManager, this.ScreenManager.GlobalTextures, "tileBG",
                    new Vector2(startingPos.X - 10 * StageTile.Scale, startingPos.Y - 10 * StageTile.Scale), 
                    StageTile.Scale, 0, false, 6.0f, "Textures\\Menu\\LevelSelect\\tilebackground", new Point(283, 230));
                BGSprites[tileBG.id] = tileBG;

                // FILL ALL TILES
                Vector2 reset = new Vector2(startingPos.X + leftArrow.Dimensions.X, startingPos.Y);
                // Tiles begin one arrow width right of startingPos, which leaves the left column
                // free for the left arrow. reset keeps that x, so each wrapped row starts in the
                // same place.
                Vector2 currentPos = reset;                    
                int currentRow = 0;
                float tileWidth = 0f;
                // tileCounter becomes each normal tile's selection index and stageCounter its id
                // number. Both rise once per normal stage, so a normal tile's id is "tile_" plus
                // its index, which updateSelectedTileInSession relies on.
                int tileCounter = 0, stageCounter = 0;

                totalRowCount = 0;
                bool firstTile = true;
                // preUnlocked says whether the row being filled is open; playable says whether any
                // tile of that row is completed. When a row ends, the next row opens only if
                // playable was set. Example with three per row in an unlocked world: row one is
                // playable, completing its second stage opens row two, and if nothing in row two
                // is completed, row three stays locked.
                bool preUnlocked = worldUnlocked;
                bool playable = false;
                bool bossSpot = false, rowEnded = false;

                // The boss is only remembered during the loop and gets its tile after all normal
                // tiles, so it lands after them both in stageTiles and on screen.
                StageConfig boss = null;
                StageConfig firstTileConfig = null;
                StageTile firstTileStageTile = null;
                foreach (StageConfig stage in world.stages)
                {
                    StageTile current = null;

                    // BOSS STAGE
                    if (stage.stageType == StageConfig.StageType.BossStage)
                    {
                        boss = stage;
                        // The boss is marked reachable when it is met in world.stages while the
                        // current row is still open.
                        if (preUnlocked)
                        {
                            bossSpot = true;
                        }
                    }
                    // NORMAL STATGE
                    else
                    {

                        // Every normal tile starts locked at the current position. The steps below
                        // may raise it to playable or completed, and the position then advances
                        // for the next tile.
                        current = new StageTile(ScreenManager, this.ScreenManager.GlobalTextures, "tile_" + stageCounter,
                            currentPos, StageTile.TileType.stage, StageTile.TileMode.locked);
                        stageCounter++;

                        // The row wraps after numberPerRow tiles. For example with 3 per row,
                        // tiles 0, 1 and 2 fill a row, and after tile 2 the next position moves
                        // down one tile height. rowEnded marks that a row has just ended.
                        if (currentRow >= (world.numberPerRow - 1))
                        {
                            currentRow = 0;
                            totalRowCount++;
                            currentPos.X = reset.X;
                            currentPos.Y += current.TileDim.Y;
                            rowEnded = true;
                        }
                        else
                        {
                            currentRow++;
                            currentPos.X += current.TileDim.X;
                        }
                    }

                    // current is null for the boss stage, so this block handles only normal tiles.
                    if (current != null)
                    {
                        // SELECT STAGE IF THERE IS A SELECTED STAGE
                        if (session.SelectedStageConfig != null && stage.id.Equals(session.SelectedStageConfig.id))
                        {
                            // The session's stage is replaced by this world's StageConfig with the
                            // same id. tileCounter has not yet been incremented, so it is this
                            // tile's index.
                            session.SelectedStageConfig = stage;
                            session.selectedStageTile = current;
                            session.selectedTileIndex = tileCounter;
                            current.IsSelected = true;
                        }
                        // DEFAULT SELECTION
                        if (firstTile)
                        {
                            // Records the candidate for the fallback selection at the end, and the
                            // tile width used to place the right arrow. This runs for each tile
                            // while firstTile stays true.
                            firstTileConfig = stage;
                            firstTileStageTile = current;
                            tileWidth = current.TileDim.X;
                        }
                        // default select
                        if (firstTile && session.selectedStageTile == null)
                        {
                            // Runs only while no tile has been selected in this pass. If the
                            // session already names a stage, the first tile is not chosen here,
                            // leaving that stage to match a later tile or the fallback after the
                            // loop.
                            firstTile = false;
                            if (session.SelectedStageConfig == null)
                            {
                                session.selectedStageTile = current;
                                session.SelectedStageConfig = stage;
                                session.selectedTileIndex = tileCounter;
                                current.IsSelected = true;
                            }
                        }
                        
                        tileCounter++;
                        // resetScreen cleared session.selectedStageTile, so this matches only a
                        // tile chosen earlier in this same pass, which keeps its highlight.
                        if (session.selectedStageTile != null &&
                            session.selectedStageTile.id.Equals(current.id))
                        {
                            current.IsSelected = true;
                        }

                        current.StageConfig = stage;
                        // Dictionary.Add throws on a duplicate key. Ids stay unique because
                        // stageCounter rises per tile and unLoadAllSprites cleared the dictionary
                        // before this pass.
                        stageTiles.Add(current.id, current);

                        // UNLOCK STAGES NOT BOSSES
                        if (session.completedStages.ContainsKey(stage.worldId+stage.id))
                        {
                            // Completion is looked up under the world id followed by the stage id.
                            // A completed tile shows as completed even in a locked row, and it
                            // makes its row count as played.
                            current.Mode = StageTile.TileMode.completed;
                            playable = true;
                        }
                        else if (preUnlocked)
                        {
                            current.Mode = StageTile.TileMode.playable;
                        }

                        // Checked after this tile's mode is set, so the row's last tile can itself
                        // open the next row.
                        if (rowEnded)
                        {
                            preUnlocked = false;
                            if (playable)
                            {
                                preUnlocked = true;
                                playable = false;
                            }
                            rowEnded = false;
                        }
                    }
                }


                // Boss Stage Last
                if (boss != null)
                {
                    // If the last row is only partly filled, a line break comes before the boss,
                    // moving down by the boss texture height times StageTile.Scale. After a row
                    // that has just wrapped, currentRow is 0 and the boss starts that fresh row
                    // directly.
                    if (currentRow != 0)
                    {
                        currentRow = 0;
                        totalRowCount++;
                        currentPos.X = reset.X;
                        currentPos.Y = currentPos.Y + StageTile.BossTextureDim.Y*StageTile.Scale;
                    }

                    // getTileType picks the boss art from the world name. The id carries
                    // stageCounter, the number of normal tiles.
                    StageTile bossstageTile = new StageTile(ScreenManager, this.ScreenManager.GlobalTextures,
                        "tile_" + stageCounter + "-boss",
                        currentPos, getTileType(boss), StageTile.TileMode.locked);
                    bossstageTile.StageConfig = boss;
                    stageTiles.Add(bossstageTile.id, bossstageTile);

                    // SELECT STAGE IF THERE IS A SELECTED STAGE
                    if (session.selectedStageTile != null &&
                        session.selectedStageTile.id.Equals(bossstageTile.id))
                    {
                        bossstageTile.IsSelected = true;
                    }

                    // A completed boss shows as completed. Otherwise a reachable boss gets mode
                    // none, which updateMonitorText treats like playable and HandleInput lets
                    // start; any other boss stays locked.
                    if (session.completedStages.ContainsKey(boss.worldId + boss.id))
                    {
                        bossstageTile.Mode = StageTile.TileMode.completed;
                    }
                    else if (bossSpot)
                    {
                        bossstageTile.Mode = StageTile.TileMode.none;
                    }

                    // tileCounter now equals the number of normal tiles, which is the boss tile's
                    // position in stageTiles, so the index stays consistent with
                    // updateSelectedTile.
                    if (session.SelectedStageConfig.id.Equals(boss.id))
                    {
                        session.SelectedStageConfig = boss;
                        session.selectedStageTile = bossstageTile;
                        session.selectedTileIndex = tileCounter;
                        bossstageTile.IsSelected = true;
                    }
                }

                // default select
                if (session.SelectedStageConfig == null || session.selectedStageTile == null)
                {
                    session.selectedStageTile = firstTileStageTile;
                    session.SelectedStageConfig = firstTileConfig;
                    session.selectedTileIndex = 0;
                    firstTileStageTile.IsSelected = true;
                }

                // The arrows flank the grid: the left one at startingPos, the right one after the
                // left arrow's width plus numberPerRow tile widths. With three per row and
                // 100-wide tiles, the right arrow sits 300 plus the arrow width right of 695.
                leftArrow.Position = startingPos;
                rightArrow.Position = new Vector2(startingPos.X + leftArrow.Dimensions.X + (world.numberPerRow * tileWidth), startingPos.Y);

                // Arrow activation follows worldOrder: the left arrow becomes active unless this
                // world is first, and the right one unless it is last. With five worlds, the first
                // gets only a right arrow and the fifth only a left one.
                List<WorldConfig> worlds = new List<WorldConfig>(session.WorldConfigs.Values);
                var orderedworlds = worlds.OrderBy(myWorld => myWorld.worldOrder);
                int counter = 0;
                foreach (WorldConfig config in orderedworlds)
                {
                    if (config.id.Equals(world.id))
                    {
                        if (counter != 0)
                        {
                            leftArrow.Mode = Arrow.ArrowMode.active;
                        }
                        if (counter < session.WorldConfigs.Count-1)
                        {
                            rightArrow.Mode = Arrow.ArrowMode.active;
                        }
                    }
                    counter++;
                }
                worlds = null;
                orderedworlds = null;

                // update monitor after generating text
                updateMonitorText();

                // DRAW THIS OVER
                StaticCharacter TopLayer = new StaticCharacter(ScreenManager, this.ScreenManager.GlobalTextures, "lsTopLayer",
                    new Vector2(0f, 0f), 1.0f, 0f, false, .7f,
                    "Textures\\Menu\\LevelSelect\\LevelSelect_TopLayer", new Point(1280, 720));
                // The top layer is added last to FGSprites, but its place among the foreground
                // sprites is set by ZIndex in Draw.
                FGSprites[TopLayer.id] = TopLayer;


            }
        }


        /// <summary>
        /// Clears the session's tile selection and index, disables both arrows and resets the row
        /// count before unloading sprites. A rebuild therefore starts with no arrow or tile
        /// selected.
        /// </summary>
        private void resetScreen()
        {

            session.selectedStageTile = null;
            session.selectedTileIndex = 0;

            leftArrow.Mode = Arrow.ArrowMode.inactive;
            rightArrow.Mode = Arrow.ArrowMode.inactive;

            totalRowCount = 0;

            unLoadAllSprites();
        }

        /// <summary>
        /// Besides the base sprite unloading, empties stageTiles so the next ReLoadContent can add
        /// tiles under the same ids without a duplicate-key error.
        /// </summary>
        public override void unLoadAllSprites()
        {
            base.unLoadAllSprites();
            stageTiles.Clear();
        }

        /// <summary>
        /// Only acts while the screen is active. Directions are tested in the order Up, Down, Left,
        /// Right, each assigning selectionChanged. Then come B, A or Start, and finally the
        /// shoulder and trigger world switches; the session sync runs once, after the direction
        /// checks.
        /// </summary>
        public override void HandleInput()
        {
            base.HandleInput();

            bool selectionChanged = false;
            if (IsActive)
            {
                if (InputManager.IsGamePadDPadUpTriggered() || InputManager.IsGamePadLeftStickUpTriggered())
                {
                    selectionChanged = updateSelectedTile(Direction.Up);
                }
                if (InputManager.IsGamePadDPadDownTriggered() || InputManager.IsGamePadLeftStickDownTriggered())
                {
                    selectionChanged = updateSelectedTile(Direction.Down);
                }
                if (InputManager.IsGamePadDPadLeftTriggered() || InputManager.IsGamePadLeftStickLeftTriggered())
                {
                    selectionChanged = updateSelectedTile(Direction.Left);
                }
                if (InputManager.IsGamePadDPadRightTriggered() || InputManager.IsGamePadLeftStickRightTriggered())
                {
                    selectionChanged = updateSelectedTile(Direction.Right);
                }

                if (InputManager.IsGamePadBTriggered())
                {
                    // B queues the start menu, plays the back sound and closes this screen.
                    StartMenu.NewScreen(ScreenManager);
                    AudioManager.PlaySound(AudioManager._Sound_Back);
                    Close(false);
                }
                if (InputManager.IsGamePadATriggered() || InputManager.IsGamePadStartTriggered())
                {
                    // With an arrow selected, A or Start loads the neighbouring world;
                    // ReLoadContent ignores a null world.
                    if (leftArrow.Mode == Arrow.ArrowMode.selected)
                    {
                        // Load Previous World config if possible
                        ReLoadContent(session.getPreviousWorld(null));
                        AudioManager.PlaySound(AudioManager._Sound_Good_Select);
                    }
                    else if (rightArrow.Mode == Arrow.ArrowMode.selected)
                    {
                        // Load Next World config if possible
                        ReLoadContent(session.getNextWorld(null));
                        AudioManager.PlaySound(AudioManager._Sound_Good_Select);
                    }
                    // STAGE TILES
                    else
                    {
                        // Otherwise the selected tile is launched unless it is locked. The stage
                        // canvas screen is added, then one story screen per pre-story id in list
                        // order, and this screen closes. A locked tile only plays the error sound.
                        string idString = session.selectedStageTile.id;
                        if ((idString != null) && stageTiles.ContainsKey(idString))
                        {
                            // IF IT IS NOT LOCKED - START THE GAME
                            if (session.selectedStageTile.Mode != StageTile.TileMode.locked)
                            {
                                AudioManager.PlaySound(AudioManager._Sound_Good_Select);

                                session.SelectedStageConfig = stageTiles[idString].StageConfig;


                                StageCanvas.NewScreen(ScreenManager, session.SelectedStageConfig + "_screen");

                                // Story screens are looked up in the session's StoryConfigs by id,
                                // and a null entry is skipped.
                                if (session.SelectedStageConfig.preStoryScreens.Count > 0)
                                {
                                    foreach (string storyId in session.SelectedStageConfig.preStoryScreens)
                                    {
                                        StoryScreenConfig config = ScreenManager.Session.StoryConfigs[storyId];
                                        if (config != null)
                                        {
                                            StoryScreen.NewScreen(ScreenManager, config);
                                        }
                                    }
                                }
                                
                                Close(false);

                            }
                            else
                            {
                                AudioManager.PlaySound(AudioManager._Sound_Error);
                            }
                        }
                    }
                }

                if (selectionChanged)
                {
                    updateSelectedTileInSession();
                }

                // Shoulders and triggers switch worlds relative to the selected stage's world id.
                // There is no sound and no reload when no world exists on that side.
                if ((this.InputManager.IsGamePadLeftTriggerTriggered() || this.InputManager.IsGamePadLeftShoulderTriggered()))
                {
                    WorldConfig world = ScreenManager.Session.getPreviousWorld(ScreenManager.Session.SelectedStageConfig.worldId);
                    if (world != null)
                    {
                        AudioManager.PlaySound(AudioManager._Sound_Good_Select);
                        ReLoadContent(world);
                    }
                }
                if ((this.InputManager.IsGamePadRightTriggerTriggered() || this.InputManager.IsGamePadRightShoulderTriggered()))
                {
                    WorldConfig world = ScreenManager.Session.getNextWorld(ScreenManager.Session.SelectedStageConfig.worldId);
                    if (world != null)
                    {
                        AudioManager.PlaySound(AudioManager._Sound_Good_Select);
                        ReLoadContent(world);
                    }
                }

            }
        }

        /// <summary>
        /// Applies the new selectedTileIndex to the session after a move. With an arrow selected,
        /// only the tile highlight is cleared and session.selectedStageTile is kept for when the
        /// cursor returns. Otherwise the tile for the index is looked up by id and becomes the
        /// session's tile and stage. The monitor text is rebuilt in both cases.
        /// </summary>
        private void updateSelectedTileInSession()
        {
            if (leftArrow.Mode == Arrow.ArrowMode.selected)
            {
                session.selectedStageTile.IsSelected = false;
            } else if (rightArrow.Mode == Arrow.ArrowMode.selected)
            {
                session.selectedStageTile.IsSelected = false;
            }
            else
            {
                // The boss tile id carries the count of normal stages, which is also its index, so
                // an index with no normal tile is the boss: "tile_9-boss" with nine normal stages,
                // "tile_2-boss" with two.
                string idString = "tile_" + session.selectedTileIndex;
                if (!stageTiles.ContainsKey(idString))
                {
                    idString = idString + "-boss";
                }
                session.selectedStageTile.IsSelected = false;
                // If neither id exists, the previous tile stays unhighlighted but remains the
                // session's tile.
                if (stageTiles.ContainsKey(idString))
                {
                    session.selectedStageTile = stageTiles[idString];
                    session.SelectedStageConfig = session.selectedStageTile.StageConfig;
                    session.selectedStageTile.IsSelected = true;
                }
            }
            updateMonitorText();
        }

        /// <summary>
        /// Music starts the first time the screen is active, pauses when it becomes inactive
        /// without exiting, and resumes when it is active again. Tiles update only while active;
        /// the arrows and the monitor timer update every frame.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            if (IsActive)
            {
                if (!MusicIsPlaying)
                {
                    AudioManager.PlayMusic(AudioManager._Music_Level_Select);
                    MusicIsPlaying = true;
                } else if (MusicIsPaused)
                {
                    AudioManager.ResumeMusic();
                    MusicIsPaused = false;
                }
                foreach (StageTile tile in stageTiles.Values)
                {
                    tile.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
                }
            }
            else if (MusicIsPlaying && !IsExiting)
            {
                MusicIsPaused = true;
                AudioManager.PauseMusic();
            }

            leftArrow.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            rightArrow.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            elapsedSeconds += (float)gameTime.ElapsedGameTime.TotalSeconds;
            // The monitor advances one typing step each time cursorSpeed seconds have built up.
            if (elapsedSeconds >= cursorSpeed)
            {
                // The accumulator is reset to zero rather than reduced, so leftover time is
                // dropped and at most one typing step runs per frame. At 60 frames per second and
                // 0.1 seconds, that is roughly one step every sixth frame.
                elapsedSeconds = 0;
                updateMonitor();
            }
            

            // Make sure you call base.Update to play your animation
            // and to handle other Update tasks
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        /// <summary>
        /// A single deferred batch draws in call order: background sprites by ZIndex, then stage
        /// tiles, arrows, foreground sprites by ZIndex, and last every text, including the monitor
        /// lines that updateMonitor stores in Texts.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch sb = ScreenManager.SpriteBatch;

            // begin
            sb.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, null, null);

            // BGSprites
            List<Character> bgs = new List<Character>(BGSprites.Values);
            var order = bgs.OrderBy(sprite => sprite.ZIndex);
            foreach (Character sprite in order)
            {
                sprite.Draw(sb, 1.0f);
            }
            bgs = null;
            order = null;

            // STAGE TILES
            foreach (StageTile tile in stageTiles.Values)
            {
                tile.Draw(sb, 1.0f);
            }

            leftArrow.Draw(sb, 1.0f);
            rightArrow.Draw(sb, 1.0f);

            // FGSprites
            bgs = new List<Character>(FGSprites.Values);
            order = bgs.OrderBy(sprite => sprite.ZIndex);
            foreach (Character sprite in order)
            {
                sprite.Draw(sb, 1.0f);
            }
            bgs = null;
            order = null;

            // TEXT
            List<Text> texts = new List<Text>(Texts.Values);
            var orderedtexts = texts.OrderBy(t => t.ZIndex);

            foreach (Text text in orderedtexts)
            {
                text.Draw(sb,1.0f);
            }
            texts = null;
            orderedtexts = null;



            sb.End();
            base.Draw(gameTime);
        }

        #region STATIC METHODS
        /// <summary>
        /// Creates a non-popup level select and adds it to the screen manager. The overload without
        /// arguments only returns it, for the caller to add.
        /// </summary>
        public static void NewScreen(ScreenManager sm)
        {
            LevelSelect screen = new LevelSelect();
            screen.IsPopup = false;
            sm.AddScreen(screen);
        }
        public static LevelSelect NewScreen()
        {
            LevelSelect screen = new LevelSelect();
            screen.IsPopup = false;
            return screen;
        }
        #endregion

        #region HELPERS

        /// <summary>
        /// Boss tiles get art from a case-insensitive search of the world name, taking the first
        /// match in the order forest, cloud, future, medieval, roman. Normal stages, and names with
        /// no match, get the plain stage type.
        /// </summary>
        private StageTile.TileType getTileType(StageConfig stage)
        {
            StageTile.TileType type = StageTile.TileType.stage;
            if (stage.stageType == StageConfig.StageType.BossStage)
            {

                WorldConfig config = session.WorldConfigs[stage.worldId];
                if (config != null)
                {
                    if (config.name.ToLower().Contains("forest"))
                    {
                        type = StageTile.TileType.boss_forest;

                    } else if (config.name.ToLower().Contains("cloud"))
                    {
                        type = StageTile.TileType.boss_cloud;
                    } else if (config.name.ToLower().Contains("future"))
                    {
                        type = StageTile.TileType.boss_future;
                    }
                    else if (config.name.ToLower().Contains("medieval"))
                    {
                        type = StageTile.TileType.boss_medieval;
                    }
                    else if (config.name.ToLower().Contains("roman"))
                    {
                        type = StageTile.TileType.boss_roman;
                    }
                }
            }
            return type;
        }

        /// <summary>
        /// Builds the six target lines for the monitor: world name, stage or world name, scroll
        /// count, and three status lines. Their text and colour depend on whether the left arrow,
        /// the right arrow or a tile is selected. It then blanks any copies already shown in Texts
        /// and sets monitorUpdated and isFirst, so updateMonitor types the new lines starting from
        /// the first one.
        /// </summary>
        public void updateMonitorText()
        {
            MonitorTextLines.Clear();

            Vector2 defaultPos = new Vector2(0, 0);
            Color defaultColor = Color.LawnGreen;
            Color tokenCountColor = Color.DodgerBlue;
            Color modeColor = Color.Green;
            float defaultRotation = 0;
            float defaultScale = 1;
            Text worldNameText = new Text(ScreenManager, "WorldNameText", session.SelectedWorldConfig.name,
                    defaultPos, defaultColor, Fonts.GreenScreenFont, defaultRotation, defaultScale);
            worldNameText.Alignment = Fonts.Alignment._Left;

            Text stageNameText = new Text(ScreenManager, "StageNameText", "",
                    defaultPos, defaultColor, Fonts.GreenScreenFont, defaultRotation, defaultScale);
            stageNameText.Alignment = Fonts.Alignment._Left;

            Text stageModeText1 = new Text(ScreenManager, "StageModeText", "",
                    defaultPos, modeColor, Fonts.GreenScreenFont, defaultRotation, defaultScale);
            stageModeText1.Alignment = Fonts.Alignment._Left;

            Text stageModeText2 = new Text(ScreenManager, "StageModeText2", "",
                    defaultPos, modeColor, Fonts.GreenScreenFont, defaultRotation, defaultScale);
            stageModeText2.Alignment = Fonts.Alignment._Left;

            Text stageModeText3 = new Text(ScreenManager, "StageModeText3", "",
                    defaultPos, modeColor, Fonts.GreenScreenFont, defaultRotation, defaultScale);
            stageModeText3.Alignment = Fonts.Alignment._Left;

            Text tokenCountText = new Text(ScreenManager, "StageTokensText", "",
                    defaultPos, tokenCountColor, Fonts.GreenScreenFont, defaultRotation, defaultScale);
            tokenCountText.Alignment = Fonts.Alignment._Left;

            // The left arrow previews the previous world, which counts as unlocked when nothing
            // precedes it or the world before it is completed.
            if (leftArrow.Mode == Arrow.ArrowMode.selected)
            {
                WorldConfig prevWorld = session.getPreviousWorld(null);
                WorldConfig prevprevWorld = null;
                if (prevWorld != null)
                {
                    prevprevWorld = session.getPreviousWorld(prevWorld.id);
                    stageNameText.TextString = prevWorld.name;
                    if (prevprevWorld == null || session.CompletedWorlds.Contains(prevprevWorld.id))
                    {
                        stageModeText1.TextString = "World Unlocked";
                    }
                    else
                    {
                        stageModeText1.TextString = "World Locked";
                        stageModeText2.TextString = "Beat Previous World";
                        modeColor = Color.Red;
                    }
                }
            } else if (rightArrow.Mode == Arrow.ArrowMode.selected)
            {
                // The right arrow previews the next world, which is unlocked only once the current
                // world is in CompletedWorlds.
                stageNameText.TextString = session.getNextWorld(null).name;
                if (session.CompletedWorlds.Contains(session.SelectedWorldConfig.id))
                {
                    stageModeText1.TextString = "World Unlocked";
                }
                else
                {
                    stageModeText1.TextString = "World Locked";
                    stageModeText2.TextString = "Defeat Boss";
                    modeColor = Color.Red;
                }
            }
            else
            {
                // Starts as locked in red and is overridden for playable, boss-ready (mode none)
                // and completed tiles.
                stageModeText1.TextString = "Stage Locked";
                stageModeText2.TextString = "Finish level above";
                modeColor = Color.Red;

                if (session.selectedStageTile.Mode == StageTile.TileMode.playable || session.selectedStageTile.Mode == StageTile.TileMode.none)
                {
                    stageModeText1.TextString = "";
                    stageModeText2.TextString = "Press ENTER to play";
                    modeColor = Color.Green;
                }
                else if (session.selectedStageTile.Mode == StageTile.TileMode.completed)
                {
                    stageModeText1.TextString = "Stage complete";
                    stageModeText2.TextString = "Push ENTER to replay";
                    modeColor = Color.Yellow;
                }
                stageNameText.TextString = session.SelectedStageConfig.name;

                // Counts this stage's tokens whose ids are in session.Tokens; two of five
                // collected shows "Scrolls - 2 / 5".
                int tokenCount = 0;
                foreach (CharacterConfig token in session.SelectedStageConfig.tokens)
                {
                    if (session.Tokens.Contains(token.id))
                    {
                        tokenCount++;
                    }
                }
                tokenCountText.TextString = "Scrolls - " + tokenCount + " / " + session.SelectedStageConfig.tokens.Count;
                tokenCountColor = Color.DodgerBlue;
            }

            MonitorTextLines.Add(worldNameText);
            MonitorTextLines.Add(stageNameText);
            // The colours chosen in the branches above are held in local variables and applied to
            // the lines only here.
            tokenCountText.Color = tokenCountColor;
            MonitorTextLines.Add(tokenCountText);

            MonitorTextLines.Add(stageModeText1);
            stageModeText1.Color = modeColor;
            MonitorTextLines.Add(stageModeText2);
            stageModeText2.Color = modeColor;
            MonitorTextLines.Add(stageModeText3);
            stageModeText3.Color = modeColor;


            // Displayed copies share IDs with these targets. Blanking them and moving them to the
            // origin makes updateMonitor leave each one alone until its turn comes, since it skips
            // empty lines.
            foreach (Text line in MonitorTextLines)
            {
                if (this.Texts.ContainsKey(line.ID))
                {
                    this.Texts[line.ID].TextString = "";
                    this.Texts[line.ID].Position = Vector2.Zero;
                }
            }

            this.monitorUpdated = true;
            isFirst = true;
        }

        /// <summary>
        /// Column index (6, 7 or 8) from which Down last jumped to index 9, so Up from 9 returns to
        /// it; starts at 6.
        /// </summary>
        int previousBefore9 = 6;

        /// <summary>
        /// Runs one typing step per call. For each target line it takes the displayed copy in Texts
        /// with the same ID. A copy in progress loses its trailing "_" cursor; if it now matches
        /// the target, the line is done and the next line starts, otherwise one more target
        /// character plus the cursor is shown. Starting a line stores a clone holding only "_". For
        /// "Ab" the copy reads "_", "A_", "Ab_", then "Ab", one step each.
        /// </summary>
        public void updateMonitor()
        {
            int lineSpacing = 35;
            int insetX = 660;
            int insetY = 60;
            int nextLine = 0;
            bool updated = false;
            bool anyLineUpdated = false;
            bool newStart = false;
            if (this.monitorUpdated)
            {
                Text current = null;
                foreach (Text text in this.MonitorTextLines)
                {
                    current = null;
                    if (this.Texts.ContainsKey(text.ID))
                    {
                        current = this.Texts[text.ID];
                    }

                    // Only a line already started and not yet finished passes this test; blanked
                    // lines are empty, and finished ones equal their target.
                    if ((current != null) && !current.TextString.Equals(text.TextString) &&
                        (current.TextString.Length > 0)
                        && !isFirst
                        && !newStart)
                    {
                        current.TextString = current.TextString.Substring(0, current.TextString.Length - 1);
                        if (current.TextString.Equals(text.TextString))
                        {
                            // A finished line sets newStart, so the next line in this same pass is
                            // started at once.
                            if (nextLine < this.MonitorTextLines.Count)
                            {
                                newStart = true;
                                updated = true;
                            }
                        }
                        else
                        {
                            updated = true;
                            // After the cursor is stripped, the copy's length is the number of
                            // characters typed, so the target substring one character longer adds
                            // the next character.
                            current.TextString = text.TextString.Substring(0, current.TextString.Length + 1) + "_";
                        }
                    }
                    else if (isFirst || newStart)
                    {
                        // Cloning keeps the target's ID, colour and font; only its text is
                        // replaced by the cursor. Clearing isFirst and newStart lets just one line
                        // start per pass.
                        current = text.Clone();
                        current.TextString = "_";
                        newStart = false;
                        isFirst = false;
                        updated = true;
                    }

                    if (updated)
                    {
                        current.Position = new Vector2(insetX, insetY + lineSpacing * nextLine);
                        // Lines sit 35 pixels apart, starting at (660, 60). The status lines from
                        // index 3 on drop one extra slot, leaving a gap under the scroll count:
                        // index 3 lands at y 200 instead of 165.
                        if (nextLine > 2)
                        {
                            current.Position = new Vector2(insetX, insetY + lineSpacing * (nextLine + 1));
                        }
                        this.Texts[current.ID] = current;

                        updated = false;
                        anyLineUpdated = true;
                    }
                    nextLine++;
                }
                // A pass that changes nothing means every line matches its target, so typing stops
                // until updateMonitorText sets monitorUpdated again.
                if (!anyLineUpdated)
                {
                    this.monitorUpdated = false;
                }
            }
        }

        /// <summary>
        /// Moves the cursor over a grid read as three columns of indices 0 to 8, with the boss at
        /// 9. Up and Down shift by 3 and are ignored while an arrow is selected; Down from 6, 7 or
        /// 8 jumps to 9 and records the column, and Up from 9 returns there. Left from 0, 3, 6 or
        /// 9, and Right from 2, 5, 8 or 9, move onto an active arrow, and the opposite direction
        /// leaves a selected arrow. Returns whether anything changed.
        /// </summary>
        private bool updateSelectedTile(Direction direction)
        {
            bool hasChanged = false;
            if (direction == Direction.Up)
            {
                if (leftArrow.Mode != Arrow.ArrowMode.selected &&
                    rightArrow.Mode != Arrow.ArrowMode.selected)
                {
                    if (session.selectedTileIndex.Equals(9))
                    {
                        session.selectedTileIndex = previousBefore9;
                        hasChanged = true;
                    }
                    else if (!session.selectedTileIndex.Equals(0) &&
                        !session.selectedTileIndex.Equals(1) &&
                        !session.selectedTileIndex.Equals(2))
                    {
                        session.selectedTileIndex = session.selectedTileIndex - 3;
                        hasChanged = true;
                    }
                }
            }
            else if (direction == Direction.Down)
            {
                if (leftArrow.Mode != Arrow.ArrowMode.selected &&
                    rightArrow.Mode != Arrow.ArrowMode.selected)
                {
                    if (session.selectedTileIndex.Equals(6))
                    {
                        previousBefore9 = 6;
                        session.selectedTileIndex = 9;
                        hasChanged = true;
                    }
                    else if (session.selectedTileIndex.Equals(7))
                    {
                        previousBefore9 = 7;
                        session.selectedTileIndex = 9;
                        hasChanged = true;
                    }
                    else if (session.selectedTileIndex.Equals(8))
                    {
                        previousBefore9 = 8;
                        session.selectedTileIndex = 9;
                        hasChanged = true;
                    }
                    else if (!session.selectedTileIndex.Equals(9))
                    {
                        session.selectedTileIndex = session.selectedTileIndex + 3;
                        hasChanged = true;
                    }
                }
            }
            else if (direction == Direction.Left)
            {
                if (leftArrow.Mode != Arrow.ArrowMode.selected)
                {
                    if (rightArrow.Mode == Arrow.ArrowMode.selected)
                    {
                        // Leaving an arrow keeps selectedTileIndex, so the tile that was selected
                        // before the arrow is highlighted again.
                        hasChanged = true;
                        rightArrow.Mode = Arrow.ArrowMode.active;
                    }
                    else if (session.selectedTileIndex.Equals(0))
                    {
                        if (leftArrow.Mode == Arrow.ArrowMode.active)
                        {
                            hasChanged = true;
                            leftArrow.Mode = Arrow.ArrowMode.selected;
                        }
                    }
                    else if (session.selectedTileIndex.Equals(3))
                    {
                        if (leftArrow.Mode == Arrow.ArrowMode.active)
                        {
                            hasChanged = true;
                            leftArrow.Mode = Arrow.ArrowMode.selected;
                        }
                    }
                    else if (session.selectedTileIndex.Equals(6))
                    {
                        if (leftArrow.Mode == Arrow.ArrowMode.active)
                        {
                            hasChanged = true;
                            leftArrow.Mode = Arrow.ArrowMode.selected;
                        }
                    }
                    else if (session.selectedTileIndex.Equals(9))
                    {
                        if (leftArrow.Mode == Arrow.ArrowMode.active)
                        {
                            hasChanged = true;
                            leftArrow.Mode = Arrow.ArrowMode.selected;
                        }
                    }
                    else
                    {
                        hasChanged = true;
                        session.selectedTileIndex = session.selectedTileIndex - 1;
                    }
                }
            }
            else if (direction == Direction.Right)
            {
                if (rightArrow.Mode != Arrow.ArrowMode.selected)
                {
                    if (leftArrow.Mode == Arrow.ArrowMode.selected)
                    {
                        hasChanged = true;
                        leftArrow.Mode = Arrow.ArrowMode.active;
                    }
                    else if (session.selectedTileIndex.Equals(2))
                    {
                        if (rightArrow.Mode == Arrow.ArrowMode.active)
                        {
                            hasChanged = true;
                            rightArrow.Mode = Arrow.ArrowMode.selected;
                        }
                    }
                    else if (session.selectedTileIndex.Equals(5))
                    {
                        if (rightArrow.Mode == Arrow.ArrowMode.active)
                        {
                            hasChanged = true;
                            rightArrow.Mode = Arrow.ArrowMode.selected;
                        }
                    }
                    else if (session.selectedTileIndex.Equals(8))
                    {
                        if (rightArrow.Mode == Arrow.ArrowMode.active)
                        {
                            hasChanged = true;
                            rightArrow.Mode = Arrow.ArrowMode.selected;
                        }
                    }
                    else if (session.selectedTileIndex.Equals(9))
                    {
                        if (rightArrow.Mode == Arrow.ArrowMode.active)
                        {
                            hasChanged = true;
                            rightArrow.Mode = Arrow.ArrowMode.selected;
                        }
                    }
                    else
                    {
                        hasChanged = true;
                        session.selectedTileIndex = session.selectedTileIndex + 1;
                    }
                }
            }

            if (hasChanged)
            {
                AudioManager.PlaySound(AudioManager._Sound_ButtonSelect);
                // The index is clamped to the tiles that exist: with five tiles, Down from index 3
                // gives 6, which is cut to 4.
                if (session.selectedTileIndex < 0)
                {
                    session.selectedTileIndex = 0;
                }
                else if (session.selectedTileIndex > stageTiles.Count - 1)
                {
                    session.selectedTileIndex = stageTiles.Count - 1;
                }

                // IF AN ARROW or TILE HAS BEEN SELECTED    
                session.selectedStageTile.IsSelected = false;
                // The tile is taken by its position in stageTiles.Values. When an arrow has just
                // been selected this still highlights a tile, and HandleInput's later call to
                // updateSelectedTileInSession clears that highlight.
                session.selectedStageTile = stageTiles.Values.ElementAt<StageTile>(session.selectedTileIndex);
                session.selectedStageTile.IsSelected = true;

            }

            return hasChanged;
        }

        #endregion

        #region VARIABLES
        /// <summary>
        /// Seconds between typing steps of the monitor text.
        /// </summary>
        private float cursorSpeed = .1f;
        /// <summary>
        /// Target lines for the monitor, rebuilt by updateMonitorText; updateMonitor types copies
        /// of them into Texts.
        /// </summary>
        private List<Text> MonitorTextLines = new List<Text>();
        /// <summary>
        /// Makes the next updateMonitor pass start typing from the first line.
        /// </summary>
        private bool isFirst = true;

        /// <summary>
        /// Track the level-select music, so Update starts it once and pauses or resumes it as the
        /// screen loses and regains focus.
        /// </summary>
        private bool MusicIsPlaying = false;
        private bool MusicIsPaused = false;
        private float elapsedSeconds = 0f;
        /// <summary>
        /// True while the monitor still has lines to type; updateMonitor clears it after a pass
        /// with no change.
        /// </summary>
        private bool monitorUpdated = false;
        #endregion
    }
}
