/*
 * Names a contact side or corner, with None meaning no collision.
 */
namespace BallDrop
{
    public enum CollisionType
    {
        None,
        Top,
        Bottom,
        Left,
        Right,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight
    }
}
