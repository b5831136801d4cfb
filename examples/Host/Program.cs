// Example host: plays the game's part around the plug-in on the stand-ins, and reads one command a
// line from standard input (see README).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Fusion;
using LycansMod.SearchItem;
using LycansMods.Shared;
using Managers;
using TMPro;
using UnityEngine;

namespace LycansMods.Example
{
    /// <summary>The example's game on the stand-ins, and the commands that drive it.</summary>
    public sealed class Session
    {
        public readonly NetworkRunner Runner;
        public readonly GameManager Game;
        /// <summary>
        /// Case-insensitive, so "give bob bullet" finds Bob; command words in the switch below stay
        /// case-sensitive.
        /// </summary>
        public readonly Dictionary<string, PlayerController> Players = new Dictionary<string, PlayerController>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Keys that Craft registered; Give hands these out through ItemHands instead of the
        /// built-in spawns.
        /// </summary>
        private readonly HashSet<string> _crafted = new HashSet<string>();

        /// <summary>A hosted game of three players, Alice the local one, with the plug-in loaded; the game is Playing.</summary>
        public Session()
        {
            StandIn.Clear();
            // The plug-in is created and runs its first frame while the state is Lobbing; Playing
            // is set only after that frame.
            GameManager.LocalGameState = GameState.EGameState.Lobbing;
            GameObject game = new GameObject("Game");
            Runner = game.AddComponent<NetworkRunner>();
            // Makes this runner the host, which CustomItems.Spawn requires before it spawns
            // anything.
            Runner.IsServer = true;
            Game = game.AddComponent<GameManager>();
            Game.Runner = Runner;
            Game.gameUI = game.AddComponent<GameUI>();
            Game.gameUI.actionShortcut = new GameObject("ActionShortcut");
            Game.gameUI.actionShortcut.AddComponent<TextMeshProUGUI>().font = ScriptableObject.CreateInstance<TMP_FontAsset>();
            Game.bulletPrefab = Prefab<BulletItem>("Bullet");
            Game.potionPrefab = Prefab<Potion>("Potion");
            Game.spawnableItemPrefabs.Add(Prefab<Item>("Item"));
            // Emptied first so the list holds exactly Heal (0), Night vision (1) and Speed (2).
            EffectManager.Effects.Clear();
            foreach (string name in new[] { "Heal", "Night vision", "Speed" })
            {
                Effect effect = ScriptableObject.CreateInstance<Effect>();
                effect.name = name;
                EffectManager.Effects.Add(effect);
            }
            // The potions' effects, in another order than the game's list.
            Game._potionEffects.Add(EffectManager.Effects[2]);
            // The potions' list is [Speed, Heal], so a "give … potion" potion takes Speed,
            // _potionEffects[0], and not Heal, the first of the game's list.
            Game._potionEffects.Add(EffectManager.Effects[0]);
            string[] names = { "Alice", "Bob", "Carl" };
            for (int i = 0; i < names.Length; i++)
            {
                PlayerController player = new GameObject(names[i]).AddComponent<PlayerController>();
                player.Index = i;
                player.Ref = PlayerRef.FromIndex(i);
                player.PlayerData.Username = names[i];
                player.Runner = Runner;
                // Alice stands at (0,0,0), Bob at (1,0,0) and Carl at (0,0,1.2): 1 and 1.2 units
                // from Alice.
                player.transform.position = new Vector3(i == 1 ? 1f : 0f, 0f, i == 2 ? 1.2f : 0f);
                Players[names[i]] = player;
            }
            PlayerController.Local = Players["Alice"];
            // Code that compares runner.LocalPlayer with an actor, as Achievements does, applies
            // only for Alice.
            Runner.LocalPlayer = PlayerController.Local.Ref;
            // As BepInEx's loader does: the plug-in on a GameObject of its own.
            new GameObject("BepInEx_Manager").AddComponent<Plugin>();
            StandIn.Frame(1f / 30f);
            GameManager.LocalGameState = GameState.EGameState.Playing;
        }

        public static void Main()
        {
            Session session = new Session();
            // Console.ReadLine gives null at the end of input, which ends the loop and the host.
            for (string line; (line = Console.ReadLine()) != null;)
            {
                session.Run(line);
            }
        }

        /// <summary>Items that no player holds.</summary>
        public IEnumerable<Item> Ground() => UnityEngine.Object.FindObjectsOfType<Item>().Where(item => Players.Values.All(p => p.Item != item));

        public static string Describe(Item item)
        {
            if (item == null) return "-";
            // A mod key wins over the type name; a game potion of effect index 2 shows as "Potion
            // (Speed)", a plain bullet as "BulletItem".
            return CustomItems.KeyOf(item) ?? (item is Potion potion ? "Potion (" + EffectManager.GetEffect(potion.EffectIndex).name + ")" : item.GetType().Name);
        }

        /// <summary>Runs one command; an unknown command, player or value is said, and the host goes on.</summary>
        public void Run(string line)
        {
            // A null separator array splits on whitespace; a blank line gives no words and runs
            // nothing.
            string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            try
            {
                if (w.Length > 0) Command(w, line);
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException || e is NullReferenceException)
            {
                // Only these exception types are reported and skipped: "give Bob" lacks a word
                // (IndexOutOfRangeException), "move Bob x 0" fails to parse (FormatException), and
                // "use Bob" with empty hands gives a NullReferenceException; any other exception
                // ends the host.
                Console.WriteLine("cannot run \"" + line + "\": " + e.Message);
            }
        }

        private void Command(string[] w, string line)
        {
            switch (w[0])
            {
                case "give": Give(Player(w[1]), w[2]); break;
                // "none" clears Alice's target; any other word must name a player.
                case "aim": PlayerController.Local._targetObject = w[1] == "none" ? null : Player(w[1]).gameObject; break;
                case "move": Player(w[1]).transform.position = new Vector3(Number(w[2]), 0f, Number(w[3])); break;
                // Only "on" sets the flag; any other third word clears it.
                case "set": Set(Player(w[1]), w[2], w[3] == "on"); break;
                // The item's trigger timer is set to run out 5 seconds from now.
                case "use": Player(w[1]).Item.TriggerTimer = TickTimer.CreateFromSeconds(Runner, 5f); break;
                case "state":
                    GameManager.LocalGameState = w[1] == "playing" ? GameState.EGameState.Playing : w[1] == "lobby" ? GameState.EGameState.Lobbing
                        : w[1] == "exit" ? GameState.EGameState.ExitingGame : throw new ArgumentException("unknown state: " + w[1]);
                    break;
                // Parsed ignoring case, so "press f8" gives KeyCode.F8; an unknown name throws
                // ArgumentException.
                case "press": StandIn.Press((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true)); break;
                // Takes the raw line after the five letters of "click", so inner spaces survive:
                // "click Open shop" gives "Open shop".
                case "click": StandIn.Click(line.Trim().Substring(5).Trim()); break;
                case "wait":
                    // Rounds the seconds up to whole frames of 1/30 s: "wait 0.5" runs 15 frames,
                    // "wait 0.01" runs 1, and zero or less runs none.
                    for (int frames = (int)Math.Ceiling(Number(w[1]) * 30f); frames > 0; frames--) StandIn.Frame(1f / 30f);
                    break;
                case "show": Show(); break;
                case "craft": Craft(w[1], w.Length > 2 ? w[2] : null); break;
                case "nodrop":
                    string key = w[1];
                    // The local copy is what the rule captures; items whose mod key equals it are
                    // passed to DropRules as undroppable.
                    DropRules.RegisterUndroppable(item => CustomItems.KeyOf(item) == key);
                    break;
                default: throw new ArgumentException("unknown command: " + w[0]);
            }
        }

        private PlayerController Player(string name) =>
            Players.TryGetValue(name, out PlayerController player) ? player : throw new ArgumentException("unknown player: " + name);

        private static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

        /// <summary>
        /// The template's GameObject is made inactive before the component is added, so
        /// FindObjectsOfType, and with it Ground, does not list it.
        /// </summary>
        private static T Prefab<T>(string name) where T : Item, new()
        {
            GameObject prefab = new GameObject(name);
            prefab.SetActive(false);
            return prefab.AddComponent<T>();
        }

        private void Give(PlayerController player, string what)
        {
            // Crafted keys are handed to ItemHands and skip the spawn and claim below.
            if (_crafted.Contains(what))
            {
                ItemHands.Give(player, what);
                return;
            }
            Vector3 at = player.transform.position;
            // The new item is spawned at the player's feet before the held one is destroyed, so an
            // unknown name throws with the held item untouched; "none" only empties the hands.
            Item item = what switch
            {
                "none" => null,
                "bullet" => Runner.Spawn(Game.bulletPrefab, at),
                "potion" => Runner.Spawn(Game.potionPrefab, at, null, null, (_, no) => no.GetComponent<Potion>().Init(0, EffectManager.GetEffectIndex(Game._potionEffects[0]))),
                "item" => Runner.Spawn(Game.spawnableItemPrefabs[0], at),
                _ => throw new ArgumentException("unknown item: " + what),
            };
            if (player.Item != null) player.Item.DestroyItem();
            if (item != null) item.Rpc_ClaimItem(player.Ref);
        }

        private static void Set(PlayerController player, string flag, bool on)
        {
            switch (flag)
            {
                case "dead": player.IsDead = on; break;
                case "wolf": player.IsWolf = on; break;
                case "climbing": player.IsClimbing = on; break;
                case "aiming": player.IsAiming = on; break;
                case "zooming": player.IsZooming = on; break;
                // Inverted: "set Bob stuck on" sets CanMoveAnimation to false.
                case "stuck": player.CanMoveAnimation = !on; break;
                default: throw new ArgumentException("unknown flag: " + flag);
            }
        }

        private void Show()
        {
            // One line for all players, such as "Alice: - | Bob: BulletItem | Carl: -".
            Console.WriteLine(string.Join(" | ", Players.Values.Select(p => p.PlayerData.Username + ": " + Describe(p.Item))));
            Console.WriteLine("ground: " + string.Join(", ", Ground().Select(item => Describe(item) + " " + item.transform.position)));
            Console.WriteLine("prompt: " + Game.gameUI.Prompt);
            Console.WriteLine("screen: " + string.Join(" | ", StandIn.Screen));
            Console.WriteLine("sound: " + GameManager.LastSound);
        }

        /// <summary>Builds a mod item's prefab as a mod does, and registers it under key.</summary>
        private void Craft(string key, string model)
        {
            // With a model name the mesh is built from this assembly; without one the item is a
            // cylinder with a sphere above it.
            GameObject prefab = model != null
                ? ItemModels.Build(typeof(Session).Assembly, model, key, 0.3f, 0.5f, 0f)
                : ItemVisuals.Build(key,
                    new ItemVisuals.Part(PrimitiveType.Cylinder, new Vector3(0f, 0.15f, 0f), new Vector3(0.1f, 0.15f, 0.1f), new Color(0.5f, 0.35f, 0.2f)),
                    new ItemVisuals.Part(PrimitiveType.Sphere, new Vector3(0f, 0.35f, 0f), Vector3.one * 0.12f, Color.white, default, new Color(1f, 0.8f, 0.3f, 2f)));
            // Nothing is registered or added to _crafted when the build gave no object.
            if (prefab == null)
            {
                Console.WriteLine("craft " + key + ": nothing built");
                return;
            }
            ItemVisuals.MakeTargetable(prefab, 0.4f);
            TextMeshPro label = WorldText.Create(prefab.transform, new Vector3(0f, 0.6f, 0f), 2f, Color.white, key);
            Sprite icon = model != null
                ? ItemVisuals.ModelIcon(() => UnityEngine.Object.Instantiate(prefab))
                : ItemVisuals.Icon((x, y) => ItemVisuals.Segment(x, y, new Vector2(0.2f, 0.2f), new Vector2(0.8f, 0.8f)) < 0.08f ? Color.white : default);
            // Register tags the new Item component with the key, and _crafted then routes later
            // "give" commands for that key to ItemHands.
            CustomItems.Register(key, prefab.AddComponent<Item>());
            _crafted.Add(key);
            // The first mesh found among the children, inactive ones included; for a model it
            // gives the counts printed below.
            Mesh mesh = prefab.GetComponentsInChildren<MeshFilter>(true)[0].sharedMesh;
            string look = model != null ? "mesh " + mesh.vertices.Length + " vertices, " + mesh.triangles.Length + " indices (" + mesh.indexFormat + ")"
                : prefab.GetComponentsInChildren<Renderer>(true).Length + " parts";
            Console.WriteLine("craft " + key + ": " + look + ", icon " + icon.texture.width + "x" + icon.texture.height + ", label " + (label != null ? label.text : "-") + ", layer " + prefab.layer);
        }
    }
}
