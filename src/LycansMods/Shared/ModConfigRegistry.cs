using System;
using System.Collections.Generic;

namespace LycansMods.Shared
{
    /// <summary>
    /// Réglages que chaque mod montre dans le panneau des mods.
    /// </summary>
    public static class ModConfigRegistry
    {
        /// <summary>Mods in registration order.</summary>
        public static readonly List<Mod> Mods = new List<Mod>();

        /// <summary>Enregistre un mod et son interrupteur ; un mod du même nom est remplacé.</summary>
        public static Mod RegisterMod(string name, Func<bool> isEnabled, Action<bool> setEnabled)
        {
            Mods.RemoveAll(m => m.Name == name);
            Mod mod = new Mod(name, isEnabled, setEnabled);
            Mods.Add(mod);
            return mod;
        }

        /// <summary>
        /// L'entrée d'un mod ; chaque méthode la remplit et la renvoie.
        /// </summary>
        public sealed class Mod
        {
            public readonly string Name;
            public readonly Func<bool> IsEnabled;
            public readonly Action<bool> SetEnabled;
            public readonly List<Field> Fields = new List<Field>();
            public string ChapterId, Summary, WikiFr, WikiEn;

            internal Mod(string name, Func<bool> isEnabled, Action<bool> setEnabled)
            {
                Name = name;
                IsEnabled = isEnabled;
                SetEnabled = setEnabled;
            }

            public Mod Chapter(string id, string summary)
            {
                ChapterId = id;
                Summary = summary;
                return this;
            }

            public Mod Wiki(string fr, string en)
            {
                WikiFr = fr;
                WikiEn = en;
                return this;
            }

            public Mod AddFloat(string label, Func<float> get, Action<float> set, float min, float max)
            {
                Fields.Add(new Field(ModConfigFieldType.Float, label, () => get(), v => set((float)v), min, max));
                return this;
            }

            public Mod AddBool(string label, Func<bool> get, Action<bool> set)
            {
                Fields.Add(new Field(ModConfigFieldType.Bool, label, () => get(), v => set((bool)v), 0f, 1f));
                return this;
            }
        }

        /// <summary>
        /// Un réglage : son type, son libellé, sa lecture, son écriture et ses bornes.
        /// </summary>
        public sealed class Field
        {
            public readonly ModConfigFieldType Type;
            public readonly string Label;
            public readonly Func<object> Get;
            public readonly Action<object> Set;
            public readonly float Min, Max;

            internal Field(ModConfigFieldType type, string label, Func<object> get, Action<object> set, float min, float max)
            {
                Type = type;
                Label = label;
                Get = get;
                Set = set;
                Min = min;
                Max = max;
            }
        }
    }
}
