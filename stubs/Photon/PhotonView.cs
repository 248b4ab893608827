// Stand-in for Photon PUN (classic): views, RPCs, callbacks and the types their signatures name.
using System;
using System.Reflection;
using ExitGames.Client.Photon;
using UnityEngine;

public class PhotonView : MonoBehaviour
{
    public int viewID;
    public object[] instantiationData;
    internal int ownerId;

    public bool isMine { get { return ownerId == PhotonNetwork.player.ID; } }

    /// <summary>Runs the [PunRPC] method on this view's behaviours on every client in the room: here the one.</summary>
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        foreach (var behaviour in GetComponents<MonoBehaviour>())
        {
            var method = behaviour.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null && method.IsDefined(typeof(PunRPC)))
            {
                method.Invoke(behaviour, parameters);
            }
        }
    }
}

public enum PhotonTargets
{
    All
}

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute
{
}

/// <summary>The callbacks that the stand-in's server answers with.</summary>
public interface IPunCallbacks
{
    void OnConnectedToMaster();
    void OnJoinedLobby();
    void OnLeftLobby();
    void OnPhotonRandomJoinFailed(object[] codeAndMsg);
    void OnCreatedRoom();
    void OnJoinedRoom();
    void OnLeftRoom();
    void OnPhotonCustomRoomPropertiesChanged(Hashtable propertiesThatChanged);
    void OnDisconnectedFromPhoton();
}

public interface IPunObservable
{
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
}

public class PhotonStream
{
}

public class PhotonMessageInfo
{
}

namespace Photon
{
    public class PunBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
    }
}

namespace ExitGames.Client.Photon
{
    public class Hashtable : System.Collections.Generic.Dictionary<object, object>
    {
    }

    public class OperationResponse
    {
    }
}
