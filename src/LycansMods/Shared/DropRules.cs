using System;
using System.Collections.Generic;

namespace LycansMods.Shared
{
    /// <summary>
    /// Items qu'un mod déclare impossibles à lâcher. Partagé entre mods via le
    /// domaine applicatif : chacun y enregistre son propre prédicat.
    /// </summary>
    public static class DropRules
    {
        /// <summary>Clé du domaine applicatif d'où les mods lisent la règle.</summary>
        private const string Key = "lycans.mods.items.undroppable";

        /// <summary>
        /// Enregistre un prédicat partagé : les objets pour lesquels il renvoie
        /// true ne peuvent être lâchés.
        /// </summary>
        public static void RegisterUndroppable(Func<Item, bool> predicate)
        {
            if (predicate == null)
            {
                return;
            }
            // The list lives in AppDomain data, so every mod's own copy of this class shares it;
            // static fields would be separate per assembly. Data of another type under this key is
            // treated as absent and replaced.
            List<Func<Item, bool>> list =
                AppDomain.CurrentDomain.GetData(Key) as List<Func<Item, bool>>;
            if (list == null)
            {
                list = new List<Func<Item, bool>>();
                AppDomain.CurrentDomain.SetData(Key, list);
            }
            // Duplicates are not checked, so a predicate registered twice runs twice.
            list.Add(predicate);
        }

        /// <summary>True si un prédicat enregistré désigne cet objet.</summary>
        public static bool IsUndroppable(Item item)
        {
            List<Func<Item, bool>> list =
                AppDomain.CurrentDomain.GetData(Key) as List<Func<Item, bool>>;
            if (list == null)
            {
                return false;
            }
            // Predicates run in registration order and the first true wins. An exception thrown by
            // a predicate reaches the caller.
            foreach (Func<Item, bool> rule in list)
            {
                if (rule(item))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
