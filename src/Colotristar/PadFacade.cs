using Velvevo;

namespace Colotristar
{
    /// <summary>
    /// The pads that play: the one that ended the intro, and player 2's in a duel. Both are null
    /// until chosen.
    /// </summary>
    public static class PadFacade
    {
        public static GameInput.PadState PrimaryPad = null;
        public static GameInput.PadState SecondaryPad = null;
    }
}
