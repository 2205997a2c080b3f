// Stand-in for the PUN networking client: the value types and callback base class its callers use.
using System.Collections.Generic;
using ExitGames.Client.Photon;

namespace Photon
{
    /// <summary>Base class of the client's network scripts; the callbacks reach every script by SendMessage.</summary>
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
    }
}

namespace ExitGames.Client.Photon
{
    /// <summary>Property table; a missing key reads as null.</summary>
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get { object value; return TryGetValue(key, out value) ? value : null; }
            set { base[key] = value; }
        }

        /// <summary>Sets each given property; a null value removes it.</summary>
        internal void Merge(Hashtable changes)
        {
            if (changes == null)
                return;
            foreach (var change in changes)
            {
                if (change.Value == null)
                    Remove(change.Key);
                else
                    base[change.Key] = change.Value;
            }
        }
    }
}

namespace ExitGames.Client.Photon.Lite
{
    public enum ReceiverGroup { Others, All }
}

public enum ConnectionState { Disconnected, Connected }

/// <summary>Reason a connection failed; connecting to the in-process room server never fails.</summary>
public enum StatusCode { }

public class PhotonPlayer
{
    internal Room room;

    internal PhotonPlayer(int id, string name)
    {
        ID = id;
        this.name = name;
    }

    public int ID { get; private set; }
    public string name;
    public Hashtable customProperties = new Hashtable();
    public bool isMasterClient { get { return room != null && room.master == this; } }

    public void SetCustomProperties(Hashtable propertiesToSet)
    {
        customProperties.Merge(propertiesToSet);
    }
}

public class RoomInfo
{
    public string name { get; internal set; }
    public Hashtable customProperties = new Hashtable();
}

public class Room : RoomInfo
{
    internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
    internal PhotonPlayer master;
    internal int maxPlayers;
    internal bool open;
    internal bool visible;
    internal double matchAt = -1;
    internal RoomServer.Race race;

    public void SetCustomProperties(Hashtable propertiesToSet)
    {
        customProperties.Merge(propertiesToSet);
    }
}

public class RoomOptions
{
    public bool isVisible = true;
    public bool isOpen = true;
    /// <summary>0 means no limit.</summary>
    public int maxPlayers;
    public Hashtable customRoomProperties;
    public string[] customRoomPropertiesForLobby;
}

public class TypedLobby
{
    public static readonly TypedLobby Default = new TypedLobby();
}

public class FriendInfo
{
    public string Name { get; internal set; }
    public bool IsOnline { get; internal set; }
    public string Room { get; internal set; }
    public bool IsInRoom { get { return IsOnline && !string.IsNullOrEmpty(Room); } }
}

public class RaiseEventOptions
{
    public ExitGames.Client.Photon.Lite.ReceiverGroup Receivers;
}
