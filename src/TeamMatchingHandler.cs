/*
 * Runs the lobby of a team-match room once the client is in it. It rebuilds the invitation list
 * from the room's properties, supplies player summaries, relays lobby emotions and waits for a
 * match result. The host opens the room to public matching with PublicRoom, which sends INIT to
 * every client, including itself, to start the search timer. A MATCH_DATA package completes the
 * match. Leaving the room, losing the connection or a change of master client ends the lobby
 * through CancelAndQuit with a dialog.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class TeamMatchingHandler : PhotonBase
{
    public enum FailType
    {
        NETWORK_ERROR,
        TIMEOUT,
        HOST_QUIT,
    }

    /// <summary>
    /// CREATED is an alias of WAIT_START, the default value of mode, which lasts until INIT
    /// switches it to WAIT_MATCH_RESPONSE.
    /// </summary>
    public enum Mode
    {
        WAIT_START,
        CREATED = WAIT_START,
        WAIT_MATCH_RESPONSE
    }
    public Mode mode;

    bool isHost = false;
  
    Action<Data.Match> onMatchComplete = null;
    Action onMatchFail = null;
    Action<int, int> onEmotionRecieved = null;

    /// <summary>
    /// Keyed by each invitation's target search key, which is compared with a player's Photon name
    /// parsed as an int.
    /// </summary>
    public Dictionary<int, Data.GameInvitation> invitations = new Dictionary<int, Data.GameInvitation>();
    public ITime startSearchTime = new ITime();


    public TeamMatchingHandler(bool isHost, Action<Data.Match> onMatchComplete, Action onMatchFail, Action<int, int> onEmotionRecieved)
    {
        this.isHost = isHost;
        this.onMatchComplete = onMatchComplete;
        this.onMatchFail = onMatchFail;
        this.onEmotionRecieved = onEmotionRecieved;

        // The client must already be in a room, since PhotonNetwork.room is read directly; each
        // package needs a distinct target key, because Dictionary.Add throws on a repeat.
        object invitationData = null;
        if (PhotonNetwork.room.customProperties.TryGetValue("invitation", out invitationData))
        {
            var invitationPackage = (string) invitationData;
            if (invitationPackage != null)
            {
                string[] listPackage = invitationPackage.Split('|');
                if (listPackage != null)
                {
                    foreach (var package in listPackage)
                    {
                        var invitation = new Data.GameInvitation(package);
                        invitations.Add(invitation.targetSearchKey, invitation);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Index 0 is the local user and index n is roommate n-1; with one roommate, index 1 is looked
    /// up and index 2 gives null. A roommate is returned only if its name parses as an int, it is
    /// invited or is master, and it carries a userSummaryJson property.
    /// </summary>
    public ApiJson.UserSummary GetUserUserSummary(int index)
    {
        if(index == 0)
            return new ApiJson.UserSummary(Game.runtimeData.user);

        if (MultiplayController.roommates.Length > index - 1)
        {
            int searchKey = 0;
            if (int.TryParse(MultiplayController.roommates[index - 1].name, out searchKey))
            {
                if (invitations.ContainsKey(searchKey) || MultiplayController.roommates[index - 1].isMasterClient)
                {
                    object data = null;
                    ApiJson.UserSummary userSummary = null;
                    if (MultiplayController.roommates[index - 1].customProperties.TryGetValue("userSummaryJson", out data))
                    {
                        userSummary = new ApiJson.UserSummary((string) data);
                        return userSummary;
                    }
                }
            }
        }
        return null;
    }

    public void CancelAndQuit(FailType failType,  bool isForceCancel)
    {
        // Unregistering before LeaveRoom keeps the resulting LEFT from calling CancelAndQuit
        // again.
        Destroy();

        if(MultiplayController.isInRoom)
            PhotonNetwork.LeaveRoom();

        // A forced cancel skips the dialog; otherwise the dialog's OK button runs onMatchFail, and
        // its text depends on failType.
        if (isForceCancel)
        {
            onMatchFail.Invoke();
        }
        else
        {
            DialogSetting settings = new DialogSetting();
            if (failType == FailType.HOST_QUIT)
            {
                settings.SetTitle("@ui.teamMatch.roomlost.byHost.title");
                settings.SetSubTitle("@ui.teamMatch.roomlost.byHost.description");
            }
            else if (failType == FailType.NETWORK_ERROR)
            {
                settings.SetTitle("@ui.teamMatch.roomlost.title");
                settings.SetSubTitle("@ui.teamMatch.roomlost.description");
            }

            settings.SetDialogIcon("UI_Icon_PrivateRoom", 1f, 35f);
            settings.AddButton("@button.ok", onMatchFail);
            DialogController.Show(settings);
        }
    }

    /// <summary>
    /// Only the host changes properties; a non-host in the room does nothing, and a client no
    /// longer in a room quits with a network error.
    /// </summary>
    public void PublicRoom()
    {
        if (MultiplayController.isInRoom)
        {
            if (isHost)
            {
                var room = PhotonNetwork.room;
                ExitGames.Client.Photon.Hashtable roomProperties = new ExitGames.Client.Photon.Hashtable();
                // publicGame 1 and an emptied invitation list let random matching find the room as
                // an ordinary public room.
                roomProperties.Add("publicGame", 1);
                roomProperties.Add("invitation", string.Empty);
                room.SetCustomProperties(roomProperties);
                
                // Sent to all clients so the host's own handler also receives INIT and enters
                // WAIT_MATCH_RESPONSE.
                RpcSend(PackageType.INIT, string.Empty, true);
            }
        }
        else
        {
            CancelAndQuit(FailType.NETWORK_ERROR, false);
        }
    }

    public override void OnRoomStatusChanged(RoomStatus roomStatus)
    {
        switch (roomStatus)
        {
            case RoomStatus.LEFT:
                CancelAndQuit(FailType.NETWORK_ERROR, false);
                break;
        }
    }

    public override void OnPackageReceived(PhotonPlayer sender, PackageType packageType, string message)
    {
        // Packages are handled in any mode; INIT restarts startSearchTime.
        if (packageType == PackageType.INIT)
        {
            startSearchTime = new ITime();
            mode = Mode.WAIT_MATCH_RESPONSE;
        }
        else if(packageType == PackageType.MATCH_DATA)
        {
            // Parsed the same way as in MatchingHandler: the envelope's data is serialized back to
            // JSON for BattleMatchResult.
            HTTP.ResultObj resultObj = new HTTP.ResultObj(message);
            var rp = new ApiJson.GameApi.BattleMatchResult(MiniJSON.Json.Serialize(resultObj.data));
            var match = new Data.Match(rp.roomId, rp.players, rp.tracks);

            Game.runtimeData.lastLevel = Game.runtimeData.user.gameLevel.level;
            Destroy();
            onMatchComplete.Invoke(match);
        }
        else if(packageType == PackageType.LOBBY_EMOTION)
        {
            int emotionId = 0;
            // Emotion text that is not a number is ignored.
            if (int.TryParse(message, out emotionId))
            {
                onEmotionRecieved(sender.ID, emotionId);
            }
        }
    }

    public void SendEmotion(int emotionId)
    {
        // RpcSend leaves out the sender, so the local player's own emotion is passed to the
        // callback directly on the next line.
        RpcSend(PackageType.LOBBY_EMOTION, emotionId.ToString());
        onEmotionRecieved(PhotonNetwork.player.ID, emotionId);
    }

    public override void OnPhotonStatusChanged(PhotonStatus photonStatus)
    {
        switch (photonStatus)
        {
            case PhotonStatus.DISCONNECTED:
            case PhotonStatus.CONNECT_FAIL:
                CancelAndQuit(FailType.NETWORK_ERROR, false);
                break;
        }
    }

    /// <summary>
    /// Only players whose name parses to an invited search key trigger the join sound; other
    /// players make no sound.
    /// </summary>
    public override void OnNewPlayerJoined(PhotonPlayer player)
    {
        int searchKey = 0;
        if (int.TryParse(player.name, out searchKey))
        {
            if (invitations.ContainsKey(searchKey))
            {
                AudioManager.sfx.Play(SfxIds.UI_PLAYER_JOIN);

            }
        }
    }

    public override void OnPlayerLeft(PhotonPlayer player)
    {
        int searchKey = 0;
        if (int.TryParse(player.name, out searchKey))
        {
            if (invitations.ContainsKey(searchKey))
            {
                AudioManager.sfx.Play(SfxIds.UI_MATCH_CANCEL);
            }
        }
        
    }

    /// <summary>
    /// Any master switch is treated as the host having left, so the lobby closes with HOST_QUIT.
    /// </summary>
    public override void OnMasterClientChanged(PhotonPlayer newMaster)
    {
        CancelAndQuit(FailType.HOST_QUIT, false);
    }
}
