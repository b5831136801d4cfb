using BepInEx.Logging;

namespace LycansMods.Shared
{
    /// <summary>
    /// Journal des fichiers partagés : écrit dans la source de log du mod qui l'a branché.
    /// </summary>
    public static class Log
    {
        private static ManualLogSource _source;

        /// <summary>Branche le journal sur la source du mod.</summary>
        public static void Use(ManualLogSource source)
        {
            _source = source;
        }

        public static void Info(string message)
        {
            _source?.LogInfo(message);
        }

        public static void Warning(string message)
        {
            _source?.LogWarning(message);
        }

        public static void Error(string message)
        {
            _source?.LogError(message);
        }
    }
}
