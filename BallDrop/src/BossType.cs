/*
 * Lists the five boss kinds, from Forest through to Future.
 */
namespace BallDrop
{
    public enum BossType
    {
        Forest,
        Cloud,
        Medieval,
        Roman,
        Future
    }
}
