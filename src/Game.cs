/*
 * Holds the game's shared state on one lazily created "[Game Core]" object. Static properties
 * reach three things: a Database of experience tables and login bonuses, a RuntimeData of user,
 * shop, outlook, friend, invitation and reward state rebuilt from server JSON, and the main
 * Activity with its cameras. Other system components are created as children of the core through
 * CreateSystemComponent. Restart destroys the core and reloads the first scene, which drops all of
 * these together, and the next static access rebuilds each from scratch. UpdateOutlookDatabase has
 * to run before UpdateOwnedOutlooks, because the owned lookup reads outlookDb.
 */
using UnityEngine;
using ApiJson.DatabaseApi;
using System.Collections.Generic;
using System.Linq;
using System;
using Data;

public class Game : iMono
{
    private Database _database;
    /// <summary>
    /// Created on first read and stored on the core instance rather than in a static field, so a
    /// core created after Restart starts with a fresh Database.
    /// </summary>
    public static Database database
    {
        get
        {
            if (_instance._database == null)
            {
                _instance._database = new Database();
            }
            return _instance._database;
        }
    }
    public class Database
    {
        public int[] exp = new int[0];
        public int[] accumlateExp = new int[0];
        /// <summary>
        /// Experience needed to reach the top of the table is the last running total, e.g. 300 for
        /// totals {100, 300}. It is 0 when the table is empty, so Last() is never called on an
        /// empty array.
        /// </summary>
        public int maxExp
        {
            get
            {
                if (this.accumlateExp.Length == 0)
                {
                    return 0;
                }
                return this.accumlateExp.Last();
            }
        }
        public List<ApiJson.DatabaseApi.LoginBouns> loginBounses = new List<ApiJson.DatabaseApi.LoginBouns>();
    }
    private RuntimeData _runtimeData;
    public static RuntimeData runtimeData
    {
        get
        {
            if (_instance._runtimeData == null)
            {
                _instance._runtimeData = new RuntimeData();
            }
            return _instance._runtimeData;
        }
    }

    public class RuntimeData
    {
        public int lastLevel;
        public ApiJson.DatabaseApi.Config config;
        private Data.User _user;
        public Data.User user
        {
            get
            {
                return _user;
            }
        }
        /// <summary>
        /// Rebuilds the user from server JSON, then reapplies each change still pending in
        /// PPs.baseData so that local edits not yet confirmed by the server stay visible. Those are
        /// a character id above zero, a non-empty outlook string, and the talent and reforge flags.
        /// They must be applied after the new Data.User replaces the old one, or the fresh object
        /// would not carry them.
        /// </summary>
        public void UpdateUser(ApiJson.GameApi.User jsonUser)
        {
            _user = new Data.User(jsonUser);
            if (PPs.baseData.pendingUpdate_CurrentCharacter > 0)
            {
                _user.SwitchCharacter(Common.CharacterId2CharacterEnum(PPs.baseData.pendingUpdate_CurrentCharacter));
            }
            if (!string.IsNullOrEmpty(PPs.baseData.pendingUpdate_Outlooks))
            {
                _user.ApplyOutlooks(PPs.baseData.pendingUpdate_Outlooks);
            }
            if (PPs.baseData.isPendingUpdate_TalentsVal)
            {
                _user.userTalentManager.ApplyFromString(PPs.baseData.pendingUpdate_Talents);
            }
            if (PPs.baseData.isPendingUpdate_ReforgesVal)
            {
                _user.ApplyFromReforgeString(PPs.baseData.pendingUpdate_Reforges);
            }
            // GetActivity creates the main Activity if it does not exist yet. The message goes to
            // every component in its hierarchy, and DontRequireReceiver keeps Unity from reporting
            // an error when none handles it.
            Game.GetActivity().BroadcastMessage("OnUserInfoUpdateBC", SendMessageOptions.DontRequireReceiver);
        }

        public int currentLoginBonus = 0;
        public bool isClaimLoginBouns = false;

        public ITime dailyUpdateTimer = new ITime();
        public ITime productExpireTime = new ITime();
        public List<DiamondProduct> productDiamonds = new List<DiamondProduct>();
        public List<CoinProduct> productCoins = new List<CoinProduct>();
        /// <summary>
        /// Replaces both product lists and the expiry time wholesale. A null array leaves its list
        /// empty rather than keeping the old products.
        /// </summary>
        public void UpdatePurchasseProducts(DiamondData[] diamondProductsJson, CoinData[] coinProductsJson, int expireTime)
        {
            productExpireTime = new ITime(expireTime);
            productDiamonds = new List<DiamondProduct>();
            productCoins = new List<CoinProduct>();
            if (diamondProductsJson != null)
            {
                diamondProductsJson.ToList().ForEach(diamondProductJson => productDiamonds.Add(new DiamondProduct(diamondProductJson)));
            }
            if (coinProductsJson != null)
            {
                coinProductsJson.ToList().ForEach(coinProductJson => productCoins.Add(new CoinProduct(coinProductJson)));
            }

        }
        public Dictionary<int, OutlookData.PartsData> ownedOutlooks = new Dictionary<int, OutlookData.PartsData>();
        /// <summary>
        /// Looks ids up in outlookDb, so UpdateOutlookDatabase must have filled it first. Ids not
        /// present there are skipped, and a repeated id in the array makes Dictionary.Add throw.
        /// </summary>
        public void UpdateOwnedOutlooks(int[] ownedOutlookKeys)
        {
            ownedOutlooks = new Dictionary<int, OutlookData.PartsData>();
            if (ownedOutlookKeys != null)
            {
                ownedOutlookKeys.ToList().ForEach(id=>
                    {
                        if(Game.runtimeData.outlookDb.ContainsKey(id))
                            ownedOutlooks.Add(id, Game.runtimeData.outlookDb[id]);
                    });
            }
        }
        public Dictionary<int, Data.Friend> ownedFriends = new Dictionary<int, Data.Friend>();
        public bool isFriendListFull
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// Keys each friend by searchKey. A repeated searchKey in the array makes Dictionary.Add
        /// throw an ArgumentException partway through, leaving ownedFriends partly filled.
        /// </summary>
        public void UpdateFriends(ApiJson.GameApi.Friend[] friendsJson)
        {
            ownedFriends = new Dictionary<int, Data.Friend>();
            if (friendsJson != null)
            {
                friendsJson.ToList().ForEach(friendJson => ownedFriends.Add(friendJson.searchKey, new Data.Friend(friendJson)));
            }
        }
        public Dictionary<int, Data.Friend> friendRequests = new Dictionary<int, Data.Friend>();
        public void UpdateFriendRequests(ApiJson.GameApi.Friend[] friendsJson)
        {
            friendRequests = new Dictionary<int, Data.Friend>();
            if (friendsJson != null)
            {
                friendsJson.ToList().ForEach(friendJson => friendRequests.Add(friendJson.searchKey, new Data.Friend(friendJson)));
            }
        }
        /// <summary>
        /// Builds a new dictionary on every read, holding only friends whose isOnline is set.
        /// Adding or removing entries in it does not change ownedFriends.
        /// </summary>
        public Dictionary<int, Data.Friend> ownedOnlineFriends
        {
            get
            {
                var tempList = new Dictionary<int, Data.Friend>();

                ownedFriends.Values.ToList().ForEach(friend =>
                {
                    if (friend.isOnline)
                        tempList.Add(friend.searchKey, friend);
                });
                return tempList;
            }
        }
        public Dictionary<int, Data.Friend> selectedFriends = new Dictionary<int, Data.Friend>();
        public List<Data.FacebookUser> facebookFriends = new List<Data.FacebookUser>();
        /// <summary>
        /// Returns the Facebook friends whose facebookUid matches no owned friend's Facebook uid.
        /// The owned uids are re-projected for each candidate, so cost grows with the product of
        /// both counts, and a new list is built on every read.
        /// </summary>
        public List<Data.FacebookUser> filteredFacebookFrieds
        {
            get
            {

                var filteredFacebookFrieds = facebookFriends.Where(
                    c => !ownedFriends.Select(o => o.Value.facebook.facebookUid).Contains(c.facebookUid));
                return filteredFacebookFrieds.ToList();
            }
        }
        /// <summary>
        /// With isNew the list is reset before adding; otherwise the batch is appended. An entry is
        /// skipped when its facebookUid is already in the list, which also drops repeats within one
        /// batch because the check sees entries added earlier in the loop.
        /// </summary>
        public void UpdateFacebookFriends(bool isNew, ApiJson.GameApi.FacebookUser[] facebookFriendsJson)
        {
            if (facebookFriends == null || isNew)
                facebookFriends = new List<Data.FacebookUser>();
            if (facebookFriendsJson != null)
            {
                facebookFriendsJson.ToList().ForEach(facebookFriendJson =>
                {
                    if (!facebookFriends.Any(facebookFriend => facebookFriend.facebookUid == facebookFriendJson.facebookUid))
                        facebookFriends.Add(new Data.FacebookUser(facebookFriendJson));
                });
            }
        }
        public Dictionary<int, int> ownedFairies = new Dictionary<int, int>();

        public Dictionary<int, OutlookData.PartsData> outlookDb = new Dictionary<int, OutlookData.PartsData>();
        public ITime outlookDbExpireTime = new ITime();
        /// <summary>
        /// Always resets the expiry time, but rebuilds outlookDb only when outlooksJson is
        /// non-null; a null array keeps the previous database. Local OutlookData parts are first
        /// indexed by id. Only server entries whose outlookId exists locally are then copied in
        /// with the server's price, availability and event flags, so the result holds outlooks
        /// known to both sides.
        /// </summary>
        public void UpdateOutlookDatabase(ApiJson.DatabaseApi.OutlookData[] outlooksJson, int outlookExpire)
        {

            outlookDbExpireTime = new ITime(outlookExpire);

            if (outlooksJson != null)
            {
                outlookDb = new Dictionary<int, OutlookData.PartsData>();

                Dictionary<int, OutlookData.PartsData> tempDb = new Dictionary<int, OutlookData.PartsData>();
                OutlookData outlookData = OutlookData.GetData();

                outlookData.partsDatas.ToList().ForEach(
                    partData =>
                    {
                        // Each part gets a lookup of its decoration details keyed by outlookId. A
                        // repeated outlookId within one part makes Add throw.
                        partData.decrorationMapDetailDict = new Dictionary<int, OutlookData.DecrorationMapDetail>();
                        partData.decrorationMapDetails.ToList().ForEach(detail =>
                            {
                                partData.decrorationMapDetailDict.Add(detail.outlookId, detail);
                            });
                        tempDb.Add(partData.id, partData);
                    });
                outlooksJson.ToList().ForEach(
                    outlookJson =>
                    {
                        if (tempDb.ContainsKey(outlookJson.outlookId))
                        {
                            OutlookData.PartsData outlookPartsData = tempDb[outlookJson.outlookId];
                            // A priceType of 1 means coins; every other value, such as 0 or 2, is
                            // treated as diamonds.
                            outlookPartsData.buyType = outlookJson.priceType == 1 ? BuyType.Coin : BuyType.Diamond;
                            outlookPartsData.isAvailable = outlookJson.isAvailable;
                            outlookPartsData.isEventOutlook = outlookJson.isEventOutlook;
                            outlookPartsData.cost = outlookJson.price;
                            outlookDb.Add(outlookJson.outlookId, outlookPartsData);
                        }
                    }
                    );
            }
        }
        public List<Data.GameInvitation> gameInvitations = new List<Data.GameInvitation>();
        public List<string> ignoredInvitationHashs = new List<string>();
        public List<string> rejectedInvitationHashs = new List<string>();
        public List<Data.GameInvitation> unrejectedInvitations
        {
            get
            {
                List<Data.GameInvitation> returnInvitations = new List<Data.GameInvitation>();
                foreach (Data.GameInvitation gameInvitation in gameInvitations)
                {
                    if (!rejectedInvitationHashs.Contains(gameInvitation.invitationHash))
                    {
                        returnInvitations.Add(gameInvitation);
                    }
                }
                return returnInvitations;
            }
        }
        /// <summary>
        /// Starts from unrejectedInvitations and then drops ignored hashes, so an invitation
        /// appears only if its hash is in neither list.
        /// </summary>
        public List<Data.GameInvitation> unignoredInvitations
        {
            get
            {
                List<Data.GameInvitation> returnInvitations = new List<Data.GameInvitation>();
                foreach (Data.GameInvitation gameInvitation in this.unrejectedInvitations)
                {
                    if (!ignoredInvitationHashs.Contains(gameInvitation.invitationHash))
                    {
                        returnInvitations.Add(gameInvitation);
                    }
                }
                return returnInvitations;
            }
        }
        public RewardController rewardController = new RewardController();
    }
    /// <summary>
    /// Tracks rewards reported as unclaimed, keyed by rewardId, and shows a dialog when one is
    /// claimed.
    /// </summary>
    public class RewardController
    {
        public Dictionary<int, Data.Reward> unclaimedRewards = new Dictionary<int, Data.Reward>();
        /// <summary>
        /// Merges rather than replaces. A reward with a known rewardId overwrites the stored one
        /// and a new id is added. Ids absent from this batch stay in the dictionary, and a null or
        /// empty array changes nothing.
        /// </summary>
        public void UpdateUnclaimedRewards(ApiJson.GameApi.Reward[] rewardsJson)
        {
            if (rewardsJson != null && rewardsJson.Length > 0)
            {
                foreach (ApiJson.GameApi.Reward rewardJson in rewardsJson)
                {
                    Data.Reward reward = new Data.Reward(rewardJson);
                    if (unclaimedRewards.ContainsKey(reward.rewardId))
                    {
                        unclaimedRewards[reward.rewardId] = reward;
                    }
                    else
                    {
                        unclaimedRewards.Add(reward.rewardId, reward);
                    }
                }
            }
        }
        public bool haveUnclaimedReward
        {
            get
            {
                return unclaimedRewards.Count > 0;
            }
        }
        /// <summary>
        /// For a known id the reward is removed before the dialog is shown, so a second call with
        /// the same id takes the else branch. In that case onComplete is handed to the dialog's OK
        /// button instead of being called here; for an unknown id it runs at once.
        /// </summary>
        public void ClaimReward(int rewardId, Action onComplete)
        {
            if (unclaimedRewards.ContainsKey(rewardId))
            {
                //dialog
                Data.Reward unclaimedReward = unclaimedRewards[rewardId];
                unclaimedRewards.Remove(rewardId);

                DialogSetting dialogSetting = new DialogSetting();
                dialogSetting.SetTitle(unclaimedReward.dialogTitle);
                dialogSetting.SetSubTitle(unclaimedReward.dialogDescription);
                dialogSetting.SetDialogIcon("UI_Icon_GiftUnbox", 1f, 35f);
                dialogSetting.AddButton("@button.ok", onComplete);
                AudioManager.sfx.Play(SfxIds.UI_UNBOX);
                DialogController.Show(dialogSetting);

            }
            else
            {
                onComplete();
            }


        }
    }
    // system componenet creation
    private static Game _instance
    {
        // Creates the core GameObject with a Game component on first use. After Restart destroys
        // it, Unity's overloaded null check reports the stale reference as null, so the next
        // access builds a new core.
        get
        {
            if (__instance == null)
            {
                __instance = (new GameObject("[Game Core]") { transform = { localPosition = Vector3.zero } }).AddComponent<Game>();

            }
            return __instance;
        }
    }

    /// <summary>
    /// Creates a named GameObject under the core with zero local position and unit scale, then adds
    /// T. Because it is parented to the core, Restart destroys it together with the core.
    /// </summary>
    public static T CreateSystemComponent<T>(string name) where T : iMono
    {
        return (new GameObject(name) { transform = { parent = _instance.transform, localPosition = Vector3.zero, localScale = Vector3.one } }).AddComponent<T>();
    }
    private static Game __instance;

    // main activity controll
    private Activity _activity;
    private Activity activity
    {
        get
        {
            // Loaded once from a prefab as a child of the core at local position (8000, 8000,
            // 8000), then renamed and set up. Later reads return the same Activity until the core
            // is destroyed.
            if (_activity == null)
            {
                _activity = PrefabLoader.Load<Activity>(PrefabID.Activity_Prefab, this.transform, new Vector3(8000, 8000, 8000));
                _activity.gameObject.name = "+MainActivity+";
                _activity.Setup();
            }
            return _activity;
        }
    }

    /// <summary>
    /// Destroys the core with all its child systems, clears RSProductionData and reloads scene
    /// index 0. The static field still points at the destroyed core, which the _instance getter
    /// then treats as null.
    /// </summary>
    public static void Restart()
    {
        DestroyObject(__instance.gameObject);
        RSProductionData.Clear();
        Application.LoadLevel(0);
    }

    public static Activity GetActivity()
    {
        return _instance.activity;
    }

    /// <summary>
    /// Each camera getter goes through activity, so the first call creates and sets up the
    /// Activity.
    /// </summary>
    public static ActivityCamera GetActivityCamera()
    {
        return _instance.activity.activityCamera;
    }
    public static ActivityCamera GetDialogCamera()
    {
        return _instance.activity.dialogCamera;
    }

    public static ActivityCamera GetBuyAssetCamera()
    {
        return _instance.activity.buyAssetCamera;
    }

    public static BaseCamera GetBaseCamera()
    {
        return _instance.activity.baseCamera;
    }

    /// <summary>
    /// Tuning values. All are compile-time constants except the server address and the API base
    /// URL, which are static fields; the base URL comes from the API_BASEURL environment variable
    /// when it is set.
    /// </summary>
    public class Config
    {

        /* change server */
        public static string GAME_SERVER_ADDRESS = "203.0.113.10";
        /* api */

        public const int buildVersion = 2;
        public const int HTTP_TIMEOUT = 10;
        public static readonly string API_BASEURL = System.Environment.GetEnvironmentVariable("API_BASEURL") ?? "http://203.0.113.11";


        /* knock back and knock down */
        public const float knockDownStartSpeed = 6.0f;
        public const float knockDownSpeedDeline = 3.0f;
        public const float knockBackStartSpeed = -6.0f;
        public const float knockBackUpForce = 15.0f;
        public const float knockBackSpeedDeline = 1.0f;
        public const float trapImmunityTime = 1.5f;

        /* base animation duration */
        public const float baseSlowAndFastDuration = 0.5f;
        public const float baseKnockDownDuration = 1.6f;
        public const float baseKnockBackDuration = 1.6f;
        public const float baseDiveDuration = 1.6f;

        public const float mpFromGem = 1f;
        public const float mpFromDiamond = 10f;

        /// <summary>
        /// Vertical values are negative for downward gravity and positive for upward impulses. The
        /// second jump has a smaller impulse than the first (10 vs 14) and weaker gravity (-25 vs
        /// -30).
        /// </summary>
        public const float playerConstantGravity = -35f;
        public const float playerJump1Upforce = 14f;
        public const float playerJump1Gravity = -30f;
        public const float playerJump2Upforce = 10f;
        public const float playerJump2Gravity = -25f;

        public const float playerItemReadyTime = 2.2f;
        public const int maxInvitation = 6;
    }
}
