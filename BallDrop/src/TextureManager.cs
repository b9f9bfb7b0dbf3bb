using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace BallDrop
{
    /// <summary>
    /// Loads and caches the textures of one ContentManager. The game keeps one over Game.Content
    /// and each screen one over a ContentManager of its own, so unloading a screen leaves the
    /// global textures loaded.
    /// </summary>
    public class TextureManager
    {
        public static readonly string _AButtonFN = "Textures\\Buttons\\AButton";
        public static readonly Point _AButtonDim = new Point(64, 64);
        public static readonly string _BButtonFN = "Textures\\Buttons\\BButton";
        public static readonly Point _BButtonDim = new Point(64, 64);
        public static readonly string _XButtonFN = "Textures\\Buttons\\XButton";
        public static readonly Point _XButtonDim = new Point(64, 64);

        /// <summary>
        /// The named colours, keyed by lower-case name; stage files name them as "color=red".
        /// </summary>
        public static readonly Dictionary<string, Color> AvailableColors = getNamedColors();

        static Texture2D singlePixel;

        ContentManager content;
        Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();

        public TextureManager(ContentManager content)
        {
            this.content = content;
        }

        public ContentManager Content
        {
            get { return content; }
        }

        /// <summary>
        /// Creates the 1x1 white texture that veils and backgrounds are stretched from.
        /// </summary>
        public static void init(GraphicsDevice graphicsDevice)
        {
            singlePixel = new Texture2D(graphicsDevice, 1, 1);
            singlePixel.SetData(new Color[] { Color.White });
        }

        public static Texture2D GetSinglePixelTexture()
        {
            return singlePixel;
        }

        public static void LoadTextures(TextureManager textureManager, List<string> fileNames)
        {
            foreach (string fileName in fileNames)
            {
                textureManager.LoadTexture(fileName);
            }
        }

        public void LoadTexture(string fileName)
        {
            getTexture(fileName);
        }

        /// <summary>
        /// Returns the texture of that content name, loading it the first time. Names are written
        /// with backslashes, which are turned into the platform's separator.
        /// </summary>
        public Texture2D getTexture(string fileName)
        {
            Texture2D texture;
            if (!textures.TryGetValue(fileName, out texture))
            {
                texture = content.Load<Texture2D>(fileName.Replace('\\', '/'));
                textures.Add(fileName, texture);
            }
            return texture;
        }

        public void unloadTextures()
        {
            textures.Clear();
            content.Unload();
        }

        static Dictionary<string, Color> getNamedColors()
        {
            Dictionary<string, Color> colors = new Dictionary<string, Color>();
            foreach (PropertyInfo property in typeof(Color).GetProperties(BindingFlags.Public | BindingFlags.Static))
            {
                Color color = (Color)property.GetValue(null, null);
                // Transparent names no colour a text or block could show.
                if (color.A > 0)
                {
                    colors[property.Name.ToLower()] = color;
                }
            }
            return colors;
        }
    }
}
