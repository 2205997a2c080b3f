/*
 * Finds or creates a public four-player Photon room, waits there for a match result, and reports
 * either the built match or a failure through the constructor's callbacks. Construction registers
 * the handler with MultiplayController and starts JoinRoomLoop. The loop retries every five
 * seconds until the client is connected and named, and gives up on its fourth call. Room callbacks
 * advance mode, and once mode is WAIT_MATCH_RESPONSE a MATCH_DATA package is turned into a
 * Data.Match. Destroy unregisters the handler before either callback runs, so it gets no further
 * events.
 */
using System;
using Data;
using LitJson;
using UnityEngine;

public class MatchingHandler : PhotonBase
{

    public enum Mode
    {
        JOIN_ROOM,
        WAIT_JOIN_RESPONSE,
        WAIT_MATCH_RESPONSE
    }
    /// <summary>
    /// OnRoomStatusChanged ignores events while this is JOIN_ROOM, so the LEFT raised by
    /// JoinRoomLoop's own LeaveRoom does not schedule a second retry.
    /// </summary>
    Mode mode;
    /// <summary>
    /// Set by CancelAndQuit so that retries already scheduled with RunDelayAction return without
    /// doing anything.
    /// </summary>
    bool isCancel;

    Action<Data.Match> onMatchComplete = null;
    Action<bool> onMatchFail = null;

    public MatchingHandler(Action<Data.Match> onMatchComplete, Action<bool> onMatchFail)
    {
        this.onMatchComplete = onMatchComplete;
        this.onMatchFail = onMatchFail;

        joinRoomTry = 0;
        JoinRoomLoop();
    }



    public void CancelAndQuit(bool isForceCancel)
    {
        isCancel = true;

        // Unregistering before LeaveRoom keeps the resulting LEFT event from reaching this
        // handler.
        Destroy();

        if(MultiplayController.isInRoom)
            PhotonNetwork.LeaveRoom();

        onMatchFail.Invoke(isForceCancel);
    }

    /// <summary>
    /// Counts calls of JoinRoomLoop, including the first one from the constructor; calls one to
    /// three go ahead and the fourth cancels, so three failed create attempts end in
    /// CancelAndQuit(false).
    /// </summary>
    int joinRoomTry = 0;
    void JoinRoomLoop()
    {
        if(isCancel)
            return;

        mode = Mode.JOIN_ROOM;
        joinRoomTry++;
        if (joinRoomTry>3)
        {
            CancelAndQuit(false);
        }
        else if (PhotonNetwork.connectionState == ConnectionState.Connected)
        {
            if (MultiplayController.isPlayerNameReady)
            {
                if (MultiplayController.isInRoom)
                {
                    PhotonNetwork.LeaveRoom();
                    Common.RunDelayAction(() => { JoinRoomLoop(); }, 5f);
                }
                else
                {
                    // With no listed rooms a random join could not succeed, so a room is created
                    // directly.
                    if (PhotonNetwork.GetRoomList().Length > 0)
                    {
                        // Matches only rooms whose lobby-visible publicGame is 1 and whose maximum
                        // is 4 players, which are the rooms CreateRandomRoom makes.
                        ExitGames.Client.Photon.Hashtable roomCondition = new ExitGames.Client.Photon.Hashtable() { { "publicGame", 1} };
                        PhotonNetwork.JoinRandomRoom(roomCondition, 4);
                    }
                    else
                    {
                        CreateRandomRoom();
                    }
                    mode = Mode.WAIT_JOIN_RESPONSE;
                }
            }
            else
            {
                Common.RunDelayAction(() => { JoinRoomLoop(); }, 5f);
            }
        }
        else
        {
            Common.RunDelayAction(() => { JoinRoomLoop(); }, 5f);
        }
    }

    private void CreateRandomRoom()
    {
        string roomname = Guid.NewGuid().ToString();
        string[] expectedRoomProperties = new string[]{ "publicGame" };
        ExitGames.Client.Photon.Hashtable roomProperties = new ExitGames.Client.Photon.Hashtable() { { "publicGame", 1} };
        // Listing publicGame among the lobby properties is what lets the JoinRandomRoom filter of
        // other clients find this room.
        RoomOptions options = new RoomOptions { customRoomProperties = roomProperties, customRoomPropertiesForLobby = expectedRoomProperties };
        PhotonNetwork.CreateRoom(roomname, options, TypedLobby.Default);
    }


    public override void OnRoomStatusChanged(RoomStatus roomStatus)
    {
        if(mode == Mode.JOIN_ROOM)
            return;

        switch (roomStatus)
        {
            case RoomStatus.CREATED:
                mode = Mode.WAIT_MATCH_RESPONSE;
                break;
            case RoomStatus.JOINED:
                mode = Mode.WAIT_MATCH_RESPONSE;
                // Only a joiner announces itself with INIT; a creator just changes mode and waits.
                RpcSend(PackageType.INIT, string.Empty);
                break;
            case RoomStatus.CREATE_FAIL:
                // A failed create goes back through JoinRoomLoop, which counts it toward the
                // attempt limit.
                Common.RunDelayAction(() => { JoinRoomLoop(); }, 5f);
                break;
            case RoomStatus.JOIN_FAIL:
                // 방 조회 실패
                CreateRandomRoom();
                break;
            case RoomStatus.LEFT:
                Common.RunDelayAction(() => { JoinRoomLoop(); }, 5f);
                break;
        }
    }

    public override void OnPackageReceived(PhotonPlayer sender, PackageType packageType, string message)
    {
        if (mode == Mode.WAIT_MATCH_RESPONSE)
        {
            if (packageType == PackageType.MATCH_DATA)
            {
                // The message is a result envelope, and its data part is serialized back to JSON
                // so BattleMatchResult can read it.
                HTTP.ResultObj resultObj = new HTTP.ResultObj(message);
                var rp = new ApiJson.GameApi.BattleMatchResult(MiniJSON.Json.Serialize(resultObj.data));
                var match = new Data.Match(rp.roomId, rp.players, rp.tracks);
                
                // Records the user's level at match time, then unregisters before handing over the
                // match.
                Game.runtimeData.lastLevel = Game.runtimeData.user.gameLevel.level;
                Destroy();
                onMatchComplete.Invoke(match);
            }
        }
    }

    public override void OnPhotonStatusChanged(PhotonStatus photonStatus)
    {
        switch (photonStatus)
        {
            // Losing the connection or failing to connect ends matching as a non-forced failure;
            // CONNECTED is ignored because JoinRoomLoop polls the connection state itself.
            case PhotonStatus.DISCONNECTED:
            case PhotonStatus.CONNECT_FAIL:
                CancelAndQuit(false);
                break;
        }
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
