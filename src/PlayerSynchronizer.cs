/*
 * Networks one runner through Photon. InitNetworkInstance spawns a "PlayerSync" object carrying
 * lane, skin and nickname; on each client, Start reads them back in that order and passes this
 * object to GameController as the runner's control source. The owner links its local IControls
 * through InitSource, which turns each step and jump into an RPC to all clients, the sender
 * included. On every client, the OnStep and OnJump handlers then raise this object's own events,
 * so every copy of the runner moves on the same messages.
 */
using System;
using Telsafen.Runner.Gameplay;
using Photon;
using UnityEngine;

public class PlayerSynchronizer : PunBehaviour, IControls, IPunObservable
{
    private void Start()
    {
        var instantiationData = photonView.instantiationData;
        int lane = (int) instantiationData[0];
        int skin = (int) instantiationData[1];
        string nickname = (string) instantiationData[2];
        
        // A lane equal to this player's ID is your own runner. Other objects this client owns
        // are bots, and the rest are other players over the network.
        PlayerType playerType = PhotonNetwork.player.ID == lane? PlayerType.Me : (photonView.isMine ? PlayerType.Bot : PlayerType.Network);
        GameController.Instance.InitPlayerVisuals(lane, playerType, skin, this, nickname);
    }

    public static PlayerSynchronizer InitNetworkInstance(int laneId, int skinId, string nickname)
    {
        // The order here must match the indexes that Start reads.
        object[] networkData = new object[]{laneId, skinId, nickname};
        var photonInstance = PhotonNetwork.Instantiate("PlayerSync", Vector3.zero, Quaternion.identity, 0, networkData);
        return photonInstance.GetComponent<PlayerSynchronizer>();
    }

    public void InitSource(IControls myControls)
    {
        myControls.StepRecognized += SendStep;
        myControls.JumpRecognized += SendJump;
    }

    private void SendJump()
    {
        photonView.RPC("OnJump", PhotonTargets.All);
    }

    private void SendStep()
    {
        photonView.RPC("OnStep", PhotonTargets.All);
    }
    
    public event Action StepRecognized;
    public event Action JumpRecognized;

    public float Volume { get; private set; }

    [PunRPC]
    private void OnJump()
    {
        if (JumpRecognized != null)
        {
            JumpRecognized();
        }
    }
    
    [PunRPC]
    private void OnStep()
    {
        if (StepRecognized != null)
        {
            StepRecognized();
        }
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        //do nothing
    }
}
