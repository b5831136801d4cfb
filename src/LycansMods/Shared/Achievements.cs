using System.IO;
using BepInEx;
using BepInEx.Configuration;
using Fusion;

namespace LycansMods.Shared
{
    /// <summary>
    /// Statistiques de succès du joueur, gardées dans un fichier de configuration d'une partie à
    /// l'autre.
    /// </summary>
    public static class Achievements
    {
        private const string FileName = "lycans.achievements.cfg";

        /// <summary>
        /// Envoie l'opération à tous ; seul le joueur dont le joueur local est l'acteur l'applique.
        /// « inc » ajoute amount à la statistique.
        /// </summary>
        public static void ReportTo(PlayerController actor, string op, string stat, long amount)
        {
            if (actor != null)
            {
                Rpc_Report(actor.Runner, actor.Ref, op, stat, amount);
            }
        }

        [Rpc]
        private static void Rpc_Report(NetworkRunner runner, PlayerRef actor, string op, string stat, long amount)
        {
            if (runner.LocalPlayer != actor)
            {
                return;
            }
            if (op != "inc")
            {
                Log.Warning("[Achievements] Opération inconnue : " + op);
                return;
            }
            // Opened on each report, so what another mod wrote to the file is kept.
            ConfigFile file = new ConfigFile(Path.Combine(Paths.ConfigPath, FileName), false);
            ConfigEntry<long> entry = file.Bind("Stats", stat, 0L, "Statistique de succès.");
            entry.Value += amount;
            Log.Info("[Achievements] " + stat + " = " + entry.Value + ".");
        }
    }
}
