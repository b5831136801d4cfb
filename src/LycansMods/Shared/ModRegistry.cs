using System.Collections.Generic;

namespace LycansMods.Shared
{
    /// <summary>
    /// Fonctionnalités qu'ajoute chaque mod chargé.
    /// </summary>
    public static class ModRegistry
    {
        private static readonly Dictionary<string, List<string>> Features = new Dictionary<string, List<string>>();

        /// <summary>Note qu'un mod ajoute une fonctionnalité, une seule fois, et le journalise.</summary>
        public static void Register(string guid, string feature)
        {
            if (!Features.TryGetValue(guid, out List<string> features))
            {
                features = new List<string>();
                Features[guid] = features;
            }
            if (features.Contains(feature))
            {
                return;
            }
            features.Add(feature);
            Log.Info("[ModRegistry] " + guid + " ajoute " + feature + ".");
        }
    }
}
