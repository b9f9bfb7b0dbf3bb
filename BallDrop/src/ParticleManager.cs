using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
namespace BallDrop
{
    /// <summary>
    /// Owns a pool of particles spawned at EmitterLocation; a new one is added at most once per
    /// ParticleGenerationSpeed milliseconds, and only while IsGeneratingNew is set and fewer than
    /// Quantity particles are alive.
    /// </summary>
    public class ParticleManager
    {
        private List<Particle> particles;
        private List<Texture2D> textures;
        public Color[] ColorsList;
        private ScreenManager screenManager;
        public Vector2 EmitterLocation { get; set; }
        private Random random;
        private float elapsedParticleTime;
        public Color DefaultColor = Color.White;
        public bool IsRunning = true;
        public int Quantity = 10;
        public bool RandomColors = true;
        public int ParticleTTL = 20;
        public float ParticleGenerationSpeed = 5;
        public float ParticleMovementSpeed = 1;
        public bool RotateParticles = true;
        public bool MoveParticles = true;
        public bool VariousSizes = true;
        public bool VariousTTL = true;
        public bool IsGeneratingNew = false;
        /// <summary>
        /// False after UnLoad, because the list is then null, so a manager that was unloaded never
        /// reports itself clear.
        /// </summary>
        public bool IsClear { get { return particles != null && particles.Count == 0; } }
        public bool IsDeadly = false;

        public bool FadeParticles = false;

        /// <summary>
        /// Constructer for the particle manager.  Here we store our textures and where
        /// our emitter is located.  We will generate particles at this location to be
        /// moved in a certain direction
        /// </summary>
        public ParticleManager(ScreenManager sm, List<Texture2D> textures, Vector2 location)
        {
            this.random = ScreenManager.randomizer;
            this.screenManager = sm;
            this.EmitterLocation = location;
            this.textures = textures;
            this.particles = new List<Particle>();
        }

        /// <summary>
        /// Particle manager calls this method when it needs to create a new particle
        /// to be displayed
        /// </summary>
        private Particle GenerateNewParticle()
        {
            // acquire the texture, which determines the particle sprite that gets shown on the screen
            Texture2D texture = textures[this.random.Next(textures.Count)];
            // where the particle should be spawned
            Vector2 position = this.EmitterLocation;
            
            
            // movement for the particle
            Vector2 velocity = Vector2.Zero;
            if (MoveParticles)
            {
                // Each axis gets an independent value in [-speed, speed), so a speed of 1 gives a
                // drift of up to one unit per axis each particle update.
                velocity = new Vector2(
                    this.ParticleMovementSpeed * (float)(random.NextDouble() * 2 - 1),
                    this.ParticleMovementSpeed * (float)(random.NextDouble() * 2 - 1));
            }
            

            float angle = 0f;
            float angularVelocity = 0f;
            if (RotateParticles)
            {
                // Spin is kept within about plus or minus 0.1 per update, and every particle
                // starts at angle zero.
                angularVelocity = 0.1f * (float)(random.NextDouble() * 2 - 1);
            }

            // calculate a color for our particle

            Color color = this.DefaultColor;
            if (RandomColors)
            {
                color = new Color(
                (float)random.NextDouble(),
                (float)random.NextDouble(),
                (float)random.NextDouble());
            }
            else if (ColorsList != null && ColorsList.Length > 0)
            {
                // ColorsList is only used when RandomColors is off; with neither set, DefaultColor
                // is used.
                color = ColorsList[ScreenManager.randomizer.Next(ColorsList.Length)];
            }

            // calculate a scale for our particle, i.e. how big it will be
            float scale = 1f;
            if (VariousSizes)
            {
                // NextDouble lies in [0, 1), so a scale can come out close to zero and render as
                // nearly invisible.
                scale = (float)random.NextDouble();
            }

            int fadeRate = 0;
            if (FadeParticles)
            {
                // Integer division happens before the assignment to float: a TTL of 20 gives 255 /
                // 20 = 12, not 12.75. A TTL of zero throws DivideByZeroException, and a TTL above
                // 255 gives 0, which is then raised to 1.
                float rate = 255 / ParticleTTL;
                if (rate < 1) fadeRate = 1;
                else
                    fadeRate = (int)rate;
            }
          
            // invoke our Particle constructor to make a new partilce
            // with our calculated inputs
            int TTL = ParticleTTL;
            // Adds 0 to 39 extra updates, so a base TTL of 20 lives for between 20 and 59 updates.
            if (VariousTTL) TTL = ParticleTTL + this.random.Next(40);
            if (IsDeadly)
            {
                return new DeadlyParticle(screenManager, texture, position, velocity, angle, angularVelocity, color, scale, TTL, fadeRate);
            }
            else
            {
                return new Particle(screenManager, texture, position, velocity, angle, angularVelocity, color, scale, TTL, fadeRate);
            }
        }


        public void resetParticleManager()
        {
            for (int i = 0; i < particles.Count; i--, i++)
            {
                particles.RemoveAt(i);
            }
        
        }

        /// <summary>
        /// This method is called at every step of the game loop where these instances
        /// of particles need to be displayed and moved along their way
        /// </summary>
        /// <param name="milliSeconds"></param>
        public void Update(int milliSeconds)
        {
            // If we are not sitting here frozen for some reason
            if (IsRunning)
            {
                // Update seconds of time passed from start to current point in game, this determines if we should add new particles
                // since we don't want new particles being added every step
                if (this.elapsedParticleTime >= this.ParticleGenerationSpeed)
                {
                    // If we have reached max quantity of particles please don't add anymore
                    if (this.IsGeneratingNew && this.particles.Count < Quantity)
                    {
                        this.particles.Add(this.GenerateNewParticle());
                    }
                    // The timer is reset even when no particle was added, so the spawn cadence
                    // stays fixed whatever the count.
                    this.elapsedParticleTime = 0;
                }
                else
                {
                    // Time builds up only on frames that do not spawn, so the frame that crosses
                    // the threshold does not add its own milliseconds.
                    this.elapsedParticleTime += milliSeconds;
                }
                // For each particle you need to first update its variables for ITS next life, then if it is worthy to stick around
                // further continue to draw it, else remove it.
                for (int i = 0; i < particles.Count; i++)
                {
                    particles[i].Update();
                    if (particles[i].TTL <= 0)
                    {
                        // Stepping the index back after removal keeps the next particle, which has
                        // shifted into slot i, from being skipped.
                        particles.RemoveAt(i);
                        i--;
                    }
                }

            }

        }

        public void Draw(SpriteBatch spriteBatch)
        {
            for (int index = 0; index < particles.Count; index++)
            {
                particles[index].Draw(spriteBatch);
            }
        }

        /// <summary>
        /// Releases the lists but never disposes the textures, since the caller supplied them.
        /// Calling Update or Draw afterwards fails on the null list.
        /// </summary>
        public void UnLoad()
        {
            if (this.textures != null)
            {
                textures.Clear();
                textures = null;
            }
            if (this.particles != null)
            {
                particles.Clear();
                particles = null;
            }

            if (ColorsList != null)
            {
                ColorsList = null;
            }
        }
    }
}
