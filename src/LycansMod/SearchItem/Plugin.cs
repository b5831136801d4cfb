/*
 * Lets a living non-wolf player search another player or a corpse and take the item in their hand.
 * On the searcher's client, Offer shows a prompt while a valid player is targeted. Update starts a
 * search on the key press through TryBegin and cancels it whenever the conditions break. Once the
 * configured duration has passed, it asks the host to complete the search. On the host,
 * ServerStart records each search in Started, and ServerComplete checks that record before
 * Transfer moves the item and the result is broadcast. OnResult then shows a toast only on the
 * searcher's own client.
 */
using System;
using System.Collections.Generic;
using BepInEx;
using BepInEx.Configuration;
using Fusion;
using LycansMods.Shared;
using Managers;
using UnityEngine;

namespace LycansMod.SearchItem
{
    [BepInPlugin(Guid, Name, Version)]
    public sealed class Plugin : BaseUnityPlugin
    {
        public const string Guid = "lycans.search-item";
        public const string Name = "Lycans Search Item";
        public const string Version = "1.0.0";
        public const string Status = "test";

        private const string StartAction = "search-item.start";
        private const string CompleteAction = "search-item.complete";
        private const string ResultAction = "search-item.result";
        private const int OfferPriority = 80;
        /// <summary>
        /// These codes travel in the int slot of ResultAction. OnResult treats any value other than
        /// 1 or 2 as empty.
        /// </summary>
        private const int ResultEmpty = 0, ResultStolen = 1, ResultRefused = 2;
        /// <summary>
        /// Locally, this is how far the searcher may drift from the start position. On the host, it
        /// is also the slack added to Range in CanSearch.
        /// </summary>
        private const float MoveTolerance = 0.5f;
        /// <summary>
        /// The host accepts a completion this early. With Duration 3, a completion arriving 2.6 s
        /// after the start passes, but one at 2.4 s is dropped.
        /// </summary>
        private const float TimingTolerance = 0.5f;

        private static ConfigEntry<bool> _enabled;
        private static ConfigEntry<KeyCode> _key;
        private static ConfigEntry<float> _duration;
        private static ConfigEntry<float> _range;
        private static ConfigEntry<bool> _allowDead;

        /// <summary>
        /// This is host-side state keyed by the searcher's player index, so each actor has at most
        /// one pending search, and a new start overwrites the old one.
        /// </summary>
        private static readonly Dictionary<int, HostSearch> Started = new Dictionary<int, HostSearch>();
        /// <summary>
        /// Local searcher state: -1 means no target, and _running is what tells Update which branch
        /// to take.
        /// </summary>
        private static int _targetIndex = -1;
        private static float _startedAt;
        private static Vector3 _startPosition;
        private static bool _running;

        private static bool Enabled { get { return _enabled != null && _enabled.Value; } }
        /// <summary>
        /// The setting is clamped to 0.5–30 s, so a configured 45 becomes 30. It falls back to 3
        /// when the entry was never bound.
        /// </summary>
        private static float Duration { get { return _duration == null ? 3f : Mathf.Clamp(_duration.Value, 0.5f, 30f); } }
        private static float Range { get { return _range == null ? 2.0f : Mathf.Clamp(_range.Value, 1f, 5f); } }

        private sealed class HostSearch
        {
            public int Target;
            public float At;
        }

        private void Awake()
        {
            Log.Use(Logger);
            // When the guard refuses, nothing is bound or registered, so Enabled stays false and
            // Update returns at once.
            if (!DevMode.Guard(this, Name, Status)) return;

            _enabled = Config.Bind("Général", "Active", true, "Active la fouille et le vol d'objet.");
            _key = Config.Bind("Général", "Touche", KeyCode.K, "Fouiller la cible visée.");
            _duration = Config.Bind("Fouille", "DureeSecondes", 3f, "Durée nécessaire pour fouiller.");
            _range = Config.Bind("Fouille", "DistanceMax", 2.0f, "Distance maximale entre le fouilleur et la cible.");
            _allowDead = Config.Bind("Fouille", "Cadavres", true, "Autorise la fouille des cadavres.");

            Translations.Add("SEARCH_UI_START", "{1} : fouiller", "{1}: search", "{1}: durchsuchen", "{1}: registrar", "{1}: ara", "{1}: perquisisci");
            Translations.Add("SEARCH_UI_TITLE", "Fouille", "Search", "Durchsuchung", "Registro", "Arama", "Perquisizione");
            Translations.Add("SEARCH_UI_HINT", "Ne bouge pas", "Stand still", "Nicht bewegen", "No te muevas", "Kımıldama", "Non muoverti");
            Translations.Add("SEARCH_UI_EMPTY", "Rien à prendre", "Nothing to take", "Nichts zu holen", "Nada que coger", "Alınacak bir şey yok", "Niente da prendere");
            Translations.Add("SEARCH_UI_STOLEN", "Objet volé !", "Item stolen!", "Gegenstand gestohlen!", "¡Objeto robado!", "Eşya çalındı!", "Oggetto rubato!");
            Translations.Add("SEARCH_UI_REFUSED", "Impossible de prendre cet objet", "This item can't be taken", "Dieser Gegenstand lässt sich nicht nehmen", "No se puede coger este objeto", "Bu eşya alınamaz", "Impossibile prendere questo oggetto");

            ModRegistry.Register(Guid, "action:search-item");
            ModConfigRegistry.RegisterMod(Name, () => _enabled.Value, v => _enabled.Value = v)
                .Chapter("items", "Fouiller un joueur vivant ou un cadavre et voler l'objet qu'il tient.")
                .Wiki("<b>Action</b> · Vise un joueur et appuie sur la touche configurée (K par défaut), puis reste immobile jusqu'à la fin de la fouille. Elle est annulée si tu bouges, si la cible s'éloigne ou si tu meurs. À la fin, l'objet tenu passe dans ta main ; celui que tu tenais tombe à tes pieds. Un objet en cours d'utilisation ne peut pas être volé.",
                    "<b>Action</b> · Aim at a player, press the configured key (K by default) and stand still until the search ends. It is cancelled if you move, if the target walks away or if you die. At the end the held item goes to your hand; the one you were holding drops at your feet. An item being used can't be stolen.")
                .AddFloat("Durée de fouille (s)", () => _duration.Value, v => _duration.Value = v, 0.5f, 30f)
                .AddFloat("Distance maximale (m)", () => _range.Value, v => _range.Value = v, 1f, 5f)
                .AddBool("Autoriser les cadavres", () => _allowDead.Value, v => _allowDead.Value = v);
            ModConfigPanel.EnsureInstalled();

            PlayerTargetRules.Offer(OfferPriority, Name, Offer);

            // The Vector3 argument is unused in all three handlers. For ResultAction, the int slot
            // carries the result code rather than a target index.
            ActionRequests.Register(StartAction, (PlayerController actor, int targetIndex, Vector3 _) => ServerStart(actor, targetIndex));
            ActionRequests.Register(CompleteAction, (PlayerController actor, int targetIndex, Vector3 _) => ServerComplete(actor, targetIndex));
            ActionRequests.Register(ResultAction, (PlayerController actor, int result, Vector3 _) => OnResult(actor, result));
            // Both the lobby and game exit clear local progress and host records, so no pending
            // search carries into the next game.
            GameStateRules.AfterEnter(GameState.EGameState.Lobbing, 180, Name, _ => ResetAll());
            GameStateRules.AfterEnter(GameState.EGameState.ExitingGame, 180, Name, _ => ResetAll());
            Logger.LogInfo(Name + " " + Version + " chargé.");
        }

        private static bool CanTarget(PlayerController actor, PlayerController target)
        {
            // The searcher must be alive and not a wolf, and the target must be another player. A
            // dead target qualifies only when corpses are allowed.
            return actor != null && target != null && target != actor && !actor.IsDead && !actor.IsWolf &&
                   (!target.IsDead || _allowDead.Value);
        }

        private static bool Offer(PlayerTargetContext ctx)
        {
            // Returning false lets lower-priority offers supply the prompt. The distance is
            // compared with the clamped Range.
            if (!Enabled || GameManager.LocalGameState != GameState.EGameState.Playing || !CanTarget(ctx.Player, ctx.Target) || ctx.Distance > Range) return false;
            GameManager.Instance.gameUI.UpdateInteraction("SEARCH_UI_START", Color.white, InputActionName.Reload, _key.Value.ToString());
            return true;
        }

        private void Update()
        {
            if (!Enabled) return;
            var local = PlayerController.Local;
            if (!_running)
            {
                // The target is the PlayerController above the aimed object, which may be null;
                // TryBegin rejects a null target through CanTarget.
                if (local != null && !CursorControl.AnyPanelOpen && Input.GetKeyDown(_key.Value) && local._targetObject != null && GameManager.LocalGameState == GameState.EGameState.Playing)
                    TryBegin(local, local._targetObject.GetComponentInParent<PlayerController>());
                return;
            }
            var target = PlayerLookup.ByIndex(_targetIndex);
            // Any broken condition cancels the search silently: a state change, an invalid target,
            // the target leaving Range, the searcher moving more than 0.5 m, climbing, or being
            // unable to move.
            if (GameManager.LocalGameState != GameState.EGameState.Playing || !CanTarget(local, target) ||
                Vector3.Distance(local.transform.position, target.transform.position) > Range ||
                Vector3.Distance(local.transform.position, _startPosition) > MoveTolerance || local.IsClimbing || !local.CanMoveAnimation)
            {
                ResetLocal();
                return;
            }
            float elapsed = Time.time - _startedAt;
            if (elapsed >= Duration)
            {
                // The completion request is sent once, and resetting right after keeps the next
                // frame from sending it again.
                ActionRequests.Request(CompleteAction, local, _targetIndex, Vector3.zero);
                ResetLocal();
                return;
            }
            // The bar fraction is elapsed over Duration, so 1.5 s into a 3 s search shows 0.5.
            AbilityHud.Show("?", Translations.Get("SEARCH_UI_TITLE"), Translations.Get("SEARCH_UI_HINT"),
                new Color(0.85f, 0.72f, 0.40f), elapsed / Duration, null, AbilityHud.Placement.StaminaRight);
        }

        private static void TryBegin(PlayerController local, PlayerController target)
        {
            if (!CanTarget(local, target) || Vector3.Distance(local.transform.position, target.transform.position) > Range) return;
            // Local progress starts without waiting for the host. If the host rejects the start,
            // there is no Started entry, and the later completion is ignored.
            _targetIndex = target.Index;
            _startedAt = Time.time;
            _startPosition = local.transform.position;
            _running = true;
            ActionRequests.Request(StartAction, local, _targetIndex, Vector3.zero);
        }

        private static void ServerStart(PlayerController actor, int targetIndex)
        {
            if (!CanSearch(actor, targetIndex)) return;
            // At is host time, which ServerComplete later compares against Duration.
            Started[actor.Index] = new HostSearch { Target = targetIndex, At = Time.time };
            GameManager.Rpc_BroadcastFollowSound(actor.Runner, "LOOT", actor.transform.position, 4f, 0.25f);
        }

        private static void ServerComplete(PlayerController actor, int targetIndex)
        {
            HostSearch hostSearch;
            if (actor == null || !Started.TryGetValue(actor.Index, out hostSearch)) return;
            // The entry is removed before the checks, so every completion attempt uses up the
            // search, and a rejected one needs a fresh start.
            Started.Remove(actor.Index);
            // A mismatched target, an early completion or a target that is no longer valid is
            // dropped without broadcasting any result.
            if (hostSearch.Target != targetIndex || Time.time - hostSearch.At < Duration - TimingTolerance || !CanSearch(actor, targetIndex)) return;

            var target = PlayerLookup.ByIndex(targetIndex);
            int result = Transfer(actor, target);
            // The result is broadcast to every client, and OnResult keeps only the one addressed
            // to the local actor.
            ActionRequests.Broadcast(ResultAction, actor, result, Vector3.zero);
            if (result == ResultStolen)
            {
                GameManager.Rpc_BroadcastFollowSound(actor.Runner, "LOOT", target.transform.position, 6f, 0.6f);
                Achievements.ReportTo(actor, "inc", target.IsDead ? "corpses_looted" : "items_stolen", 1L);
                Log.Info("[SearchItem] " + actor.PlayerData.Username.ToString() + " vole l'objet de " + target.PlayerData.Username.ToString() + ".");
            }
        }

        private static int Transfer(PlayerController actor, PlayerController target)
        {
            // The result is refused when the item's trigger or animation timer is running or the
            // item is undroppable. It is also refused when a living target cannot move, is aiming
            // or is zooming; a dead target skips that last check.
            var item = target.Item;
            if (item == null) return ResultEmpty;
            if (item.TriggerTimer.IsRunning || item.AnimationTimer.IsRunning ||
                (!target.IsDead && (!target.CanMoveAnimation || target.IsAiming || target.IsZooming)) || DropRules.IsUndroppable(item))
                return ResultRefused;
            // The searcher's own item is dropped first, and if that fails, nothing is taken from
            // the target.
            if (actor.Item != null && !ItemHands.DropHeld(actor)) return ResultRefused;
            // The target's hand and the item's owner are cleared before the claim RPC hands the
            // item to the searcher.
            target.Item = null;
            item.Owner = PlayerRef.None;
            item.Rpc_ClaimItem(actor.Ref);
            return ResultStolen;
        }

        private static void OnResult(PlayerController actor, int result)
        {
            if (actor == null || actor != PlayerController.Local) return;
            string key = result == ResultRefused ? "SEARCH_UI_REFUSED" : (result == ResultStolen ? "SEARCH_UI_STOLEN" : "SEARCH_UI_EMPTY");
            ModToast.Show(Translations.Get(key), 3f);
        }

        private static bool CanSearch(PlayerController actor, int targetIndex)
        {
            if (!Enabled || GameManager.LocalGameState != GameState.EGameState.Playing) return false;
            var target = PlayerLookup.ByIndex(targetIndex);
            // The host allows Range plus MoveTolerance, so with Range 2 a target 2.4 m away still
            // passes here, even though the client's Update limit is Range alone.
            return CanTarget(actor, target) && Vector3.Distance(actor.transform.position, target.transform.position) <= Range + MoveTolerance;
        }

        /// <summary>
        /// _startPosition is left as it is, because TryBegin always overwrites it before a search
        /// runs.
        /// </summary>
        private static void ResetLocal() { _running = false; _targetIndex = -1; _startedAt = 0; }
        private static void ResetAll() { ResetLocal(); Started.Clear(); }
    }
}
