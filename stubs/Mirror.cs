// Stand-in for the networking library: a plain replacement in which server and client share one
// world, so that the scripts in src/ run without it. Commands and client calls run when called.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Mirror
{
    [AttributeUsage(AttributeTargets.Method)]
    public class CommandAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ClientRpcAttribute : Attribute
    {
    }

    public class NetworkConnection
    {
        public NetworkIdentity identity { get; internal set; }
    }

    public class NetworkIdentity : MonoBehaviour
    {
        public static Dictionary<uint, NetworkIdentity> spawned = new Dictionary<uint, NetworkIdentity>();

        public uint netId { get; internal set; }

        // The owner.
        public NetworkConnection connectionToClient { get; internal set; }

        // Owned by this process's client connection.
        public bool hasAuthority => connectionToClient != null && connectionToClient == NetworkClient.connection;

        /// <summary>
        /// This stub always assigns and returns true, even when another connection already owns the
        /// object; Mirror's AssignClientAuthority refuses that case and returns false.
        /// </summary>
        public bool AssignClientAuthority(NetworkConnection conn)
        {
            connectionToClient = conn;
            return true;
        }

        public void RemoveClientAuthority() => connectionToClient = null;

        void OnDestroy() => spawned.Remove(netId);
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        public NetworkIdentity netIdentity => GetComponent<NetworkIdentity>();
        public bool isServer => NetworkServer.active;
        public bool isLocalPlayer => NetworkClient.localPlayer != null && NetworkClient.localPlayer == netIdentity;
        public NetworkConnection connectionToClient => netIdentity.connectionToClient;

        public virtual void OnStartClient()
        {
        }
    }

    public static class NetworkServer
    {
        static uint lastNetId;

        public static bool active { get; private set; }

        // The host's own client connection; none without a host.
        public static NetworkConnection localConnection => active ? NetworkClient.connection : null;

        /// <summary>
        /// This stub spawns whether or not a server is active and calls OnStartClient at once;
        /// Mirror's Spawn logs an error and spawns nothing without an active server.
        /// </summary>
        public static void Spawn(GameObject obj, NetworkConnection ownerConnection)
        {
            NetworkIdentity identity = obj.GetComponent<NetworkIdentity>();
            identity.netId = ++lastNetId;
            NetworkIdentity.spawned[identity.netId] = identity;
            identity.connectionToClient = ownerConnection;
            foreach (NetworkBehaviour behaviour in obj.GetComponents<NetworkBehaviour>())
            {
                behaviour.OnStartClient();
            }
        }

        internal static void Listen() => active = true;

        public static void Shutdown()
        {
            active = false;
            lastNetId = 0;
            NetworkIdentity.spawned.Clear();
        }
    }

    public static class NetworkClient
    {
        public static NetworkConnection connection { get; internal set; }
        public static NetworkIdentity localPlayer { get; internal set; }

        public static void Shutdown()
        {
            connection = null;
            localPlayer = null;
        }
    }

    public class NetworkManager : MonoBehaviour
    {
        public GameObject playerPrefab;

        // This process is server and local client.
        public void StartHost()
        {
            NetworkServer.Listen();
            StartClient();
        }

        // Without a host, the server's part is done here, in the same world.
        public void StartClient()
        {
            NetworkClient.connection = new NetworkConnection();
            foreach (NetworkIdentity identity in FindObjectsOfType<NetworkIdentity>())
            {
                NetworkServer.Spawn(identity.gameObject, null);
            }
            OnServerAddPlayer(NetworkClient.connection);
        }

        public virtual void OnServerAddPlayer(NetworkConnection conn)
        {
            GameObject player = Instantiate(playerPrefab);
            NetworkIdentity identity = player.GetComponent<NetworkIdentity>();
            conn.identity = identity;
            if (conn == NetworkClient.connection)
            {
                NetworkClient.localPlayer = identity;
            }
            NetworkServer.Spawn(player, conn);
        }
    }
}
