using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace BallDrop
{
    /// <summary>
    /// Simple texture based particle class
    /// </summary>
    public class Particle
    {
        #region Variables
        /// <summary>
        /// Graphical texture
        /// </summary>
        public Texture2D Texture { get;set;}
        /// <summary>
        /// Position in world space
        /// </summary>
        public Vector2 Position {get;set;}
        /// <summary>
        /// Directional vector travel
        /// </summary>
        public Vector2 Velocity { get;set;}
        /// <summary>
        /// The rotation angle
        /// </summary>
        public float Angle { get; set; }
        /// <summary>
        /// Non-zero rate and direction of angular rotation
        /// </summary>
        public float AngularVelocity { get; set; }
        /// <summary>
        /// Non-zero color to use with the spritebatch draw
        /// </summary>
        public Color Color { get; set; }
        /// <summary>
        /// Size, expansion
        /// </summary>
        public float Size { get; set; }
        /// <summary>
        /// How long (frames) particle lives
        /// </summary>
        public int TTL { get; set; }
        /// <summary>
        /// How fast to transparentize
        /// </summary>
        public int FadeAmount { get; set; }

        protected ScreenManager screenManager; 
        #endregion
        #region Constructor
        /// <summary>
        /// Create a new particle - generally created by platform engine and instantiated by main class
        /// </summary>
        /// <param name="texture">Graphical texture</param>
        /// <param name="position">Position in world space</param>
        /// <param name="velocity">Directional vector travel</param>
        /// <param name="angle">The rotation angle</param>
        /// <param name="angularVel">Angular rotation</param>
        /// <param name="color">Color to draw with</param>
        /// <param name="size">Initial Size</param>
        /// <param name="ttl">How long to draw particle</param>
        /// <param name="fadeAmount">How much to transparentize</param>
        public Particle(ScreenManager sManager, Texture2D texture, Vector2 position, Vector2 velocity, float angle, float angularVel, Color color, float size, int ttl, int fadeAmount)
        {
            screenManager = sManager;

            Texture = texture;
            Position = position;
            Velocity = velocity;
            Angle = angle;
            AngularVelocity = angularVel;
            Color = color;
            Size = size;
            TTL = ttl;
            FadeAmount = fadeAmount;
        }
        #endregion
        #region Logic Methods

        /// <summary>
        /// Simple parse to manage the TTL / color while moving particle
        /// </summary>
        public virtual void Update()
        {
            this.TTL -= 1;
            this.Position += Velocity;
            this.Angle += AngularVelocity;
            if (TTL <= 255)
                Color = new Color(Color.R, Color.G, Color.B, Color.A - FadeAmount); 
        }

        /// <summary>
        /// Generic draw function, 
        /// </summary>
        /// <param name="spriteBatch">The spritebatch to draw with</param>
        public virtual void Draw(SpriteBatch spriteBatch)
        {
            Rectangle sourceRectangle = new Rectangle(0, 0, Texture.Width, Texture.Height);
            Vector2 origin = new Vector2(Texture.Width / 2, Texture.Height / 2);

            spriteBatch.Draw(Texture, Position, sourceRectangle, Color, Angle, origin, Size, SpriteEffects.None, 0);
        }
        #endregion
    }
}
