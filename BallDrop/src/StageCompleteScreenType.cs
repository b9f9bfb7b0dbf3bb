/*
 * Tells apart the three cases a stage-complete screen can be shown for.
 */
namespace BallDrop
{
    public enum StageCompleteScreenType
    {
        StageComplete,
        Death,
        NoBoosts
    }
}
