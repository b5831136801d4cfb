using System;
using System.Collections.Generic;
using UnityEngine;

namespace LycansMods.Shared
{
    /// <summary>
    /// Ce que le joueur local peut faire au joueur qu'il vise : chaque image, les offres passent
    /// de la plus haute priorité à la plus basse jusqu'à ce qu'une accepte.
    /// </summary>
    public static class PlayerTargetRules
    {
        private sealed class Rule
        {
            public int Priority;
            public string Name;
            public Func<PlayerTargetContext, bool> Offer;
        }

        private static readonly List<Rule> Rules = new List<Rule>();
        private static Driver _driver;

        /// <summary>Ajoute une offre ; une offre du même nom est remplacée.</summary>
        public static void Offer(int priority, string name, Func<PlayerTargetContext, bool> offer)
        {
            Rules.RemoveAll(r => r.Name == name);
            Rules.Add(new Rule { Priority = priority, Name = name, Offer = offer });
            Rules.Sort((a, b) => b.Priority.CompareTo(a.Priority));
            if (_driver == null)
            {
                _driver = new GameObject("LycansPlayerTargetRules").AddComponent<Driver>();
                UnityEngine.Object.DontDestroyOnLoad(_driver.gameObject);
            }
        }

        private sealed class Driver : MonoBehaviour
        {
            private void Update()
            {
                PlayerController local = PlayerController.Local;
                // The aimed object may be any part of a player: it is resolved to its owner.
                PlayerController target = local != null && local._targetObject != null ? local._targetObject.GetComponentInParent<PlayerController>() : null;
                if (target == null || target == local)
                {
                    return;
                }
                PlayerTargetContext ctx = new PlayerTargetContext
                {
                    Player = local,
                    Target = target,
                    Distance = Vector3.Distance(local.transform.position, target.transform.position),
                };
                foreach (Rule rule in Rules.ToArray())
                {
                    if (rule.Offer(ctx))
                    {
                        return;
                    }
                }
            }
        }
    }
}
