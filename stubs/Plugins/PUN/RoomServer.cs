// Stand-in for the game's room server behind the PUN client: rooms, presence and the race protocol, in memory in this process.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using ExitGames.Client.Photon.Lite;

/// <summary>
/// One room server for the process. The local client (PhotonNetwork) and the other users that tests
/// add here (Connect) share its rooms. It runs the race: after INIT it builds the match (MATCH_DATA),
/// counts down (GAME_START) once every human has loaded, tells finishes (RACE_COMPLETE) and each
/// human's result (RACE_COMPLETE_API). Player records and rewards come from the game server at
/// API_BASEURL (/api/room/match, /api/room/result).
/// </summary>
public static class RoomServer
{
    // Event codes of the game's protocol (PhotonBase.PackageType).
    const byte INIT = 1, MATCH_DATA = 5, LOADING = 10, GAME_START = 50, GAME_SYNC = 60, RACE_COMPLETE = 100, RACE_COMPLETE_API = 101;
    const string Failed = "{\"result\":\"0\",\"data\":{}}";

    /// <summary>Seconds the server keeps gathering players after the first INIT of a room.</summary>
    public static float matchWaitSeconds = 2f;
    /// <summary>Places in a race; AI players take the ones no human takes.</summary>
    public static int raceSize = 4;
    /// <summary>Seconds from GO until the server judges every runner of the race finished (AI players first, a second apart, then the humans); negative: never.</summary>
    public static float raceSeconds = 30f;

    internal static double time { get { return UnityEngine.Time.time; } }
    internal static readonly List<PhotonPlayer> online = new List<PhotonPlayer>();
    internal static readonly Dictionary<string, Room> rooms = new Dictionary<string, Room>();
    static int lastId = 1;
    static readonly List<KeyValuePair<double, Action>> queue = new List<KeyValuePair<double, Action>>();
    static readonly List<KeyValuePair<Task<string>, Action<string>>> calls = new List<KeyValuePair<Task<string>, Action<string>>>();
    static readonly HttpClient http = new HttpClient();
    static Ticker ticker;

    internal class Race
    {
        public List<PhotonPlayer> humans;
        public List<int> searchKeys = new List<int>();
        public HashSet<PhotonPlayer> loaded = new HashSet<PhotonPlayer>();
        public bool started;
        public double startTime;
        public Dictionary<int, double> finishes = new Dictionary<int, double>();
        public Dictionary<int, int> coins = new Dictionary<int, int>();
    }

    #region stand-in-only API: other users of the server, for tests and the host

    /// <summary>Another user comes online under the given name (a search key); friends' presence sees it.</summary>
    public static PhotonPlayer Connect(string name)
    {
        var user = new PhotonPlayer(++lastId, name);
        online.Add(user);
        return user;
    }

    public static void Disconnect(PhotonPlayer user)
    {
        LeaveRoom(user);
        online.Remove(user);
        if (user == PhotonNetwork.player)
        {
            PhotonNetwork.connectionState = ConnectionState.Disconnected;
            PhotonNetwork.Callback("OnDisconnectedFromPhoton");
        }
    }

    public static Room CreateRoom(PhotonPlayer user, string roomName, RoomOptions options)
    {
        if (string.IsNullOrEmpty(roomName))
            roomName = Guid.NewGuid().ToString();
        if (user.room != null || rooms.ContainsKey(roomName))
            return null;
        options = options ?? new RoomOptions();
        var room = new Room { name = roomName, maxPlayers = options.maxPlayers, open = options.isOpen, visible = options.isVisible };
        room.customProperties.Merge(options.customRoomProperties);
        rooms.Add(roomName, room);
        Enter(user, room, true);
        return room;
    }

    public static bool JoinRoom(PhotonPlayer user, string roomName)
    {
        Room room;
        if (user.room != null || !rooms.TryGetValue(roomName ?? string.Empty, out room) || !room.open || (room.maxPlayers > 0 && room.players.Count >= room.maxPlayers))
            return false;
        Enter(user, room, false);
        return true;
    }

    public static void LeaveRoom(PhotonPlayer user)
    {
        var room = user.room;
        if (room == null)
            return;
        room.players.Remove(user);
        user.room = null;
        if (user == PhotonNetwork.player)
            PhotonNetwork.Callback("OnLeftRoom");
        else if (IsLocal(room))
            PhotonNetwork.Callback("OnPhotonPlayerDisconnected", user);
        if (room.players.Count == 0)
        {
            rooms.Remove(room.name);
            return;
        }
        if (room.master == user)
        {
            room.master = room.players.OrderBy(p => p.ID).First();
            if (IsLocal(room))
                PhotonNetwork.Callback("OnMasterClientSwitched", room.master);
        }
        CheckLoaded(room);
    }

    /// <summary>The user raises an event in its room: the local client gets it when it is a receiver, and the server sees it.</summary>
    public static bool RaiseEvent(PhotonPlayer user, byte eventCode, object content, ReceiverGroup receivers)
    {
        var room = user.room;
        if (room == null)
            return false;
        if (receivers == ReceiverGroup.All || user != PhotonNetwork.player)
            Send(room, user, eventCode, content, PhotonNetwork.player);
        Later(() => OnEvent(room, user, eventCode, content as string));
        return true;
    }

    /// <summary>
    /// The server's judgement that a player of a running race crossed the line (the server has no
    /// track to judge by). The time is in milliseconds; a negative one is measured from GO.
    /// </summary>
    public static void ReportFinish(int searchKey, double raceTimeMs = -1)
    {
        foreach (var room in rooms.Values.ToList())
        {
            var race = room.race;
            if (race == null || !race.searchKeys.Contains(searchKey) || race.finishes.ContainsKey(searchKey))
                continue;
            double ms = raceTimeMs >= 0 ? raceTimeMs : (time - race.startTime) * 1000;
            race.finishes[searchKey] = ms;
            var human = race.humans.Find(p => p.name == searchKey.ToString() && p.room == room);
            // An AI's finish is told as its driver, the master client, tells it.
            Send(room, human ?? room.master, RACE_COMPLETE, searchKey + "|" + ms.ToString(CultureInfo.InvariantCulture), null);
            if (human == null)
                return;
            int rank = 1 + race.finishes.Count(f => f.Key != searchKey && f.Value < ms);
            int collected;
            race.coins.TryGetValue(searchKey, out collected);
            Call("/api/room/result", new Dictionary<string, string>
            {
                { "roomId", room.name }, { "searchKey", searchKey.ToString() }, { "rank", rank.ToString() }, { "coins", collected.ToString() }
            }, answer => Send(room, human, RACE_COMPLETE_API, answer ?? Failed, human));
            return;
        }
    }

    /// <summary>Forgets every room, user and pending answer, and starts the local client afresh (disconnected, no listeners).</summary>
    public static void Reset()
    {
        rooms.Clear();
        online.Clear();
        queue.Clear();
        calls.Clear();
        PhotonNetwork.player.room = null;
        PhotonNetwork.player.name = string.Empty;
        PhotonNetwork.player.customProperties.Clear();
        PhotonNetwork.connectionState = ConnectionState.Disconnected;
        PhotonNetwork.Friends = null;
        PhotonNetwork.OnEventCall = null;
        PhotonNetwork.autoJoinLobby = true;
    }

    #endregion

    static bool IsLocal(Room room)
    {
        return PhotonNetwork.player.room == room;
    }

    static void Enter(PhotonPlayer user, Room room, bool created)
    {
        room.players.Add(user);
        user.room = room;
        if (room.master == null)
            room.master = user;
        if (user == PhotonNetwork.player)
        {
            if (created)
                PhotonNetwork.Callback("OnCreatedRoom");
            PhotonNetwork.Callback("OnJoinedRoom");
        }
        else if (IsLocal(room))
            PhotonNetwork.Callback("OnPhotonPlayerConnected", user);
        if (room.matchAt >= 0 && room.players.Count >= raceSize)
            Later(() => BuildMatch(room));
    }

    /// <summary>Delivers an event to the local client (next frame) if it is in the room and a receiver (null: anyone).</summary>
    static void Send(Room room, PhotonPlayer sender, byte eventCode, object content, PhotonPlayer to)
    {
        if (sender == null || !IsLocal(room) || (to != null && to != PhotonNetwork.player))
            return;
        Later(() =>
        {
            if (IsLocal(room) && PhotonNetwork.OnEventCall != null)
                PhotonNetwork.OnEventCall(eventCode, content, sender.ID);
        });
    }

    static void OnEvent(Room room, PhotonPlayer sender, byte eventCode, string message)
    {
        var race = room.race;
        string[] parts;
        int key, value;
        switch (eventCode)
        {
            case INIT:
                if (race == null && room.matchAt < 0)
                {
                    room.matchAt = time + matchWaitSeconds;
                    At(room.players.Count >= raceSize ? time : room.matchAt, () => BuildMatch(room));
                }
                break;
            case LOADING:
                if (race != null && int.TryParse(message, out value) && value >= 100)
                {
                    race.loaded.Add(sender);
                    CheckLoaded(room);
                }
                break;
            case GAME_SYNC:
                if (race == null || message == null)
                    break;
                foreach (var package in message.Split(';'))
                {
                    parts = package.Split('|');
                    if (parts.Length == 7 && int.TryParse(parts[0], out key) && int.TryParse(parts[6], out value))
                        race.coins[key] = value;
                }
                break;
            case RACE_COMPLETE:
                double ms;
                parts = (message ?? string.Empty).Split('|');
                if (race != null && parts.Length == 2 && int.TryParse(parts[0], out key) && double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out ms) && !race.finishes.ContainsKey(key))
                    race.finishes[key] = ms;
                break;
        }
    }

    /// <summary>Closes the room and asks the game server for the race of its players; the answer goes to all as MATCH_DATA.</summary>
    static void BuildMatch(Room room)
    {
        if (room.race != null || room.players.Count == 0)
            return;
        room.open = false;
        var race = room.race = new Race { humans = room.players.ToList() };
        Call("/api/room/match", new Dictionary<string, string>
        {
            { "roomId", room.name }, { "searchKeys", string.Join("|", race.humans.Select(p => p.name)) }, { "size", raceSize.ToString() }
        }, answer =>
        {
            answer = answer ?? Failed;
            try
            {
                using (var json = JsonDocument.Parse(answer))
                {
                    JsonElement data, players, searchKey;
                    if (json.RootElement.TryGetProperty("data", out data) && data.ValueKind == JsonValueKind.Object && data.TryGetProperty("players", out players))
                        foreach (var player in players.EnumerateArray())
                            if (player.TryGetProperty("searchKey", out searchKey))
                                race.searchKeys.Add(int.Parse(searchKey.ToString()));
                }
            }
            catch (Exception e) when (e is JsonException || e is FormatException || e is InvalidOperationException)
            {
                answer = Failed;
            }
            Send(room, room.master, MATCH_DATA, answer, null);
            ReportOthersLoaded(room, race);
        });
    }

    /// <summary>The other humans have nothing to load: they report 100 every half second until the countdown.</summary>
    static void ReportOthersLoaded(Room room, Race race)
    {
        if (room.race != race || race.started)
            return;
        foreach (var human in race.humans.Where(p => p != PhotonNetwork.player && p.room == room))
            RaiseEvent(human, LOADING, "100", ReceiverGroup.Others);
        At(time + 0.5, () => ReportOthersLoaded(room, race));
    }

    /// <summary>Once every human still in the room has loaded, counts down 5..0, one a second; 0 is GO, when the finishes are scheduled.</summary>
    static void CheckLoaded(Room room)
    {
        var race = room.race;
        if (race == null || race.started || race.humans.Any(p => p.room == room && !race.loaded.Contains(p)))
            return;
        race.started = true;
        for (int i = 0; i <= 5; i++)
        {
            int counter = 5 - i;
            At(time + i, () =>
            {
                if (counter == 0)
                {
                    race.startTime = time;
                    if (raceSeconds >= 0)
                    {
                        var order = race.searchKeys.OrderBy(key => race.humans.Any(p => p.name == key.ToString())).ToList();
                        for (int k = 0; k < order.Count; k++)
                        {
                            int key = order[k];
                            double ms = (raceSeconds + k) * 1000;
                            At(time + ms / 1000, () => { if (room.race == race) ReportFinish(key, ms); });
                        }
                    }
                }
                Send(room, room.master, GAME_START, counter.ToString(), null);
            });
        }
    }

    /// <summary>POSTs a form to the game server; the answer text (null on failure) is handled on a later frame.</summary>
    static void Call(string path, Dictionary<string, string> form, Action<string> onAnswer)
    {
        string baseUrl = Environment.GetEnvironmentVariable("API_BASEURL");
        if (string.IsNullOrEmpty(baseUrl))
        {
            UnityEngine.Debug.LogError("[RoomServer] API_BASEURL is not set; " + path + " not called");
            Later(() => onAnswer(null));
            return;
        }
        var task = Task.Run(async () =>
        {
            var response = await http.PostAsync(baseUrl.TrimEnd('/') + path, new FormUrlEncodedContent(form));
            return response.IsSuccessStatusCode ? await response.Content.ReadAsStringAsync() : null;
        });
        calls.Add(new KeyValuePair<Task<string>, Action<string>>(task, onAnswer));
        EnsureTicker();
    }

    internal static void Later(Action action)
    {
        At(time, action);
    }

    /// <summary>Runs the action on the first frame after the given server time (never in the current one).</summary>
    static void At(double when, Action action)
    {
        queue.Add(new KeyValuePair<double, Action>(when, action));
        EnsureTicker();
    }

    static void EnsureTicker()
    {
        if (ticker != null)
            return;
        ticker = new UnityEngine.GameObject("[RoomServer]").AddComponent<Ticker>();
        UnityEngine.Object.DontDestroyOnLoad(ticker);
    }

    static void Tick()
    {
        var due = new List<Action>();
        for (int i = 0; i < queue.Count; i++)
            if (queue[i].Key < time)
            {
                due.Add(queue[i].Value);
                queue.RemoveAt(i--);
            }
        for (int i = 0; i < calls.Count; i++)
            if (calls[i].Key.IsCompleted)
            {
                var call = calls[i];
                calls.RemoveAt(i--);
                due.Add(() => call.Value(call.Key.Status == TaskStatus.RanToCompletion ? call.Key.Result : null));
            }
        foreach (var action in due)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e);
            }
        }
    }

    /// <summary>Runs the server's due work and the client's callbacks each frame.</summary>
    sealed class Ticker : UnityEngine.MonoBehaviour
    {
        void Update()
        {
            Tick();
        }
    }
}
