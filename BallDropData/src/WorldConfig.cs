/*
 * Describes a world of stages whose serialized form lists only stage file names. After loading,
 * loadStagesConfigs must be called with a ContentManager to load each stage into stages, which the
 * serializer skips. Worlds order by worldOrder through CompareTo.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using System.IO;

namespace BallDrop
{
    public class WorldConfig : IComparable<WorldConfig>
    {
        public static readonly string MainCharName = "BallGuy";

        public String id;
        public String name;
        public float worldOrder;
        public String backgroundFileName;
        [ContentSerializerIgnore]
        public List<StageConfig> stages;
        public List<string> stageFiles;
        public int numberPerRow = 3;

        public WorldConfig()
        {
            stages = new List<StageConfig>();
        }

        public void loadStagesConfigs(ContentManager cm)
        {
            
            // Appends to stages without clearing it, so each call adds another copy of every
            // stage.
            foreach (string stageFile in stageFiles)
            {
                StageConfig stage = cm.Load<StageConfig>(Path.Combine("Stages",stageFile));
                stages.Add(stage);
            }
        }

        public int CompareTo(WorldConfig obj)
        {
            // Sorts ascending by worldOrder, so a world with 1.5 comes before one with 2.
            return worldOrder.CompareTo(obj.worldOrder);
        }
    }
}
