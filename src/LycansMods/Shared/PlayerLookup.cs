using UnityEngine;

namespace LycansMods.Shared
{
    /// <summary>
    /// Retrouve un joueur de la partie.
    /// </summary>
    public static class PlayerLookup
    {
        /// <summary>Le joueur de cet index, ou null.</summary>
        public static PlayerController ByIndex(int index)
        {
            foreach (PlayerController player in Object.FindObjectsOfType<PlayerController>())
            {
                if (player.Index == index)
                {
                    return player;
                }
            }
            return null;
        }
    }
}
