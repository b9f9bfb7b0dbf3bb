/*
 * Holds what SpriteBatch needs to draw one textured object: texture, position, scale, rotation,
 * tint, flip effect and layer, plus velocity and size for movement and collision. The Velocity
 * setter clamps each axis to BallDrop.MaxVelocity. CollisionRectangle scales Size from Position,
 * and CollisionBoundaryRectangles splits that rectangle's outline into one-pixel strips and corner
 * points keyed by CollisionSector. Changing Scale calls the virtual updateCollisionData so
 * subclasses can rebuild collision data. CompareTo orders sprites by ZIndex.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;

namespace BallDrop
{
    public class Sprite : ContentObject, IComparable<Sprite>
    {
        //The color of each pixel of the Sprite's texture.  Used for collision detection as a faster way to reference the individual pixels.
        protected Color[] collisionTextureData = null;
        
        public ScreenManager screenManager;
        public GraphicsDevice graphicsDevice;
        public TextureManager textureManager;
        private SpriteEffects spriteEffect = SpriteEffects.None;
        private Color spriteTint = Color.White;

        public float density = .5f;

        /// <summary>
        /// This is the default layer value compared by CompareTo, and it is protected so subclasses
        /// can set it directly.
        /// </summary>
        protected float zIndex = 0.5f;
        private float rotation = 0;

        public String id = "GENERIC_ID";

        //The size of the sprite.
        public Rectangle Size;
        public int Mass = 5;
        //The X and Y directions and magnitudes of the sprite.  The ball's current speed in simpler terms.
        public Vector2 velocity = new Vector2(0.0f, 0.0f);
        /// <summary>
        /// The public field and the Position property share one value, so Eagle's direct changes to
        /// position.X show up in Position at once.
        /// </summary>
        public Vector2 position = new Vector2(0, 0);
        private Texture2D texture;
        private string textureFN;
        private float scale = 1;

        /// <summary>
        /// Passed to every Draw call; Eagle sets FlipHorizontally here so the sprite faces the way
        /// it moves.
        /// </summary>
        public SpriteEffects SpriteEffect
        {
            set
            {
                spriteEffect = value;
            }
            get
            {
                return spriteEffect;
            }
        }

        public Color SpriteTint
        {
            set
            {
                spriteTint = value;
            }
            get
            {
                return spriteTint;
            }
        }

        public float Rotation
        {
            set
            {
                rotation = value;
            }
            get
            {
                return rotation;
            }
        }

        public Texture2D Texture
        {
            set
            {
                texture = value;
            }
            get
            {
                return texture;
            }
        }

        public float ZIndex
        {
            set
            {
                zIndex = value;
            }
            get
            {
                return zIndex;
            }
        }

        /// <summary>
        /// The texture data pulled from the sprites texture file.  Read only.
        /// </summary>
        public Color[] CollisionTextureData
        {
            get
            {
                return collisionTextureData;
            }
        }

        /// <summary>
        /// Read only; it is set once in the constructor from the file name the texture was loaded
        /// by.
        /// </summary>
        public string TextureFN
        {
            get
            {
                return textureFN;
            }
        }

        /// <summary>
        /// The X and Y directions and magnitudes of the sprite.  The ball's current speed in simpler terms.
        /// </summary>
        public Vector2 Velocity
        {
            set
            {
                // Each axis is clamped on its own to -MaxVelocity..MaxVelocity. With a MaxVelocity
                // of 10, (15, -12) is stored as (10, -10) and (3, 4) is kept. Writing the public
                // velocity field skips this clamp.
                if (value.X > BallDrop.MaxVelocity)
                {
                    value.X = BallDrop.MaxVelocity;
                }
                else if (value.X < -BallDrop.MaxVelocity)
                {
                    value.X = -BallDrop.MaxVelocity;
                }

                if (value.Y > BallDrop.MaxVelocity)
                {
                    value.Y = BallDrop.MaxVelocity;
                }
                else if (value.Y < -BallDrop.MaxVelocity)
                {
                    value.Y = -BallDrop.MaxVelocity;
                }
                velocity = value;
            }
            get
            {
                return velocity;
            }
        }


        /// <summary>
        /// Current position of the sprite on the display.
        /// </summary>
        public Vector2 Position
        {
            set
            {
                position = value;
            }
            get
            {
                return position;
            }
        }

        public float Scale
        {
            set
            {
                scale = value;
                // Called after the field is set so an override sees the new scale; the base
                // version does nothing.
                updateCollisionData(true);
            }
            get
            {
                return scale;
            }
        }

        /// <summary>
        /// Returns a Rectangle representing the full, unscaled dimensions of the sprite.  Read only.
        /// </summary>
        public virtual Rectangle SourceRectangle
        {
            get
            {
                // The size is the texture size times scale, truncated, at origin 0,0; a 100×40
                // texture at scale 0.75 gives 75×30.
                return new Rectangle(0, 0, (int)(texture.Width * scale), (int)(texture.Height * scale));
            }
        }

        /// <summary>
        /// Returns a Rectangle representing the entire space this sprite occupies.  Read Only.  
        /// </summary>
        public virtual Rectangle ScaledSourceRectangle
        {
            get
            {
                // Returns the same rectangle as SourceRectangle in this class; subclasses can
                // override it.
                return SourceRectangle;
            }
        }

        /// <summary>
        /// Returns a Rectangle corresponding to the outer most boundaries of the barrier.
        /// </summary>
        public virtual Rectangle CollisionRectangle
        {
            get
            {
                // Built from Size, not from the texture, and truncated: Position (10.7, 5) with
                // Size 40×30 and Scale 0.5 gives X 10, Y 5, width 20, height 15.
                return new Rectangle((int)Position.X, (int)Position.Y,
                                         (int)(Size.Width * Scale),
                                         (int)(Size.Height * Scale));
            }
        }

        public Dictionary<CollisionSector, Rectangle> CollisionBoundaryRectangles
        {
            get
            {
                // Each strip is lineThickness + shift = 1 pixel thick. Top and left strips sit at
                // Y - 1 or X - 1, and right and bottom strips start at X + Width or Y + Height.
                // All sixteen therefore lie just outside the rectangle, touching it without
                // overlapping.
                int lineThickness = 0;
                int shift = 1;

                // A new dictionary is built on every read, so callers may change it without
                // affecting later reads.
                Dictionary<CollisionSector, Rectangle> regionDictionary = new Dictionary<CollisionSector, Rectangle>();
                Rectangle collisionRect = CollisionRectangle;

                // Thirds are rounded up so the three segments cover the whole side. A width of 20
                // gives 7, placing segments at X, X + 7 and X + 14, the last ending one past the
                // edge. A size of 0 gives empty segments.
                int thirdWidth = (int)Math.Ceiling(collisionRect.Width / 3.0);
                int thirdHeight = (int)Math.Ceiling(collisionRect.Height / 3.0);


                // Segments a, b and c run left to right on the top and bottom edges and top to
                // bottom on the left and right edges.
                regionDictionary.Add(CollisionSector.topa, new Rectangle(collisionRect.X, collisionRect.Y - shift, thirdWidth, lineThickness + shift));
                regionDictionary.Add(CollisionSector.topb, new Rectangle(collisionRect.X + thirdWidth, collisionRect.Y - shift, thirdWidth, lineThickness + shift));
                regionDictionary.Add(CollisionSector.topc, new Rectangle(collisionRect.X + (thirdWidth * 2), collisionRect.Y - shift, thirdWidth, lineThickness + shift));

                regionDictionary.Add(CollisionSector.lefta, new Rectangle(collisionRect.X - shift, collisionRect.Y, lineThickness + shift, thirdHeight));
                regionDictionary.Add(CollisionSector.leftb, new Rectangle(collisionRect.X - shift, collisionRect.Y + thirdHeight, lineThickness + shift, thirdHeight));
                regionDictionary.Add(CollisionSector.leftc, new Rectangle(collisionRect.X - shift, collisionRect.Y + (thirdHeight * 2), lineThickness + shift, thirdHeight));

                regionDictionary.Add(CollisionSector.righta, new Rectangle(collisionRect.X + collisionRect.Width - lineThickness, collisionRect.Y, lineThickness + shift, thirdHeight));
                regionDictionary.Add(CollisionSector.rightb, new Rectangle(collisionRect.X + collisionRect.Width - lineThickness, collisionRect.Y + thirdHeight, lineThickness + shift, thirdHeight));
                regionDictionary.Add(CollisionSector.rightc, new Rectangle(collisionRect.X + collisionRect.Width - lineThickness, collisionRect.Y + (thirdHeight * 2), lineThickness + shift, thirdHeight));

                regionDictionary.Add(CollisionSector.bottoma, new Rectangle(collisionRect.X, collisionRect.Y + collisionRect.Height - lineThickness, thirdWidth, lineThickness +shift));
                regionDictionary.Add(CollisionSector.bottomb, new Rectangle(collisionRect.X + thirdWidth, collisionRect.Y + collisionRect.Height - lineThickness, thirdWidth, lineThickness +shift));
                regionDictionary.Add(CollisionSector.bottomc, new Rectangle(collisionRect.X + (thirdWidth * 2), collisionRect.Y + collisionRect.Height - lineThickness, thirdWidth, lineThickness +shift));

                // Corners are single pixels diagonally outside the rectangle, for example topleft
                // at (X - 1, Y - 1) and bottomright at (X + Width, Y + Height).
                regionDictionary.Add(CollisionSector.topleft, new Rectangle(collisionRect.X - shift, collisionRect.Y - shift, lineThickness +shift, lineThickness +shift));
                regionDictionary.Add(CollisionSector.topright, new Rectangle(collisionRect.X + collisionRect.Width - lineThickness, collisionRect.Y - shift, lineThickness +shift, lineThickness +shift));
                regionDictionary.Add(CollisionSector.bottomleft, new Rectangle(collisionRect.X - shift, collisionRect.Y + collisionRect.Height - lineThickness, lineThickness +shift, lineThickness +shift));
                regionDictionary.Add(CollisionSector.bottomright, new Rectangle(collisionRect.X + collisionRect.Width - lineThickness , collisionRect.Y + collisionRect.Height - lineThickness, lineThickness + shift, lineThickness + shift));

                return regionDictionary;
            }
        }

        //Constructor that takes in a default position.
        public Sprite(ScreenManager sm, TextureManager textureManager, string id, string textureFileName, Vector2 position, float scale, float rotation)
        {
            this.id = id;
            screenManager = sm;
            textureFN = textureFileName;
            texture = textureManager.getTexture(textureFileName);
            this.position = position;
            this.graphicsDevice = sm.GraphicsDevice;
            // The scale is stored in its field, bypassing the Scale setter, so updateCollisionData
            // does not run during construction.
            this.scale = scale;
            this.rotation = rotation;
            this.textureManager = textureManager;
        }

        /// <summary>
        /// Method called by the sprite's handlers to update the Sprite's status.
        /// </summary>
        public virtual void updateCollisionData(bool reRenderTexture) { }
        
        public virtual void Draw(SpriteBatch spriteBatch, float layerDepth)
        {
            Draw(spriteBatch, Vector2.Zero, layerDepth);
        }

        public virtual void Draw(SpriteBatch spriteBatch, Vector2 augPosition, float layerDepth)
        {
            // Draws the whole texture at Position plus augPosition with origin (0, 0), so rotation
            // pivots on the top-left corner. layerDepth comes from the caller, not from ZIndex.
            spriteBatch.Draw(texture, Position + augPosition,
                    new Rectangle(0, 0, texture.Width, texture.Height), spriteTint, rotation, Vector2.Zero, Scale, spriteEffect, layerDepth);
        }

        public void Draw(SpriteBatch spriteBatch, float layerDepth, Rectangle offSet)
        {
            // Draws only the offSet area of the texture, such as one sheet cell, at Position with
            // no extra offset; unlike the other overloads, it is not virtual.
            spriteBatch.Draw(texture, Position,
                    offSet, spriteTint, rotation, Vector2.Zero, Scale, spriteEffect, layerDepth);
        }

        public int CompareTo(Sprite obj)
        {
            // Orders by ascending ZIndex, so sorting puts lower values first; a null argument
            // throws because obj.ZIndex is read.
            return ZIndex.CompareTo(obj.ZIndex);
        }
    }
}
