// Stand-in for gamepads: starts the real game as its Program.Main does, with two virtual
// controllers, pads One and Two, that follow the keyboard.
using Colotristar;

namespace VirtualPads
{
    static class Program
    {
        static void Main(string[] args)
        {
            using (var game = new GameClass())
            {
                game.Components.Add(new VirtualPads(game, 2, true));
                game.Run();
            }
        }
    }
}
