/*
 * Checks the shared helper classes outside a full search: loading models from embedded resources,
 * dropping held items, the chain of undroppable rules, the visual helpers and world text. Each
 * test builds its scene through Session scripts or direct calls, then checks meshes, ground items,
 * layers or the captured console output.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using BepInEx.Logging;
using LycansMods.Example;
using LycansMods.Shared;
using UnityEngine;
using UnityEngine.Rendering;
using Xunit;

namespace SearchItem.Tests
{
    public sealed class LibraryTests : HostTest
    {
        [Fact]
        public void ItemModelsReadsTheShippedModelAndLogsABadHeaderOnce()
        {
            // The shipped model is a cube: 8 corners, and 12 triangles of 3 indices each give 36,
            // few enough to fit 16-bit indices.
            Mesh mesh = ItemModels.Build(typeof(Session).Assembly, "cube", "Cube", 1f, 0f, 0f).GetComponentsInChildren<MeshFilter>(true)[0].sharedMesh;
            Assert.Equal(8, mesh.vertices.Length);
            Assert.Equal(36, mesh.triangles.Length);
            Assert.Equal(IndexFormat.UInt16, mesh.indexFormat);
            // From here on logging goes through a real log source, so the failed loads below reach
            // the captured console.
            Log.Use(new ManualLogSource("test"));
            Assert.Null(ItemModels.Build(typeof(LibraryTests).Assembly, "bad", "Bad", 1f, 0f, 0f));
            // Loading the same bad model twice must still log its error only once, which the match
            // count checks.
            Assert.Null(ItemModels.Build(typeof(LibraryTests).Assembly, "bad", "Bad", 1f, 0f, 0f));
            Assert.Single(Regex.Matches(Output.ToString(), "« bad » illisible : format inconnu"));
        }

        [Fact]
        public void DropHeldDropsTheSameKindOfItemAndNothingWithEmptyHandsOrOnAClient()
        {
            // Each of the four players holds a different kind of item; their descriptions are
            // taken before the drop so they can be compared with what lands on the ground.
            Session s = Play("craft gem", "give Alice gem", "give Bob potion", "give Carl item");
            string[] held = s.Players.Values.Select(p => Session.Describe(p.Item)).ToArray();
            Assert.All(s.Players.Values, p => Assert.True(ItemHands.DropHeld(p)));
            Assert.Equal(held.OrderBy(d => d), s.Ground().Select(Session.Describe).OrderBy(d => d));
            // Alice's hands are empty after the drop, so a second drop returns false.
            Assert.False(ItemHands.DropHeld(s.Players["Alice"]));
            s.Run("give Alice bullet");
            // Once the runner is no longer the server, not even a held bullet is dropped.
            s.Runner.IsServer = false;
            Assert.False(ItemHands.DropHeld(s.Players["Alice"]));
        }

        [Fact]
        public void DropRulesStopAtTheFirstRuleThatHolds()
        {
            Session s = Play("give Alice bullet", "give Bob potion");
            int asked = 0;
            DropRules.RegisterUndroppable(item => item is BulletItem);
            // This rule counts its calls and never holds, so asked shows whether the chain reached
            // it: Alice's bullet stops at the first rule, and Bob's potion goes on to this one.
            DropRules.RegisterUndroppable(item => ++asked < 0);
            try
            {
                Assert.True(DropRules.IsUndroppable(s.Players["Alice"].Item));
                Assert.Equal(0, asked);
                Assert.False(DropRules.IsUndroppable(s.Players["Bob"].Item));
                Assert.Equal(1, asked);
            }
            finally
            {
                // The registered rules are cleared through this AppDomain entry so they do not
                // carry into later tests.
                AppDomain.CurrentDomain.SetData("lycans.mods.items.undroppable", null);
            }
        }

        [Fact]
        public void ItemVisualsClampsSegmentsAndMakesTargetsInteractable()
        {
            Vector2 a = new Vector2(0f, 0f), b = new Vector2(1f, 0f);
            // With a and b one unit apart, inputs 0.5 and 0.2 give 0.2, and the out-of-range
            // inputs 2 and -1 both give 1, each checked to five decimals.
            Assert.Equal(0.2f, ItemVisuals.Segment(0.5f, 0.2f, a, b), 5);
            Assert.Equal(1f, ItemVisuals.Segment(2f, 0f, a, b), 5);
            Assert.Equal(1f, ItemVisuals.Segment(-1f, 0f, a, b), 5);
            GameObject go = ItemVisuals.Build("x", new ItemVisuals.Part(PrimitiveType.Cube, Vector3.zero, Vector3.one, Color.white));
            ItemVisuals.MakeTargetable(go, 0.5f);
            // Every child, not just the root, must be on the Interactable layer, and the added
            // sphere collider must be a trigger.
            Assert.All(go.GetComponentsInChildren<Transform>(true), t => Assert.Equal(LayerMask.NameToLayer("Interactable"), t.gameObject.layer));
            Assert.True(go.GetComponent<SphereCollider>().isTrigger);
        }

        [Fact]
        public void WorldTextGivesNullWhenNoFontCanBeFound()
        {
            // Clearing the scene destroys every asset too, so WorldText has no font to find.
            StandIn.Clear();
            Assert.Null(WorldText.Create(new GameObject("Parent").transform, Vector3.zero, 1f, Color.white, "x"));
        }
    }
}
