namespace BallDrop
{
    /// <summary>
    /// The 16 boundary sectors, in order around the boundary clockwise from the top left corner,
    /// as Collision.getImpactAngle walks them; total is their count.
    /// </summary>
    public enum CollisionSector
    {
        topleft,
        topa,
        topb,
        topc,
        topright,
        righta,
        rightb,
        rightc,
        bottomright,
        bottomc,
        bottomb,
        bottoma,
        bottomleft,
        leftc,
        leftb,
        lefta,
        total
    }
}
