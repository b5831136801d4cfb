/*
 * Plays whole searches with Alice as the searcher and Bob as the target, through Session scripts.
 * They check the prompt, the progress screen, the sound, the item transfer, toasts, stats and the
 * log. Other cases cover searches that end with nothing taken, completion requests the host must
 * refuse, a lobby change in the middle of a search, and corpse searches.
 */
using System.Linq;
using LycansMods.Example;
using LycansMods.Shared;
using UnityEngine;
using Xunit;

namespace SearchItem.Tests
{
    public sealed class SearchTests : HostTest
    {
        [Fact]
        public void AFullSearchTakesBobsPotionAndDropsAlicesBulletAtHerFeet()
        {
            Session s = Play("give Alice bullet", "give Bob potion", "aim Bob", "wait 0.1");
            Assert.Equal("SEARCH_UI_START K", s.Game.gameUI.Prompt);
            // After 1.5 seconds of a three-second search, the progress reads 48 or 49 % rather
            // than exactly 50.
            Run(s, "press K", "wait 1.5");
            Assert.Equal(new[] { "?", "Search", "Stand still" }, StandIn.Screen.Take(3));
            Assert.Matches("^4[89] %$", StandIn.Screen[3]);
            Assert.StartsWith("LOOT", GameManager.LastSound);
            // Another 1.6 seconds carries past the end of the search, so the potion goes to Alice
            // and her bullet is dropped where she stands.
            Run(s, "wait 1.6");
            Assert.Equal("Potion (Speed)", Session.Describe(s.Players["Alice"].Item));
            Assert.Null(s.Players["Bob"].Item);
            Item dropped = Assert.Single(s.Ground());
            Assert.IsType<BulletItem>(dropped);
            Assert.Equal(s.Players["Alice"].transform.position, dropped.transform.position);
            Assert.Equal(new[] { "Item stolen!" }, StandIn.Screen);
            Assert.Contains("items_stolen = 1", Stats);
            Assert.Contains("Alice vole l'objet de Bob.", Output.ToString());
        }

        [Theory]
        [InlineData("This item can't be taken", "give Bob potion", "aim Bob", "press K", "wait 1", "use Bob", "wait 2.5")]
        [InlineData("Nothing to take", "aim Bob", "press K", "wait 3.2")]
        [InlineData(null, "give Bob potion", "aim Bob", "press K", "wait 1", "move Alice 0.6 0", "wait 2.5")]
        public void ASearchTakesNothingWhenTheItemIsInUseTheHandsAreEmptyOrTheSearcherMoves(string toast, params string[] script)
        {
            // Each script starts a search and then breaks it: Bob uses his potion, Bob holds
            // nothing, or Alice moves 0.6 away. Only the first two show a toast.
            Session s = Play(script);
            Assert.Null(s.Players["Alice"].Item);
            Assert.Equal(toast == null ? new string[0] : new[] { toast }, StandIn.Screen);
        }

        [Fact]
        public void TheHostIgnoresACompletionWithNoStartOrTooEarly()
        {
            Session s = Play("give Bob potion");
            PlayerController alice = s.Players["Alice"], bob = s.Players["Bob"];
            // A completion sent before any search has started must be ignored.
            ActionRequests.Request("search-item.complete", alice, bob.Index, Vector3.zero);
            Run(s, "aim Bob", "press K", "wait 1");
            // One second into a three-second search this request comes too early and must not hand
            // over the potion.
            ActionRequests.Request("search-item.complete", alice, bob.Index, Vector3.zero);
            Run(s, "wait 2.5");
            Assert.IsType<Potion>(bob.Item);
        }

        [Fact]
        public void EnteringTheLobbyDropsTheSearchOnBothSides()
        {
            Session s = Play("give Bob potion", "aim Bob", "press K", "wait 1", "state lobby", "wait 0.1", "state playing", "wait 2.5");
            // A completion sent after the trip to the lobby finds no search on the host, so Bob
            // keeps the potion and no toast appears.
            ActionRequests.Request("search-item.complete", s.Players["Alice"], s.Players["Bob"].Index, Vector3.zero);
            Assert.IsType<Potion>(s.Players["Bob"].Item);
            Assert.Empty(StandIn.Screen);
        }

        [Fact]
        public void ACorpseIsSearchedWhileTheSettingAllowsIt()
        {
            // With the corpse setting left on, a dead Bob is searched like a live one, and the
            // loot counts toward the corpse stat.
            Session s = Play("give Bob potion", "set Bob dead on", "aim Bob", "press K", "wait 3.2");
            Assert.IsType<Potion>(s.Players["Alice"].Item);
            Assert.Contains("corpses_looted = 1", Stats);
        }
    }
}
