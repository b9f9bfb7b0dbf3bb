/*
 * Names the four states of a screen: coming on, active, going off and hidden.
 */
namespace BallDrop
{
    public enum ScreenState
    {
        TransitionOn,
        Active,
        TransitionOff,
        Hidden
    }
}
