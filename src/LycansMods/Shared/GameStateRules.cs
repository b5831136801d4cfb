using System;
using System.Collections.Generic;
using Managers;
using UnityEngine;

namespace LycansMods.Shared
{
    /// <summary>
    /// Actions lancées quand la partie entre dans un état, de la plus haute priorité à la plus basse.
    /// </summary>
    public static class GameStateRules
    {
        private sealed class Rule
        {
            public GameState.EGameState State;
            public int Priority;
            public string Name;
            public Action<GameState.EGameState> Handler;
        }

        private static readonly List<Rule> Rules = new List<Rule>();
        private static Driver _driver;

        /// <summary>
        /// Lance handler chaque fois que la partie entre dans state ; une règle du même nom pour le
        /// même état est remplacée.
        /// </summary>
        public static void AfterEnter(GameState.EGameState state, int priority, string name, Action<GameState.EGameState> handler)
        {
            Rules.RemoveAll(r => r.State == state && r.Name == name);
            Rules.Add(new Rule { State = state, Priority = priority, Name = name, Handler = handler });
            Rules.Sort((a, b) => b.Priority.CompareTo(a.Priority));
            if (_driver == null)
            {
                _driver = new GameObject("LycansGameStateRules").AddComponent<Driver>();
                UnityEngine.Object.DontDestroyOnLoad(_driver.gameObject);
            }
        }

        private sealed class Driver : MonoBehaviour
        {
            /// <summary>Null until the first frame, so the state found then counts as entered.</summary>
            private GameState.EGameState? _last;

            private void Update()
            {
                GameState.EGameState state = GameManager.LocalGameState;
                if (_last == state)
                {
                    return;
                }
                _last = state;
                foreach (Rule rule in Rules.ToArray())
                {
                    if (rule.State == state)
                    {
                        rule.Handler(state);
                    }
                }
            }
        }
    }
}
