using System;
using System.Collections.Generic;
using UnityEngine;

namespace LycansMods.Shared
{
    /// <summary>
    /// Textes des mods dans la langue du joueur.
    /// </summary>
    public static class Translations
    {
        /// <summary>Languages in the order Add takes them; English, at index 1, is the fallback.</summary>
        private static readonly SystemLanguage[] Languages =
        {
            SystemLanguage.French, SystemLanguage.English, SystemLanguage.German,
            SystemLanguage.Spanish, SystemLanguage.Turkish, SystemLanguage.Italian,
        };

        private static readonly Dictionary<string, string[]> Texts = new Dictionary<string, string[]>();

        /// <summary>Enregistre les textes d'une clé ; une clé déjà connue est remplacée.</summary>
        public static void Add(string key, string fr, string en, string de, string es, string tr, string it)
        {
            Texts[key] = new[] { fr, en, de, es, tr, it };
        }

        /// <summary>
        /// Le texte dans la langue du joueur, l'anglais quand cette langue n'en a pas, la clé
        /// elle-même quand elle est inconnue.
        /// </summary>
        public static string Get(string key)
        {
            if (!Texts.TryGetValue(key, out string[] texts))
            {
                return key;
            }
            int index = Array.IndexOf(Languages, Application.systemLanguage);
            return index >= 0 && !string.IsNullOrEmpty(texts[index]) ? texts[index] : texts[1];
        }
    }
}
