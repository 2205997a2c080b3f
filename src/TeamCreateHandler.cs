/*
 * Creates a private four-player room for a team match and stores the invitations in a room
 * property so joiners can read them. Success or failure is reported through the constructor's
 * callbacks. Create retries every two seconds until the client is connected, named and out of any
 * room, and on its fourth call it gives up with a failure dialog. Room callbacks report completion
 * on CREATED and schedule another Create after a failed create or join.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class TeamCreateHandler : PhotonBase
{
    Action onCreateRoomFail = null;
    Action onCreateRoomComplete = null;
    List<Data.GameInvitation> invitations;


    public TeamCreateHandler(List<Data.GameInvitation> invitations, Action onCreateRoomComplete, Action onCreateRoomFail)
    {
        this.invitations = invitations;
        this.onCreateRoomComplete = onCreateRoomComplete;
        this.onCreateRoomFail = onCreateRoomFail;
        
        Create();
    }

    /// <summary>
    /// Unregisters first so the LEFT caused by LeaveRoom does not reach this handler, then marks
    /// the handler cancelled to stop pending retries; the dialog's OK button runs onCreateRoomFail.
    /// </summary>
    void JoinCancelAndQuit()
    {
        Destroy();
        isCancel = true;
        if (MultiplayController.isInRoom)
            PhotonNetwork.LeaveRoom();

        DialogSetting settings = new DialogSetting();
        settings.SetTitle("@ui.teamMatch.host.fail.title");
        settings.SetSubTitle("@ui.teamMatch.host.fail.description");
        settings.SetDialogIcon("UI_Icon_PrivateRoom", 1f, 35f);
        settings.AddButton("@button.ok", onCreateRoomFail);
        DialogController.Show(settings);
    }

    /// <summary>
    /// Counts Create calls, including the first; the fourth call, for example after three failed
    /// creates, ends in JoinCancelAndQuit.
    /// </summary>
    int retryCount = 0;
    bool isCancel;


    void Create()
    {
        if(isCancel)
            return;

        retryCount++;
        if (retryCount>3)
        {
            JoinCancelAndQuit();
            return;
        }

        if (PhotonNetwork.connectionState == ConnectionState.Connected)
        {
            if (MultiplayController.isPlayerNameReady)
            {
                if (MultiplayController.isInRoom)
                {
                    PhotonNetwork.LeaveRoom();
                    Common.RunDelayAction(()=>{Create();}, 2f);
                }
                else
                {
                    string roomName = Guid.NewGuid().ToString();
                    string[] expectedRoomProperties = new string[] { "publicGame", "invitation" };
                    ExitGames.Client.Photon.Hashtable roomProperties = new ExitGames.Client.Photon.Hashtable();
                    // publicGame 0 keeps the room out of random public matching, which filters on
                    // publicGame 1.
                    roomProperties.Add("publicGame", 0);
                    // Lobby-visible invitation list, which TeamMatchingHandler reads back and
                    // splits on '|'.
                    roomProperties.Add("invitation", GetInvitationCollectionPackage());

                    RoomOptions options = new RoomOptions
                    {
                        isVisible = true,
                        isOpen = true,
                        maxPlayers = 4,
                        customRoomPropertiesForLobby = expectedRoomProperties,
                        customRoomProperties = roomProperties
                    };
                    PhotonNetwork.CreateRoom(roomName, options, TypedLobby.Default);
                }
            }
            else
            {
                Common.RunDelayAction(() => { Create(); }, 2f);
            }
        }
        else
        {
            Common.RunDelayAction(() => { Create(); }, 2f);
        }
    }

    /// <summary>
    /// Joins each invitation's package with '|', so packages "a" and "b" give "a|b" and an empty
    /// list gives an empty string; packages must not contain '|', since the reader splits on it.
    /// </summary>
    public string GetInvitationCollectionPackage()
    {
        List<string> listPackage = new List<string>();
        foreach (var invitation in invitations)
        {
            listPackage.Add(invitation.GetPackage());
        }
        return string.Join("|", listPackage.ToArray());
    }


    public override void OnRoomStatusChanged(RoomStatus roomStatus)
    {
        switch (roomStatus)
        {
            case RoomStatus.CREATED:
                // Completion is signalled by CREATED alone; JOINED needs no action here.
                onCreateRoomComplete();
                break;
            case RoomStatus.JOINED:
                break;
            case RoomStatus.CREATE_FAIL:
            case RoomStatus.JOIN_FAIL:
                Common.RunDelayAction(() => { Create(); }, 2f);
                break;
            case RoomStatus.LEFT:
                // Create left the old room itself and has already scheduled its retry.
                break;
        }
    }

    public override void OnPackageReceived(PhotonPlayer sender, PackageType packageType, string message)
    {
        
    }

    public override void OnPhotonStatusChanged(PhotonStatus photonStatus)
    {
        
    }

    public override void OnNewPlayerJoined(PhotonPlayer player)
    {
    }

    public override void OnPlayerLeft(PhotonPlayer player)
    {
    }

    public override void OnMasterClientChanged(PhotonPlayer newMaster)
    {

    }
}
