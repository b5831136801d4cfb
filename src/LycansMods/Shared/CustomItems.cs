using System.Collections.Generic;
using Fusion;
using UnityEngine;

namespace LycansMods.Shared
{
    /// <summary>
    /// Items des mods : chaque prefab est enregistrée sous une clé, que gardent les items qui en
    /// naissent.
    /// </summary>
    public static class CustomItems
    {
        private static readonly Dictionary<string, Item> Prefabs = new Dictionary<string, Item>();

        /// <summary>Enregistre la prefab d'un item de mod sous sa clé.</summary>
        public static void Register(string key, Item prefab)
        {
            // The key rides on the prefab, so every clone spawned from it carries it too.
            Tag tag = prefab.GetComponent<Tag>();
            if (tag == null)
            {
                tag = prefab.gameObject.AddComponent<Tag>();
            }
            tag.Key = key;
            Prefabs[key] = prefab;
        }

        /// <summary>La clé sous laquelle l'item de mod est né ; null pour un item du jeu.</summary>
        public static string KeyOf(Item item)
        {
            Tag tag = item != null ? item.GetComponent<Tag>() : null;
            return tag != null ? tag.Key : null;
        }

        /// <summary>Sur l'hôte, fait naître l'item enregistré sous la clé ; null sinon.</summary>
        public static Item Spawn(string key, Vector3 position, Quaternion rotation)
        {
            NetworkRunner runner = GameManager.Instance != null ? GameManager.Instance.Runner : null;
            if (runner == null || !runner.IsServer)
            {
                return null;
            }
            if (!Prefabs.TryGetValue(key, out Item prefab) || prefab == null)
            {
                Log.Warning("[CustomItems] Item inconnu : " + key);
                return null;
            }
            return runner.Spawn(prefab, position, rotation);
        }

        private sealed class Tag : MonoBehaviour
        {
            public string Key;
        }
    }
}
