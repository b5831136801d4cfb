// Stand-in for the host game's own classes: plain state that a host sets, and the few calls the mods make.
using System;
using System.Collections.Generic;
using Fusion;
using Managers;
using UnityEngine;

namespace Managers
{
    public class GameState
    {
        public enum EGameState { Lobbing, Playing, ExitingGame }
    }
}

public enum InputActionName { Reload }

public class GameManager : NetworkBehaviour
{
    public static GameManager Instance { get; private set; }
    public static GameState.EGameState LocalGameState { get; set; }

    /// <summary>Stand-in only: the last sound played, for a host to show.</summary>
    public static string LastSound;

    public GameUI gameUI;
    public BulletItem bulletPrefab;
    public Potion potionPrefab;
    public List<Effect> _potionEffects = new List<Effect>();
    public List<Item> spawnableItemPrefabs = new List<Item>();

    private void Awake() { Instance = this; }

    public static void Rpc_BroadcastFollowSound(NetworkRunner runner, string sound, Vector3 position, float range, float volume)
    {
        LastSound = sound + " " + position;
        Console.WriteLine("[Sound] " + LastSound + ", range " + range + " m, volume " + volume);
    }
}

public class GameUI : MonoBehaviour
{
    private string _prompt;
    private int _promptFrame = -1;

    public GameObject actionShortcut;

    /// <summary>Stand-in only: the interaction prompt given in this frame, or null.</summary>
    public string Prompt => _promptFrame == Time.frameCount ? _prompt : null;

    public void UpdateInteraction(string key, Color color, InputActionName action, string argument)
    {
        _prompt = key + " " + argument;
        _promptFrame = Time.frameCount;
    }
}

public class PlayerData
{
    public string Username;
}

public class PlayerController : NetworkBehaviour
{
    public static PlayerController Local { get; set; }

    public int Index;
    public PlayerRef Ref;
    public PlayerData PlayerData = new PlayerData();
    public bool IsDead, IsWolf, IsClimbing, IsAiming, IsZooming;
    public bool CanMoveAnimation = true;
    public Item Item;
    public GameObject _targetObject;
}

public class Item : NetworkBehaviour
{
    public TickTimer TriggerTimer, AnimationTimer;
    public PlayerRef Owner;

    /// <summary>The item goes to that player's hand.</summary>
    public void Rpc_ClaimItem(PlayerRef player)
    {
        foreach (PlayerController p in FindObjectsOfType<PlayerController>())
        {
            if (p.Ref != player) continue;
            p.Item = this;
            Owner = player;
        }
    }

    /// <summary>Leaves its holder's hand, then is destroyed.</summary>
    public void DestroyItem()
    {
        foreach (PlayerController p in FindObjectsOfType<PlayerController>())
            if (p.Item == this) p.Item = null;
        Destroy(gameObject);
    }
}

public class BulletItem : Item { }

public class Potion : Item
{
    public int EffectIndex;

    public void Init(int potionIndex, int effectIndex) { EffectIndex = effectIndex; }
}

public class Effect : ScriptableObject { }

public static class EffectManager
{
    /// <summary>Stand-in only: every effect of the game, which a host fills.</summary>
    public static readonly List<Effect> Effects = new List<Effect>();

    public static Effect GetEffect(int index) => Effects[index];
    public static int GetEffectIndex(Effect effect) => Effects.IndexOf(effect);
}
