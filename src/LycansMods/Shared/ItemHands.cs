using Fusion;
using UnityEngine;

namespace LycansMods.Shared
{
    /// <summary>
    /// Maintien d'un objet dans les mains : reposer ce qu'on tient, et donner
    /// un objet (modé) à un joueur.
    /// </summary>
    public static class ItemHands
    {
        /// <summary>
        /// Reset the item held by the player to the ground, if possible.
        /// </summary>
        public static bool DropHeld(PlayerController player)
        {
            GameManager gm = GameManager.Instance;
            NetworkRunner runner = gm != null ? gm.Runner : null;
            Item held = player != null ? player.Item : null;
            // Only the server spawns and destroys networked objects. With no runner, on a client,
            // or with empty hands, nothing is dropped and false is returned.
            if (runner == null || !runner.IsServer || held == null)
            {
                return false;
            }

            Vector3 pos = player.transform.position;
            Quaternion rot = player.transform.rotation;
            bool spawned = false;
            string key = CustomItems.KeyOf(held);
            if (key != null)
            {
                // Item de mod : sa propre prefab.
                spawned = CustomItems.Spawn(key, pos, rot) != null;
            }
            else if (held is BulletItem)
            {
                runner.Spawn(gm.bulletPrefab, pos, rot);
                spawned = true;
            }
            else if (held is Potion potion)
            {
                Effect effect = EffectManager.GetEffect(potion.EffectIndex);
                // The potion's effect is matched by name against the game's potion effect list.
                // The loop stops at the first match, and the new potion is initialised with that
                // list position and the effect's index.
                for (int i = 0; i < gm._potionEffects.Count && !spawned; ++i)
                {
                    if (gm._potionEffects[i].name != effect.name)
                    {
                        continue;
                    }
                    // Copied so the spawn callback captures this value rather than the loop
                    // variable.
                    int localIndex = i;
                    runner.Spawn(gm.potionPrefab, pos, rot, null, (_, no) =>
                        no.GetComponent<Potion>().Init(localIndex, EffectManager.GetEffectIndex(effect)));
                    spawned = true;
                }
            }
            else
            {
                // Vanilla items match by exact runtime type, so a subclass never matches its base
                // prefab.
                foreach (Item prefab in gm.spawnableItemPrefabs)
                {
                    if (prefab == null || prefab.GetType() != held.GetType())
                    {
                        continue;
                    }
                    runner.Spawn(prefab, pos, rot);
                    spawned = true;
                    break;
                }
            }

            // The held item is destroyed only after a replacement has spawned, so a failed drop
            // never makes it vanish.
            if (!spawned)
            {
                return false;
            }
            held.DestroyItem();
            return true;
        }
        
        /// <summary>
        /// Give an item mod at a player in his hands
        /// </summary>
        public static void Give(PlayerController player, string key)
        {
            if (player == null)
            {
                return;
            }
            // On pose d'abord ce qu'il tenait, puis l'item arrive dans les mains.
            bool freeHands = player.Item == null || ItemHands.DropHeld(player);
            Item item = CustomItems.Spawn(key, player.transform.position, player.transform.rotation);
            if (item && freeHands)
            {
                item.Rpc_ClaimItem(player.Ref);
            }
        }
    }
}
