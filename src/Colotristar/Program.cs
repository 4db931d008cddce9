/*
 * Entry point: creates the game, runs it, and disposes it once Run returns.
 */
namespace Colotristar
{
    internal static class Program
    {
        static void Main(string[] args)
        {
            using (var game = new GameClass())
            {
                game.Run();
            }
        }
    }
}
