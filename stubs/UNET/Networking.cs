// Stand-in for Unity's UNET high-level API (UnityEngine.Networking): the manager's callbacks and the server/client
// bookkeeping they call. Nothing connects anywhere: no sockets, no messages; connections exist only if code makes them.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace UnityEngine.Networking
{
    public class NetworkConnection
    {
        public bool isReady;
        internal readonly List<PlayerController> playerControllers = new List<PlayerController>();
    }

    public class PlayerController
    {
        public GameObject gameObject;
    }

    public class NetworkClient { }

    public class NetworkReader { }
    public class NetworkWriter { }

    public class NetworkMessage
    {
        public NetworkConnection conn;
    }

    public class MsgType
    {
        public const short Ready = 35;
    }

    public static class ClientScene
    {
        public static bool Ready(NetworkConnection conn)
        {
            if (conn == null) return false;
            conn.isReady = true;
            return true;
        }
    }

    public static class NetworkServer
    {
        static readonly List<NetworkConnection> all = new List<NetworkConnection>();
        public static ReadOnlyCollection<NetworkConnection> connections => all.AsReadOnly();
        public static List<NetworkConnection> localConnections { get; } = new List<NetworkConnection>();

        public static void SetClientReady(NetworkConnection conn) { conn.isReady = true; }
        /// <summary>
        /// Empty body; there are no registered handlers to remove.
        /// </summary>
        public static void UnregisterHandler(short msgType) { }
        /// <summary>
        /// Ignores playerControllerId and always returns true, while UNET spawns the player and
        /// returns false for a used id.
        /// </summary>
        public static bool AddPlayerForConnection(NetworkConnection conn, GameObject player, short playerControllerId)
        {
            conn.playerControllers.Add(new PlayerController { gameObject = player });
            return true;
        }
        public static void DestroyPlayersForConnection(NetworkConnection conn)
        {
            foreach (var p in conn.playerControllers) if (p.gameObject != null) Object.Destroy(p.gameObject);
            conn.playerControllers.Clear();
        }
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        public virtual bool OnSerialize(NetworkWriter writer, bool initialState) => false;
        public virtual void OnDeserialize(NetworkReader reader, bool initialState) { }
    }

    public class NetworkTransform : NetworkBehaviour { }

    public class NetworkManager : MonoBehaviour
    {
        public static NetworkManager singleton;
        [SerializeField] GameObject m_PlayerPrefab;
        public GameObject playerPrefab { get => m_PlayerPrefab; set => m_PlayerPrefab = value; }

        void Awake() { if (singleton == null) singleton = this; }

        public void StopClient() => OnStopClient();

        public virtual void OnServerConnect(NetworkConnection conn) { }
        public virtual void OnServerDisconnect(NetworkConnection conn) { NetworkServer.DestroyPlayersForConnection(conn); }
        public virtual void OnServerReady(NetworkConnection conn) { NetworkServer.SetClientReady(conn); }
        /// <summary>
        /// Empty here, while UNET's default spawns playerPrefab and adds it for the connection.
        /// </summary>
        public virtual void OnServerAddPlayer(NetworkConnection conn, short playerControllerId) { }
        public virtual void OnServerRemovePlayer(NetworkConnection conn, PlayerController player)
        {
            if (player != null && player.gameObject != null) Object.Destroy(player.gameObject);
            conn.playerControllers.Remove(player);
        }
        public virtual void OnServerError(NetworkConnection conn, int errorCode) { }
        public virtual void OnClientConnect(NetworkConnection conn) { ClientScene.Ready(conn); }
        public virtual void OnClientDisconnect(NetworkConnection conn) { StopClient(); }
        public virtual void OnStartHost() { }
        public virtual void OnStartServer() { }
        public virtual void OnStartClient(NetworkClient client) { }
        public virtual void OnStopServer() { }
        public virtual void OnStopClient() { }
        public virtual void OnStopHost() { }
    }
}
