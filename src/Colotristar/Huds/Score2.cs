namespace Colotristar.Huds
{
    /// <summary>
    /// Player 2's score and time left, on the right half. GameClass draws it only in a duel.
    /// </summary>
    class Score2 : Score
    {
        public Score2(ITextWriter textWriter)
            : base(textWriter)
        {
        }

        public override void Draw()
        {
            DrawScore(1280f - 30f - Width, GameClass.Score2, GameClass.DualTimeLeft2);
        }
    }
}
