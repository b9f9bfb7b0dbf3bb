using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BallDrop
{
    /// <summary>
    /// Non-drawn screen control ordered by ZIndex; subclasses get Init once during construction
    /// with initializable still false, then again when they call it.
    /// </summary>
    public abstract class HiddenControl : ContentObject, IComparable<HiddenControl>
    {
        public string id;
        /// <summary>
        /// This is false until the Init is called, that way triggers can reference it and make sure that the init state has
        /// run in case it requires it.
        /// </summary>
        public bool initializable = false;
        public Dictionary<string, HiddenControl> parentDictionary;
        public ScreenManager screenManager;

        private string additionalConfig;
        public string AdditionalConfig
        {
            get { return additionalConfig; }
            set { additionalConfig = value; }
        }
        
        private float zIndex;
        public float ZIndex
        {
            get { return zIndex; }
            set { zIndex = value; }
        }


        // collision box is smaller than aBound since you could collide with a bounding box if the sprite does not face you head on
        // for rendering... aBounding is used for the entire sprite
        private Rectangle collisionRectangle;
        public Rectangle CollisionRectangle
        {
            get { return collisionRectangle; }
            set { collisionRectangle = value; }
        }

        private Vector2 position;
        public Vector2 Position
        {
            get { return position; }
            set { position = value; }
        }


        public HiddenControl(ScreenManager sm, string id, Vector2 Position, float zIdx)
        {
            this.id = id;
            this.AssetName = id;
            this.screenManager = sm;
            this.Position = Position;
            zIndex = zIdx;

            // Init runs before initializable is set, so a subclass guarded by the flag does
            // nothing on this first call.
            Init();
            initializable = true;
        }

        public int CompareTo(HiddenControl obj)
        {
            return this.ZIndex.CompareTo(obj.ZIndex);
        }

        public abstract void Init();
        public abstract void HandleInput();
        public abstract void UnLoad();
        public abstract void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen);
        public abstract void Draw(SpriteBatch spriteBatch);
    }
}
