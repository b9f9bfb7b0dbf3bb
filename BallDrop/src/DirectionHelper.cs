/*
 * Classifies a velocity as one of eight compass directions or None, and counts how often each side
 * name appears in a contact-region string. The four axis tests are independent, and each one reads
 * the shared static buffer. GetDirection checks the vertical axis first and then refines the
 * result with the horizontal one. Changing buffer therefore shifts every classification at once.
 */
using System;
using Microsoft.Xna.Framework;

namespace BallDrop
{
    public static class DirectionHelper
    {
        /// <summary>
        /// This is a dead zone in velocity units. A component must be strictly beyond plus or minus
        /// this value to count, so an X of exactly -50 is not going left. It is public and mutable,
        /// so any change affects every caller.
        /// </summary>
        public static int buffer = 50;

        public static bool IsGoingLeft(Vector2 velocity)
        {
            bool isGoingLeft = false;
            if (velocity.X < -buffer)
            {
                isGoingLeft = true;
            }
            return isGoingLeft;
        }

        public static bool IsGoingRight(Vector2 velocity)
        {
            bool isGoingRight = false;
            if (velocity.X > buffer)
            {
                isGoingRight = true;
            }
            return isGoingRight;
        }

        public static bool IsGoingUp(Vector2 velocity)
        {
            bool isGoingUp = false;
            // Up is negative Y here, and down is positive Y.
            if (velocity.Y < -buffer)
            {
                isGoingUp = true;
            }
            return isGoingUp;
        }

        public static bool IsGoingDown(Vector2 velocity)
        {
            bool isGoingDown = false;
            if (velocity.Y > buffer)
            {
                isGoingDown = true;
            }
            return isGoingDown;
        }

        public static Direction GetDirection(Vector2 velocity)
        {
            // The vertical axis takes priority. (80, -60) gives UpRight. (80, -10) is neither up
            // nor down, so it falls through to the horizontal checks and gives Right. Both
            // components inside the buffer give None.
            Direction direction = Direction.None;
            if (IsGoingUp(velocity))
            {
                direction = Direction.Up;
                if (IsGoingLeft(velocity))
                {
                    direction = Direction.UpLeft;
                }
                else if (IsGoingRight(velocity))
                {
                    direction = Direction.UpRight;
                }
            }
            else if (IsGoingDown(velocity))
            {
                direction = Direction.Down;
                if (IsGoingLeft(velocity))
                {
                    direction = Direction.DownLeft;
                }
                else if (IsGoingRight(velocity))
                {
                    direction = Direction.DownRight;
                }
            }
            else if (IsGoingLeft(velocity))
            {
                direction = Direction.Left;
            }
            else if (IsGoingRight(velocity))
            {
                direction = Direction.Right;
            }
            return direction;
        }

        /// <summary>
        /// Each count is how much the string shrinks when every copy of the word is removed,
        /// divided by the word's length. For "topleft;top", top is (11 - 5) / 3 = 2. Matching is by
        /// case-sensitive substring, and a null string throws on Length.
        /// </summary>
        public static void GetCollisionSideCounts(string contactRegions, out int top, out int bottom, out int left, out int right)
        {
            top = (contactRegions.Length - contactRegions.Replace("top", "").Length) / "top".Length;
            left = (contactRegions.Length - contactRegions.Replace("left", "").Length) / "left".Length;
            right = (contactRegions.Length - contactRegions.Replace("right", "").Length) / "right".Length;
            bottom = (contactRegions.Length - contactRegions.Replace("bottom", "").Length) / "bottom".Length;
        }
    }
}
