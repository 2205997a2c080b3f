// Stand-in for the PUN networking client: the local client's calls, acting on the in-process room server (RoomServer.cs); nothing goes over the network.
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.Lite;

public static class PhotonNetwork
{
    public delegate void EventCallback(byte eventCode, object content, int senderId);

    /// <summary>Receives the events raised in the local client's room (next frame).</summary>
    public static EventCallback OnEventCall;

    public static bool autoJoinLobby = true;

    public static PhotonPlayer player { get; } = new PhotonPlayer(1, string.Empty);
    public static string playerName { get { return player.name; } set { player.name = value; } }
    public static ConnectionState connectionState { get; internal set; }
    public static bool connectedAndReady { get { return connectionState == ConnectionState.Connected; } }
    public static Room room { get { return player.room; } }
    public static bool inRoom { get { return room != null; } }
    public static bool isMasterClient { get { return player.isMasterClient; } }
    public static PhotonPlayer masterClient { get { return room == null ? null : room.master; } }
    public static PhotonPlayer[] otherPlayers { get { return room == null ? new PhotonPlayer[0] : room.players.Where(p => p != player).ToArray(); } }
    /// <summary>Null until the first FindFriends answer.</summary>
    public static List<FriendInfo> Friends { get; internal set; }
    /// <summary>The room server's clock in seconds; it runs with the frames.</summary>
    public static double time { get { return RoomServer.time; } }

    /// <summary>Connects to the in-process room server; the address is not used.</summary>
    public static bool ConnectToMaster(string masterServerAddress, int port, string appID, string gameVersion)
    {
        if (connectionState == ConnectionState.Connected)
            return false;
        connectionState = ConnectionState.Connected;
        RoomServer.online.Add(player);
        Callback("OnConnectedToPhoton");
        if (autoJoinLobby)
            Callback("OnJoinedLobby");
        return true;
    }

    public static bool JoinLobby()
    {
        if (!connectedAndReady)
            return false;
        Callback("OnJoinedLobby");
        Callback("OnReceivedRoomListUpdate");
        return true;
    }

    public static bool LeaveLobby()
    {
        Callback("OnLeftLobby");
        return true;
    }

    public static RoomInfo[] GetRoomList()
    {
        if (!connectedAndReady)
            return new RoomInfo[0];
        return RoomServer.rooms.Values.Where(r => r.visible).ToArray<RoomInfo>();
    }

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (RoomServer.CreateRoom(player, roomName, roomOptions) != null)
            return true;
        Callback("OnPhotonCreateRoomFailed");
        return false;
    }

    public static bool JoinRoom(string roomName)
    {
        if (RoomServer.JoinRoom(player, roomName))
            return true;
        Callback("OnPhotonJoinRoomFailed");
        return false;
    }

    /// <summary>Joins an open room with room for one more whose properties equal the expected ones; 0 players means any size.</summary>
    public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers)
    {
        var found = RoomServer.rooms.Values.FirstOrDefault(r => r.open && r.visible
            && (r.maxPlayers == 0 || r.players.Count < r.maxPlayers)
            && (expectedMaxPlayers == 0 || r.maxPlayers == 0 || r.maxPlayers == expectedMaxPlayers)
            && (expectedCustomRoomProperties == null || expectedCustomRoomProperties.All(p => Equals(r.customProperties[p.Key], p.Value))));
        if (found != null && RoomServer.JoinRoom(player, found.name))
            return true;
        Callback("OnPhotonRandomJoinFailed");
        return false;
    }

    public static bool LeaveRoom()
    {
        if (!inRoom)
            return false;
        RoomServer.LeaveRoom(player);
        return true;
    }

    /// <summary>The master client drops another player from the room server.</summary>
    public static bool CloseConnection(PhotonPlayer kickPlayer)
    {
        if (!isMasterClient || kickPlayer == player)
            return false;
        RoomServer.Disconnect(kickPlayer);
        return true;
    }

    public static bool RaiseEvent(byte eventCode, object eventContent, bool sendReliable, RaiseEventOptions options)
    {
        return RoomServer.RaiseEvent(player, eventCode, eventContent, options == null ? ReceiverGroup.Others : options.Receivers);
    }

    /// <summary>Answers (next frame) which of the given player names are online and in which room.</summary>
    public static bool FindFriends(string[] friendsToFind)
    {
        if (!connectedAndReady)
            return false;
        RoomServer.Later(() =>
        {
            Friends = friendsToFind.Select(name =>
            {
                var user = RoomServer.online.FirstOrDefault(p => p.name == name);
                return new FriendInfo { Name = name, IsOnline = user != null, Room = user == null || user.room == null ? string.Empty : user.room.name };
            }).ToList();
            Notify("OnUpdatedFriendList");
        });
        return true;
    }

    internal static void Callback(string method, object argument = null)
    {
        RoomServer.Later(() => Notify(method, argument));
    }

    /// <summary>Sends the callback to the scripts of every live object.</summary>
    static void Notify(string method, object argument = null)
    {
        foreach (var gameObject in UnityEngine.Host.Objects)
            gameObject.SendMessage(method, argument, UnityEngine.SendMessageOptions.DontRequireReceiver);
    }
}
