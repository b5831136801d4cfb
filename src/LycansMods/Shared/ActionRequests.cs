using System;
using System.Collections.Generic;
using Fusion;
using UnityEngine;

namespace LycansMods.Shared
{
    /// <summary>
    /// Actions des mods, portées par des RPC Fusion sur le runner de l'acteur : un joueur les
    /// demande à l'hôte, l'hôte les diffuse à tous, lui compris.
    /// </summary>
    public static class ActionRequests
    {
        private static readonly Dictionary<string, Action<PlayerController, int, Vector3>> Handlers = new Dictionary<string, Action<PlayerController, int, Vector3>>();

        /// <summary>Le traitement d'une action ; un nouveau remplace l'ancien.</summary>
        public static void Register(string action, Action<PlayerController, int, Vector3> handler)
        {
            Handlers[action] = handler;
        }

        /// <summary>Demande à l'hôte de lancer l'action pour l'acteur.</summary>
        public static void Request(string action, PlayerController actor, int value, Vector3 point)
        {
            if (actor != null)
            {
                Rpc_Request(actor.Runner, action, actor.Index, value, point);
            }
        }

        /// <summary>Depuis l'hôte, lance l'action chez tous les joueurs.</summary>
        public static void Broadcast(string action, PlayerController actor, int value, Vector3 point)
        {
            if (actor != null)
            {
                Rpc_Broadcast(actor.Runner, action, actor.Index, value, point);
            }
        }

        [Rpc]
        private static void Rpc_Request(NetworkRunner runner, string action, int actor, int value, Vector3 point)
        {
            Run(action, actor, value, point);
        }

        [Rpc]
        private static void Rpc_Broadcast(NetworkRunner runner, string action, int actor, int value, Vector3 point)
        {
            Run(action, actor, value, point);
        }

        private static void Run(string action, int actor, int value, Vector3 point)
        {
            if (Handlers.TryGetValue(action, out Action<PlayerController, int, Vector3> handler))
            {
                handler(PlayerLookup.ByIndex(actor), value, point);
            }
            else
            {
                Log.Warning("[ActionRequests] Action inconnue : " + action);
            }
        }
    }
}
