/*
 * Loads the plugin the way BepInEx would, on a fresh scene's manager object, and checks both sides
 * of the dev-mode gate. With dev mode on, the plugin must write its settings, use French
 * translations and register three panel fields. With dev mode off, it must disable itself, say how
 * to turn it on, and leave the settings and the panel untouched.
 */
using System.IO;
using LycansMod.SearchItem;
using LycansMods.Shared;
using UnityEngine;
using Xunit;

namespace SearchItem.Tests
{
    public sealed class LoadTests : HostTest
    {
        private static Plugin Load()
        {
            StandIn.Clear();
            return new GameObject("BepInEx_Manager").AddComponent<Plugin>();
        }

        [Fact]
        public void WithDevModeOnThePluginLoadsItsSettingsTranslationsAndPanelEntry()
        {
            Application.systemLanguage = SystemLanguage.French;
            Load();
            foreach (string setting in new[] { "Active = true", "Touche = K", "DureeSecondes = 3", "DistanceMax = 2", "Cadavres = true" })
            {
                Assert.Contains(setting, File.ReadAllText(ConfigPath));
            }
            Assert.Equal("Fouille", Translations.Get("SEARCH_UI_TITLE"));
            Assert.Contains(ModConfigRegistry.Mods, mod => mod.Name == Plugin.Name && mod.Fields.Count == 3);
        }

        [Fact]
        public void WithDevModeOffThePluginSaysWhyAndTurnsItselfOff()
        {
            // Deleting the file removes the ModeDev flag that the base class wrote.
            File.Delete(ConfigPath);
            ModConfigRegistry.Mods.Clear();
            Assert.False(Load().enabled);
            Assert.Contains("mettre ModeDev = true dans " + ConfigPath, Output.ToString());
            Assert.DoesNotContain("Touche", File.ReadAllText(ConfigPath));
            Assert.Empty(ModConfigRegistry.Mods);
        }
    }
}
