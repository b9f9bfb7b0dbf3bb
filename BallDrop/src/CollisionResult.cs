/*
 * Plain record that collide stores for each character it hit: that character's velocity (the
 * mover's bounce, negated), the ';'-separated names of the touched sectors, the side or corner
 * type, and the box of shared solid pixels in the mover's local coordinates.
 */
using System;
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
    public class CollisionResult
    {
        public Vector2 Velocity = Vector2.Zero;
        public String ContactRegions = "";
        public int minX;
        public int minY;
        public int maxX;
        public int maxY;
        public CollisionType collisionType;

        public CollisionResult(Vector2 velocity, String contactRegions, int minX, int minY, int maxX, int maxY,CollisionType type)
        {
            this.Velocity = velocity;
            this.ContactRegions = contactRegions;
            collisionType = type;
            this.minX = minX;
            this.maxX = maxX;
            this.minY = minY;
            this.maxY = maxY;
            this.collisionType = type;
        }
    }
}
