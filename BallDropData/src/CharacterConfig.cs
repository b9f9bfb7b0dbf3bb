/*
 * A plain data record for one placed sprite or object in a stage, read through the XNA content
 * pipeline. It holds the object's id, class name, placement, transform, physics flags and texture.
 * Fields marked optional keep their initializer values when the content leaves them out.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace BallDrop
{
    public class CharacterConfig
    {
        public String id;
        public string characterClass;
        public Vector2 position;
        public float scale;
        public float rotation;
        public bool collidable;
        public bool aFixed;

        [ContentSerializer(Optional = true)]
        public string textureNameFN;
        [ContentSerializer(Optional = true)]
        public Point textureDimensions;
        [ContentSerializer(Optional = true)]
        public float zIndex = .5f;
        [ContentSerializer(Optional = true)]
        public float density = .5f;
        [ContentSerializer(Optional = true)]
        public string additionalConfig = "";

        /// <summary>
        /// Keeps the defaults: zIndex and density are 0.5 and additionalConfig is empty.
        /// </summary>
        public CharacterConfig()
        {
        }

        /// <summary>
        /// Sets every field except density and additionalConfig, which keep their defaults of 0.5
        /// and the empty string.
        /// </summary>
        public CharacterConfig(String id, string characterClass, Vector2 position,
            float scale, float rotation, bool collidable, bool aFixed,
            string textureNameFN, Point textureDimensions, float zIndex)
        {
            this.id = id;
            this.characterClass = characterClass;
            this.position = position;
            this.scale = scale;
            this.rotation = rotation;
            this.collidable = collidable;
            this.aFixed = aFixed;
            this.textureNameFN = textureNameFN;
            this.textureDimensions = textureDimensions;
            this.zIndex = zIndex;
        }

    }
}
