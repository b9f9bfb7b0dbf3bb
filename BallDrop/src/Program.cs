/*
 * Creates the game, runs its loop, and disposes it when the loop ends.
 */
namespace BallDrop
{
    static class Program
    {
        static void Main(string[] args)
        {
            using (BallDrop game = new BallDrop())
            {
                game.Run();
            }
        }
    }
}
