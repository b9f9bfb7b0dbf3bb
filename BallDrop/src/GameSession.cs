/*
 * Keeps one player's progress (finished stages, finished worlds, tokens, boosts), the loaded
 * world, story and quote configurations, and the currently selected world, stage and tile. Copies
 * come from the copy constructor, which gives the copy its own stage dictionary and token list but
 * shares the finished-world list and the config objects with the source. The navigation methods
 * sort the world configs by worldOrder on every call. They then walk the worlds, or each world's
 * stage list in order, to find the neighbour of a given ID, and most of them fall back to the
 * current selection when the ID is null.
 */
using Microsoft.Xna.Framework;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BallDrop
{
    public class GameSession
    {
        public Dictionary<string, CompletedStage> completedStages;
        private List <string> tokens;
        private int boosts;

        private Dictionary <string, WorldConfig> worldConfigs;
        private Dictionary <string, StoryScreenConfig> storyConfigs;
        
        public List <string> CompletedWorlds = new List <string>();

        private QuoteCollection quoteCollection;
        
        private WorldConfig selectedWorldConfig;
        private StageConfig selectedStageConfig;
        public int selectedTileIndex = 0;
        public StageTile selectedStageTile;

        



        #region getters\setters




        public GameSession()
        {
            completedStages = new Dictionary<string, CompletedStage>();
            tokens = new List<string>();
        }
        /// <summary>
        /// Adopts the passed dictionary and token list without copying them, so later changes
        /// through either reference are seen by both; configs and selection stay unset.
        /// </summary>
        public GameSession(Dictionary<string, CompletedStage> completedStages, List<string> tokens, List<int> answers)
        {
            this.completedStages = completedStages;
            this.tokens = tokens;
        }

        /// <summary>
        /// Copies completedStages and tokens into new containers so the clone's progress edits stay
        /// separate, while CompletedWorlds, the config dictionaries and the selected configs are
        /// the same objects as in inc.
        /// </summary>
        public GameSession(GameSession inc)
        {
            this.selectedWorldConfig = inc.selectedWorldConfig;
            this.selectedStageConfig = inc.selectedStageConfig;
            this.selectedTileIndex = inc.selectedTileIndex;
            this.CompletedWorlds = inc.CompletedWorlds;
            completedStages = new Dictionary<string, CompletedStage>(inc.completedStages);
            tokens = new List<string>(inc.tokens);
            this.boosts = inc.boosts;
            this.WorldConfigs = inc.WorldConfigs;
            // Goes through the property, which accepts the value because the new session's
            // quoteCollection is still null.
            this.QuoteCollection = inc.QuoteCollection;
            this.StoryConfigs = inc.StoryConfigs;
        }

        public Dictionary<string, CompletedStage> CompletedStages
        {
            get { return completedStages; }
            set
            {
                completedStages = value;
            }
        }
        public List<string> Tokens
        {
            get { return tokens; }
            set { tokens = value; }
        }
        public int Boosts
        {
            get { return boosts; }
            set { boosts = value; }
        }
        public Dictionary <string, WorldConfig> WorldConfigs
        {
            get { return worldConfigs; }
            set { worldConfigs = value; }
        }
        public Dictionary <string, StoryScreenConfig> StoryConfigs
        {
            get { return storyConfigs; }
            set { storyConfigs = value; }
        }
        public QuoteCollection QuoteCollection
        {
            get { return quoteCollection; }
            set
            {
                // Write-once: the first non-null value sticks and later assignments are ignored,
                // so a session's quotes cannot be replaced through this setter once set.
                if (quoteCollection == null)
                {
                    quoteCollection = value;
                }
            }
        }

        public WorldConfig SelectedWorldConfig
        {
            get { return selectedWorldConfig; }
            set { selectedWorldConfig = value; }
        }

        public StageConfig SelectedStageConfig
        {
            get { return selectedStageConfig; }
            set { selectedStageConfig = value; }
        }
        #endregion

        public void update(GameTime gameTime)
        {

            

        }

        
        public bool StartNewSession()
        {
            bool sessionStarted = false;
            // CompletedWorlds may be shared with clones made by the copy constructor, so clearing
            // it here also empties theirs; clones keep their own stage dictionary and token list.
            this.CompletedWorlds.Clear();
            completedStages.Clear();
            tokens.Clear();
            
            boosts = 0;
            this.selectedWorldConfig = null;
            this.selectedStageConfig = null;
            this.selectedTileIndex = 0;
            return sessionStarted;
        }

        public static GameSession Clone (GameSession inc)
        {
            return new GameSession(inc);
        }


        public WorldConfig getNextWorld (string id)
        {
            // Sorted by worldOrder on each call; for ids A, B, C with orders 1, 2, 3, passing B
            // returns C, while C or an unknown id runs off the end and returns null.
            List <WorldConfig> worldConfigList = new List <WorldConfig>(WorldConfigs.Values);
            IOrderedEnumerable<WorldConfig> sortedWorldConfigs = worldConfigList.OrderBy(w => w.worldOrder);
            bool grabNext = false;
            if (id == null)
            {
                // A null id falls back to the selected world, which must then be set.
                id = SelectedWorldConfig.id;
            }
            foreach (WorldConfig worldConfig in sortedWorldConfigs)
            {
                if (grabNext)
                {
                    return worldConfig;
                }
                if (worldConfig.id.Equals (id))
                {
                    grabNext = true;
                }
            }
            worldConfigList = null;


            sortedWorldConfigs = null;
            return null;
        }
        public WorldConfig getPreviousWorld(string id)
        {
            List<WorldConfig> worldConfigList = new List<WorldConfig>(WorldConfigs.Values);
            IOrderedEnumerable<WorldConfig> sortedWorldConfigs = worldConfigList.OrderBy(w => w.worldOrder);
            // prev trails one world behind the loop, so the first world in order, or an id that is
            // not found, yields null.
            WorldConfig prev = null;
            if (id == null)
            {
                id = SelectedWorldConfig.id;
            }
            foreach (WorldConfig worldConfig in sortedWorldConfigs)
            {
                if (worldConfig.id.Equals(id))
                {
                    return prev;
                }
                prev = worldConfig;
            }
            worldConfigList = null;


            sortedWorldConfigs = null;
            return null;
        }
        public StageConfig getNextStage(string id)
        {
            List<WorldConfig> worldConfigList = new List<WorldConfig>(WorldConfigs.Values);
            IOrderedEnumerable<WorldConfig> sortedWorldConfigs = worldConfigList.OrderBy(w => w.worldOrder);
            bool grabNext = false;

            // Unlike the other lookups, a null id gets no fallback and returns null at once.
            if (id != null)
            {
                foreach (WorldConfig worldConfig in sortedWorldConfigs)
                {
                    // Stages are walked across worlds in world order, so the stage after the last
                    // one in a world is the first stage of the next world.
                    foreach (StageConfig stageConfig in worldConfig.stages)
                    {
                        if (grabNext == true)
                        {
                            return stageConfig;
                        }
                        if (stageConfig.id.Equals(id))
                        {
                            grabNext = true;
                        }
                    }
                }
            }
            worldConfigList = null;

            sortedWorldConfigs = null;
            return null;
        }
        public StageConfig getPreviousStage(string id)
        {
            List<WorldConfig> worldConfigList = new List<WorldConfig>(WorldConfigs.Values);
            IOrderedEnumerable<WorldConfig> sortedWorldConfigs = worldConfigList.OrderBy(w => w.worldOrder);
            StageConfig prev;
            if (id == null)
            {
                // A null id falls back to the selected stage's ID.
                id = SelectedStageConfig.id;
            }

            
            foreach (WorldConfig worldConfig in sortedWorldConfigs)
            {
                // prev is reset for each world, so the first stage of any world returns null
                // rather than the last stage of the previous world.
                prev = null;
                foreach (StageConfig stageConfig in worldConfig.stages)
                {
                    
                    if (stageConfig.id.Equals(id))
                    {
                        return prev;
                    }
                    prev = stageConfig;
                    

                }
                
            }
            worldConfigList = null;


            sortedWorldConfigs = null;
            return null;
        }

        public GameSession Clone ()
        {
            return new GameSession(this);
        }
        #region Helpers

        #endregion
    }
}
