// Stand-in for the game's HTTP server: every path under /api that src/API calls, answered from accounts kept in memory
// (and in a state file when Main is given one: `GameServer.dll PORT [STATEFILE]`).
//
// Ids and prices it answers with (the production and outlook data assets must agree):
//   characters   1 DESMOND, 2 LIZ, 3 KAPU, 4 PAGO; unlock 30000 coins; upgrade from level L costs 1000*L coins (max 10)
//   outlooks     per character c: c01 upper, c02 lower (defaults, owned by all); c03 upper 3000 coins; c04 lower 20 diamonds;
//                901 accessory 2000 coins, 902 accessory 10 diamonds, 951 effect 30 diamonds (priceType 1 coins, 2 diamonds)
//   items        any item id; upgrade from level L costs 500*L coins (max 10); reforge r (1, 2) costs 5000*r coins
//   fairies      1..5; egg type 0 (fairy egg) 10000 coins, 11 for 100000; type 1 (quality egg) 20 diamonds, 11 for 200;
//                drawing takes one egg and gives a random fairy: 1 of it from type 0, 3 from type 1
//   rewards      type 0 COINS, 1 GEMS, 2 FAIRY_EGG, 3 QUALITY_EGG, 4 FAIRY (value fairy id, value2 count), 5 OUTLOOK
//   achievements id: collection, requirement -> reward (0 COINS, 1 GEMS, 2 FAIRY_DRAW, 3 QUALITY_FAIRY_DRAW)
//                0: 1, 1 -> coins 1000; 1: 1, 7 -> gems 10; 2: 6, 2 -> fairy egg 1; 3: 7, 1 -> quality egg 1; 4: 11, 1 -> coins 2000
//   new account  20000 coins, 50 diamonds; search keys from 100001; friends max 50
//   races        (/room/*, asked by the room server) tracks of 3 sections from the production data's SectionPreset ids (1);
//                AI fill-ins get search keys 90001 + their order; a human's result (/room/result: rank, coins collected)
//                gives, as /battle/finish, 100/70/50/30 exp and 300/200/100/50 coins for ranks 1/2/3/4+, plus the coins collected
//   purchases    the store is not here, so every diamond purchase token is refused (7) unless a test's own call sets
//                Server.acceptTokensForTests; then each token is credited once
//   error codes  1 wrong uid/secret or unknown search key, 5 facebook already bound, 6 yourself, 7 invalid payment,
//                8 payment already claimed, 9 facebook user not set up, 10 bad facebook token, 11 token of another facebook user,
//                12 your friend list full, 13 target's friend list full, 14 too few coins/diamonds/eggs, 15 already claimed,
//                16 name refused, 17 app version expired, 18 refused (unknown id, locked, at max level, not completed)
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;
using System.Web;

namespace GameServer
{
    public class Server : IDisposable
    {
        class Item { public int Level = 1, Reforge; public List<int> Unlocked = new List<int>(); }

        class Account
        {
            public string Uid, Secret, Session, Name = "", FacebookId = "";
            public bool IsSetup;
            public int SearchKey, Coins = 20000, Diamonds = 50, Exp, RankScore, FairyEggs, QualityEggs, DefaultCharacter = 1, DefaultFairy, LastUpdated, Streak, BonusIndex;
            public DateTime LastLoginDay;
            public Dictionary<int, int> Levels = new Dictionary<int, int>(), Fairies = new Dictionary<int, int>(), Talents = new Dictionary<int, int>(), Claimed = new Dictionary<int, int>();
            public Dictionary<int, string> Outlooks = new Dictionary<int, string>();
            public Dictionary<int, Item> Items = new Dictionary<int, Item>();
            public HashSet<int> OwnedOutlooks = new HashSet<int>();
            public Dictionary<string, int> Stats = new[] { "loginTimes", "wins", "distanceTraveled", "accumulatedCoins", "accumulatedGems", "friendlyMatchs", "desmondGames", "lizGames", "kapuGames", "pagoGames" }.ToDictionary(k => k, k => 0);
            [JsonIgnore] public List<Account> Friends = new List<Account>(), Requests = new List<Account>();
            public List<string> FriendUids, RequestUids; // friends and requests by uid in the state file
            public List<object> Rewards = new List<object>();
        }

        static readonly string[] GamesStat = { "", "desmondGames", "lizGames", "kapuGames", "pagoGames" };
        static readonly int[] LevelExp = Enumerable.Range(1, 20).Select(i => 100 * i).ToArray();
        static readonly int[][] LoginBonus = { new[] { 0, 500 }, new[] { 0, 1000 }, new[] { 2, 1 }, new[] { 1, 5 }, new[] { 0, 2000 }, new[] { 3, 1 }, new[] { 1, 10 } };
        static readonly int[][] Achievements = { new[] { 1, 1, 0, 1000 }, new[] { 1, 7, 1, 10 }, new[] { 6, 2, 2, 1 }, new[] { 7, 1, 3, 1 }, new[] { 11, 1, 0, 2000 } };
        static readonly int[][] CoinProducts = { new[] { 1, 10000, 10 }, new[] { 2, 55000, 50 }, new[] { 3, 120000, 100 } };
        static readonly (int id, int diamonds, string product, string price)[] DiamondProducts = { (1, 60, "diamonds_60", "$0.99"), (2, 330, "diamonds_330", "$4.99"), (3, 700, "diamonds_700", "$9.99") };
        static readonly int[] FinishExp = { 100, 70, 50, 30 }, FinishCoins = { 300, 200, 100, 50 };
        static readonly int[] TrackSections = { 1 };
        static readonly string[] AiNames = { "Robin", "Kit", "Sasha", "Milo", "Juno", "Toby", "Nell", "Rex" };
        const int FriendsMax = 50, CharacterPrice = 30000;

        readonly HttpListener listener = new HttpListener();
        readonly List<Account> accounts = new List<Account>();
        readonly HashSet<string> usedTokens = new HashSet<string>();
        readonly Dictionary<string, HashSet<int>> unrewarded = new Dictionary<string, HashSet<int>>();
        readonly Random random = new Random(1);
        int nextRewardId;
        string stateFile;

        /// <summary>Stand-in only: a test sets this so that the store's purchase tokens are accepted; off, every token is refused.</summary>
        public static bool acceptTokensForTests;

        public int Port { get; private set; }
        public string BaseUrl { get { return "http://127.0.0.1:" + Port; } }

        public static void Main(string[] args)
        {
            int port;
            if (!int.TryParse(args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("PORT"), out port)) port = 0;
            Server server = Start(port, args.Length > 1 ? args[1] : null);
            Console.WriteLine("listening " + server.BaseUrl + "/");
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>With a state file, accounts are read from it at start and written to it after each call that may change them.</summary>
        public static Server Start(int port = 0, string stateFile = null)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            var server = new Server { Port = port, stateFile = stateFile };
            server.Load();
            server.listener.Prefixes.Add(server.BaseUrl + "/");
            server.listener.Start();
            new Thread(server.Loop) { IsBackground = true }.Start();
            return server;
        }

        public void Stop() { if (listener.IsListening) listener.Stop(); listener.Close(); }
        public void Dispose() { Stop(); }

        void Loop()
        {
            while (true)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); } catch (Exception) { return; }
                try
                {
                    string body = Answer(context.Request);
                    context.Response.StatusCode = body == null ? 404 : 200;
                    context.Response.ContentType = body != null && body.StartsWith("{") ? "application/json" : "text/plain";
                    byte[] bytes = Encoding.UTF8.GetBytes(body ?? "not found");
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
                catch (Exception e) { Console.Error.WriteLine(e); context.Response.Abort(); }
            }
        }

        string Answer(HttpListenerRequest request)
        {
            string path = request.Url.AbsolutePath.ToLowerInvariant();
            while (path.Contains("//")) path = path.Replace("//", "/");
            path = path.TrimEnd('/');
            if (path.StartsWith("/api/")) path = path.Substring(4);
            if (path == "/privacy" || path == "/terms") return "Local play: no data leaves this machine.";
            var p = new NameValueCollection(request.QueryString);
            string text = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
            string type = request.ContentType ?? "";
            if (type.StartsWith("multipart/form-data"))
            {
                string boundary = "--" + type.Substring(type.IndexOf("boundary=") + 9).Trim('"');
                foreach (string part in text.Split(boundary))
                {
                    int name = part.IndexOf("name=\""), split = part.IndexOf("\r\n\r\n");
                    if (name < 0 || split < 0) continue;
                    p[part.Substring(name + 6, part.IndexOf('"', name + 6) - name - 6)] = part.Substring(split + 4).TrimEnd('\n').TrimEnd('\r');
                }
            }
            else p.Add(HttpUtility.ParseQueryString(text));
            object data = Handle(path, p);
            if (!path.StartsWith("/data/")) Save();
            if (data == null) return null;
            bool sessionError = ReferenceEquals(data, SessionError);
            return JsonSerializer.Serialize(new Dictionary<string, object> { { "result", sessionError ? "4" : "1" }, { "data", sessionError ? new Dictionary<string, object>() : data } });
        }

        static readonly object SessionError = new object(), NotFound = new object();
        static readonly JsonSerializerOptions StateOptions = new JsonSerializerOptions { IncludeFields = true };

        void Load()
        {
            if (stateFile == null || !File.Exists(stateFile)) return;
            accounts.AddRange(JsonSerializer.Deserialize<List<Account>>(File.ReadAllText(stateFile), StateOptions));
            foreach (Account a in accounts)
            {
                a.Friends = a.FriendUids.Select(u => accounts.First(x => x.Uid == u)).ToList();
                a.Requests = a.RequestUids.Select(u => accounts.First(x => x.Uid == u)).ToList();
            }
        }

        void Save()
        {
            if (stateFile == null) return;
            foreach (Account a in accounts) { a.FriendUids = a.Friends.Select(x => x.Uid).ToList(); a.RequestUids = a.Requests.Select(x => x.Uid).ToList(); }
            File.WriteAllText(stateFile, JsonSerializer.Serialize(accounts, StateOptions));
        }

        static Dictionary<string, object> Error(int code, string message)
        {
            return new Dictionary<string, object> { { "errorCode", code }, { "errorMessage", message } };
        }

        static int Int(NameValueCollection p, string key)
        {
            int value;
            return int.TryParse(p[key], out value) ? value : 0;
        }

        static int Now { get { return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(); } }

        object Handle(string path, NameValueCollection p)
        {
            if ((path == "/data/get/all" || path == "/user/newaccount" || path == "/user/login") && p["appVersion"] != null && Int(p, "appVersion") < 2)
                return Error(17, BaseUrl + "/terms");
            switch (path)
            {
                case "/data/get/all":
                    return new Dictionary<string, object> {
                        { "config", new Dictionary<string, object> { { "name", "local" }, { "friendsMax", FriendsMax }, { "translationVersion", 1 }, { "privacyPolicy", BaseUrl + "/privacy" }, { "termOfService", BaseUrl + "/terms" }, { "photonIP", "127.0.0.1" } } },
                        { "characterList", Enumerable.Range(1, 4).Select(c => (object)new Dictionary<string, object> { { "characterId", c }, { "price", CharacterPrice }, { "defaultUpperId", c * 100 + 1 }, { "defaultLowerId", c * 100 + 2 }, { "isAvailable", true } }).ToList() },
                        { "level", LevelExp },
                        { "outlook", OutlookList() },
                        { "purchase", PurchaseList() },
                        { "loginBonus", LoginBonus.Select(b => (object)new Dictionary<string, object> { { "bonusType", b[0] }, { "bonusValue", b[1] } }).ToList() } };
                case "/data/get/outlook": return OutlookList();
                case "/data/get/purchase": return PurchaseList();
                case "/user/newaccount": return Credentials(NewAccount());
                case "/user/login":
                {
                    Account a = accounts.FirstOrDefault(x => x.Uid == p["uid"]);
                    if (a == null || a.Secret != p["secret"]) return Error(1, "wrong uid or secret");
                    a.Session = Guid.NewGuid().ToString("N");
                    if (!a.IsSetup) return new Dictionary<string, object> { { "session", a.Session }, { "isSetup", false } };
                    ApplyPending(a, p);
                    DailyLogin(a);
                    var rewards = a.Rewards;
                    a.Rewards = new List<object>();
                    var friends = FriendLists(a);
                    friends["session"] = a.Session;
                    friends["isSetup"] = true;
                    friends["user"] = UserJson(a);
                    friends["ownedOutlooks"] = a.OwnedOutlooks.ToList();
                    friends["rewards"] = rewards;
                    friends["dailyUpdateCounter"] = (int)(DateTime.UtcNow.Date.AddDays(1) - DateTime.UtcNow).TotalSeconds;
                    friends["loginBonus"] = a.BonusIndex;
                    friends["currentLoginBonus"] = true;
                    return friends;
                }
                case "/facebook/login":
                {
                    string facebookId = FacebookId(p["userToken"]);
                    if (facebookId == null) return Error(10, "bad facebook token");
                    Account a = accounts.FirstOrDefault(x => x.FacebookId == facebookId);
                    if (a == null) { a = NewAccount(); a.FacebookId = facebookId; }
                    return Credentials(a);
                }
                case "/room/match": return RoomMatch(p);
                case "/room/result":
                {
                    // Each human of a matched room is rewarded once.
                    Account a = Find(p);
                    HashSet<int> waiting;
                    if (a == null || !unrewarded.TryGetValue(p["roomId"] ?? "", out waiting) || !waiting.Remove(a.SearchKey)) return null;
                    int rank = Math.Clamp(Int(p, "rank"), 1, 4), exp = FinishExp[rank - 1], coins = FinishCoins[rank - 1] + Math.Max(Int(p, "coins"), 0);
                    a.Exp += exp;
                    a.Coins += coins;
                    a.Stats["accumulatedCoins"] += coins;
                    if (rank == 1) a.Stats["wins"]++;
                    return new Dictionary<string, object> { { "user", UserJson(a) }, { "exp", exp }, { "coins", coins } };
                }
            }
            Account me = accounts.FirstOrDefault(x => x.Session != null && x.Session == p["session"]);
            if (me == null) return SessionError;
            me.LastUpdated = Now;
            object answer = Handle(path, p, me);
            if (answer == NotFound) return null;
            return answer ?? new Dictionary<string, object> { { "user", UserJson(me) } };
        }

        // Calls of a logged-in user; null answers {"user": …}.
        object Handle(string path, NameValueCollection p, Account me)
        {
            switch (path)
            {
                case "/user/setup":
                {
                    string name = (p["name"] ?? "").Trim();
                    int c = Int(p, "characterId");
                    if (name.Length == 0 || name.Length > 12) return Error(16, "name refused");
                    if (c < 1 || c > 4) return Error(18, "unknown character");
                    me.Name = name;
                    me.DefaultCharacter = c;
                    me.Levels[c] = 1;
                    me.IsSetup = true;
                    for (int i = 1; i <= 4; i++) { me.OwnedOutlooks.Add(i * 100 + 1); me.OwnedOutlooks.Add(i * 100 + 2); }
                    return null;
                }
                case "/user/character/unlock":
                {
                    int c = Int(p, "characterId");
                    if (c < 1 || c > 4 || me.Levels.ContainsKey(c)) return Error(18, "character not unlockable");
                    if (!Pay(me, 1, CharacterPrice)) return Error(14, "not enough coins");
                    me.Levels[c] = 1;
                    return null;
                }
                case "/user/character/upgrade":
                {
                    int c = Int(p, "characterId"), level;
                    if (!me.Levels.TryGetValue(c, out level) || level >= 10) return Error(18, "character not upgradable");
                    if (!Pay(me, 1, 1000 * level)) return Error(14, "not enough coins");
                    me.Levels[c] = level + 1;
                    return null;
                }
                case "/user/character/edit":
                    ApplyPending(me, p);
                    return null;
                case "/user/outlook/unlock":
                {
                    int id = Int(p, "outlookId");
                    var outlook = Outlooks().FirstOrDefault(o => o[0] == id);
                    if (outlook == null || me.OwnedOutlooks.Contains(id)) return Error(18, "outlook not unlockable");
                    if (!Pay(me, outlook[1], outlook[2])) return Error(14, "not enough coins or diamonds");
                    me.OwnedOutlooks.Add(id);
                    return new Dictionary<string, object> { { "user", UserJson(me) }, { "ownedOutlooks", me.OwnedOutlooks.ToList() } };
                }
                case "/user/item/upgrade":
                {
                    Item item = GetItem(me, Int(p, "itemId"));
                    if (item == null || item.Level >= 10) return Error(18, "item not upgradable");
                    if (!Pay(me, 1, 500 * item.Level)) return Error(14, "not enough coins");
                    item.Level++;
                    return null;
                }
                case "/user/item/reforge":
                {
                    Item item = GetItem(me, Int(p, "itemId"));
                    int r = Int(p, "reforgeId");
                    if (item == null || r < 1 || r > 2 || item.Unlocked.Contains(r)) return Error(18, "reforge not unlockable");
                    if (!Pay(me, 1, 5000 * r)) return Error(14, "not enough coins");
                    item.Unlocked.Add(r);
                    item.Reforge = r;
                    return null;
                }
                case "/user/fairy/purchase":
                {
                    bool quality = Int(p, "eggType") != 0, package = p["isPackage"] == "True" || p["isPackage"] == "true";
                    if (!Pay(me, quality ? 2 : 1, (quality ? 20 : 10000) * (package ? 10 : 1))) return Error(14, "not enough coins or diamonds");
                    if (quality) me.QualityEggs += package ? 11 : 1; else me.FairyEggs += package ? 11 : 1;
                    return null;
                }
                case "/user/fairy/draw":
                {
                    bool quality = Int(p, "eggType") != 0;
                    if ((quality ? me.QualityEggs : me.FairyEggs) < 1) return Error(14, "no egg");
                    if (quality) me.QualityEggs--; else me.FairyEggs--;
                    int fairy = random.Next(1, 6), count = quality ? 3 : 1;
                    me.Fairies[fairy] = me.Fairies.GetValueOrDefault(fairy) + count;
                    return new Dictionary<string, object> { { "user", UserJson(me) }, { "drawedFairies", new Dictionary<string, object> { { "fairyId", fairy }, { "drawQuantity", count } } } };
                }
                case "/user/achievement/claim":
                {
                    int id = Int(p, "achievementId");
                    if (me.Claimed.ContainsKey(id)) return Error(15, "already claimed");
                    if (id < 0 || id >= Achievements.Length || Progress(me, Achievements[id][0]) < Achievements[id][1]) return Error(18, "not completed");
                    me.Claimed[id] = Now;
                    Give(me, Achievements[id][2], Achievements[id][3], 0);
                    return null;
                }
                case "/friend/list": return FriendLists(me);
                case "/friend/search":
                {
                    Account target = Find(p);
                    if (target == null) return Error(1, "no such user");
                    if (target == me) return Error(6, "yourself");
                    return new Dictionary<string, object> { { "friend", BaseJson(target) } };
                }
                case "/friend/request/send":
                {
                    Account target = Find(p);
                    if (target == null) return Error(1, "no such user");
                    if (target == me) return Error(6, "yourself");
                    if (!target.Friends.Contains(me) && !target.Requests.Contains(me)) target.Requests.Add(me);
                    return new Dictionary<string, object>();
                }
                case "/friend/request/accept":
                {
                    Account target = Find(p);
                    if (target == null || !me.Requests.Contains(target)) return Error(1, "no such request");
                    return MakeFriends(me, target);
                }
                case "/friend/request/reject":
                    me.Requests.Remove(Find(p));
                    return new Dictionary<string, object>();
                case "/friend/remove":
                {
                    Account target = Find(p);
                    me.Friends.Remove(target);
                    if (target != null) target.Friends.Remove(me);
                    return new Dictionary<string, object>();
                }
                case "/facebook/bind":
                {
                    string facebookId = FacebookId(p["userToken"]);
                    if (facebookId == null) return Error(10, "bad facebook token");
                    if (me.FacebookId != "" || accounts.Any(x => x.FacebookId == facebookId)) return Error(5, "already bound");
                    me.FacebookId = facebookId;
                    return null;
                }
                case "/facebook/renew":
                {
                    string facebookId = FacebookId(p["userToken"]);
                    if (facebookId == null) return Error(10, "bad facebook token");
                    if (facebookId != me.FacebookId) return Error(11, "another facebook user");
                    return new Dictionary<string, object>();
                }
                case "/facebook/friend/list":
                {
                    if (me.FacebookId == "") return Error(10, "no facebook user");
                    var all = accounts.Where(x => x != me && x.FacebookId != "").ToList();
                    int offset = Int(p, "lastOffset");
                    return new Dictionary<string, object> {
                        { "fbUsers", all.Skip(offset).Take(25).Select(x => (object)new Dictionary<string, object> { { "facebookUid", x.FacebookId }, { "facebookName", x.FacebookId } }).ToList() },
                        { "haveNext", offset + 25 < all.Count } };
                }
                case "/facebook/friend/add":
                {
                    Account target = accounts.FirstOrDefault(x => x.FacebookId != "" && x.FacebookId == p["facebookId"]);
                    if (target == null || !target.IsSetup) return Error(9, "not set up");
                    if (target == me) return Error(6, "yourself");
                    return MakeFriends(me, target);
                }
                case "/purchase/coin":
                {
                    var product = CoinProducts.FirstOrDefault(x => x[0] == Int(p, "coinId"));
                    if (product == null) return Error(18, "unknown product");
                    if (!Pay(me, 2, product[2])) return Error(14, "not enough diamonds");
                    me.Coins += product[1];
                    return new Dictionary<string, object> { { "coins", product[1] }, { "user", UserJson(me) } };
                }
                case "/purchase/diamond":
                {
                    string token = p["token"] ?? "";
                    var product = DiamondProducts.FirstOrDefault(x => x.product == p["thirdPartyProductId"]);
                    if (!acceptTokensForTests || token == "" || token == "0" || product.product == null) return Error(7, "invalid payment");
                    if (!usedTokens.Add(token)) return Error(8, "payment already claimed");
                    me.Diamonds += product.diamonds;
                    return new Dictionary<string, object> { { "diamonds", product.diamonds }, { "user", UserJson(me) } };
                }
                case "/battle/match":
                {
                    ApplyPending(me, p);
                    int fairy = Int(p, "fairyId"), type = Int(p, "type");
                    bool accept = fairy <= 0 || me.Fairies.GetValueOrDefault(fairy) > 0;
                    if (accept)
                    {
                        me.DefaultFairy = Math.Max(fairy, 0);
                        if (fairy > 0) me.Fairies[fairy]--;
                        me.Stats[GamesStat[me.DefaultCharacter]]++;
                        if (type >= 2) me.Stats["friendlyMatchs"]++;
                    }
                    return new Dictionary<string, object> { { "user", UserJson(me) }, { "accept", accept } };
                }
                case "/battle/start":
                    return new Dictionary<string, object> { { "startKey", Guid.NewGuid().ToString("N") } };
                case "/battle/finish":
                {
                    int rank = (p["ranks"] ?? "").Split('|').ToList().IndexOf(me.SearchKey.ToString());
                    if (rank < 0) return Error(18, "not in the race");
                    rank = Math.Min(rank, 3);
                    me.Exp += FinishExp[rank];
                    me.Coins += FinishCoins[rank];
                    me.Stats["accumulatedCoins"] += FinishCoins[rank];
                    if (rank == 0) me.Stats["wins"]++;
                    return null;
                }
            }
            return NotFound;
        }

        // The room's humans as their accounts stand after Battle/Match, then AI fill-ins up to size; null if a human has no account.
        object RoomMatch(NameValueCollection p)
        {
            var humans = (p["searchKeys"] ?? "").Split('|', StringSplitOptions.RemoveEmptyEntries).Select(k => accounts.FirstOrDefault(x => x.IsSetup && x.SearchKey.ToString() == k)).ToList();
            if (humans.Count == 0 || humans.Contains(null)) return null;
            var players = new List<object>();
            for (int i = 0; i < Math.Max(Int(p, "size"), humans.Count); i++)
            {
                Account a = humans.ElementAtOrDefault(i);
                if (a == null)
                {
                    a = new Account { SearchKey = 90001 + i, Name = AiNames[random.Next(AiNames.Length)], Exp = humans[0].Exp, DefaultCharacter = random.Next(1, 5) };
                    a.Levels[a.DefaultCharacter] = 1;
                }
                var player = BaseJson(a);
                player["order"] = i;
                player["isAI"] = i >= humans.Count;
                player["fairyId"] = a.DefaultFairy;
                players.Add(player);
            }
            unrewarded[p["roomId"] ?? ""] = new HashSet<int>(humans.Select(a => a.SearchKey));
            return new Dictionary<string, object> {
                { "roomId", p["roomId"] ?? "" }, { "waitUntil", Now }, { "tracks", Enumerable.Range(0, 3).Select(_ => TrackSections[random.Next(TrackSections.Length)]).ToList() }, { "players", players } };
        }

        Account NewAccount()
        {
            var a = new Account { Uid = (10001 + accounts.Count).ToString(), Secret = Guid.NewGuid().ToString("N"), SearchKey = 100001 + accounts.Count };
            accounts.Add(a);
            return a;
        }

        static Dictionary<string, object> Credentials(Account a)
        {
            return new Dictionary<string, object> { { "uid", a.Uid }, { "secret", a.Secret } };
        }

        static string FacebookId(string token)
        {
            return token != null && token.StartsWith("local.") && token.Length > 6 ? token.Substring(6) : null;
        }

        Account Find(NameValueCollection p)
        {
            return accounts.FirstOrDefault(x => x.IsSetup && x.SearchKey.ToString() == p["searchKey"]);
        }

        static bool Pay(Account a, int priceType, int price)
        {
            if ((priceType == 1 ? a.Coins : a.Diamonds) < price) return false;
            if (priceType == 1) a.Coins -= price; else a.Diamonds -= price;
            return true;
        }

        static Item GetItem(Account a, int itemId)
        {
            if (itemId <= 0) return null;
            if (!a.Items.ContainsKey(itemId)) a.Items[itemId] = new Item();
            return a.Items[itemId];
        }

        // Reward types: 0 coins, 1 gems, 2 fairy eggs, 3 quality eggs, 4 fairy (value id, value2 count), 5 outlook.
        static void Give(Account a, int type, int value, int value2)
        {
            switch (type)
            {
                case 0: a.Coins += value; a.Stats["accumulatedCoins"] += value; break;
                case 1: a.Diamonds += value; break;
                case 2: a.FairyEggs += value; break;
                case 3: a.QualityEggs += value; break;
                case 4: a.Fairies[value] = a.Fairies.GetValueOrDefault(value) + value2; break;
                case 5: a.OwnedOutlooks.Add(value); break;
            }
        }

        void DailyLogin(Account a)
        {
            DateTime today = DateTime.UtcNow.Date;
            if (a.LastLoginDay == today) return;
            a.Streak = a.LastLoginDay == today.AddDays(-1) ? a.Streak + 1 : 1;
            a.LastLoginDay = today;
            a.Stats["loginTimes"]++;
            a.BonusIndex = (a.Streak - 1) % LoginBonus.Length;
            int[] bonus = LoginBonus[a.BonusIndex];
            Give(a, bonus[0], bonus[1], 0);
            a.Rewards.Add(new Dictionary<string, object> { { "rewardId", ++nextRewardId }, { "rewardName", "reward.loginBonus.name" }, { "rewardType", bonus[0] }, { "rewardValue", bonus[1] }, { "rewardValue2", 0 } });
        }

        // Login, Match and CharacterEdit carry the changes the client made offline.
        static void ApplyPending(Account a, NameValueCollection p)
        {
            int c = Int(p, "characterId");
            if (a.Levels.ContainsKey(c)) a.DefaultCharacter = c;
            foreach (string set in (p["outlook"] ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = set.Split(':');
                if (parts.Length == 2 && int.TryParse(parts[0], out c) && a.Levels.ContainsKey(c)) a.Outlooks[c] = parts[1];
            }
            if (p["talent"] != null) a.Talents = Pairs(p["talent"]);
            foreach (var pair in Pairs(p["item"]))
            {
                Item item = GetItem(a, pair.Key);
                if (item != null && (pair.Value == 0 || item.Unlocked.Contains(pair.Value))) item.Reforge = pair.Value;
            }
        }

        // "id:value,id:value" as the client writes reforges and talents.
        static Dictionary<int, int> Pairs(string text)
        {
            var result = new Dictionary<int, int>();
            foreach (string pair in (text ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = pair.Split(':');
                int key, value;
                if (parts.Length == 2 && int.TryParse(parts[0], out key) && int.TryParse(parts[1], out value)) result[key] = value;
            }
            return result;
        }

        int Level(Account a)
        {
            int level = 1, total = 0;
            foreach (int exp in LevelExp) { total += exp; if (a.Exp >= total) level++; }
            return level;
        }

        // Progress by achievement collection, as the client counts it.
        int Progress(Account a, int collection)
        {
            switch (collection)
            {
                case 1: return a.Stats["loginTimes"];
                case 2: case 3: case 4: case 5: return a.Stats[GamesStat[collection - 1]];
                case 6: return Level(a);
                case 7: return a.Stats["wins"];
                case 8: return a.Stats["distanceTraveled"];
                case 9: return a.Stats["accumulatedCoins"];
                case 10: return a.OwnedOutlooks.Count(id => id % 100 > 2);
                case 11: return a.Friends.Count;
                case 12: return a.Stats["friendlyMatchs"];
                default: return 0;
            }
        }

        object MakeFriends(Account me, Account target)
        {
            if (!me.Friends.Contains(target))
            {
                if (me.Friends.Count >= FriendsMax) return Error(12, "your friend list is full");
                if (target.Friends.Count >= FriendsMax) return Error(13, "target's friend list is full");
                me.Friends.Add(target);
                target.Friends.Add(me);
            }
            me.Requests.Remove(target);
            target.Requests.Remove(me);
            return new Dictionary<string, object> { { "friend", BaseJson(target) } };
        }

        Dictionary<string, object> FriendLists(Account a)
        {
            return new Dictionary<string, object> { { "friends", a.Friends.Select(x => (object)BaseJson(x)).ToList() }, { "friendRequests", a.Requests.Select(x => (object)BaseJson(x)).ToList() } };
        }

        // id, priceType (1 coins, 2 diamonds), price
        static List<int[]> Outlooks()
        {
            var list = new List<int[]>();
            for (int c = 1; c <= 4; c++) list.AddRange(new[] { new[] { c * 100 + 1, 1, 0 }, new[] { c * 100 + 2, 1, 0 }, new[] { c * 100 + 3, 1, 3000 }, new[] { c * 100 + 4, 2, 20 } });
            list.AddRange(new[] { new[] { 901, 1, 2000 }, new[] { 902, 2, 10 }, new[] { 951, 2, 30 } });
            return list;
        }

        static Dictionary<string, object> OutlookList()
        {
            return new Dictionary<string, object> {
                { "expireTime", Now + 3600 },
                { "outlookList", Outlooks().Select(o => (object)new Dictionary<string, object> { { "outlookId", o[0] }, { "priceType", o[1] }, { "price", o[2] }, { "isAvailable", true }, { "isEventOutlook", false } }).ToList() } };
        }

        static Dictionary<string, object> PurchaseList()
        {
            return new Dictionary<string, object> {
                { "expireTime", Now + 3600 },
                { "diamondList", DiamondProducts.Select(d => (object)new Dictionary<string, object> { { "diamondId", d.id }, { "thirdPartyPlatform", 2 }, { "diamonds", d.diamonds }, { "displayName", "shop.diamond." + d.id + ".name" }, { "displayPrice", d.price }, { "thirdPartyProductId", d.product }, { "spriteName", "ShopDiamond" + d.id } }).ToList() },
                { "coinList", CoinProducts.Select(c => (object)new Dictionary<string, object> { { "coinId", c[0] }, { "coins", c[1] }, { "price", c[2] }, { "displayName", "shop.coin." + c[0] + ".name" }, { "spriteName", "ShopCoin" + c[0] } }).ToList() } };
        }

        // The fields every user-like reply shares (own user, friend, search result).
        static Dictionary<string, object> BaseJson(Account a)
        {
            return new Dictionary<string, object> {
                { "searchKey", a.SearchKey }, { "facebookUid", a.FacebookId }, { "facebookName", a.FacebookId }, { "name", a.Name },
                { "exp", a.Exp }, { "rankScore", a.RankScore }, { "defaultFairy", a.DefaultFairy }, { "defaultCharacter", a.DefaultCharacter }, { "lastUpdated", a.LastUpdated },
                { "characters", Enumerable.Range(1, 4).Select(c => (object)new Dictionary<string, object> { { "characterId", c }, { "level", a.Levels.GetValueOrDefault(c, 1) }, { "outlook", a.Outlooks.GetValueOrDefault(c, (c * 100 + 1) + "|" + (c * 100 + 2) + "|0") }, { "unlocked", a.Levels.ContainsKey(c) } }).ToList() },
                { "items", a.Items.Select(kv => (object)new Dictionary<string, object> { { "itemId", kv.Key }, { "level", kv.Value.Level }, { "reforgeSelected", kv.Value.Reforge }, { "reforgeUnlocked", kv.Value.Unlocked } }).ToList() },
                { "talents", a.Talents } };
        }

        Dictionary<string, object> UserJson(Account a)
        {
            var user = BaseJson(a);
            var stats = new Dictionary<string, int>(a.Stats) { { "friendCount", a.Friends.Count }, { "outlookCount", Progress(a, 10) } };
            user["uid"] = a.Uid;
            user["coins"] = a.Coins;
            user["diamonds"] = a.Diamonds;
            user["fairyEggs"] = a.FairyEggs;
            user["qualityEggs"] = a.QualityEggs;
            user["achievements"] = a.Claimed.Select(kv => (object)new Dictionary<string, object> { { "achievementId", kv.Key }, { "completeTime", kv.Value }, { "claimTime", kv.Value }, { "isClaimed", true } }).ToList();
            user["stats"] = stats;
            user["fairies"] = a.Fairies;
            return user;
        }
    }
}
