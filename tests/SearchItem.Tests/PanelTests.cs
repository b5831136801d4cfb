/*
 * Checks how the F8 settings panel affects searching. A click on its corpse toggle must be saved
 * and must then block corpse searches. While the panel is open, the cursor is freed and K does
 * nothing.
 */
using System.IO;
using LycansMods.Example;
using UnityEngine;
using Xunit;

namespace SearchItem.Tests
{
    public sealed class PanelTests : HostTest
    {
        [Fact]
        public void AClickOnThePanelsCorpseToggleSavesItAndStopsCorpseSearches()
        {
            // The click is queued in one frame and handled in the next, so the second wait is what
            // shows the toggle off.
            Session s = Play("press F8", "wait 0.1", "click Autoriser les cadavres", "wait 0.1");
            Assert.Contains("[ ] Autoriser les cadavres", StandIn.Screen);
            Assert.Contains("Cadavres = false", File.ReadAllText(ConfigPath));
            Run(s, "press F8", "give Bob potion", "set Bob dead on", "aim Bob", "wait 0.1", "press K", "wait 3.2");
            Assert.Null(s.Game.gameUI.Prompt);
            Assert.IsType<Potion>(s.Players["Bob"].Item);
        }

        [Fact]
        public void AnOpenPanelFreesTheCursorAndKeepsKFromStartingASearch()
        {
            Session s = Play("give Bob potion", "aim Bob", "press F8", "wait 0.1", "press K", "wait 3.2");
            Assert.True(Cursor.visible);
            Assert.Equal(CursorLockMode.None, Cursor.lockState);
            Assert.IsType<Potion>(s.Players["Bob"].Item);
        }
    }
}
