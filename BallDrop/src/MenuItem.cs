/*
 * A menu button built from a background sprite, a foreground sprite and a text label that share
 * one position, scale and rotation. Each texture is read as a horizontal strip of three equal
 * frames: inactive, normal and highlighted. The constructors store their arguments in the fields
 * directly and then call Init. Init loads both sprites, cuts the three source rectangles from each
 * texture and tints the background. Draw picks a frame from IsActive and IsSelected, then layers
 * the background, the centered label and the foreground.
 */
#region Using Statements
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Xml.Serialization;

#endregion

namespace BallDrop {
    public class MenuItem
    {
        ScreenManager screenManager;

        public string Id;

        // Name and Texture of Background
        Sprite backgroundSprite;
        protected Sprite foregroundSprite;
        /// <summary>
        /// Both texture paths are read only by Init. The second constructor replaces them before
        /// Init runs, so changing them later has no effect unless Init is called again.
        /// </summary>
        public string BGTextureFileName = "Textures\\Menu\\menubtn";

        // Name and Texture of foreground item
        public string FGTextureFileName = "Textures\\Menu\\menubtn";

        // In Active
        protected Rectangle inActiveBackGroundOffset;
        /// <summary>
        /// Source rectangles into the three-frame strips, filled in by Init. Each is one third of
        /// its texture's width and its full height.
        /// </summary>
        protected Rectangle inActiveForeGroundOffset;

        // Un selected
        protected Rectangle unHighlightedBackGroundOffset;
        protected Rectangle unHighlightedForeGroundOffset;

        // selected Highlighted
        protected Rectangle highlightedBackGroundOffset;
        protected Rectangle highlightedForeGroundOffset;

        //name of text item
        public Text Text;

        // Number used to order where it is displayed
        public float ZIndex;

        // position of the button from the UpperLef corner of the screen
        private Vector2 position;
        private float scale;
        private float rotation;

        // is this button selected or not
        private bool isSelected;
        // is the button active or not
        private bool isActive = false;

        public bool intializable = false;

        public TextureManager textureManager;
        #region properties
        // Gets the background sprite of the button.
        public Sprite BackgroundSprite
        {
            get { return backgroundSprite; }
        }

        public Sprite ForegroundSprite
        {
            get { return foregroundSprite; }
        }

        // Gets and Sets the Color of the button
        public Color ButtonColor
        {
            get
            {
                // Only the background sprite carries the tint. Without a background the getter
                // returns a default Color with every channel zero, and the setter does nothing.
                if (backgroundSprite != null)
                {
                    return backgroundSprite.SpriteTint;
                }
                return new Color();
            }
            set
            {
                if (backgroundSprite != null)
                {
                    backgroundSprite.SpriteTint = value;
                }
            }
        }
        
        // Gets and sets the position of the button
        public Vector2 Position
        {
            get { return position; }
            // Moves every part that exists. The constructors assign the position field directly,
            // so this propagation does not run while the item is being built.
            set { position = value;
                if (backgroundSprite != null)
                {
                    backgroundSprite.Position = value;
                }
                if (foregroundSprite != null)
                {
                    foregroundSprite.Position = value;
                }
                if (Text != null)
                {
                    Text.Position = value;
                }
            }
        }

        // Gets and sets the Scale of the button
        public float Scale
        {
            get { return scale; }
            // Same propagation for scale. Draw also multiplies the frame size by this value to
            // find where the label is centered.
            set { scale = value;
                if (backgroundSprite != null)
                {
                    backgroundSprite.Scale = value;
                }
                if (foregroundSprite != null)
                {
                    foregroundSprite.Scale = value;
                }
                if (Text != null)
                {
                    Text.Scale = value;
                }
                
            }
        }
        // Gets and sets the Rotation of the button
        public float Rotation
        {
            get { return rotation; }
            set { rotation = value;
                if (backgroundSprite != null)
                {
                    backgroundSprite.Rotation = value;
                }
                if (foregroundSprite != null)
                {
                    foregroundSprite.Rotation = value;
                }
                if (Text != null)
                {
                    Text.Rotation = value;
                }
            }
        }

        // gets and sets the selected state
        public bool IsSelected
        {
            set
            {
                // Both flag setters store the value and call updateSelectedHighlight. Draw reads
                // the flags itself on every call, so the new frame appears on the next draw.
                isSelected = value;
                updateSelectedHighlight();
            }
            get { return isSelected; }
        }

        /// <summary>
        /// Starts false, so an item draws its inactive frames until something sets this to true.
        /// </summary>
        public bool IsActive
        {
            set
            {
                isActive = value;
                updateSelectedHighlight();
            }
            get { return isActive; }
        }
        #endregion

        #region Constructors
        public MenuItem(ScreenManager sm, TextureManager textureManager, string id, Vector2 position, float scale, float rotation, string text)
        {
            screenManager = sm;
            this.textureManager = textureManager;
            this.Id = id;
            // The position field is set before the Text is built because the label takes its
            // starting point from Position. Scale and rotation go straight into the fields and are
            // not pushed to the label, which keeps the values given to its own constructor.
            this.position = position;
            Text = new Text(sm, id + "Text", text, Position, Color.White, Fonts.MenuItemFont, 0, 1);
            this.scale = scale;
            this.rotation = rotation;
            Init();
        }

        public MenuItem(ScreenManager sm, TextureManager textureManager, string id, Vector2 position, float scale, float rotation, string text, string incBGTextureFileName, string incFGTextureFileName)
        {
            screenManager = sm;
            this.textureManager = textureManager;
            this.Id = id;
            this.position = position;
            Text = new Text(sm, id + "Text", text, Position, Color.White, Fonts.MenuItemFont, 0, 1);

            this.scale = scale;
            this.rotation = rotation;
            // The texture paths are replaced before Init, which is where they are loaded.
            this.BGTextureFileName = incBGTextureFileName;
            this.FGTextureFileName = incFGTextureFileName;
            Init();
        }
        #endregion
        #region methods

        public virtual void Init()
        {
            // Sprite ids are the item's Id plus a fixed suffix. Both sprites start from the
            // position, scale and rotation already stored by the constructor.
            backgroundSprite = new Sprite(screenManager, textureManager, Id + "btn_bgrd", BGTextureFileName, Position, Scale, Rotation );
            foregroundSprite = new Sprite(screenManager, textureManager, Id + "btn_fgrd", FGTextureFileName, Position, Scale, Rotation);

            // Integer division splits the strip. A texture 300 pixels wide gives frames at x 0,
            // 100 and 200, each 100 wide. At 301 pixels the frames are still 100 wide and the
            // rightmost column is never drawn.
            inActiveBackGroundOffset = new Rectangle(0, 0, BackgroundSprite.Texture.Width / 3, BackgroundSprite.Texture.Height);
            unHighlightedBackGroundOffset = new Rectangle(BackgroundSprite.Texture.Width/3, 0, BackgroundSprite.Texture.Width / 3, BackgroundSprite.Texture.Height);
            highlightedBackGroundOffset = new Rectangle((BackgroundSprite.Texture.Width/3)*2, 0, BackgroundSprite.Texture.Width / 3, BackgroundSprite.Texture.Height);

            inActiveForeGroundOffset = new Rectangle(0, 0, ForegroundSprite.Texture.Width / 3, ForegroundSprite.Texture.Height);
            unHighlightedForeGroundOffset = new Rectangle(ForegroundSprite.Texture.Width/3, 0, ForegroundSprite.Texture.Width / 3, ForegroundSprite.Texture.Height);
            highlightedForeGroundOffset = new Rectangle((ForegroundSprite.Texture.Width/3)*2, 0, ForegroundSprite.Texture.Width / 3, ForegroundSprite.Texture.Height);

            // The tint goes on the background only. IsSelected is set through the property so the
            // highlight hook also runs.
            ButtonColor = Color.Green;

            IsSelected = false;


        }

        private void updateSelectedHighlight()
        {
        }

        public virtual void Draw(SpriteBatch spriteBatch, float layerDepth)
        {
            // The background, label and foreground are drawn in that order, so the foreground
            // frame lies over the text. The label is centered on the frame: with a 100 by 40
            // source rectangle and Scale 1, its center is 50 to the right of and 20 below
            // Text.Position.
            if (!isActive)
            {
                backgroundSprite.Draw(spriteBatch, 1f, inActiveBackGroundOffset);
                Fonts.DrawCenteredText(spriteBatch, Text.Font, Text.TextString, new Vector2(Text.Position.X + inActiveBackGroundOffset.Width * Scale / 2, Text.Position.Y + inActiveBackGroundOffset.Height * Scale / 2), Text.Color, Text.Rotation, Text.Scale);
                foregroundSprite.Draw(spriteBatch, 1f, inActiveForeGroundOffset);
            }
            else
            {
                // An active item shows the highlighted frame when selected and the normal frame
                // otherwise.
                if (isSelected)
                {
                    backgroundSprite.Draw(spriteBatch, 1f, highlightedBackGroundOffset);
                    Fonts.DrawCenteredText(spriteBatch, Text.Font, Text.TextString, new Vector2(Text.Position.X + highlightedBackGroundOffset.Width * Scale / 2, Text.Position.Y + highlightedBackGroundOffset.Height * Scale / 2), Text.Color, Text.Rotation, Text.Scale);
                    foregroundSprite.Draw(spriteBatch, 1f, highlightedForeGroundOffset);
                }
                else
                {
                    backgroundSprite.Draw(spriteBatch, 1f, unHighlightedBackGroundOffset);
                Fonts.DrawCenteredText(spriteBatch, Text.Font, Text.TextString, new Vector2(Text.Position.X + unHighlightedBackGroundOffset.Width * Scale / 2, Text.Position.Y + unHighlightedBackGroundOffset.Height * Scale / 2), Text.Color, Text.Rotation, Text.Scale);
                    foregroundSprite.Draw(spriteBatch, 1f, unHighlightedForeGroundOffset);
                }
            }
        }
        #endregion

        /// <summary>
        /// Compares by ZIndex, so an item with a lower ZIndex sorts first.
        /// </summary>
        public int CompareTo(MenuItem obj)
        {
            return ZIndex.CompareTo(obj.ZIndex);
        }

        /// <summary>
        /// Does nothing here; subclasses can override it.
        /// </summary>
        public virtual void unLoad() { }
        
    }
}
