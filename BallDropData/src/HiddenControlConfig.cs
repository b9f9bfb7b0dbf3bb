/*
 * A data record for a stage control given by id, class name and position. Its optional draw order
 * and extra config text default to 0.5 and empty.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace BallDrop
{
    public class HiddenControlConfig
    {
        public String id;
        public String controlClass;
        public Vector2 position;

        [ContentSerializer(Optional =true)]
        public float zIndex = .5f;
        [ContentSerializer(Optional = true)]
        public string additionalConfig = "";

        public HiddenControlConfig()
        {
        }

        /// <summary>
        /// additionalConfig is not a parameter and keeps its empty default.
        /// </summary>
        public HiddenControlConfig(String id, String controlClass, Vector2 position, float zIndex)
        {
            this.id = id;
            this.controlClass = controlClass;
            this.position = position;
            this.zIndex = zIndex;
        }
    }
}
