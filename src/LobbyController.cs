/*
 * Photon matchmaking for the main menu. Play joins the lobby, loads the Game scene additively and
 * joins a random room, creating a four-player room when none is found. The creating client writes
 * a shared random seed and an awaiting state. After six real seconds, or as soon as a fourth
 * player is present, it marks the room started and closes it. Every client reacts to these
 * room-property changes by reseeding Random and, once started, by having GameController add bots
 * (master only) and begin the countdown. A 30-second realtime timer returns to the menu if the
 * lobby is never reached.
 */
using System;
using System.Collections;
using System.Linq;
using ExitGames.Client.Photon;
using Telsafen.Runner.Gameplay;
using Telsafen.Runner.Storage;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Hashtable = ExitGames.Client.Photon.Hashtable;
using Random = UnityEngine.Random;

public class LobbyController : MonoBehaviour, IPunCallbacks {
    /// <summary>
    /// Passed to ConnectUsingSettings; Photon matches only clients that connected with the same
    /// game version.
    /// </summary>
    private const string GameVersion = "1";
    public static LobbyController Instance { get; private set; }

    [SerializeField] private GameObject lobbyUI;
    [SerializeField] private InputField nicknameText;

    /// <summary>
    /// Sent as an int in the "state" room property, so the numeric values are what clients agree
    /// on.
    /// </summary>
    private enum GameStatus {
        awaiting = 0,
        started = 1,
        finished = 2
    }

    private const int TimeoutTillBotsCreated = 6;
    private const string SeedPropertyName = "seed";
    private const string StatePropertyName = "state";
    /// <summary>
    /// Started only by the client whose OnCreatedRoom ran, and stopped when a fourth player is
    /// present so that bots are not added.
    /// </summary>
    private Coroutine startWithBotsCoroutine;
    private Coroutine restarter;

    /// <summary>
    /// Clears the Game scene's controller reference left from a previous match and turns off
    /// automatic lobby joining, so the lobby is entered only from OnPlayButtonClick.
    /// </summary>
    void OnEnable() {
        GameController.Instance = null;
        Instance = this;
        PhotonNetwork.autoJoinLobby = false;

        if (!PhotonNetwork.connected) PhotonNetwork.ConnectUsingSettings(GameVersion);
        nicknameText.text = UserStorage.Name;
    }

    void OnDisable() {
        LobbyController.Instance = null;
        PhotonNetwork.LeaveLobby();
    }

    public void OnPlayButtonClick() {
        //wait more and leave because it's easier to restart than handle all the failures
        restarter = StartCoroutine(RestartOnTimeout(30));
        // When this client is already in the lobby, the join callback would not fire again, so it
        // is invoked directly.
        if (!PhotonNetwork.insideLobby)
            PhotonNetwork.JoinLobby();
        else
            OnJoinedLobby();
    }

    /// <summary>
    /// Uses a realtime wait, so a paused or scaled Time does not stretch the timeout.
    /// </summary>
    IEnumerator RestartOnTimeout(int timeout) {
        yield return new WaitForSecondsRealtime(timeout);
        SceneManager.LoadScene("MainMenuScene");
    }

    void OnApplicationQuit() {
        PhotonNetwork.Disconnect();
    }

    /// <summary>
    /// This and the other log-only handlers exist because IPunCallbacks requires every callback to
    /// be implemented.
    /// </summary>
    public void OnConnectedToPhoton() {
        Debug.LogFormat("OnConnectedToPhoton");
    }

    public void OnLeftRoom() {
        Debug.LogFormat("OnLeftRoom");
    }

    public void OnMasterClientSwitched(PhotonPlayer newMasterClient) {
        Debug.LogFormat("OnMasterClientSwitched: {0}", newMasterClient);
    }

    public void OnPhotonCreateRoomFailed(object[] codeAndMsg) {
        Debug.LogFormat("OnPhotonCreateRoomFailed: {0}", String.Join(",", codeAndMsg.Select(c => c.ToString()).ToArray()));
    }

    public void OnPhotonJoinRoomFailed(object[] codeAndMsg) {
        Debug.LogFormat("OnPhotonJoinRoomFailed: {0}", String.Join(",", codeAndMsg.Select(c => c.ToString()).ToArray()));
    }

    public void OnCreatedRoom() {
        Debug.LogFormat("OnCreatedRoom");
        Hashtable roomProperties = new Hashtable();
        // The cast keeps the low 32 bits of the UTC file time as the seed.
        roomProperties[SeedPropertyName] = (int) DateTime.UtcNow.ToFileTime();
        PhotonNetwork.room.SetCustomProperties(roomProperties);
        startWithBotsCoroutine = StartCoroutine(startWithBotsAfterTimeout(TimeoutTillBotsCreated));
    }

    /// <summary>
    /// Marks the room awaiting at once, then after t real seconds starts the game with whoever has
    /// joined; SwitchToState fills the empty lanes with bots.
    /// </summary>
    IEnumerator startWithBotsAfterTimeout(float t) {
        Hashtable propertiesToSet = new Hashtable();
        propertiesToSet[StatePropertyName] = (int) GameStatus.awaiting;
        PhotonNetwork.room.SetCustomProperties(propertiesToSet);

        yield return new WaitForSecondsRealtime(t);
        SendGameStarted();
    }

    /// <summary>
    /// The state change reaches clients through OnPhotonCustomRoomPropertiesChanged, which starts
    /// the countdown.
    /// </summary>
    private static void SendGameStarted() {
        Hashtable roomProperties = new Hashtable();
        roomProperties[StatePropertyName] = (int) GameStatus.started;
        PhotonNetwork.room.SetCustomProperties(roomProperties);
        //hide entrance if game state changed
        PhotonNetwork.room.IsOpen = false;
    }


    /// <summary>
    /// Cancels the 30-second restart, then loads the Game scene beside the menu while joining a
    /// room; OnGameSceneLoaded hides the lobby UI once the scene arrives.
    /// </summary>
    public void OnJoinedLobby() {
        Debug.LogFormat("OnJoinedLobby");

        if (restarter != null) {
            StopCoroutine(restarter);
        }
        // Join random room
        SceneManager.LoadSceneAsync("Game", LoadSceneMode.Additive);
        SceneManager.sceneLoaded += OnGameSceneLoaded;
        bool success = PhotonNetwork.JoinRandomRoom();
        // A false return means the request could not be sent. A join that finds no room instead
        // arrives in OnPhotonRandomJoinFailed, which also creates a room.
        if (!success) {
            Debug.LogWarning("no rooms - need to create");
            LoadLevelAndStartRoom();
        }
    }

    private void LoadLevelAndStartRoom() {
        bool createResult;
        // Allows four players, one per lane; the null room name lets the server pick one.
        RoomOptions roomOptions = new RoomOptions() {MaxPlayers = 4};
        createResult = PhotonNetwork.CreateRoom(null, roomOptions, TypedLobby.Default);

        if (!createResult) {
            Debug.Log(" room was not created. Something bad happened.");
        }
    }

    public void OnLeftLobby() {
        Debug.LogFormat("OnLeftLobby");
    }

    public void OnFailedToConnectToPhoton(DisconnectCause cause) {
        Debug.LogFormat("OnFailedToConnectToPhoton : {0}", cause);
    }

    public void OnConnectionFail(DisconnectCause cause) {
        Debug.LogFormat("OnConnectionFail: {0}", cause);
    }

    public void OnDisconnectedFromPhoton() {
        Debug.LogFormat("OnDisconnectedFromPhoton");
    }

    public void OnPhotonInstantiate(PhotonMessageInfo info) {
        Debug.LogFormat("OnDisconnectedFromPhoton: {0}", info);
    }

    public void OnReceivedRoomListUpdate() {
        Debug.LogFormat("OnReceivedRoomListUpdate");
    }

    /// <summary>
    /// An empty nickname is replaced before it is saved to UserStorage and sent as the Photon
    /// nickname.
    /// </summary>
    public void OnJoinedRoom() {
        if (string.IsNullOrEmpty(nicknameText.text)) {
            nicknameText.text = "AAAAAAA";
        }
        PhotonNetwork.player.NickName = UserStorage.Name = nicknameText.text;

        Debug.Log("STORED NAME " + UserStorage.Name);

        Debug.LogFormat("OnJoinedRoom");
        int playersInRoom = PhotonNetwork.room.PlayerCount;
        Debug.LogFormat("room has {0} players", playersInRoom);
        // Player IDs are used directly as lanes 1 to 4, so a client with a higher ID cannot get a
        // lane, leaves the room and returns to the menu.
        if (PhotonNetwork.player.ID > 4) {
            PhotonNetwork.LeaveRoom();
            SceneManager.LoadScene("MainMenuScene");
        }
        else {
            // PlayerCount includes this client, so this fires when the master's own join brings
            // the room to four.
            if (PhotonNetwork.isMasterClient && playersInRoom == 4) {
                Debug.Log("STOPPING TIMER, STARTING GAME WITH PEOPLE");
                StopCoroutine(startWithBotsCoroutine);
                SendGameStarted();
            }
            // Set skin 
            int newSkinId = UserStorage.SkinId;


            // The Photon player ID doubles as the lane number, 1 to 4, for this client's runner.
            PlayerSynchronizer.InitNetworkInstance(PhotonNetwork.player.ID, newSkinId, PhotonNetwork.player.NickName);
        }
    }

    /// <summary>
    /// Unsubscribes at once, so later scene loads, such as the return to the menu, do not run this
    /// again.
    /// </summary>
    private void OnGameSceneLoaded(Scene scene, LoadSceneMode mode) {
        Debug.Log("OnGameSceneLoaded");
        lobbyUI.SetActive(false);
        SceneManager.sceneLoaded -= OnGameSceneLoaded;
    }

    public void OnPhotonPlayerConnected(PhotonPlayer newPlayer) {
        Debug.LogFormat("OnPhotonPlayerConnected: {0}", newPlayer);
        // The master sees a fourth human join here, not in its own OnJoinedRoom.
        if (PhotonNetwork.isMasterClient && PhotonNetwork.room.PlayerCount == 4) {
            StopCoroutine(startWithBotsCoroutine);
            SendGameStarted();
        }
    }

    public void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer) {
        Debug.LogFormat("OnPhotonPlayerDisconnected: {0}", otherPlayer);
    }

    /// <summary>
    /// No open room matched, so this client creates one and becomes its master.
    /// </summary>
    public void OnPhotonRandomJoinFailed(object[] codeAndMsg) {
        Debug.LogFormat("OnPhotonRandomJoinFailed: {0}", String.Join(",", codeAndMsg.Select(c => c.ToString()).ToArray()));
        LoadLevelAndStartRoom();
    }

    public void OnConnectedToMaster() {
        Debug.LogFormat("OnConnectedToMaster");
    }

    public void OnPhotonMaxCccuReached() {
        Debug.LogFormat("OnPhotonMaxCccuReached");
    }


    /// <summary>
    /// Runs for every room-property change, including the lane win and lose times that LaneProperty
    /// writes.
    /// </summary>
    public void OnPhotonCustomRoomPropertiesChanged(Hashtable propertiesThatChanged) {
        if (propertiesThatChanged.ContainsKey(SeedPropertyName)) {
            Debug.Log("random seed is synchronized");
            // Clients that apply the same seed draw the same UnityEngine.Random sequence from here
            // on.
            Random.InitState((int) propertiesThatChanged[SeedPropertyName]);
        }

        if (propertiesThatChanged.ContainsKey(StatePropertyName)) {
            Debug.Log("state of game changed");
            int state = (int) propertiesThatChanged[StatePropertyName];
            SwitchToState((GameStatus) state);
        }


        // Rebuilds the leaderboard after any change; this needs GameController.Instance from the
        // loaded Game scene.
        GameController.Instance.UpdateLeaders();

        Debug.LogFormat("OnPhotonCustomRoomPropertiesChanged: {0}",
            String.Join(",", propertiesThatChanged.Select(kv => kv.Key + " is now " + kv.Value.ToString()).ToArray()));
    }

    /// <summary>
    /// Only started has an effect: the master fills empty lanes with bots, and every client starts
    /// the countdown with a start time three seconds past the shared Photon time.
    /// </summary>
    private void SwitchToState(GameStatus state) {
        switch (state) {
            case GameStatus.awaiting:
                break;
            case GameStatus.started:
                if (PhotonNetwork.isMasterClient) {
                    GameController.Instance.InitBots();
                }

                GameController.Instance.StartGameIn(PhotonNetwork.time + 3.0);
                break;
            case GameStatus.finished:
                break;
            default:
                // Any other int received in the state property throws here.
                throw new ArgumentOutOfRangeException(StatePropertyName, state, null);
        }
    }

    public void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps) {
        Debug.LogFormat("OnPhotonPlayerPropertiesChanged: {0}", String.Join(",", playerAndUpdatedProps.Select(c => c.ToString()).ToArray()));
    }

    public void OnUpdatedFriendList() {
        Debug.LogFormat("OnUpdatedFriendList");
    }

    public void OnCustomAuthenticationFailed(string debugMessage) {
        Debug.LogFormat("OnCustomAuthenticationFailed : {0}", debugMessage);
    }

    public void OnCustomAuthenticationResponse(System.Collections.Generic.Dictionary<string, object> data) {
        Debug.LogFormat("OnCustomAuthenticationResponse: {0}", String.Join(",", data.Select(kv => kv.Key + " is now " + kv.Value.ToString()).ToArray()));
    }

    public void OnWebRpcResponse(OperationResponse response) {
        Debug.LogFormat("OnWebRpcResponse: {0}", response);
    }

    public void OnOwnershipRequest(object[] viewAndPlayer) {
        Debug.LogFormat("OnOwnershipRequest: {0}", String.Join(",", viewAndPlayer.Select(c => c.ToString()).ToArray()));
    }

    public void OnLobbyStatisticsUpdate() {
        Debug.LogFormat("OnLobbyStatisticsUpdate");
    }

    public void OnPhotonPlayerActivityChanged(PhotonPlayer otherPlayer) {
        Debug.LogFormat("OnPhotonPlayerActivityChanged: {0}", otherPlayer);
    }

    public void OnOwnershipTransfered(object[] viewAndPlayers) {
        Debug.LogFormat("OnOwnershipTransfered: {0}", String.Join(",", viewAndPlayers.Select(c => c.ToString()).ToArray()));
    }
}
