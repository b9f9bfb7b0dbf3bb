/*
 * Defines a particle that kills the main character with a burn death when its rectangle overlaps
 * the character's, and otherwise behaves as a plain Particle. The target is looked up once at
 * construction from the active GameScreen's sprites. Update moves the collision box to the
 * particle's position before testing.
 */
using BallDrop;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BallDrop
{
    public class DeadlyParticle : Particle
    {
        public Rectangle CollisionRectangle;

        BallGuy ballGuy;
        public DeadlyParticle(ScreenManager sManager, Texture2D texture, Vector2 position, Vector2 velocity, float angle, float angularVel, Color color, float size, int ttl, int fadeAmount)
            : base(sManager, texture, position, velocity, angle, angularVel, color, size, ttl, fadeAmount)
        {
            // The box takes the texture's full size; only its X and Y change later, in Update.
            CollisionRectangle = new Rectangle((int)Position.X, (int)Position.Y, texture.Bounds.Width, texture.Bounds.Height);

            if (screenManager.ActiveNonPopupScreen != null && screenManager.ActiveNonPopupScreen is GameScreen)
            {
                this.ballGuy = ((BallGuy)(((GameScreen)screenManager.ActiveNonPopupScreen).MGSprites[BallDrop.MainCharID]));
            }
        }

        public override void Update()
        {
            // Skipping non-collidable balls avoids repeated kills. A particle made outside a
            // GameScreen has no ball to burn.
            if (ballGuy != null && ballGuy.Collidable)
            {
                // Positions are truncated to int, so the box can trail the drawn particle by less
                // than a pixel.
                this.CollisionRectangle.X = (int)Position.X;
                this.CollisionRectangle.Y = (int)Position.Y;

                if (this.CollisionRectangle.Intersects(ballGuy.CollisionRectangle))
                {
                    ballGuy.killCharacter((GameScreen)screenManager.ActiveNonPopupScreen, BallGuy.DeathType.burn);
                }
            }

            base.Update();
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            base.Draw(spriteBatch);
        }
    }
}
