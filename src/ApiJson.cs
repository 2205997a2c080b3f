/*
 * Maps JSON objects, held as Dictionary<string, object> trees, onto typed classes derived from
 * JsonObject. Each class overrides DeserializeFromDict to copy known keys into public fields
 * through the inherited TryGetInt, TryGetString, TryGetBool and TryGetIntArray helpers. Nested
 * lists become typed arrays by wrapping each element dictionary in the matching class, and keyed
 * maps become Dictionary<int, int> by parsing both key and value as integers. The derived user
 * types read their own keys and then call the base DeserializeFromDict, so a Player also fills
 * every Friend and BaseUser field. UserSummary can also be built from a Data.BaseUser, compared
 * against one, and written to a dictionary with its fields.
 */
using System;
using System.Collections.Generic;

namespace ApiJson {
    namespace Response {
        /// <summary>
        /// Carries the errorCode and errorMessage keys of an error reply. The fields start at 0 and
        /// an empty string before any key is read.
        /// </summary>
        public class ErrorResult : JsonObject {
            public ErrorResult (string jsonString) : base (jsonString) { }

            public ErrorResult (Dictionary<string, object> jsonObject)
                : base (jsonObject) { }

            public override void DeserializeFromDict (Dictionary<string, object> dict) {
                TryGetInt ("errorCode", out errorCode);
                TryGetString ("errorMessage", out errorMessage);
            }

            public override Dictionary<string, object> SerializeToDict () {
                Dictionary<string, object> result = new Dictionary<string, object> ();

                return result;
            }

            public int errorCode = 0;
            public string errorMessage = string.Empty;
        }

        /// <summary>
        /// Holds the uid and secret strings. The uid here is a string, unlike the integer uid in
        /// UserSummary, so the two are not interchangeable.
        /// </summary>
        public class AccountData : JsonObject {
            public AccountData (String jsonString) : base (jsonString) { }

            public AccountData (Dictionary<string, object> jsonObject)
                : base (jsonObject) { }

            public override void DeserializeFromDict (Dictionary<string, object> dict) {
                TryGetString ("uid", out uid);
                TryGetString ("secret", out secret);
            }

            public override Dictionary<string, object> SerializeToDict () {
                Dictionary<string, object> result = new Dictionary<string, object> ();

                return result;
            }

            public string uid = string.Empty;
            public string secret = string.Empty;

        }
    }

    /// <summary>
    /// Compact snapshot of a user's uid, name, level, Facebook id and outlook string. It can come
    /// from JSON or from a live Data.BaseUser, and isSyncWithUser checks it against one.
    /// </summary>
    public class UserSummary : JsonObject {
        public UserSummary (string jsonString) : base (jsonString) { }

        public UserSummary (Dictionary<string, object> jsonObject) : base (jsonObject) { }

        /// <summary>
        /// Passes nothing to a JsonObject constructor, so it relies on a parameterless base
        /// constructor and reads no JSON. The uid is copied from searchKey and outlookString from
        /// outlookSet.ToString(). That ToString must give the same text for an unchanged outlook,
        /// or isSyncWithUser will report a mismatch.
        /// </summary>
        public UserSummary (Data.BaseUser baseUser) {
            this.uid = baseUser.searchKey;
            this.username = baseUser.name;
            this.currentLevel = baseUser.gameLevel.level;
            this.facebookId = baseUser.facebook.facebookUid;
            this.outlookString = baseUser.currentCharacter.outlookSet.ToString ();
        }

        /// <summary>
        /// Reads uid and currentLevel as integers and the other three as strings, under the same
        /// keys that SerializeToDict writes.
        /// </summary>
        public override void DeserializeFromDict (Dictionary<string, object> dict) {
            TryGetInt ("uid", out uid);
            TryGetInt ("currentLevel", out currentLevel);
            TryGetString ("username", out username);
            TryGetString ("facebookId", out facebookId);
            TryGetString ("outlookString", out outlookString);
        }

        /// <summary>
        /// Writes the five fields under the keys that DeserializeFromDict reads, so both sides use
        /// one key set. A key renamed on one side must be renamed on the other.
        /// </summary>
        public override Dictionary<string, object> SerializeToDict () {
            Dictionary<string, object> result = new Dictionary<string, object> () {
                { "uid", uid },
                { "currentLevel", currentLevel },
                { "username", username },
                { "facebookId", facebookId },
                { "outlookString", outlookString }
            };
            return result;
        }

        /// <summary>
        /// Checks each field against the value the Data.BaseUser constructor would copy, in the
        /// same order, and returns false at the first difference. For example, a user whose level
        /// went from 4 to 5 passes the uid and username checks and fails at currentLevel. Strings
        /// compare by value. A null gameLevel, facebook, currentCharacter or outlookSet throws
        /// NullReferenceException instead of returning false.
        /// </summary>
        public bool isSyncWithUser (Data.BaseUser baseUser) {
            if (this.uid != baseUser.searchKey)
                return false;
            if (this.username != baseUser.name)
                return false;
            if (this.currentLevel != baseUser.gameLevel.level)
                return false;
            if (this.facebookId != baseUser.facebook.facebookUid)
                return false;
            if (this.outlookString != baseUser.currentCharacter.outlookSet.ToString ())
                return false;
            return true;
        }

        public int uid = 0;
        public string username = string.Empty;
        public int currentLevel = 0;
        public string facebookId = string.Empty;
        public string outlookString = string.Empty;
    }

    namespace GameApi {
        /// <summary>
        /// Fields shared by User, Friend and Player: identity, Facebook link, experience, rank
        /// score, default fairy and character, lastUpdated, the character and item lists, and the
        /// talent map.
        /// </summary>
        public class BaseUser : JsonObject {
            /// <summary>
            /// One owned item. The JSON key reforgeSelected fills reforge, and reforgeUnlocked
            /// fills unlockedReforge, which starts as an empty array rather than null.
            /// </summary>
            public class Item : JsonObject {
                public Item (string jsonString) : base (jsonString) { }

                public Item (Dictionary<string, object> jsonObject) :
                base (jsonObject) { }

                public override void DeserializeFromDict (Dictionary<string, object> dict) {
                    TryGetInt ("itemId", out itemId);
                    TryGetInt ("level", out level);
                    TryGetInt ("reforgeSelected", out reforge);
                    TryGetIntArray ("reforgeUnlocked", out unlockedReforge);
                }

                public override Dictionary<string, object> SerializeToDict () {
                    Dictionary<string, object> result = new Dictionary<string, object> ();

                    return result;
                }

                public int itemId = 0;
                public int level = 0;
                public int reforge = 0;
                public int[] unlockedReforge = new int[]{ };
            }

            /// <summary>
            /// One achievement entry. completeTime and claimTime are read as plain integers, next
            /// to the isClaimed flag.
            /// </summary>
            public class Achievement : JsonObject {
                public Achievement (string jsonString) : base (jsonString) { }

                public Achievement (Dictionary<string, object> jsonObject) :
                base (jsonObject) { }

                public override void DeserializeFromDict (Dictionary<string, object> dict) {
                    TryGetInt ("achievementId", out achievementId);
                    TryGetInt ("completeTime", out completeTime);
                    TryGetInt ("claimTime", out claimTime);
                    TryGetBool ("isClaimed", out isClaimed);
                }

                public override Dictionary<string, object> SerializeToDict () {
                    Dictionary<string, object> result = new Dictionary<string, object> ();

                    return result;
                }

                public int achievementId = 0;
                public int completeTime = 0;
                public int claimTime = 0;
                public bool isClaimed = false;
            }

            /// <summary>
            /// One character entry: integer id and level, an outlook string and the unlocked flag.
            /// </summary>
            public class Character : JsonObject {
                public Character (string jsonString) : base (jsonString) { }

                public Character (Dictionary<string, object> jsonObject) :
                base (jsonObject) { }

                public override void DeserializeFromDict (Dictionary<string, object> dict) {
                    TryGetInt ("characterId", out characterId);
                    TryGetInt ("level", out level);
                    TryGetString ("outlook", out outlook);
                    TryGetBool ("unlocked", out unlocked);
                }

                public override Dictionary<string, object> SerializeToDict () {
                    Dictionary<string, object> result = new Dictionary<string, object> ();

                    return result;
                }

                public int characterId = 0;
                public int level = 0;
                public string outlook = string.Empty;
                public bool unlocked = false;
            }

            /// <summary>
            /// Twelve integer counters, each read from a key spelled exactly like its field,
            /// friendlyMatchs included. Renaming a field must keep the key string as it is.
            /// </summary>
            public class Stats : JsonObject {
                public Stats (string jsonString) : base (jsonString) { }

                public Stats (Dictionary<string, object> jsonObject) :
                base (jsonObject) { }

                public override void DeserializeFromDict (Dictionary<string, object> dict) {
                    TryGetInt ("loginTimes", out loginTimes);
                    TryGetInt ("wins", out wins);
                    TryGetInt ("distanceTraveled", out distanceTraveled);
                    TryGetInt ("accumulatedCoins", out accumulatedCoins);
                    TryGetInt ("accumulatedGems", out accumulatedGems);
                    TryGetInt ("friendCount", out friendCount);
                    TryGetInt ("outlookCount", out outlookCount);
                    TryGetInt ("friendlyMatchs", out friendlyMatchs);
                    TryGetInt ("desmondGames", out desmondGames);
                    TryGetInt ("lizGames", out lizGames);
                    TryGetInt ("kapuGames", out kapuGames);
                    TryGetInt ("pagoGames", out pagoGames);
                }

                public override Dictionary<string, object> SerializeToDict () {
                    Dictionary<string, object> result = new Dictionary<string, object> ();

                    return result;
                }

                public int loginTimes = 0;
                public int wins = 0;
                public int distanceTraveled = 0;
                public int accumulatedCoins = 0;
                public int accumulatedGems = 0;
                public int friendCount = 0;
                public int outlookCount = 0;
                public int friendlyMatchs = 0;
                public int desmondGames = 0;
                public int lizGames = 0;
                public int kapuGames = 0;
                public int pagoGames = 0;
            }

            public BaseUser (String jsonString) : base (jsonString) { }

            public BaseUser (Dictionary<string, object> jsonObject) :
            base (jsonObject) { }

            /// <summary>
            /// Scalars come through the TryGet helpers. The three blocks below read dict directly,
            /// each in its own scope so that the locals objList and result can reuse their names.
            /// </summary>
            public override void DeserializeFromDict (Dictionary<string, object> dict) {
                TryGetInt ("searchKey", out searchKey);                
                TryGetString ("facebookUid", out facebookUid);                
                TryGetString ("facebookName", out facebookName);                
                TryGetString ("name", out name);                
                TryGetInt ("exp", out exp);                
                TryGetInt ("rankScore", out rankScore);                
                TryGetInt ("defaultFairy", out defaultFairy);
                TryGetInt ("defaultCharacter", out defaultCharacter);
                TryGetInt ("lastUpdated", out lastUpdated);
                { // characters         
                    object objList;
                    List<Character> result = new List<Character> ();
                    // A missing characters key leaves the array empty, never null. A present value
                    // must be a List<object>; any other type makes objs null and the foreach
                    // throws NullReferenceException. Elements are cast with as, so a
                    // non-dictionary element reaches the Character constructor as null. Array
                    // order follows list order.
                    if (dict.TryGetValue ("characters", out objList)) {
                        List<object> objs = objList as List<object>;
                        foreach (object obj in objs) {
                            result.Add (new Character (obj as Dictionary<string, object>));
                        }
                    }
                    this.characters = result.ToArray ();
                }
                {
                    // items
                    object objList;
                    List<Item> result = new List<Item> ();
                    // Follows the same rules as the characters block: a missing key gives an empty
                    // array, and each element is wrapped as an Item in list order.
                    if (dict.TryGetValue ("items", out objList)) {
                        List<object> objs = objList as List<object>;
                        foreach (object obj in objs) {
                            result.Add (new Item (obj as Dictionary<string, object>));
                        }
                    }
                    this.items = result.ToArray ();                
                }
                {
                    // Talent
                    object talentsObj;
                    // TryGetValue leaves talentsObj null when the key is missing, and the as cast
                    // also yields null for a non-dictionary value. In both cases the loop is
                    // skipped and talentDict keeps its previous contents.
                    dict.TryGetValue ("talents", out talentsObj);
                    Dictionary<string, object> Dict = talentsObj as Dictionary<string, object>;
                    if (Dict != null) {
                        foreach (KeyValuePair<string, object> kv in Dict) {
                            int key = 0;
                            int value = 0;
                            // Both key and value must parse as int, or the pair is dropped without
                            // error. The value goes through ToString, so a boxed 3 becomes "3" and
                            // is kept, while 2.5 becomes "2.5" and is dropped. A null value throws
                            // NullReferenceException. Keys "1" and "01" both parse to 1, so the
                            // second Add throws ArgumentException.
                            if (int.TryParse (kv.Key, out key) && int.TryParse (kv.Value.ToString (), out value)) {
                                talentDict.Add (key, value);
                            }
                        }
                    }
                }
            }

            public override Dictionary<string, object> SerializeToDict () {
                Dictionary<string, object> result = new Dictionary<string, object> ();

                return result;
            }

            public int searchKey = 0;
            public string facebookUid = string.Empty;
            public string facebookName = string.Empty;
            public string name = string.Empty;
            public int exp = 0;
            public int rankScore = 0;
            public int defaultFairy = 0;
            public int defaultCharacter = 0;            
            public int lastUpdated = 0;
            /// <summary>
            /// Both arrays are null until DeserializeFromDict assigns them; afterwards each holds
            /// an array, possibly empty.
            /// </summary>
            public Character [] characters;
            public Item [] items;
            /// <summary>
            /// Created by its initializer; the talents block only adds to this instance and never
            /// replaces it.
            /// </summary>
            public Dictionary<int, int> talentDict = new Dictionary<int, int> ();
        }

        /// <summary>
        /// Full user record, as carried in UserLoginResult.user: the BaseUser fields plus a string
        /// uid, coin and diamond counts, two egg counts, achievements, stats and the fairy map.
        /// </summary>
        public class User : BaseUser {

            public User (string jsonString) : base (jsonString) { }

            public User (Dictionary<string, object> jsonObject) :
            base (jsonObject) { }

            /// <summary>
            /// Reads the User-only keys first and calls base.DeserializeFromDict last. The two key
            /// sets don't overlap, so neither step overwrites a field set by the other.
            /// </summary>
            public override void DeserializeFromDict (Dictionary<string, object> dict) {
                TryGetString ("uid", out uid);
                TryGetInt ("coins", out coins);
                TryGetInt ("diamonds", out diamonds);
                TryGetInt ("fairyEggs", out fairyEggs);
                TryGetInt ("qualityEggs", out qualityEggs);

                { // achievements         
                    object objList;
                    List<Achievement> result = new List<Achievement> ();
                    // Follows the same list rules as the characters block of BaseUser: a missing
                    // key gives an empty array, and a value that is not a List<object> throws when
                    // the loop starts.
                    if (dict.TryGetValue ("achievements", out objList)) {
                        List<object> objs = objList as List<object>;
                        foreach (object obj in objs) {
                            result.Add (new Achievement (obj as Dictionary<string, object>));
                        }
                    }
                    this.achievements = result.ToArray ();
                }

                {
                    // stats 
                    if (dict.ContainsKey ("stats")) {
                        // A stats value that is not a dictionary reaches the Stats constructor as
                        // null through the as cast. Without the key, Stats is built from an empty
                        // dictionary. Either branch assigns a new Stats, so this method never
                        // leaves stats null.
                        stats = new Stats (dict ["stats"] as Dictionary<string, object>);
                    } else {
                        stats = new Stats (new Dictionary<string, object> ());
                    }
                }

                {
                    // Fairy
                    if (dict.ContainsKey ("fairies")) {
                        // A present but non-dictionary value makes this local null and leaves the
                        // field unchanged. Pairs parse under the same rules as the talents in
                        // BaseUser, and they are added to the existing fairyDict.
                        Dictionary<string, object> fairyDict = dict ["fairies"] as Dictionary<string, object>;
                        if (fairyDict != null) {
                            foreach (KeyValuePair<string, object> kv in fairyDict) {
                                int key = 0;
                                int value = 0;
                                if (int.TryParse (kv.Key, out key) && int.TryParse (kv.Value.ToString (), out value)) {
                                    this.fairyDict.Add (key, value);
                                }
                            }
                        }
                    } else {
                        // Only the missing-key case replaces the field, with a new empty
                        // dictionary.
                        this.fairyDict = new Dictionary<int, int> ();
                    }
                }
                base.DeserializeFromDict (dict);
            }

            public override Dictionary<string, object> SerializeToDict () {
                Dictionary<string, object> result = new Dictionary<string, object> ();

                return result;
            }

            /// <summary>
            /// uid is a string here, while BaseUser identifies users by the integer searchKey.
            /// </summary>
            public string uid = string.Empty;
            public int coins = 0;
            public int diamonds = 0;
            public int fairyEggs = 0;
            public int qualityEggs = 0;
            public Achievement [] achievements;
            public Stats stats;
            public Dictionary<int, int> fairyDict = new Dictionary<int, int> ();
        }

        /// <summary>
        /// Adds no keys of its own and reads exactly the BaseUser set. Friend lists and Player
        /// build on it.
        /// </summary>
        public class Friend : BaseUser {

            public Friend (string jsonString) : base (jsonString) { }

            public Friend (Dictionary<string, object> jsonObject) :
            base (jsonObject) { }

            public override void DeserializeFromDict (Dictionary<string, object> dict) {
                base.DeserializeFromDict (dict);
            }

            public override Dictionary<string, object> SerializeToDict () {
                Dictionary<string, object> result = new Dictionary<string, object> ();

                return result;
            }
        }

        /// <summary>
        /// One participant in a BattleMatchResult: the Friend fields plus order, isAI and the fairy
        /// in use. usingFairy is read from the fairyId key.
        /// </summary>
        public class Player : Friend {

            public Player (string jsonString) : base (jsonString) { }

            public Player (Dictionary<string, object> jsonObject) :
            base (jsonObject) { }

            /// <summary>
            /// Reads its own three keys first, then calls the base method, which runs Friend and in
            /// turn BaseUser deserialization.
            /// </summary>
            public override void DeserializeFromDict (Dictionary<string, object> dict) {
                TryGetInt ("order", out order);
                TryGetBool ("isAI", out isAI);
                TryGetInt ("fairyId", out usingFairy);
                base.DeserializeFromDict (dict);
            }

            public override Dictionary<string, object> SerializeToDict () {
                Dictionary<string, object> result = new Dictionary<string, object> ();

                return result;
            }

            public int order = 0;
            public bool isAI = false;
            public int usingFairy = 0;
        }

        /// <summary>
        /// Reads the integers fairyId and drawQuantity.
        /// </summary>
        public class FairyBox : JsonObject {
            public FairyBox (string jsonString) : base (jsonString) { }

            public FairyBox (Dictionary<string, object> jsonObject) : base (jsonObject) { }

            public override void DeserializeFromDict (Dictionary<string, object> dict) {
                TryGetInt ("fairyId", out fairyId);
                TryGetInt ("drawQuantity", out drawQuantity);
            }

            public override Dictionary<string, object> SerializeToDict () {
                Dictionary<string, object> result = new Dictionary<string, object> ();

                return result;
            }

            public int fairyId = 0;
            public int drawQuantity = 0;
        }

        /// <summary>
        /// Reads one name string and four integers: id, type and two values. Nothing here
        /// interprets rewardType or links it to the values.
        /// </summary>
        public class Reward : JsonObject {
            public Reward (string jsonString) : base (jsonString) { }

            public Reward (Dictionary<string, object> jsonObject) : base (jsonObject) { }

            public override void DeserializeFromDict (Dictionary<string, object> dict) {
                TryGetString ("rewardName", out rewardName);                
                TryGetInt ("rewardId", out rewardId);
                TryGetInt ("rewardType", out rewardType);
                TryGetInt ("rewardValue", out rewardValue);
                TryGetInt ("rewardValue2", out rewardValue2);
            }

            public override Dictionary<string, object> SerializeToDict () {
                Dictionary<string, object> result = new Dictionary<string, object> ();

                return result;
            }

            public string rewardName = string.Empty;
            public int rewardId = 0;
            public int rewardType = 0;
            public int rewardValue = 0;
            public int rewardValue2 = 0;
        }

        /// <summary>
        /// Pairs a Facebook uid with a display name, both read as strings.
        /// </summary>
        public class FacebookUser : JsonObject {
            public FacebookUser (string jsonString) : base (jsonString) { }

            public FacebookUser (Dictionary<string, object> jsonObject) : base (jsonObject) { }

            public override void DeserializeFromDict (Dictionary<string, object> dict) {
                TryGetString ("facebookUid", out facebookUid);
                TryGetString ("facebookName", out facebookName);
            }

            public override Dictionary<string, object> SerializeToDict () {
                Dictionary<string, object> result = new Dictionary<string, object> ();

                return result;
            }

            public string facebookUid = string.Empty;
            public string facebookName = string.Empty;
        }

        /// <summary>
        /// Top-level login reply: session string, owned outlook ids, a daily counter, login bonus
        /// data, the User record, and lists of friends, friend requests and rewards.
        /// </summary>
        public class UserLoginResult : JsonObject {
            public UserLoginResult (string jsonString) : base (jsonString) { }

            public UserLoginResult (Dictionary<string, object> jsonObject) : base (jsonObject) { }

            public override void DeserializeFromDict (Dictionary<string, object> dict) {
                TryGetString ("session", out session);
                TryGetIntArray ("ownedOutlooks", out ownedOutlookIds);
                TryGetInt ("dailyUpdateCounter", out dailyUpdateCounter);
                // Key names cross over here. The loginBonus key is an integer stored in
                // currentLoginBonus, while the currentLoginBonus key is a boolean stored in
                // isClaimLoginBouns.
                TryGetInt ("loginBonus", out currentLoginBonus);
                TryGetBool ("currentLoginBonus", out isClaimLoginBouns);

                // Read with the indexer, so a reply without a user key throws
                // KeyNotFoundException, unlike the lists below that fall back to empty arrays. A
                // non-dictionary value reaches the User constructor as null.
                this.user = new User (dict ["user"] as Dictionary<string, object>);
                {
                    // friends         
                    object objList;
                    List<Friend> result = new List<Friend> ();
                    // Missing friends or friendRequests keys give empty arrays. Both blocks wrap
                    // each element as a Friend in list order, so the two arrays can hold the same
                    // person independently.
                    if (dict.TryGetValue ("friends", out objList)) {
                        List<object> objs = objList as List<object>;
                        foreach (object obj in objs) {
                            result.Add (new Friend (obj as Dictionary<string, object>));
                        }
                    }
                    this.friends = result.ToArray ();
                }
                {
                    // friendrequests     
                    object objList;
                    List<Friend> result = new List<Friend> ();
                    if (dict.TryGetValue ("friendRequests", out objList)) {
                        List<object> objs = objList as List<object>;
                        foreach (object obj in objs) {
                            result.Add (new Friend (obj as Dictionary<string, object>));
                        }
                    }
                    this.friendRequests = result.ToArray ();
                }
                {
                    // rewards         
                    object objList;
                    List<Reward> result = new List<Reward> ();
                    // Rewards follow the same list rules, with each element wrapped as a Reward.
                    if (dict.TryGetValue ("rewards", out objList)) {
                        List<object> objs = objList as List<object>;
                        foreach (object obj in objs) {
                            result.Add (new Reward (obj as Dictionary<string, object>));
                        }
                    }
                    this.rewards = result.ToArray ();
                }
            }

            public override Dictionary<string, object> SerializeToDict () {
                Dictionary<string, object> result = new Dictionary<string, object> ();

                return result;
            }

            /// <summary>
            /// These fields have no initializer, so they stay null until DeserializeFromDict
            /// assigns them.
            /// </summary>
            public string session;
            public User user;
            public int [] ownedOutlookIds;
            public Friend[] friends;
            public Friend[] friendRequests;
            public Reward[] rewards;

            public int dailyUpdateCounter = 0;

            public int currentLoginBonus = 0;
            public bool isClaimLoginBouns = false;
        }

        /// <summary>
        /// Match reply: a roomId string, the waitUntil integer, the tracks integer array and the
        /// Player list.
        /// </summary>
        public class BattleMatchResult : JsonObject {
            public BattleMatchResult (string jsonString) : base (jsonString) { }

            public BattleMatchResult (Dictionary<string, object> jsonObject) : base (jsonObject) { }

            public override void DeserializeFromDict (Dictionary<string, object> dict) {
                TryGetString ("roomId", out roomId);
                TryGetInt ("waitUntil", out waitUntil);
                TryGetIntArray ("tracks", out tracks);
                {
                    // players         
                    object objList;
                    List<Player> result = new List<Player> ();
                    // A missing players key yields an empty array, not null. Players keep the
                    // order of the list in the reply.
                    if (dict.TryGetValue ("players", out objList)) {
                        List<object> objs = objList as List<object>;
                        foreach (object obj in objs) {
                            result.Add (new Player (obj as Dictionary<string, object>));
                        }
                    }
                    this.players = result.ToArray ();
                }
            }

            public override Dictionary<string, object> SerializeToDict () {
                Dictionary<string, object> result = new Dictionary<string, object> ();

                return result;
            }

            public string roomId = string.Empty;
            public int waitUntil = 0;
            public int [] tracks;
            public Player [] players;
        }

        /// <summary>
        /// Holds one list of Facebook users together with the haveNext flag read from the same
        /// reply.
        /// </summary>
        public class FacebookFriendListResult : JsonObject {
            public FacebookFriendListResult (string jsonString) : base (jsonString) { }

            public FacebookFriendListResult (Dictionary<string, object> jsonObject) : base (jsonObject) { }

            public override void DeserializeFromDict (Dictionary<string, object> dict) {
                TryGetBool ("haveNext", out haveNext);
                {
                    // fbUsers
                    object objList;
                    List<FacebookUser> result = new List<FacebookUser> ();
                    // fbUsers follows the same list rules: a missing key gives an empty array, and
                    // each element is wrapped as a FacebookUser.
                    if (dict.TryGetValue ("fbUsers", out objList)) {
                        List<object> objs = objList as List<object>;
                        foreach (object obj in objs) {
                            result.Add (new FacebookUser (obj as Dictionary<string, object>));
                        }
                    }
                    this.fbUsers = result.ToArray ();
                }
            }

            public override Dictionary<string, object> SerializeToDict () {
                Dictionary<string, object> result = new Dictionary<string, object> ();

                return result;
            }

            public FacebookUser [] fbUsers;
            public bool haveNext = false;
        }

        /// <summary>
        /// Parses friends and friendRequests the same way as UserLoginResult does, without the
        /// other login data.
        /// </summary>
        public class FriendListResult : JsonObject {
            public FriendListResult (string jsonString) : base (jsonString) { }

            public FriendListResult (Dictionary<string, object> jsonObject) : base (jsonObject) { }

            public override void DeserializeFromDict (Dictionary<string, object> dict) {
                {
                    // friends         
                    object objList;
                    List<Friend> result = new List<Friend> ();
                    if (dict.TryGetValue ("friends", out objList)) {
                        List<object> objs = objList as List<object>;
                        foreach (object obj in objs) {
                            result.Add (new Friend (obj as Dictionary<string, object>));
                        }
                    }
                    this.friends = result.ToArray ();
                }
                {
                    // friendrequests     
                    object objList;
                    List<Friend> result = new List<Friend> ();
                    if (dict.TryGetValue ("friendRequests", out objList)) {
                        List<object> objs = objList as List<object>;
                        foreach (object obj in objs) {
                            result.Add (new Friend (obj as Dictionary<string, object>));
                        }
                    }
                    this.friendRequests = result.ToArray ();
                }
            }

            public override Dictionary<string, object> SerializeToDict () {
                Dictionary<string, object> result = new Dictionary<string, object> ();

                return result;
            }

            public Friend [] friends;
            public Friend [] friendRequests;
        }
    }

    namespace DatabaseApi {

        /// <summary>
        /// Configuration reply: a name, friendsMax, translationVersion, two link strings and the
        /// game server address.
        /// </summary>
        public class Config : JsonObject {
            public Config (string jsonString) : base (jsonString) { }

            public Config (Dictionary<string, object> jsonObject) : base (jsonObject) { }

            public override void DeserializeFromDict (Dictionary<string, object> dict) {
                TryGetString ("name", out name);
                TryGetInt ("friendsMax", out friendsMax);
                TryGetInt ("translationVersion", out translationVersion);
                // The keys privacyPolicy and termOfService fill fields whose names start with
                // link, so searching by key name alone won't find them.
                TryGetString ("privacyPolicy", out linkPrivacyPolicy);
                TryGetString ("termOfService", out linkTermOfService);
                // This is the only TryGet call in these types that passes a third argument,
                // Game.Config.GAME_SERVER_ADDRESS, here for the photonIP key.
                TryGetString ("photonIP", out gameServerAddress, Game.Config.GAME_SERVER_ADDRESS);
            }

            public override Dictionary<string, object> SerializeToDict () {
                Dictionary<string, object> result = new Dictionary<string, object> ();

                return result;
            }

            public string name = string.Empty;
            public int friendsMax = 0;
            public int translationVersion = 0;
            public string linkPrivacyPolicy = string.Empty;
            public string linkTermOfService = string.Empty;
            public string gameServerAddress = string.Empty;
        }

        /// <summary>
        /// Entry for a character: id, price, default upper and lower ids, and the isAvailable flag.
        /// </summary>
        public class CharacterData : JsonObject {
            public CharacterData (string jsonString) : base (jsonString) { }

            public CharacterData (Dictionary<string, object> jsonObject) : base (jsonObject) { }

            public override void DeserializeFromDict (Dictionary<string, object> dict) {
                TryGetInt ("characterId", out characterId);         
                TryGetInt ("price", out price);
                TryGetInt ("defaultUpperId", out defaultUpperId);
                TryGetInt ("defaultLowerId", out defaultLowerId);
                TryGetBool ("isAvailable", out isAvailable);
            }

            public override Dictionary<string, object> SerializeToDict () {
                Dictionary<string, object> result = new Dictionary<string, object> ();

                return result;
            }

            public int characterId = 0;
            public int price = 0;
            public int defaultUpperId = 0;
            public int defaultLowerId = 0;
            public bool isAvailable = false;
        }

        /// <summary>
        /// Entry for an outlook: id, priceType and price integers, plus the availability and event
        /// flags. Nothing here interprets priceType.
        /// </summary>
        public class OutlookData : JsonObject {
            public OutlookData (string jsonString) : base (jsonString) { }

            public OutlookData (Dictionary<string, object> jsonObject) : base (jsonObject) { }

            public override void DeserializeFromDict (Dictionary<string, object> dict) {
                TryGetInt ("outlookId", out outlookId);
                TryGetInt ("priceType", out priceType);
                TryGetInt ("price", out price);
                TryGetBool ("isAvailable", out isAvailable);
                TryGetBool ("isEventOutlook", out isEventOutlook);
            }

            public override Dictionary<string, object> SerializeToDict () {
                Dictionary<string, object> result = new Dictionary<string, object> ();

                return result;
            }

            public int outlookId = 0;
            public int priceType = 0;
            public int price = 0;
            public bool isAvailable = false;
            public bool isEventOutlook = false;
        }

        /// <summary>
        /// Entry for diamonds: id, thirdPartyPlatform code and diamond count, plus display name,
        /// display price, product id and sprite name. displayPrice is kept as text, not a number.
        /// </summary>
        public class DiamondData : JsonObject {
            public DiamondData (string jsonString) : base (jsonString) { }

            public DiamondData (Dictionary<string, object> jsonObject) : base (jsonObject) { }

            public override void DeserializeFromDict (Dictionary<string, object> dict) {
                TryGetInt ("diamondId", out diamondId);         
                TryGetInt ("thirdPartyPlatform", out thirdPartyPlatform);         
                TryGetInt ("diamonds", out diamonds);         
                TryGetString ("displayName", out displayName);         
                TryGetString ("displayPrice", out displayPrice);         
                TryGetString ("thirdPartyProductId", out thirdPartyProductId);         
                TryGetString ("spriteName", out spriteName);      
            }

            public override Dictionary<string, object> SerializeToDict () {
                Dictionary<string, object> result = new Dictionary<string, object> ();

                return result;
            }

            public int diamondId = 0;
            public int thirdPartyPlatform = 0;
            public int diamonds = 0;            
            public string displayName = string.Empty;
            public string displayPrice = string.Empty;
            public string thirdPartyProductId = string.Empty;
            public string spriteName = string.Empty;
        }

        /// <summary>
        /// Entry for coins: id, coin count and an integer price, plus display and sprite names.
        /// </summary>
        public class CoinData : JsonObject {
            public CoinData (string jsonString) : base (jsonString) { }

            public CoinData (Dictionary<string, object> jsonObject) : base (jsonObject) { }

            public override void DeserializeFromDict (Dictionary<string, object> dict) {
                TryGetInt ("coinId", out coinId);
                TryGetInt ("coins", out coins);         
                TryGetInt ("price", out price);              
                TryGetString ("displayName", out displayName);         
                TryGetString ("spriteName", out spriteName);
            }

            public override Dictionary<string, object> SerializeToDict () {
                Dictionary<string, object> result = new Dictionary<string, object> ();

                return result;
            }

            public int coinId = 0;
            public int coins = 0;
            public int price = 0;
            public string displayName = string.Empty;
            public string spriteName = string.Empty;                                
        }

        /// <summary>
        /// Reads the keys bonusType and bonusValue into fields spelled bounsType and bounsValue.
        /// Searching for the key name alone misses the fields.
        /// </summary>
        public class LoginBouns : JsonObject {
            public LoginBouns (string jsonString) : base (jsonString) { }

            public LoginBouns (Dictionary<string, object> jsonObject) : base (jsonObject) { }

            public override void DeserializeFromDict (Dictionary<string, object> dict) {
                TryGetInt ("bonusType", out bounsType);
                TryGetInt ("bonusValue", out bounsValue);
            }

            public override Dictionary<string, object> SerializeToDict () {
                Dictionary<string, object> result = new Dictionary<string, object> ();

                return result;
            }

            public int bounsType = 0;
            public int bounsValue = 0;
        }

    }
}
