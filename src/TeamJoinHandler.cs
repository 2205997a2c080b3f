/*
 * Joins the Photon room named in a game invitation, retrying while the connection or player name
 * isn't ready, and reports the result through two callbacks. Construction starts the first
 * attempt. JoinRoom reschedules itself every two seconds and arms a ten-second timeout on each
 * call. OnRoomStatusChanged ends the process on success or failure, and the shared isCancel flag
 * turns every later retry, timeout or failure dialog into a no-op.
 */
using System;
using UnityEngine;

public class TeamJoinHandler : PhotonBase
{

    public enum FailType
    {
        FULL,
        NOT_EXISTS,
        NETWORK_ERROR,
    }

    /// <summary>
    /// Set once the join has succeeded or failed; it stays true, so this handler cannot be reused
    /// for another join.
    /// </summary>
    bool isCancel;
    
    Action onJoinedRoom = null;
    Action onJoinFail = null;

    Data.GameInvitation invitation;


    public TeamJoinHandler(Data.GameInvitation invitation, Action onJoinedRoom, Action onJoinFail)
    {
        this.invitation = invitation;
        this.onJoinedRoom = onJoinedRoom;
        this.onJoinFail = onJoinFail;
        JoinRoom();
    }

    /// <summary>
    /// Only the first failure shows a dialog. Its OK button invokes onJoinFail, so the caller hears
    /// of the failure only after the user dismisses it.
    /// </summary>
    void JoinCancelAndQuit(FailType failType)
    {
        if(isCancel)
            return;

        Destroy();

        isCancel = true;
        if (MultiplayController.isInRoom)
            PhotonNetwork.LeaveRoom();

        DialogSetting settings = new DialogSetting();
        settings.SetTitle("@ui.teamMatch.joinRoom.fail.title");

        if(failType == FailType.FULL)
            settings.SetSubTitle("@ui.teamMatch.joinRoom.fail.description.01");
        else if (failType == FailType.NOT_EXISTS)
            settings.SetSubTitle("@ui.teamMatch.joinRoom.fail.description.02");
        else if (failType == FailType.NETWORK_ERROR)
            settings.SetSubTitle("@ui.teamMatch.joinRoom.fail.description.03");

        settings.SetDialogIcon("UI_Icon_PrivateRoom", 1f, 35f);
        settings.AddButton("@button.ok", onJoinFail);
        DialogController.Show(settings);
    }

    /// <summary>
    /// Counts JoinRoom calls, the first one included. With retries at 0, 2 and 4 seconds, the call
    /// at 6 seconds makes it 4, which is over 3, so the join fails with NETWORK_ERROR.
    /// </summary>
    int retryCount=0;
    

    void JoinRoom()
    {
        if(isCancel)
            return;

        retryCount++;
        if (retryCount > 3)
        {
            JoinCancelAndQuit(FailType.NETWORK_ERROR);
            return;
        }

        if (PhotonNetwork.connectionState == ConnectionState.Connected)
        {
            if (MultiplayController.isPlayerNameReady)
            {
                if (MultiplayController.isInRoom)
                {
                    PhotonNetwork.LeaveRoom();
                    Common.RunDelayAction(()=>{JoinRoom();}, 2f);
                }
                else
                {
                    if (invitation.isValid)
                        PhotonNetwork.JoinRoom(invitation.owner.roomInfo.name);
                    else
                        JoinCancelAndQuit(FailType.NOT_EXISTS);
                    
                }
            }
            else
            {
                Common.RunDelayAction(() => { JoinRoom(); }, 2f);
            }
        }
        else
        {
            Common.RunDelayAction(() => { JoinRoom(); }, 2f);
        }

        // Every call schedules its own timeout, retries included, so the first call's timeout
        // fires ten seconds after construction unless isCancel is already set.
        Common.RunDelayAction(()=> { JoinCancelAndQuit(FailType.NETWORK_ERROR);}, 10f);
    }


    public override void OnRoomStatusChanged(RoomStatus roomStatus)
    {
        switch (roomStatus)
        {
            case RoomStatus.JOINED:
                // Set before the callback so that pending retries and timeouts return without
                // leaving the joined room or showing a failure dialog.
                isCancel = true;
                onJoinedRoom();
                break;
            case RoomStatus.JOIN_FAIL:
                // Every join failure is reported to the user as a full room.
                JoinCancelAndQuit(FailType.FULL);
                break;
            case RoomStatus.LEFT:
                // JoinRoom left the old room itself and has already scheduled its retry.
                break;
        }
    }


    /// <summary>
    /// This handler ignores the remaining Photon events.
    /// </summary>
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
