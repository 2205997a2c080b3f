/*
 * Connects Photon Unity Networking to plain handler objects. MultiplayController is a lazily
 * created scene singleton that receives Photon callbacks and raised events and forwards each one
 * to every registered PhotonBase. A PhotonBase subclass registers itself in its constructor under
 * a new GUID and unregisters with Destroy. It sends its own messages with RpcSend, as events whose
 * code is the PackageType value. Static helpers read connection, room, friend and roommate state
 * straight from PhotonNetwork, and players are identified by names equal to the user's search key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ApiJson;
using Data;
using LitJson;
using Newtonsoft.Json;
using UnityEngine;

public class MultiplayController : Photon.MonoBehaviour
{
    static MultiplayController _instance;

    /// <summary>
    /// Created on first access, which also subscribes to Photon's event stream through Init; any
    /// helper that touches instance brings the controller into the scene.
    /// </summary>
    public static MultiplayController instance
    {
        get
        {
            if (_instance==null)
            {
                _instance = new GameObject("[MultiplayController]")
                {transform = {localPosition = Vector3.zero, localScale = Vector3.one}}.AddComponent<MultiplayController>();
                _instance.Init();
            }
            return _instance;
        }
    }


    /// <summary>
    /// Keyed by each handler's guid; Dictionary.Add throws if the same guid is registered twice.
    /// </summary>
    Dictionary<string, PhotonBase> photonHandlers = new Dictionary<string, PhotonBase>();

    public static bool isOnline
    {
        get { return PhotonNetwork.connectedAndReady;}
    }

    public static List<FriendInfo> onlineFriends
    {
        get { return PhotonNetwork.Friends; }
    }

    /// <summary>
    /// Friends are matched by name against the user's search key as a string; returns null when
    /// Photon has no friend list or no friend matches.
    /// </summary>
    public static FriendInfo GetFriendInfo(BaseUser baseUser)
    {
        if (onlineFriends==null)
            return null;

        foreach (var friend in onlineFriends)
        {
            if (friend.Name == baseUser.searchKey.ToString())
                return friend;
        }
        return null;
    }

    /// <summary>
    /// Returns the listed room the friend is in, or null when the friend is unknown, not in a room,
    /// or in a room missing from the current room list.
    /// </summary>
    public static RoomInfo GetRoomInfoFromFriends(BaseUser baseUser)
    {
        var friendInfo = GetFriendInfo(baseUser);
        if (friendInfo == null)
            return null;

        if (!friendInfo.IsInRoom || string.IsNullOrEmpty(friendInfo.Room))
            return null;

        foreach (var room in roomList)
        {
            if (room.name == friendInfo.Room)
                return room;
        }
        return null;
    }

    /// <summary>
    /// Copies Photon's room list into a new list on each call and never returns null.
    /// </summary>
    public static List<RoomInfo> roomList
    {
        get
        {
            if (PhotonNetwork.GetRoomList() == null)
                return new List<RoomInfo>();
            return PhotonNetwork.GetRoomList().ToList();
        }
    }

    void Init()
    {
        PhotonNetwork.OnEventCall += EventCallBackHandler;
    }

    /// <summary>
    /// True only when the client is connected, a user is loaded, and both Photon name properties
    /// equal the user's search key; matching and invitations identify players by that name.
    /// </summary>
    public static bool isPlayerNameReady
    {
        get
        {
            if (PhotonNetwork.connectionState != ConnectionState.Connected)
                return false;
            if (Game.runtimeData.user == null)
                return false;
            return PhotonNetwork.player.name == Game.runtimeData.user.searchKeyObject.key.ToString() &&
                   PhotonNetwork.playerName == Game.runtimeData.user.searchKeyObject.key.ToString();
        }
    }


    #region Room

    public static string roomId
    {
        get
        {
            if (!isInRoom)
                return string.Empty;

            return PhotonNetwork.room.name;
        }
    }

    public static bool isInRoom
    {
        get
        {
            if (PhotonNetwork.room == null)
                return false;
            return true;
        }
    }

    public static bool isMaster
    {
        get
        {
            if (!isInRoom)
                return false;
            if (!PhotonNetwork.isMasterClient)
                return false;
            return true;
        }
    }

    public static PhotonPlayer master
    {
        get
        {
            if (!isInRoom)
                return null;
            return PhotonNetwork.masterClient;
        }
    }

    /// <summary>
    /// Never null: outside a room, or without other players, it returns an empty array.
    /// </summary>
    public static PhotonPlayer[] roommates
    {
        get
        {
            if (isInRoom)
            {
                if (PhotonNetwork.otherPlayers != null)
                    return PhotonNetwork.otherPlayers;
            }
            return new PhotonPlayer[0];
        }
    }

    /// <summary>
    /// Checks the local player first, then the roommates; an ID not in the room gives null.
    /// </summary>
    protected static PhotonPlayer GetPlayer(int playerId)
    {
        if (playerId == PhotonNetwork.player.ID)
            return PhotonNetwork.player;

        foreach (var roommate in roommates)
        {
            if (playerId == roommate.ID)
                return roommate;
        }
        return null;
    }

    /// <summary>
    /// Searches roommates only, so the local player's own name finds nothing.
    /// </summary>
    protected static PhotonPlayer GetPlayer(string searchKey)
    {
        foreach (var roommate in roommates)
        {
            if (searchKey == roommate.name)
                return roommate;
        }
        return null;
    }

    #endregion


    public static void AddPhotonHandler(PhotonBase photonBase)
    {
        instance.photonHandlers.Add(photonBase.guid, photonBase);
    }

    public static void RemovePhotonHandler(PhotonBase photonBase)
    {
        instance.photonHandlers.Remove(photonBase.guid);
    }

    /// <summary>
    /// Returns a copy, so handlers may call Destroy and remove themselves from the dictionary while
    /// the copy is being iterated.
    /// </summary>
    List<PhotonBase> GetHandlers()
    {
        List<PhotonBase> photonBases = new List<PhotonBase>();
        foreach (var data in photonHandlers)
        {
            if (data.Value == null)
            {
                photonHandlers.Remove(data.Key);
            }
            else
                photonBases.Add(data.Value);
        }
        return photonBases;
    }

    /// <summary>
    /// The event code is cast back to PackageType and the content is read as a string, matching
    /// what RpcSend raises; events from a sender that GetPlayer cannot find are dropped before any
    /// handler sees them.
    /// </summary>
    void EventCallBackHandler(byte eventCode, object eventContent, int senderId)
    {
        byte eventId = eventCode;
        string message = (string) eventContent;

        var sender = GetPlayer(senderId);
        if (sender == null)
            return;

        GetHandlers().ForEach((photonBase) => {photonBase.OnPackageReceived(sender, (PhotonBase.PackageType)eventId, message);});
    }

    /// <summary>
    /// Does nothing unless this client is the master; otherwise it closes the connection of the
    /// roommate whose ID matches.
    /// </summary>
    public static void KickRoommate(int playerId)
    {
        if(!isMaster)
            return;

        roommates.ToList().ForEach((player) =>
        {
            if(player.ID == playerId)
                PhotonNetwork.CloseConnection(player);
        });
    }

    #region PhotonNetwork CallBack

    /// <summary>
    /// Photon invokes these callbacks by name; each one turns the event into a status value or
    /// player argument and passes it to every registered handler.
    /// </summary>
    private void OnConnectedToPhoton()
    {
        GetHandlers().ForEach((photonBase) => {photonBase.OnPhotonStatusChanged(PhotonBase.PhotonStatus.CONNECTED );});
    }
    private void OnDisconnectedFromPhoton()
    {
        GetHandlers().ForEach((photonBase) => {photonBase.OnPhotonStatusChanged(PhotonBase.PhotonStatus.DISCONNECTED );});
    }

    private void OnFailedToConnectToPhoton(StatusCode status)
    {
        GetHandlers().ForEach((photonBase) => {photonBase.OnPhotonStatusChanged(PhotonBase.PhotonStatus.CONNECT_FAIL );});
    }

    private void OnCreatedRoom()
    {
        GetHandlers().ForEach((photonBase) => { photonBase.OnRoomStatusChanged(PhotonBase.RoomStatus.CREATED); });
    }

    private void OnJoinedRoom()
    {
        GetHandlers().ForEach((photonBase) => { photonBase.OnRoomStatusChanged(PhotonBase.RoomStatus.JOINED); });
    }

    private void OnLeftRoom()
    {
        GetHandlers().ForEach((photonBase) => { photonBase.OnRoomStatusChanged(PhotonBase.RoomStatus.LEFT); });
    }

    private void OnPhotonJoinRoomFailed()
    {
    }

    private void OnPhotonCreateRoomFailed()
    {
        GetHandlers().ForEach((photonBase) => { photonBase.OnRoomStatusChanged(PhotonBase.RoomStatus.CREATE_FAIL); });
    }

    /// <summary>
    /// A failed random join reaches handlers as JOIN_FAIL.
    /// </summary>
    private void OnPhotonRandomJoinFailed()
    {
        GetHandlers().ForEach((photonBase) => { photonBase.OnRoomStatusChanged(PhotonBase.RoomStatus.JOIN_FAIL); });
    }

    private void OnPhotonPlayerConnected(PhotonPlayer player)
    {
        GetHandlers().ForEach((photonBase) => { photonBase.OnNewPlayerJoined(player); });
    }
    private void OnPhotonPlayerDisconnected(PhotonPlayer player)
    {
        GetHandlers().ForEach((photonBase) => { photonBase.OnPlayerLeft(player);});
    }

    private void OnMasterClientSwitched(PhotonPlayer newMaster)
    {
        GetHandlers().ForEach((photonBase) => { photonBase.OnMasterClientChanged(newMaster); });
    }


    private void OnJoinedLobby()
    {
    }

    private void OnLeftLobby()
    {
    }

    private void OnReceivedRoomList()
    {
    }

    private void OnReceivedRoomListUpdate()
    {
    }


    #endregion
}

public abstract class PhotonBase
{

    public enum PhotonStatus
    {
        CONNECTED,
        DISCONNECTED,
        CONNECT_FAIL
    }

    public enum RoomStatus
    {
        JOINED,
        CREATED,
        LEFT,
        CREATE_FAIL,
        JOIN_FAIL
    }

    /// <summary>
    /// RpcSend sends these values as the event code byte and they are cast back on receipt, so
    /// every value must fit in 0 to 255 and all clients must use the same numbers.
    /// </summary>
    public enum PackageType
    {
        NONE,
        INIT,
        MATCH_DATA = 5,
        LOADING = 10,
        LOBBY_EMOTION = 20,
        GAME_START = 50,
        GAME_SYNC = 60,
        GAME_EVENT = 70,
        RACE_COMPLETE = 100,
        RACE_COMPLETE_API = 101
    }

    public string guid = string.Empty;
    /// <summary>
    /// Runs before a subclass constructor body, so the handler is already registered and can
    /// receive callbacks once that body starts its Photon work.
    /// </summary>
    public PhotonBase()
    {
        guid = Guid.NewGuid().ToString();

        MultiplayController.AddPhotonHandler(this);
    }


    /// <summary>
    /// Does nothing outside a room. By default the sender is left out of the receivers; toAll
    /// includes it, so its own handlers get the event too. The event is sent reliably.
    /// </summary>
    protected void RpcSend(PackageType packageType, string message, bool toAll = false)
    {
        if(!MultiplayController.isInRoom)
            return;

        RaiseEventOptions raiseEventOptions = new RaiseEventOptions();
        raiseEventOptions.Receivers = toAll ? ExitGames.Client.Photon.Lite.ReceiverGroup.All: ExitGames.Client.Photon.Lite.ReceiverGroup.Others;
        PhotonNetwork.RaiseEvent((byte)packageType, message, true, raiseEventOptions);
    }

    public abstract void OnPackageReceived(PhotonPlayer sender, PackageType packageType, string message);

    
    public abstract void OnRoomStatusChanged(RoomStatus roomStatus);

    public abstract void OnPhotonStatusChanged(PhotonStatus photonStatus);
    
    public abstract void OnNewPlayerJoined(PhotonPlayer player);

    public abstract void OnPlayerLeft(PhotonPlayer player);

    public abstract void OnMasterClientChanged(PhotonPlayer newMaster);
    

    public void Destroy()
    {
        MultiplayController.RemovePhotonHandler(this);
    }

    public double serverTime
    {
        get { return PhotonNetwork.time; }
    }

}
