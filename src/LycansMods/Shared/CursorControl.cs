using System.Collections.Generic;
using UnityEngine;

namespace LycansMods.Shared
{
    /// <summary>
    /// Panneaux ouverts des mods : tant qu'il y en a un, le curseur est visible et libre.
    /// </summary>
    public static class CursorControl
    {
        private static readonly HashSet<string> Open = new HashSet<string>();

        public static bool AnyPanelOpen
        {
            get { return Open.Count > 0; }
        }

        /// <summary>Note qu'un panneau s'ouvre ou se ferme, et règle le curseur en conséquence.</summary>
        public static void SetOpen(string panel, bool open)
        {
            if (open)
            {
                Open.Add(panel);
            }
            else
            {
                Open.Remove(panel);
            }
            Cursor.visible = AnyPanelOpen;
            Cursor.lockState = AnyPanelOpen ? CursorLockMode.None : CursorLockMode.Locked;
        }
    }
}
