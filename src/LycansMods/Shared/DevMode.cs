using BepInEx;

namespace LycansMods.Shared
{
    /// <summary>
    /// Mode dev : un mod au statut « test » ne tourne que si le joueur l'a activé dans le fichier
    /// de configuration du mod.
    /// </summary>
    public static class DevMode
    {
        /// <summary>
        /// True si le mod peut tourner ; sinon dit pourquoi dans le journal, désactive le plug-in
        /// et renvoie false.
        /// </summary>
        public static bool Guard(BaseUnityPlugin plugin, string name, string status)
        {
            if (status != "test")
            {
                return true;
            }
            // Bound in the mod's own file, so the user finds there the line to change.
            if (plugin.Config.Bind("Dev", "ModeDev", false, "Lance les mods au statut « test ».").Value)
            {
                return true;
            }
            Log.Warning("[DevMode] " + name + " est en test : mettre ModeDev = true dans " + plugin.Config.ConfigFilePath + " pour le lancer.");
            plugin.enabled = false;
            return false;
        }
    }
}
