/*
 * Extends the UNET NetworkManager so that each host, server, client and connection callback logs a
 * line and broadcasts a named Messenger event that may have no listener. The OnMatchClient methods
 * take raw network messages and route their connection into the connect, ready and add-player
 * overrides. Start publishes the instance through the static core field. The overrides shown do
 * their own minimal work instead of calling the base class, except OnServerRemovePlayer.
 */
using UnityEngine;
using UnityEngine.Networking;
using PathologicalGames;

public class BelviriaUNETNetworkMgr : NetworkManager {

	/// <summary>
	/// Set in Start, so it is null before this object's first frame.
	/// </summary>
	public static BelviriaUNETNetworkMgr core;

	// Use this for initialization
	void Start () {
		core = this;
	}

    //========================================= UNET MATCH CLIENT ctrl =========================
    public void OnMatchClientConnect(NetworkMessage msg) {
        Debug.Log(":: Match Client Connect !!");
        // Handles the message's connection as if this client had just connected.
        this.OnClientConnect(msg.conn);
    }


    public void OnMatchClientReady(NetworkMessage msg) {
        Debug.Log(":: Match Client Ready !!");
        // Runs the server ready path for the sender's connection.
        this.OnServerReady(msg.conn);
    }


    public void OnMatchClientAddPlayer(NetworkMessage msg) {
        Debug.Log(":: Match Client Add Player !!");
        // Always uses player controller id 0.
        this.OnServerAddPlayer(msg.conn, 0);
	}
		
	//=========================================================================
	// SERVER CALLBACKS ...
	//=========================================================================
	//
	// Called on the server when a client ready message is received. Server update gets started after this.
	public override void OnServerReady(NetworkConnection conn) {
        Debug.Log(":: Server Ready !!");
        // Marks conn ready before listeners hear of it.
        NetworkServer.SetClientReady(conn);
        Messenger<NetworkConnection>.Broadcast("_UNETServerReady", conn, MessengerMode.DONT_REQUIRE_LISTENER);
    }


    public override void OnStartHost() {
        Debug.Log(":: Host Started !!");
        Messenger.Broadcast("_UNETHostStarted", MessengerMode.DONT_REQUIRE_LISTENER);
    }


    public override void OnStopHost() {
        Debug.Log(":: Host Stopped !!");
        Messenger.Broadcast("_UNETHostStopped", MessengerMode.DONT_REQUIRE_LISTENER);
    }


    public override void OnStartServer() {
        Debug.Log(":: Start Server !!");
        Messenger.Broadcast("_UNETStartServer", MessengerMode.DONT_REQUIRE_LISTENER);
    }


    public override void OnServerDisconnect(NetworkConnection conn) {
        Debug.Log(":: Client Disconnected from Server !!");
        // Removes the players owned by conn before broadcasting.
        NetworkServer.DestroyPlayersForConnection(conn);
        Messenger<NetworkConnection>.Broadcast("_UNETServerDisconnected", conn, MessengerMode.DONT_REQUIRE_LISTENER);
    }


    public override void OnStopServer() {
        Debug.Log(":: Stop Server !!");
        Messenger.Broadcast("_UNETServerStopped", MessengerMode.DONT_REQUIRE_LISTENER);
    }


    public override void OnStartClient(NetworkClient client) {
        Debug.Log(":: Start Client !!");
        Messenger<NetworkClient>.Broadcast("_UNETClientStarted", client, MessengerMode.DONT_REQUIRE_LISTENER);
    }


    public override void OnStopClient() {
        Debug.Log(":: Stop Client !!");
        Messenger.Broadcast("_UNETClientStopped", MessengerMode.DONT_REQUIRE_LISTENER);
    }


    // Called on the client when connected to a server
    public override void OnClientConnect(NetworkConnection conn) {
        
        Debug.Log(":: Client Connect !! Ready : " + conn.isReady );
        // Sends ready as soon as the client connects; the isReady value logged above is the one
        // from before this call.
        ClientScene.Ready(conn);

        Messenger<NetworkConnection>.Broadcast("_UNETClientConnect", conn, MessengerMode.DONT_REQUIRE_LISTENER);
    }


    /// <summary>
    /// Reports one ready message, then unregisters the Ready handler, so later ready messages no
    /// longer reach it.
    /// </summary>
    void OnPlayerReady(NetworkMessage msg) {
        Debug.Log(":: Player Ready : " + msg.conn.isReady);
        Messenger<NetworkConnection>.Broadcast("_UNETPlayerReady", msg.conn, MessengerMode.DONT_REQUIRE_LISTENER);

        NetworkServer.UnregisterHandler(MsgType.Ready);
	}


    // Called on clients when disconnected from a server.
    public override void OnClientDisconnect(NetworkConnection conn) {
       
        // Stops the client first, so listeners run after it has shut down.
        base.StopClient();
        Messenger<NetworkConnection>.Broadcast("_UNETClientDisconnect", conn, MessengerMode.DONT_REQUIRE_LISTENER);
    }


	public override void OnServerError(NetworkConnection conn, int errorCode) {
        Debug.Log(":: Server Error !!");
        Messenger<NetworkConnection, int>.Broadcast("_UNETServerError", conn, errorCode, MessengerMode.DONT_REQUIRE_LISTENER);
    }


    public override void OnServerConnect(NetworkConnection conn) {
        Debug.Log(":: Client Connected to the Server !!");
        Messenger<NetworkConnection>.Broadcast("_UNETServerConnect", conn, MessengerMode.DONT_REQUIRE_LISTENER);
    }
    
    // Called on server when adding a client to add player object
    public override void OnServerAddPlayer(NetworkConnection conn, short playerControllerId) {
        Debug.Log(":: Server Add Player !!");
        // Instantiates the singleton's playerPrefab and adds it with controller id 0 whatever
        // playerControllerId is; the broadcast still passes the requested id.
        var player = GameObject.Instantiate(NetworkManager.singleton.playerPrefab);
        NetworkServer.AddPlayerForConnection(conn, player, 0);

        Debug.Log("====");
        // Logs the total and local connection counts.
        Debug.Log(NetworkServer.connections.Count);
        Debug.Log(NetworkServer.localConnections.Count);
        Debug.Log("===");

        Messenger<NetworkConnection, short>.Broadcast("_UNETServerAddPlayer", conn, playerControllerId, MessengerMode.DONT_REQUIRE_LISTENER);
    }


    public override void OnServerRemovePlayer(NetworkConnection conn, PlayerController player) {
        base.OnServerRemovePlayer(conn, player);
    }
}
