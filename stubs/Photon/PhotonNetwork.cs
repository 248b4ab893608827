// Stand-in for Photon PUN (classic) and Photon's servers, which can't be had here: PUN's client
// API over rooms kept in memory, for the one local client. Every server answer reaches the active
// behaviours that implement IPunCallbacks on a later frame, never inside the call that asked.
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using UnityEngine;

public static class PhotonNetwork
{
    /// <summary>The server's open and closed rooms.</summary>
    static readonly List<Room> rooms = new List<Room>();
    static ConnectionState state = ConnectionState.Disconnected;
    static string gameVersion;
    static int lastViewId;

    public static bool autoJoinLobby = true;
    public static bool connected { get { return state == ConnectionState.Connected; } }
    public static bool insideLobby { get; private set; }
    public static Room room { get; private set; }
    public static PhotonPlayer player { get; } = new PhotonPlayer();
    public static bool isMasterClient { get { return room != null && room.masterId == player.ID; } }
    /// <summary>The server's clock in seconds.</summary>
    public static double time { get { return Time.realtimeSinceStartup; } }

    public static bool ConnectUsingSettings(string version)
    {
        gameVersion = version;
        state = ConnectionState.Connecting;
        Answer(c => c.OnConnectedToMaster(), () =>
        {
            state = ConnectionState.Connected;
            if (autoJoinLobby)
            {
                JoinLobby();
            }
        });
        return true;
    }

    public static bool JoinLobby()
    {
        Answer(c => c.OnJoinedLobby(), () => insideLobby = true);
        return true;
    }

    public static bool LeaveLobby()
    {
        if (!insideLobby)
        {
            return false;
        }
        insideLobby = false;
        Answer(c => c.OnLeftLobby());
        return true;
    }

    /// <summary>Joins an open room of this game version with space; else OnPhotonRandomJoinFailed.</summary>
    public static bool JoinRandomRoom()
    {
        Engine.Later(() =>
        {
            var open = rooms.FirstOrDefault(r => r.IsOpen && r.version == gameVersion && r.PlayerCount < r.MaxPlayers);
            if (open == null)
            {
                Send(c => c.OnPhotonRandomJoinFailed(new object[] { (short) 32760, "No match found" }));
            }
            else
            {
                Enter(open);
                Send(c => c.OnJoinedRoom());
            }
        });
        return true;
    }

    /// <summary>The creator is the master client; the room's name is not used here.</summary>
    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        Engine.Later(() =>
        {
            var created = new Room(gameVersion, roomOptions.MaxPlayers);
            rooms.Add(created);
            Enter(created);
            created.masterId = player.ID;
            Send(c => c.OnCreatedRoom());
            Send(c => c.OnJoinedRoom());
        });
        return true;
    }

    static void Enter(Room joined)
    {
        room = joined;
        room.PlayerCount++;
        player.ID = ++room.lastActorId;
    }

    /// <summary>Nothing more of the room is delivered; an empty room is removed.</summary>
    public static bool LeaveRoom()
    {
        if (room == null)
        {
            return false;
        }
        if (--room.PlayerCount == 0)
        {
            rooms.Remove(room);
        }
        room = null;
        Answer(c => c.OnLeftRoom());
        return true;
    }

    public static void Disconnect()
    {
        LeaveRoom();
        insideLobby = false;
        state = ConnectionState.Disconnected;
        Answer(c => c.OnDisconnectedFromPhoton());
    }

    /// <summary>Loads the prefab from Resources, with a new PhotonView owned by this player.</summary>
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data)
    {
        var instance = UnityEngine.Object.Instantiate((GameObject) Resources.Load(prefabName), position, rotation);
        var view = instance.GetComponent<PhotonView>();
        view.viewID = ++lastViewId;
        view.ownerId = player.ID;
        view.instantiationData = data;
        return instance;
    }

    /// <summary>An answer of the server: its change, then the callback, on the next frame.</summary>
    internal static void Answer(Action<IPunCallbacks> callback, Action change = null)
    {
        Engine.Later(() =>
        {
            if (change != null)
            {
                change();
            }
            Send(callback);
        });
    }

    internal static void Send(Action<IPunCallbacks> callback)
    {
        foreach (var target in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().OfType<IPunCallbacks>())
        {
            callback(target);
        }
    }
}

public class Room
{
    internal readonly string version;
    internal int masterId;
    internal int lastActorId;

    internal Room(string version, byte maxPlayers)
    {
        this.version = version;
        MaxPlayers = maxPlayers;
    }

    public int PlayerCount { get; internal set; }
    public byte MaxPlayers { get; private set; }
    /// <summary>A closed room is not joined.</summary>
    public bool IsOpen { get; set; } = true;
    public Hashtable CustomProperties { get; } = new Hashtable();

    /// <summary>The server merges the properties and announces the changed keys to everyone in the room.</summary>
    public void SetCustomProperties(Hashtable propertiesToSet)
    {
        var changed = new Hashtable();
        foreach (var kv in propertiesToSet)
        {
            changed[kv.Key] = kv.Value;
        }
        Engine.Later(() =>
        {
            if (PhotonNetwork.room != this)
            {
                return;
            }
            foreach (var kv in changed)
            {
                CustomProperties[kv.Key] = kv.Value;
            }
            PhotonNetwork.Send(c => c.OnPhotonCustomRoomPropertiesChanged(changed));
        });
    }
}

public class PhotonPlayer
{
    public int ID { get; internal set; }
    public string NickName { get; set; }
}

public class RoomOptions
{
    public byte MaxPlayers;
}

public class TypedLobby
{
    public static readonly TypedLobby Default = new TypedLobby();
}
