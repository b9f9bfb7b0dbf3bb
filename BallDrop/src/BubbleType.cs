/*
 * Lists three bubble kinds: Top2, Middle and Bottom.
 */
namespace BallDrop
{
    public enum BubbleType
    {
        Top2,
        Middle,
        Bottom
    }
}
