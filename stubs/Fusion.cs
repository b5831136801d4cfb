// Stand-in for Photon Fusion: the runner is the one peer in this process, the host. Nothing is woven:
// a method marked [Rpc] runs here, at once, as a plain call.
using System;
using UnityEngine;

namespace Fusion
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RpcAttribute : Attribute { }

    public struct PlayerRef : IEquatable<PlayerRef>
    {
        /// <summary>The player's index plus one, so the default value is None.</summary>
        private int _raw;

        public static PlayerRef None => default;
        public static PlayerRef FromIndex(int index) => new PlayerRef { _raw = index + 1 };

        public bool Equals(PlayerRef other) => _raw == other._raw;
        public override bool Equals(object obj) => obj is PlayerRef other && Equals(other);
        public override int GetHashCode() => _raw;
        public static bool operator ==(PlayerRef a, PlayerRef b) => a.Equals(b);
        public static bool operator !=(PlayerRef a, PlayerRef b) => !a.Equals(b);
    }

    public struct TickTimer
    {
        private float _end;

        public bool IsRunning => _end > Time.time;

        public static TickTimer CreateFromSeconds(NetworkRunner runner, float delayInSeconds) => new TickTimer { _end = Time.time + delayInSeconds };
    }

    public class NetworkRunner : MonoBehaviour
    {
        public delegate void OnBeforeSpawned(NetworkRunner runner, NetworkObject obj);

        public bool IsServer { get; set; }
        public PlayerRef LocalPlayer { get; set; }

        /// <summary>Clones the prefab, gives its behaviours this runner, calls the callback with the clone's NetworkObject, then activates it.</summary>
        public T Spawn<T>(T prefab, Vector3? position = null, Quaternion? rotation = null, PlayerRef? inputAuthority = null, OnBeforeSpawned onBeforeSpawned = null) where T : Component
        {
            GameObject clone = UnityEngine.Object.Copy(prefab.gameObject);
            clone.transform.position = position ?? prefab.transform.position;
            clone.transform.rotation = rotation ?? prefab.transform.rotation;
            foreach (SimulationBehaviour b in clone.GetComponentsInChildren<SimulationBehaviour>(true)) b.Runner = this;
            NetworkObject networkObject = clone.GetComponent<NetworkObject>() ?? clone.AddComponent<NetworkObject>();
            onBeforeSpawned?.Invoke(this, networkObject);
            clone.SetActive(true);
            return clone.GetComponent<T>();
        }
    }

    public sealed class NetworkObject : MonoBehaviour { }

    public class SimulationBehaviour : MonoBehaviour
    {
        public NetworkRunner Runner { get; set; }
    }

    public class NetworkBehaviour : SimulationBehaviour { }
}
