/*
 * Holds one piece of drawable text, with its string, font, position, color, rotation, scale and a
 * depth value. Draw hands these to the Fonts helpers and picks the helper by Alignment. CompareTo
 * orders texts by ZIndex so a list of them can be sorted by depth. Clone builds an independent
 * copy with the same settings.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace BallDrop
{
    public class Text : ContentObject, IComparable<Text>
    {
        public ScreenManager screenManager;

        #region Text Attributes
        public Fonts.Alignment Alignment = Fonts.Alignment._Center;
        public string ID = "";
        public string TextString = "";
        public Vector2 Position = Vector2.Zero;
        public Color Color = Color.White;
        public float Scale = 1f;

        public bool destroyMe = false;

        public float Rotation;


        public float ZIndex
        {
            get { return zIndex; }
            set { zIndex = value; }
        }
        /// <summary>
        /// The default depth is .5f, and ZIndex reads and writes this field without clamping.
        /// </summary>
        protected float zIndex = .5f;




        public SpriteFont Font;
        #endregion

        public Text(ScreenManager sm, string id, string text, Vector2 position,
                Color color, SpriteFont font, float rotation, float scale)
        {
            this.screenManager = sm;
            ID = id;
            TextString = text;
            Position = position;
            Color = color;
            Font = font;
            Rotation = rotation;
            Scale = scale;
        }

        public virtual void Update(GameTime gameTime)
        {

        }

        /// <summary>
        /// layerDepth is not passed to either Fonts call.
        /// </summary>
        public virtual void Draw(SpriteBatch spriteBatch, float layerDepth)
        {
            // An Alignment value other than _Center or _Left matches no case, so nothing is drawn.
            switch (Alignment)
            {
                case Fonts.Alignment._Center:

                    Fonts.DrawCenteredText(spriteBatch, Font, TextString, 
                        new Vector2(Position.X, Position.Y), Color, Rotation, Scale);
                    break;
                case Fonts.Alignment._Left:

                    Fonts.DrawLeftText(spriteBatch, Font, TextString, 
                        new Vector2(Position.X, Position.Y), Color, Rotation, Scale);

                    break;
            }

        }
        public int CompareTo(Text obj)
        {
            // Sorts by ascending depth, so a List<Text>.Sort places a text at .2f before one at
            // .5f.
            return this.ZIndex.CompareTo(obj.ZIndex);
        }

        /// <summary>
        /// Creates and returns a copy of this text instance.
        /// </summary>
        public Text Clone()
        {
            // The constructor does not take Alignment, destroyMe or zIndex, so the initializer
            // sets them. Position and Color are structs and get their own copies, while Font and
            // screenManager stay shared references.
            return new Text(screenManager, ID, TextString, Position,
                Color, Font, Rotation, Scale)
            {
                Alignment = this.Alignment,
                destroyMe = this.destroyMe,
                zIndex = this.zIndex
            };
        }
    }
}
