/*
 * Finds pixel-level overlaps between one moving character and every collidable character on the
 * screen, and works out a bounce velocity. collide fetches the screen's collision list, skips
 * characters that are not collidable and skips the mover itself, and calls IntersectPixels for
 * each pair; that method scans the shared area of both collision rectangles for pixels that are
 * solid in both textures. When reflection is asked for, the mover's rectangle is tested against
 * the collider's sector rectangles, getCollisionType folds the hit sectors into one side or
 * corner, and getCollisionVelocity flips the velocity parts that point into it. collide then
 * stores a CollisionResult per collider and averages the bounce velocities. getImpactAngle and
 * Line turn sector flags into a contact line built from the sample points below.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input.Touch;

namespace BallDrop
{
    public class Collision
    {
        #region Fields

        /// <summary>
        /// Screen whose getCollisionSprites list is read again on each collide call, so characters
        /// added or removed between calls are picked up.
        /// </summary>
        GameScreen screen;
        public static readonly float FRICTION = .001f;
        public static readonly float BOUNCE = .001f;

        /// <summary>
        /// Sample point for each sector, keyed by the sector's enum name as ToString gives it. The
        /// points lie on a 25-pixel grid: corners at 25 and 125, and the a, b and c points of each
        /// edge at 50, 75 and 100 along it. getImpactAngle looks names up here with the indexer, so
        /// every sector it walks needs an entry or a KeyNotFoundException is thrown.
        /// </summary>
        public static Dictionary<String, Vector2> CollisionSectorVector2 = new Dictionary<String, Vector2>()
                                                                                            {{"topleft",new Vector2(25,25)},
                                                                                             {"topa",new Vector2(50,25)},
                                                                                             {"topb",new Vector2(75,25)},
                                                                                             {"topc",new Vector2(100,25)},
                                                                                             {"topright",new Vector2(125,25)},
                                        {"lefta",new Vector2(25,50)},
                                        {"leftb",new Vector2(25,75)},
                                        {"leftc",new Vector2(25,100)},
                                                                                             {"bottomleft",new Vector2(25,125)},
                                                                                                                                     {"righta",new Vector2(125,50)},
                                                                                                                                     {"rightb",new Vector2(125,75)},
                                                                                                                                     {"rightc",new Vector2(125,100)},
                                                                                                                                     {"bottomright",new Vector2(125,125)},
                                        {"bottoma",new Vector2(50,125)},{"bottomb",new Vector2(75,125)},{"bottomc",new Vector2(100,125)} 
                                                                                            };
        #endregion


        #region Constructor

        /// <summary>
        /// The screen is the only state kept; every other value lives in the locals and out
        /// parameters of each call.
        /// </summary>
        public Collision(GameScreen s)
        {
            this.screen = s;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Returns true when at least one other collidable character shares a solid pixel with
        /// incCharacter. collidingCharacters gets one CollisionResult per such character, holding
        /// the velocity, sector names and overlap box for it. resultingVelocity is the mean of the
        /// bounce velocities kept from those hits: a Cannonball keeps only those from BorderV,
        /// BorderH and Block, an EvilBall keeps none, and any other character keeps all of them.
        /// With no hit the outputs stay empty and zero.
        /// </summary>
        public bool collide(GraphicsDevice graphicsDevice, Character incCharacter, out Dictionary<Character, CollisionResult> collidingCharacters, out Vector2 resultingVelocity, bool calculateReflection)
        {
            bool collisionResult = false;
            resultingVelocity = new Vector2();
            collidingCharacters = new Dictionary<Character, CollisionResult>();
            List<Vector2> resultingVelocities = new List<Vector2>();
            List<Character> characters = screen.getCollisionSprites();

            // A null list skips the whole loop, and the method returns false with zeroed outputs.
            if (characters != null)
            {

                for (int i = 0; i < characters.Count; i++)
                {

                    Character coll = characters[i];

                    if (!coll.Collidable)
                        continue;

                    // Comparing ids keeps the mover from colliding with itself when it is in the
                    // same list.
                    if (!coll.id.Equals(incCharacter.id))
                    {
                        Vector2 colliderVelocity = new Vector2();
                        String contactRegions = "";
                        CollisionType collType = CollisionType.None;
                        int localMinX, localMinY, localMaxX, localMaxY;
                        // IntersectPixels writes resultingVelocity on every call, hit or not; the
                        // value left after the loop is replaced by the average below.
                        bool collided = IntersectPixels(incCharacter, coll, out resultingVelocity, out colliderVelocity, out contactRegions, calculateReflection, out localMinX, out localMinY, out localMaxX, out localMaxY, out collType);

                        if (collided)
                        {
                            // If the same character is listed twice, only the result of its first
                            // hit is kept; its velocity is still added to the list again below.
                            if (!collidingCharacters.ContainsKey(coll))
                                collidingCharacters.Add(coll, new CollisionResult(colliderVelocity, contactRegions, localMinX, localMinY, localMaxX, localMaxY,collType));


                            // Which hits feed the average depends on the mover's type. The
                            // EvilBall branch is empty, so its hits are recorded in
                            // collidingCharacters but add no velocity.
                            if (incCharacter is Cannonball)
                            {
                                if ((coll is BorderV) || (coll is BorderH) || (coll is Block))
                                {
                                    resultingVelocities.Add(resultingVelocity);
                                }
                            }
                            else if (incCharacter is EvilBall)
                            {
                            }
                            else
                            {
                                resultingVelocities.Add(resultingVelocity);
                            }

                            // collided is always true at this point, so this only marks that some
                            // hit happened; the flag is never set back to false inside the loop.
                            collisionResult = collided;
                        }
                    }
                }

                if (collisionResult)
                {
                    // Restarts the sum, dropping whatever the last IntersectPixels call left in
                    // the out parameter. Example: kept velocities (4,-6) and (2,-2) sum to (6,-8)
                    // and average to (3,-4).
                    resultingVelocity = new Vector2();
                    for (int i = 0; i < resultingVelocities.Count; i++)
                    {
                        resultingVelocity += (resultingVelocities[i]);
                    }

                    resultingVelocity = resultingVelocity / resultingVelocities.Count;
                }
            }

            return collisionResult;
        }

        /// <summary>
        /// Tests one pair pixel by pixel and returns true when some screen pixel is solid in both
        /// textures. minX to maxY give the box of those pixels relative to the top-left of the
        /// mover's collision rectangle, or stay -1 when none is found. The velocities, sector names
        /// and collision type are filled in only when calculateReflection is true; otherwise they
        /// stay zero, empty and None even on a hit.
        /// </summary>
        public bool IntersectPixels(Character incChar, Character collChar, out Vector2 resultingVelocity, out Vector2 colliderVelocity, out String contactRegions, bool calculateReflection, out int minX, out int minY, out int maxX, out int maxY, out CollisionType collisionType)
        {
            bool localCollisionResult = false;

            //incoming character pixel data
            Sprite incSprite = incChar.aSprite;
            // The collision rectangle is in screen space. The scaled source rectangle gives where
            // the current frame starts inside the texture data, and Size.Width is the row length
            // used to index that data.
            Rectangle incRectangle = incSprite.CollisionRectangle;
            Color[] incTextures = incSprite.CollisionTextureData;
            Rectangle incScaleSourceRect = incSprite.ScaledSourceRectangle;
            int widthA = incSprite.Size.Width;
            Vector2 velocityA = incSprite.Velocity;

            //collision character pixel data
            Sprite collSprite = collChar.aSprite;
            Rectangle collRectangle = collSprite.CollisionRectangle;
            Color[] collTextures = collSprite.CollisionTextureData;
            Rectangle collScaleSourceRect = collSprite.ScaledSourceRectangle;
            int widthB = collSprite.Size.Width;

            //collision region
            collisionType = CollisionType.None;
            contactRegions = "";


            // Overlap of the two rectangles. Example: a mover at (0,0,50,50) and a collider at
            // (30,40,100,100) give top 40, bottom 50, left 30 and right 50, a 20 by 10 area.
            // Without overlap, bottom <= top or right <= left, and the loops below do not run.
            int top = Math.Max(incRectangle.Top, collRectangle.Top);
            int bottom = Math.Min(incRectangle.Bottom, collRectangle.Bottom);
            int left = Math.Max(incRectangle.Left, collRectangle.Left);
            int right = Math.Min(incRectangle.Right, collRectangle.Right);

            maxX = -1;
            minX = -1;
            maxY = -1;
            minY = -1;

            resultingVelocity = new Vector2();
            colliderVelocity = new Vector2();
            for (int y = top; y < bottom; y++)
            {
                for (int x = left; x < right; x++)
                {
                    // Maps a screen pixel to a texture pixel: the offset inside each rectangle
                    // plus the frame's origin. Example: x 30 with mover left 0 and source X 0
                    // gives 30; with collider left 30 and source X 100 it gives 100.
                    int incCharX = (x - incRectangle.Left) + incScaleSourceRect.X;
                    int incCharY = (y - incRectangle.Top) + incScaleSourceRect.Y;
                    int collCharX = (x - collRectangle.Left) + collScaleSourceRect.X;
                    int collCharY = (y - collRectangle.Top) + collScaleSourceRect.Y;

                    // Row-major index into each flat color array.
                    int incCharIdx = incCharX + (incCharY * widthA);
                    int collCharIdx = collCharX + (collCharY * widthB);

                    Color incCharColor = Color.Transparent;
                    Color collCharColor = Color.Transparent;
                    // An index past the end of either array leaves both colors transparent, so
                    // that pixel never counts as a hit.
                    if ((incCharIdx < incTextures.Length) && (collCharIdx < collTextures.Length))
                    {
                        incCharColor = incTextures[incCharIdx];
                        collCharColor = collTextures[collCharIdx];
                    }

                    // Alpha above 200 on both sides counts as solid; softer edge pixels are
                    // ignored.
                    if (incCharColor.A > 200 && collCharColor.A > 200)
                    {

                        // The box is kept in the mover's local coordinates. maxX and maxY start at
                        // -1, so the first hit at offset 0 or more replaces them; minX and minY
                        // use -1 as an unset marker.
                        if ((x - incRectangle.Left) > maxX)
                            maxX = (x - incRectangle.Left);

                        if ((minX == -1) || ((x - incRectangle.Left) < minX))
                            minX = (x - incRectangle.Left);

                        if ((y - incRectangle.Top) > maxY)
                            maxY = (y - incRectangle.Top);

                        if ((minY == -1) || ((y - incRectangle.Top) < minY))
                            minY = (y - incRectangle.Top);


                        // There is no early exit: the scan covers the whole overlap so that the
                        // box holds every shared solid pixel.
                        if (!localCollisionResult)
                        {
                            localCollisionResult = true;
                        }
                    }
                }
            }

            if (localCollisionResult)
            {
                if (calculateReflection)
                {
                    Dictionary<CollisionSector, bool> incBoundariesResults = new Dictionary<CollisionSector, bool>();
                    // Sectors are rectangles of the collider, and the mover's whole collision
                    // rectangle is tested against each one. Rectangle is a struct, so the size
                    // change below alters only this local copy.
                    Dictionary<CollisionSector, Rectangle> collBoundaryRectangles = collSprite.CollisionBoundaryRectangles;
                    Rectangle incCharRectangle = incSprite.CollisionRectangle;

                    //even if the collider image is 1 pixel small, it should calculate intersection
                    if (incCharRectangle.Width < 1)
                        incCharRectangle.Width = 1;

                    if (incCharRectangle.Height < 1)
                        incCharRectangle.Height = 1;

                    foreach (KeyValuePair<CollisionSector, Rectangle> kvp in collBoundaryRectangles)
                    {
                        bool interesect = incCharRectangle.Intersects(kvp.Value);

                        // contactRegions becomes each hit sector's name followed by ';', for
                        // example "topleft;topa;", in the dictionary's order.
                        if (interesect)
                            contactRegions += kvp.Key + ";";

                        incBoundariesResults.Add(kvp.Key, interesect);
                    }

                    // A collider with no sector rectangles cancels the pixel hit here, so collide
                    // treats the pair as not touching.
                    if (incBoundariesResults.Count > 0)
                    {
                        collisionType = getCollisionType(incBoundariesResults);
                        resultingVelocity = getCollisionVelocity(velocityA, collisionType);
                        // The collider gets the exact opposite of the mover's bounce; collide
                        // stores it in that collider's CollisionResult.
                        colliderVelocity = resultingVelocity * -1;
                    }
                    else
                    {
                        localCollisionResult = false;
                    }
                }
            }
            return localCollisionResult;
        }

        /// <summary>
        /// Reverses only the velocity parts that move into the side that was hit and keeps the
        /// rest, so a mover that is already leaving keeps going. Y grows downward on screen, so Top
        /// reacts to positive Y. Example: Top with (3,5) gives (3,-5), Top with (3,-5) stays
        /// (3,-5), and TopRight with (-2,4) gives (2,-4).
        /// </summary>
        public Vector2 getCollisionVelocity(Vector2 velocityA, CollisionType collisionType)
        {
            Vector2 collisionVelocity = new Vector2(velocityA.X, velocityA.Y);
            if (collisionType != CollisionType.None)
            {
                if (collisionType == CollisionType.Left)
                {
                    if (velocityA.X > 0)
                        collisionVelocity.X *= -1;
                }
                else if (collisionType == CollisionType.TopLeft)
                {
                    if (velocityA.X > 0)
                        collisionVelocity.X *= -1;
                    if (velocityA.Y > 0)
                        collisionVelocity.Y *= -1;
                }
                else if (collisionType == CollisionType.Top)
                {
                    if (velocityA.Y > 0)
                        collisionVelocity.Y *= -1;
                }
                else if (collisionType == CollisionType.TopRight)
                {
                    if (velocityA.X < 0)
                        collisionVelocity.X *= -1;
                    if (velocityA.Y > 0)
                        collisionVelocity.Y *= -1;
                }
                else if (collisionType == CollisionType.Right)
                {
                    if (velocityA.X < 0)
                        collisionVelocity.X *= -1;
                }
                else if (collisionType == CollisionType.BottomRight)
                {
                    if (velocityA.X < 0)
                        collisionVelocity.X *= -1;
                    if (velocityA.Y < 0)
                        collisionVelocity.Y *= -1;
                }
                else if (collisionType == CollisionType.Bottom)
                {
                    if (velocityA.Y < 0)
                        collisionVelocity.Y *= -1;
                }
                else if (collisionType == CollisionType.BottomLeft)
                {
                    if (velocityA.X > 0)
                        collisionVelocity.X *= -1;
                    if (velocityA.Y < 0)
                        collisionVelocity.Y *= -1;
                }
            }
            else
            {
                // With no side known, both parts are reversed and the mover is sent straight back.
                // Example: (3,5) becomes (-3,-5).
                collisionVelocity.X *= -1;
                collisionVelocity.Y *= -1;
            }
            return collisionVelocity;
        }

        /// <summary>
        /// Collapses the per-sector flags into one side or corner. The a, b and c sectors of an
        /// edge merge into a single middle flag, corners stay separate, and false entries are
        /// ignored. The middle flags are checked in the order left, right, top, bottom; the first
        /// one set picks the branch, and the corner flags may then narrow it. Hits on corners
        /// alone, with no middle sector, give None.
        /// </summary>
        public CollisionType getCollisionType(Dictionary<CollisionSector, bool> collidingboundariesResults)
        {
            CollisionType result = CollisionType.None;

            bool topleft = false;
            bool topmiddle = false;
            bool topright = false;
            bool rightmiddle = false;
            bool bottomright = false;
            bool bottommiddle = false;
            bool bottomleft = false;
            bool leftmiddle = false;

            foreach (CollisionSector sector in collidingboundariesResults.Keys)
            {
                if (collidingboundariesResults[sector])
                {
                    if ((sector == CollisionSector.topa) || (sector == CollisionSector.topb) || (sector == CollisionSector.topc))
                        topmiddle = true;
                    else if ((sector == CollisionSector.bottoma) || (sector == CollisionSector.bottomb) || (sector == CollisionSector.bottomc))
                        bottommiddle = true;
                    else if ((sector == CollisionSector.lefta) || (sector == CollisionSector.leftb) || (sector == CollisionSector.leftc))
                        leftmiddle = true;
                    else if ((sector == CollisionSector.righta) || (sector == CollisionSector.rightb) || (sector == CollisionSector.rightc))
                        rightmiddle = true;
                    else if (sector == CollisionSector.topleft)
                        topleft = true;
                    else if (sector == CollisionSector.topright)
                        topright = true;
                    else if (sector == CollisionSector.bottomleft)
                        bottomleft = true;
                    else if (sector == CollisionSector.bottomright)
                        bottomright = true;
                }
            }

            // Example: lefta, topleft and topb set leftmiddle, topleft and topmiddle, so the
            // result is TopLeft; adding topright and righta turns it into Top.
            if (leftmiddle)
            {
                result = CollisionType.Left;

                // When both left corners are hit, the contact spans the left side and Left stands
                // without further checks.
                if (!topleft || !bottomleft)
                {
                    //TopLeft
                    if (topleft && topmiddle != false)
                    {
                        result = CollisionType.TopLeft;
                        if (topright && rightmiddle != false)
                        {
                            result = CollisionType.Top;
                        }
                    }
                    else if (bottomleft)
                    {
                        // A bottom-left corner gives BottomLeft only together with a bottom middle
                        // sector; on its own it leaves Left.
                        if (bottommiddle)
                        {
                            result = CollisionType.BottomLeft;
                            if (bottomright && rightmiddle != false)
                            {
                                result = CollisionType.Bottom;
                            }
                        }
                    }
                }
            }
            else if (rightmiddle)
            {
                // Mirror of the left branch, reached only when no left middle sector was hit.
                result = CollisionType.Right;

                if (!topright || !bottomright)
                {
                    if (topright && topmiddle != false)
                    {
                        result = CollisionType.TopRight;
                        if (topleft && leftmiddle != false)
                        {
                            result = CollisionType.Top;
                        }
                    }
                    else if (bottomright)
                    {
                        if (bottommiddle)
                        {
                            result = CollisionType.BottomRight;
                            if (bottomleft && leftmiddle != false)
                            {
                                result = CollisionType.Bottom;
                            }
                        }
                    }
                }
            }
            else if (topmiddle)
            {
                // Reached only when neither side has a middle sector hit; the result starts from
                // Top.
                result = CollisionType.Top;

                if (!topright || !topleft)
                {
                    if (topright && rightmiddle != false)
                    {
                        result = CollisionType.TopRight;
                        if (bottomright)
                        {
                            if (bottommiddle)
                            {
                                result = CollisionType.Right;
                            }
                        }
                    }
                    else if (topleft)
                    {
                        if (leftmiddle)
                        {
                            result = CollisionType.TopLeft;
                            if (bottomleft)
                            {
                                if (bottommiddle)
                                {
                                    result = CollisionType.Left;
                                }
                            }
                        }
                    }
                }
            }
            else if (bottommiddle)
            {
                // Bottom counterpart of the top branch and the last middle flag checked; with no
                // middle flag set, the result stays None.
                result = CollisionType.Bottom;

                if (!bottomright || !bottomleft)
                {
                    if (bottomright && rightmiddle != false)
                    {
                        result = CollisionType.BottomRight;
                        if (topright)
                        {
                            if (topmiddle)
                            {
                                result = CollisionType.Right;
                            }
                        }
                    }
                    else if (bottomleft)
                    {
                        if (leftmiddle)
                        {
                            result = CollisionType.BottomLeft;
                            if (topleft)
                            {
                                if (topmiddle)
                                {
                                    result = CollisionType.Left;
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Walks the sectors in enum order and takes the first two points where contact switches on
        /// or off; the last sector is also compared with the first, where the walk wraps around. It
        /// returns a line through the sample points of those sectors. The line stays (0,0)-(0,0)
        /// when no switch is found.
        /// </summary>
        public Line getImpactAngle(Dictionary<CollisionSector, bool> incBoundariesResults)
        {
            // The line uses sample points from CollisionSectorVector2, not screen positions.
            // incBoundariesResults must hold an entry for every sector before total, or the
            // indexer throws.
            Line result = new Line(Vector2.Zero, Vector2.Zero);

            // State of the first sector, kept for the wrap-around check at the last sector.
            bool firstBool = false;

            // State and sample point of the sector before the current one; both are set at i 0
            // before any comparison reads them.
            bool previousBool = false;
            Vector2 previousVec = Vector2.Zero;

            bool pointAFound = false;
            bool pointBFound = false;
            // CollisionSector.total is the count of sector entries, so it is skipped.
            for (int i = 0, j = (int)CollisionSector.total; i < j; i++)
            {
                CollisionSector key = (CollisionSector)i;
                if (key != CollisionSector.total)
                {
                    // The first sector only records its state, since it has no predecessor to
                    // compare with.
                    if (i == 0)
                    {
                        firstBool = incBoundariesResults[key];
                    }
                    else if (i == j - 1)
                    {
                        if (incBoundariesResults[key] != previousBool)
                        {
                            if (incBoundariesResults[key])
                            {
                                if (!pointAFound)
                                {
                                    result.PointA = CollisionSectorVector2[key.ToString()];
                                    pointAFound = true;
                                }
                                else if (!pointBFound)
                                {
                                    result.PointB = CollisionSectorVector2[key.ToString()];
                                    pointBFound = true;
                                }
                            }
                            else
                            {
                                if (!pointAFound)
                                {
                                    result.PointA = previousVec;
                                    pointAFound = true;
                                }
                                else if (!pointBFound)
                                {
                                    result.PointB = previousVec;
                                    pointBFound = true;
                                }
                            }
                        }
                        else if (incBoundariesResults[key] != firstBool)
                        {

                            if (incBoundariesResults[key])
                            {
                                if (!pointAFound)
                                {
                                    result.PointA = CollisionSectorVector2[key.ToString()];
                                    pointAFound = true;
                                }
                                else if (!pointBFound)
                                {
                                    result.PointB = CollisionSectorVector2[key.ToString()];
                                    pointBFound = true;
                                }
                            }
                            else
                            {
                                if (!pointAFound)
                                {
                                    result.PointA = previousVec;
                                    pointAFound = true;
                                }
                                else if (!pointBFound)
                                {
                                    result.PointB = previousVec;
                                    pointBFound = true;
                                }
                            }
                        }
                    }
                    else if (incBoundariesResults[key] != previousBool)
                    {
                        // A switch into contact takes the current sector's point, and a switch out
                        // of contact takes the previous sector's point, so both ends lie on
                        // sectors that were hit. Example: if only sectors 3 to 5 are hit, the rise
                        // at 3 gives point A at sector 3 and the fall at 6 gives point B at sector
                        // 5.
                        if (incBoundariesResults[key])
                        {
                            if (!pointAFound)
                            {
                                result.PointA = CollisionSectorVector2[key.ToString()];
                                pointAFound = true;
                            }
                            else if (!pointBFound)
                            {
                                result.PointB = CollisionSectorVector2[key.ToString()];
                                pointBFound = true;
                            }
                        }
                        else
                        {
                            if (!pointAFound)
                            {
                                result.PointA = previousVec;
                                pointAFound = true;
                            }
                            else if (!pointBFound)
                            {
                                result.PointB = previousVec;
                                pointBFound = true;
                            }
                        }
                    }

                    // Stops once both ends are set; later switches are ignored.
                    if(pointAFound)
                        if(pointBFound)
                            break;

                    // Updated after the checks, so the next sector compares against this one.
                    previousBool = incBoundariesResults[key];
                    previousVec = CollisionSectorVector2[key.ToString()];
                }
            }

            return result;
        }
        #endregion

        #region Nested Classes
        /// <summary>
        /// Two end points of a contact line; the fields are public and getImpactAngle sets them
        /// directly.
        /// </summary>
        public class Line
        {

            #region Fields
            public Vector2 PointA;
            public Vector2 PointB;
            #endregion

            #region Constructor
            public Line(Vector2 pointA, Vector2 pointB)
            {
                this.PointA = pointA;
                this.PointB = pointB;
            }
            #endregion

            #region Methods
            /// <summary>
            /// align lowest xy coord to pointA
            /// </summary>
            public void align()
            {
                //PointB.X < PointA.X - to the left side
                //PointA.X == PointB.X && PointB.Y < PointA.Y - directly on top
                if ((PointB.X < PointA.X) || ((PointA.X == PointB.X) && (PointB.Y < PointA.Y)))
                {
                    // Swaps so that point A is the left end, or the upper end when both share an
                    // X. Example: A (100,25) and B (50,125) become A (50,125) and B (100,25).
                    Vector2 temp = new Vector2(this.PointA.X, this.PointA.Y);
                    this.PointA = new Vector2(this.PointB.X, this.PointB.Y);
                    this.PointB = new Vector2(temp.X, temp.Y);
                }
            }
            #endregion
        }
        #endregion
    }
}
