namespace LycansMods.Shared
{
    /// <summary>
    /// Ce que voit une offre : le joueur local, le joueur qu'il vise et la distance qui les sépare.
    /// </summary>
    public sealed class PlayerTargetContext
    {
        public PlayerController Player;

        public PlayerController Target;

        /// <summary>In metres, between the two players' positions.</summary>
        public float Distance;
    }
}
