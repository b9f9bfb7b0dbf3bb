// XNA
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

// System
using System;
using System.Collections.Generic;
using System.Xml.Serialization;


//This class is a magnet and really fun. When you touch it, it grabs onto your character and pulls it to a set of waypoints.
//When it gets to a point where it is no longer supposed to move or be attracting, it will drop you off wherever it currently is.
namespace BallDrop
{
    /// <summary>
    /// Magnet that pulls a touching ball in, carries it along its waypoints and drops it at the
    /// last one, then jumps back to where it started.
    /// </summary>
    public class Magnet : Character
    {
        #region Constants

        public static readonly string[] _textureFileNames = {
            @"Textures\Characters\magnet",
        };

        public static readonly Point _cellDimensions = new Point(126, 172);

        public static readonly int _framesPerRow = 3;

        #endregion

        #region Public Methods

        //game designers can insert the waypoints that the magnet should move to when attracting and dropping.
        //if the waypoints aren't defined or are invalid, magnet will sit in one spot and drop the ball when it touches it.
        public Magnet(ScreenManager screenManager,
            TextureManager textureManager,
            string name,
            Vector2 Position,
            float scale,
            float rotation,
            bool collidable,
            float zIdx,
            string textureName,
            Point dimensions,
            string additionalConfig)
            : base(screenManager,
            textureManager,
            name,
            Position,
            scale,
            rotation,
            collidable,
            zIdx,
            _textureFileNames[0],
            _cellDimensions,
            _framesPerRow)
        {
            // Both are overwritten again in init, which sets aFixed to true.
            aFixed = false;
            applyPhysics = false;
            // Waypoints are read from additionalConfig as "x:y" pairs separated by ';', for
            // example "300:120;600:120".
            this.waypoints = new List<Point>();

            if (additionalConfig != null)
            {
                string[] waypointList = additionalConfig.Split(';');

                foreach (string wayPoint in waypointList)
                {
                    string[] wayPointXY = wayPoint.Split(':');
                    // Entries without a ':' are skipped, so a trailing ';' or an empty config adds
                    // nothing.
                    if (wayPointXY.Length > 1)
                    {
                        Point result = Point.Zero;
                        // A pair that fails int.Parse stays Point.Zero and is dropped by the check
                        // below.
                        try
                        {
                            result = new Point(int.Parse(wayPointXY[0]), int.Parse(wayPointXY[1]));
                        }
                        catch (Exception)
                        {
                        }

                        // Point.Zero doubles as "no value", so a waypoint at exactly 0,0 can never
                        // be used.
                        if (result != Point.Zero) //add the parsed point to the waypoints list if it isn't zero.
                        {
                            this.waypoints.Add(result);
                        }
                    }
                }

            }

            init();
        }

        public Magnet(ScreenManager screenManager,
            TextureManager textureManager,
            string name,
            Vector2 Position,
            float scale,
            float rotation,
            bool collidable,
            float zIdx)
            : base(screenManager,
            textureManager,
            name,
            Position,
            scale,
            rotation,
            collidable,
            zIdx,
            _textureFileNames[0],
            _cellDimensions,
            _framesPerRow)
        {
            init();
        }

        /// <summary>
        /// Records originalPosition here, so resetMagnet returns the magnet to wherever it sat when
        /// it was built.
        /// </summary>
        public override void init()
        {
            if (initializable)
            {
                aFixed = true;
                originalPosition = this.Position;
                // The huge frame time keeps the single idle frame on screen without ever advancing
                // it.
                aSprite.AddAnimation(new Animation("NotHolding", 1, 1, 1000000000, _textureFileNames[0]));
                aSprite.AddAnimation(new Animation("Holding", 1, 2, 500, _textureFileNames[0]));
                aSprite.AddAnimation(new Animation("Attracting", 2, 3, 500, _textureFileNames[0]));
                aSprite.PlayAnimation("NotHolding", true, this);
            }
        }

        /// <summary>
        /// State runs idle, then attracting (ball pulled in over attractCount updates), then
        /// holding (carried along the waypoints), then back to idle on drop.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (this.isHolding)
            {
                if (waypoints.Count > 0) //if there are are waypoints
                {
                    // waypointIdx stays inside the list because it only advances below the last
                    // index and is reset to 0 on drop.
                    Point wayPoint = waypoints[waypointIdx];

                    float x = (wayPoint.X) - (this.Position.X);
                    float y = (wayPoint.Y) - (this.Position.Y);

                    // A waypoint counts as reached once both axes are within wayPointAccuracy (30)
                    // of it, so the magnet never has to land on it exactly.
                    if (x < wayPointAccuracy && y < wayPointAccuracy && x > -wayPointAccuracy && y > -wayPointAccuracy)
                    {
                        // Dropping calls resetMagnet, which moves the magnet back to its start and
                        // rewinds waypointIdx to 0.
                        if (waypointIdx == (waypoints.Count - 1)) //if the magnet has reached the end of its waypoints
                        {
                            triggerMagnetDrop(); //drop it!
                        }
                        else
                        {
                            waypointIdx++; //go to next point
                            wayPoint = waypoints[waypointIdx];
                        }
                    }

                    // The offset to the waypoint is passed whole, so the magnet moves faster when
                    // far away and slows as it closes in. A magnet that has just dropped the ball
                    // stays at its start.
                    if (this.isHolding)
                        this.UpdatePosition(gameTime, new Vector2(x, y));

                    if (this.attractedCharacter != null) //move the attracted character along with the magnet.
                    {
                        // The ball hangs centred under the magnet body, 20 below the point
                        // magnetHeightNoBolts down, both scaled with the sprite.
                        float xOffset = (this.Position.X) + (this.cellDimensions.X * aSprite.Scale / 2);
                        float yOffset = (this.Position.Y + (this.magnetHeightNoBolts * this.aSprite.Scale));
                        // This is re-run every update so the ball follows the magnet exactly while
                        // held.
                        attractedCharacter.Position = new Vector2(xOffset - (attractedCharacter.cellDimensions.X * attractedCharacter.aSprite.Scale / 2), yOffset +20);
                    }
                }
                else //no waypoints were set, so we just have to drop the ball when we are holding it.
                {
                    // With no usable waypoints the ball is dropped on the first held update, right
                    // where it was attracted.
                    triggerMagnetDrop();
                }
            }
            else if (this.isAttracting) //we are attracting a character, move the character towards the magnet.
            {
                // The gap from the ball's top centre to the hold point is split into attractCount
                // equal steps. For example, a gap of 200 over 100 steps gives 2 per update.
                if (currentAttractIdx == 0) //first time attracting, set up the increments
                {
                    float xOffset = (this.Position.X) + (this.cellDimensions.X * aSprite.Scale / 2);
                    float yOffset = (this.Position.Y) + (this.magnetHeightNoBolts * this.aSprite.Scale) + 20;

                    float xOffset2 = (attractedCharacter.Position.X + (attractedCharacter.cellDimensions.X * attractedCharacter.aSprite.Scale / 2));
                    float yOffset2 = (attractedCharacter.Position.Y);

                    float x = xOffset - xOffset2;
                    float y = yOffset - yOffset2;

                    currentAttractIdx++;

                    attractX = x / attractCount;
                    attractY = y / attractCount;
                }
                else if (currentAttractIdx == attractCount)//reached end of attraction time
                {
                    currentAttractIdx = 0; //reset
                    triggerMagnetHold(); //tell the physics to hold onto the ball.
                }
                else //continue attraction, bring the attracted Character closer to the magnet.
                {
                    currentAttractIdx++; //increment
                    if (this.attractedCharacter != null)
                    {
                        this.attractedCharacter.Position = new Vector2(this.attractedCharacter.Position.X + attractX, this.attractedCharacter.Position.Y + attractY);
                    }
                }
            }
        }

        /// <summary>
        /// Returning false for the ball and for cannonballs keeps them from treating the magnet as
        /// a solid hit.
        /// </summary>
        public override bool handleIncomingCollision(GameScreen gameScreen,
            Vector2 resultingVelocity,
            Character incCharacter,
            string contactRegions)
        {

            bool incomingCollided = true;

            if (incCharacter is BallGuy) //attract this ball to the magnet
            {
                this.triggerMagnetAttract(incCharacter); //attract the character
                incomingCollided = false;
            }
            else if (incCharacter is Cannonball) //don't let the cannon ball stick to the magnet
            {
                incomingCollided = false;
            }

            return incomingCollided;
        }
        public override void handleOutgoingCollision(GameScreen gameScreen,
            Vector2 resultingVelocity,
            Character incCharacter,
            string contactRegions) { }

        public override void handleAnimationFrameTrigger(string animationName) { }

        public override void handleCompletedAnimation(string animationName) { }

        //reset to the beginning of the waypoint list, so that it can be used again.
        public void resetMagnet() {
            this.waypointIdx = 0;
            this.Position = originalPosition;
        }
        

        #endregion

        #region Private Methods

        /// <summary>
        /// Null whenever the magnet is idle; set on attract and cleared on drop.
        /// </summary>
        public Character AttractedCharacter
        {
            get { return attractedCharacter; }
        }

        //attract the specified character
        public void triggerMagnetAttract(Character attractedCharacter)
        {
            if (attractedCharacter != null)
            {
                // Both the magnet and the ball stop colliding, and the ball's physics is frozen,
                // so only the magnet moves it until the drop.
                AudioManager.PlaySound(AudioManager._Sound_Magnet);
                this.isAttracting = true;
                this.isHolding = false;
                this.attractedCharacter = attractedCharacter;
                aSprite.PlayAnimation("Attracting", true, this);
                Collidable = false;
                this.attractedCharacter.aFixed = true;
                this.attractedCharacter.Collidable = false;
                this.attractedCharacter.Velocity = Vector2.Zero;
                this.attractedCharacter.applyPhysics = false;
            }
        }

        //hold the current attracted character, and start moving it towards the list of waypoints
        public void triggerMagnetHold()
        {
            // Does nothing when no character was attracted.
            if (attractedCharacter != null)
            {
                this.isAttracting = false;
                this.isHolding = true;
                this.aSprite.PlayAnimation("Holding", true, this);
            }
        }

        //let go of the ball at its current location and move back to the beginning position
        public void triggerMagnetDrop()
        {
            // The magnet returns to its start position before the ball is released, so the ball
            // stays where it was carried and the magnet jumps back.
            if (attractedCharacter != null)
            {
                this.resetMagnet();
                this.aSprite.PlayAnimation("NotHolding", true, this);
                this.attractedCharacter.aFixed = false;
                this.attractedCharacter.setCollidable(true);
                this.attractedCharacter.applyPhysics = true;
                this.isAttracting = false;
                this.isHolding = false;
                this.Velocity = Vector2.Zero;
                this.setCollidable(true);
                // Cleared last because the lines above still use it to restore the ball.
                attractedCharacter = null;
            }
        }

        #endregion

        #region Private Members

        private int waypointIdx = 0;
        private bool isHolding = false;
        private bool isAttracting = false;

        private int currentAttractIdx = 0;
        private float attractX = 0;
        private float attractY = 0;

        private Character attractedCharacter = null;

        public List<Point> waypoints = new List<Point>();
        /// <summary>
        /// Distance on each axis within which a waypoint counts as reached.
        /// </summary>
        private float wayPointAccuracy = 30;
        /// <summary>
        /// Number of updates the pull-in is spread over.
        /// </summary>
        private int attractCount = 100;
        /// <summary>
        /// Height of the magnet body down to where the ball should hang, before scaling.
        /// </summary>
        private float magnetHeightNoBolts = 94;

        private Vector2 originalPosition;


        #endregion
    }
}
