/*
 * Describes one stage as loaded content: its type, world, music, sprite layers, tokens and goals,
 * world size, motion vectors, surrounding story screen ids, hidden controls and starting boosts.
 * WorldConfig loads each stage from the Stages folder.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;

namespace BallDrop
{
    public class StageConfig
    {
        public enum StageType { ActionStage, BossStage }

        public string id;
        public string name;
        public StageType stageType;
        /// <summary>
        /// Stays 0 when the content omits it, since it has no initializer.
        /// </summary>
        [ContentSerializer(Optional = true)]
        public int maxHealth;
        public string worldId;
        public string stageMusicName;
        /// <summary>
        /// This optional list and the other sprite, token and goal lists have no initializer, so an
        /// omitted list stays null rather than empty.
        /// </summary>
        [ContentSerializer(Optional = true)]
        public List<CharacterConfig> bg0Sprites;
        [ContentSerializer(Optional = true)]
        public List<CharacterConfig> bg1Sprites;
        [ContentSerializer(Optional = true)]
        public List<CharacterConfig> bg2Sprites;
        [ContentSerializer(Optional = true)]
        public List<CharacterConfig> fgSprites;
        [ContentSerializer(Optional = true)]
        public List<CharacterConfig> mgSprites;
        [ContentSerializer(Optional = true)]
        public List<CharacterConfig> tokens;
        [ContentSerializer(Optional = true)]
        public List<CharacterConfig> goals;
        public int _worldHeight;
        public int _worldWidth;
        /// <summary>
        /// The optional vectors are left at zero when absent.
        /// </summary>
        [ContentSerializer(Optional = true)]
        public Vector2 _terminalVel;
        [ContentSerializer(Optional = true)]
        public Vector2 _gravity;
        [ContentSerializer(Optional = true)]
        public Vector2 _resistance;
        [ContentSerializer(Optional = true)]
        public Vector2 _startingPosition;
        /// <summary>
        /// These lists start empty, so an omitted entry still gives a usable list.
        /// </summary>
        [ContentSerializer(Optional = true)]
        public List<string> preStoryScreens = new List<string>();
        [ContentSerializer(Optional = true)]
        public List<string> postStoryScreens = new List<string>();
        [ContentSerializer(Optional = true)]
        public List<HiddenControlConfig> hiddenControls = new List<HiddenControlConfig>();
        [ContentSerializer(Optional = true)]
        public int startingBoostCount = 5;

        public StageConfig()
        {
        }

        /// <summary>
        /// Uses the id as the display name as well; every other member keeps its default.
        /// </summary>
        public StageConfig(string id)
        {
            this.id = id;
            this.name = id;
        }
    }
}
