/*
 * Model objects for a networked racing game's client. They wrap records from the game API and
 * preset tables from RSProductionData, and derive text keys, sprite names, colours and gameplay
 * numbers from them whenever they are read. Many getters look their preset up by id on every
 * access instead of keeping a copy, so a missing id throws where it is used. BaseUser and its
 * subclasses Friend, Player and User carry per-user items, characters with their OutlookSet,
 * talents and rank. Match owns the race's Player list and the goal results, which Player and
 * GoalResult reach through Match.GetCurrentMatch. Item and skill casts move between clients as
 * '#'-joined strings written by GetPackage and read back by the matching string constructors, so
 * both ends rely on the same field order and count.
 */
using ApiJson.GameApi;
using ApiJson.Response;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Data
{
    #region AccountData
    /// <summary>
    /// Login credentials mirrored in PPs.userData. The parameterless constructor reads them back
    /// from there, and SaveToPPs writes uid, secret and session to it before calling
    /// PPs.SaveUserData.
    /// </summary>
    public class AccountData
    {
        /// <summary>
        /// uid and secret can only be changed by the constructors and ClearData. session is a
        /// public field, so callers can store a new session and then call SaveToPPs.
        /// </summary>
        public string uid { get; private set; }
        public string secret { get; private set; }
        public string session;

        /// <summary>
        /// Restores all three values from PPs.userData, so the result reflects whatever the last
        /// SaveToPPs or ClearData stored.
        /// </summary>
        public AccountData()
        {
            uid = PPs.userData.currentUid;
            secret = PPs.userData.currentSecret;
            session = PPs.userData.currentSession;
        }

        /// <summary>
        /// Only uid and secret are copied from the response. session stays null, so haveSession is
        /// false until a caller assigns one.
        /// </summary>
        public AccountData(ApiJson.Response.AccountData accountDataJson)
        {
            uid = accountDataJson.uid;
            secret = accountDataJson.secret;
        }

        /// <summary>
        /// Both uid and secret must be non-empty. A session on its own does not count as login
        /// data.
        /// </summary>
        public bool haveLoginData { get { return !string.IsNullOrEmpty(uid) && !string.IsNullOrEmpty(secret); } }
        public bool haveSession { get { return !string.IsNullOrEmpty(session); } }

        /// <summary>
        /// Blanks all three values and persists the blanks at once, so a later parameterless
        /// AccountData() also comes back empty.
        /// </summary>
        public void ClearData()
        {
            uid = string.Empty;
            secret = string.Empty;
            session = string.Empty;
            SaveToPPs();
        }

        /// <summary>
        /// Writes every field back to PPs.userData, an empty or null session included, so there is
        /// no way to persist just one value through this method.
        /// </summary>
        public void SaveToPPs()
        {
            PPs.userData.currentUid = uid;
            PPs.userData.currentSecret = secret;
            PPs.userData.currentSession = session;
            PPs.SaveUserData();
        }
    }
    #endregion

    #region Achievement
    /// <summary>
    /// Read-only view of one achievement preset. The preset is looked up by achievementId on each
    /// access, and the reward and colour getters branch on its values.
    /// </summary>
    public class Achievement
    {
        public Achievement(int achievementId)
        {
            this.achievementId = achievementId;
        }

        public int achievementId { get; private set; }

        /// <summary>
        /// Reads through preset, so an achievementId absent from achievementPresetDict throws
        /// KeyNotFoundException here and in every getter built on preset.
        /// </summary>
        public int collectionId { get { return preset.collectionId; } }
        /// <summary>
        /// Built on first read and then kept, so collectionId is consulted only once per
        /// Achievement instance.
        /// </summary>
        public Data.AchievementCollection collection
        {
            get
            {
                if (_collection == null)
                {
                    _collection = new Data.AchievementCollection(collectionId);
                }
                return _collection;
            }
        }

        private Data.AchievementCollection _collection;

        public AchievementPreset preset
        {
            get
            {
                // No caching: each display property below calls this again and repeats the
                // dictionary lookup.
                return RSProductionData.Get().achievementPresetDict[achievementId];
            }
        }

        public string name { get { return Translate.T(preset.nameTK); } }
        public string detail { get { return Translate.T(preset.detailTK, "@num", Common.NumberText(requirement)); } }
        public int requirement { get { return preset.requirement; } }
        public AchievementRewardType rewardType { get { return preset.rewardType; } }
        public int rewardValue { get { return preset.rewardValue; } }

        public string rewardDetail
        {
            get
            {
                switch (rewardType)
                {
                    case AchievementRewardType.COINS:
                        return Translate.T("ui.achievement.reward.type.coin",
                            "@num", Common.NumberText(rewardValue));
                    case AchievementRewardType.GEMS:
                        return Translate.T("ui.achievement.reward.type.gems",
                            "@num", Common.NumberText(rewardValue));
                    case AchievementRewardType.FAIRY_DRAW:
                        return Translate.T("ui.achievement.reward.type.fairy",
                            "@num", Common.NumberText(rewardValue));
                    case AchievementRewardType.QUALITY_FAIRY_DRAW:
                        return Translate.T("ui.achievement.reward.type.qualityFairy",
                            "@num", Common.NumberText(rewardValue));
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// Same mapping as rewardDetail, but with the shared "reward.*.description" keys, which
        /// Reward.generalRewardName also uses for coins, gems and both egg kinds.
        /// </summary>
        public string generalRewardName
        {
            get
            {
                switch (rewardType)
                {
                    case AchievementRewardType.COINS:
                        return Translate.T("reward.coin.description", "@num", Common.NumberText(rewardValue));
                    case AchievementRewardType.GEMS:
                        return Translate.T("reward.gem.description", "@num", Common.NumberText(rewardValue));
                    case AchievementRewardType.FAIRY_DRAW:
                        return Translate.T("reward.fairyegg.description", "@num", Common.NumberText(rewardValue));
                    case AchievementRewardType.QUALITY_FAIRY_DRAW:
                        return Translate.T("reward.qualityegg.description", "@num", Common.NumberText(rewardValue));
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// Maps the reward type to a small icon sprite. An unknown type gives an empty name, so
        /// callers must handle a blank sprite.
        /// </summary>
        public string rewardTypeIconSpriteName
        {
            get
            {
                switch (rewardType)
                {
                    case AchievementRewardType.COINS:
                        return "UI_CoinSmall";
                    case AchievementRewardType.GEMS:
                        return "UI_DiamondSmall";
                    case AchievementRewardType.FAIRY_DRAW:
                        return "UI_EggSmall";
                    case AchievementRewardType.QUALITY_FAIRY_DRAW:
                        return "UI_QualityEggSmall";
                    default:
                        return string.Empty;
                }
            }
        }

        public string backgroundSpriteName { get { return preset.achievementBackgroundSpriteName; } }
        public string iconSpriteName { get { return collection.preset.iconTextureSpriteName; } }

        /// <summary>
        /// Chooses the reward colour from the background sprite family. B1–B3 give RGB
        /// (210,140,100), G1–G3 give (255,210,50), and S1–S3 or any other name give opaque white.
        /// Each component is divided by 255f to reach Unity's 0–1 range.
        /// </summary>
        public Color rewardColor
        {
            get
            {
                if (backgroundSpriteName == "AchievementBackground_B1" ||
                    backgroundSpriteName == "AchievementBackground_B2" ||
                    backgroundSpriteName == "AchievementBackground_B3")
                {
                    return new Color(210 / 255f, 140 / 255f, 100 / 255f, 1.0f);
                }
                else if (backgroundSpriteName == "AchievementBackground_S1" ||
                    backgroundSpriteName == "AchievementBackground_S2" ||
                    backgroundSpriteName == "AchievementBackground_S3")
                {
                    return new Color(255 / 255f, 255 / 255f, 255 / 255f, 1.0f);
                }
                else if (backgroundSpriteName == "AchievementBackground_G1" ||
                   backgroundSpriteName == "AchievementBackground_G2" ||
                   backgroundSpriteName == "AchievementBackground_G3")
                {
                    return new Color(255 / 255f, 210 / 255f, 50 / 255f, 1.0f);
                }
                return new Color(255 / 255f, 255 / 255f, 255 / 255f, 1.0f);
            }
        }

        /// <summary>
        /// Only the G1–G3 backgrounds get a distinct shadow: RGB (60,30,10) with alpha 230/255,
        /// about 0.90. Every other background, matched or not, gets black at alpha 0.9.
        /// </summary>
        public Color rewardShadowColor
        {
            get
            {
                if (backgroundSpriteName == "AchievementBackground_B1" ||
                    backgroundSpriteName == "AchievementBackground_B2" ||
                    backgroundSpriteName == "AchievementBackground_B3")
                {
                    return new Color(000 / 255f, 000 / 255f, 000 / 255f, 0.9f);
                }
                else if (backgroundSpriteName == "AchievementBackground_S1" ||
                    backgroundSpriteName == "AchievementBackground_S2" ||
                    backgroundSpriteName == "AchievementBackground_S3")
                {
                    return new Color(000 / 255f, 000 / 255f, 000 / 255f, 0.9f);
                }
                else if (backgroundSpriteName == "AchievementBackground_G1" ||
                   backgroundSpriteName == "AchievementBackground_G2" ||
                   backgroundSpriteName == "AchievementBackground_G3")
                {
                    return new Color(060 / 255f, 030 / 255f, 010 / 255f, 230 / 255f);
                }
                return new Color(000 / 255f, 000 / 255f, 000 / 255f, 0.9f);
            }
        }
    }
    #endregion

    #region Achievement Collection
    /// <summary>
    /// Groups achievements by collection id. Each instance filters its members once from a static
    /// array of all achievements that every instance shares.
    /// </summary>
    public class AchievementCollection
    {
        public AchievementCollection(int achievementCollectionId)
        {
            this.achievementCollectionId = achievementCollectionId;
        }

        /// <summary>
        /// Static, and filled on the first achievements read of any instance, so it keeps the
        /// preset count seen at that moment for the rest of the process.
        /// </summary>
        private static Achievement[] _allAchievements;

        public int achievementCollectionId { get; private set; }

        public AchievementCollectionPreset preset
        {
            get
            {
                return RSProductionData.Get().achievementCollectionPresetDict[achievementCollectionId];
            }
        }

        public string name { get { return Translate.T(preset.nameTK); } }

        private Achievement[] _achievements;
        /// <summary>
        /// Built on first read: the shared _allAchievements is filled if needed, and then only
        /// entries whose collectionId equals this collection's id are kept. Later reads return the
        /// same array.
        /// </summary>
        public Achievement[] achievements
        {
            get
            {
                if (_achievements == null)
                {
                    if (_allAchievements == null)
                    {
                        _allAchievements = new Achievement[RSProductionData.Get().achievementPresetDict.Count];

                        // The loop counter is used as the dictionary key, so keys 0 through
                        // Count-1 must all exist or the fill throws.
                        for (int a = 0; a < RSProductionData.Get().achievementPresetDict.Count; a++)
                        {
                            _allAchievements[a] = new Data.Achievement(RSProductionData.Get().achievementPresetDict[a].achievementId);
                        }
                    }

                    _achievements = new Achievement[0];
                    var tempList = new List<Achievement>();

                    foreach (var achievement in _allAchievements)
                    {
                        // Each Achievement resolves collectionId through its preset, so this scan
                        // costs one dictionary lookup per achievement.
                        if (achievement.collectionId == achievementCollectionId)
                        {
                            tempList.Add(achievement);
                        }
                    }

                    _achievements = tempList.ToArray();
                }
                return _achievements;
            }
        }
    }
    #endregion

    #region Character
    /// <summary>
    /// One playable character. Level, unlock state and the current OutlookSet live here, while
    /// price, stats, names and per-level tables come from the CharacterSettingPreset for
    /// characterId.
    /// </summary>
    public class Character
    {
        public Character() { }

        public Character(CharacterId characterId)
        {
            this.characterId = characterId;
        }

        #region member
        public CharacterId characterId;
        public bool isAvailableToUnlock;
        public int defaultUpperId;
        public int defaultLowerId;
        /// <summary>
        /// Set by BaseUser from server data. outlooksString and User.isOutlookSyncWithServer only
        /// consider characters with this flag set.
        /// </summary>
        public bool isUnlocked;

        private Data.OutlookSet _outlookSet;
        /// <summary>
        /// Starts at 1. SetLevel stores values unclamped, and every reader goes through
        /// currentLevel, which clamps them.
        /// </summary>
        private int _level = 1;
        #endregion

        public int price { get { return characterSettingPreset.price; } }
        /// <summary>
        /// Clamps the stored level to 1..10, so SetLevel(0) reads as 1 and SetLevel(15) reads as
        /// 10. levelSettings therefore needs at least ten entries for every level to resolve.
        /// </summary>
        public int currentLevel { get { return Mathf.Clamp(_level, 1, 10); } }
        /// <summary>
        /// currentLevel never exceeds 10, so this is true exactly when the clamped level is 10.
        /// </summary>
        public bool isLevelMax { get { return currentLevel >= 10; } }

        public SkillPreset skillPreset { get { return RSProductionData.Get().skillPresetDict[characterId]; } }
        public int maxMp { get { return characterSettingPreset.characterMpMax; } }

        public CharacterSettingPreset characterSettingPreset
        {
            get
            {
                return RSProductionData.Get().characterSettingPresetDict[characterId];
            }
        }

        /// <summary>
        /// levelSettings is zero-based, so level 3 reads index 2.
        /// </summary>
        public CharacterSettingPreset.LevelSetting levelSetting { get { return characterSettingPreset.levelSettings[currentLevel - 1]; } }
        public CharacterSettingPreset.LevelSetting baseLevelSetting { get { return characterSettingPreset.levelSettings[0]; } }
        /// <summary>
        /// At level 10 this returns the current setting itself, so comparisons against levelSetting
        /// show no gain. Below 10, index currentLevel is the next level's entry: level 3 reads
        /// index 3, the level-4 settings.
        /// </summary>
        public CharacterSettingPreset.LevelSetting nextLevelSetting
        {
            get
            {
                if (isLevelMax)
                    return levelSetting;
                else
                    return characterSettingPreset.levelSettings[currentLevel];
            }
        }

        /// <summary>
        /// Reports the first stat that rises from this level to the next. Stats are checked in the
        /// order start speed, max speed, acceleration, power, endurance, so when several rise only
        /// the first is reported. NONE means level 10 or no rise.
        /// </summary>
        public AttributeType powerUpAttributeType
        {
            get
            {
                if (isLevelMax)
                    return AttributeType.NONE;
                else
                {
                    if (nextLevelSetting.startSpeed > levelSetting.startSpeed)
                        return AttributeType.START_SPEED;

                    if (nextLevelSetting.maxSpeed > levelSetting.maxSpeed)
                        return AttributeType.SPEED;

                    if (nextLevelSetting.acceleration > levelSetting.acceleration)
                        return AttributeType.ACCELERATION;

                    if (nextLevelSetting.power > levelSetting.power)
                        return AttributeType.POWER;

                    if (nextLevelSetting.endurance > levelSetting.endurance)
                        return AttributeType.ENDURANCE;

                    return AttributeType.NONE;
                }
            }
        }

        /// <summary>
        /// Converts the next and current raw stat to display units with GetAttributeDisplayValue
        /// and returns the difference. Example: max speed from 7.5 to 7.7 gives (7.7-6.5)/2*100 -
        /// (7.5-6.5)/2*100 = 60 - 50 = 10.
        /// </summary>
        public float powerUpValue
        {
            get
            {
                // powerUpAttributeType re-runs all of its comparisons on each read, once for this
                // check and again for the switch.
                if (powerUpAttributeType == AttributeType.NONE)
                    return 0f;
                switch (powerUpAttributeType)
                {
                    case AttributeType.SPEED:
                        return GetAttributeDisplayValue(AttributeType.SPEED, nextLevelSetting.maxSpeed) - GetAttributeDisplayValue(AttributeType.SPEED, levelSetting.maxSpeed);
                    case AttributeType.ACCELERATION:
                        return GetAttributeDisplayValue(AttributeType.ACCELERATION, nextLevelSetting.acceleration) - GetAttributeDisplayValue(AttributeType.ACCELERATION, levelSetting.acceleration);
                    case AttributeType.POWER:
                        return GetAttributeDisplayValue(AttributeType.POWER, nextLevelSetting.power) - GetAttributeDisplayValue(AttributeType.POWER, levelSetting.power);
                    case AttributeType.ENDURANCE:
                        return GetAttributeDisplayValue(AttributeType.ENDURANCE, nextLevelSetting.endurance) - GetAttributeDisplayValue(AttributeType.ENDURANCE, levelSetting.endurance);
                    case AttributeType.START_SPEED:
                        return GetAttributeDisplayValue(AttributeType.START_SPEED, nextLevelSetting.startSpeed) - GetAttributeDisplayValue(AttributeType.START_SPEED, levelSetting.startSpeed);
                    default:
                        return 0f;
                }
            }
        }

        public float interfaceScale { get { return characterSettingPreset.interfaceScale; } }

        /// <summary>
        /// Each of these passes a key taken from the preset to Translate.T on every read.
        /// </summary>
        public string name { get { return Translate.T(characterSettingPreset.nameTK); } }
        public string title { get { return Translate.T(characterSettingPreset.titleTK); } }
        public string story { get { return Translate.T(characterSettingPreset.storyTK); } }
        public string introduction { get { return Translate.T(characterSettingPreset.introductionTK); } }

        /// <summary>
        /// Returns a fresh OutlookSet on each call and leaves the stored outlookSet alone. Setup
        /// assigns 0 to both part ids, and the setters turn that into the preset's default ids
        /// unless 0 is itself a valid part for this character.
        /// </summary>
        public OutlookSet defaultOutlook { get { return new OutlookSet(characterId); } }
        /// <summary>
        /// Created from characterId on first read. The setter ignores any set whose characterId
        /// differs, so assigning another character's outlook keeps the current one. A null value
        /// throws in the setter.
        /// </summary>
        public OutlookSet outlookSet
        {
            get
            {
                if (_outlookSet == null)
                {
                    _outlookSet = new Data.OutlookSet(characterId);
                }
                return _outlookSet;
            }
            set
            {
                if (value.characterId == characterId)
                {
                    _outlookSet = value;
                }
            }
        }

        /// <summary>
        /// bodyType 1 to 5 map to widths 1.0 through 1.6. Any other body type gives 0, as it does
        /// in the height and displayBodySize tables below.
        /// </summary>
        public float gameplayColliderWidth
        {
            get
            {
                switch (characterSettingPreset.bodyType)
                {
                    case 1: return 1.0f;
                    case 2: return 1.1f;
                    case 3: return 1.2f;
                    case 4: return 1.4f;
                    case 5: return 1.6f;
                    default: return 0;
                }
            }
        }
        /// <summary>
        /// Heights grow with body type from 1.6 to 3.0 and pair with the widths above through the
        /// same bodyType.
        /// </summary>
        public float gameplayColliderHeight
        {
            get
            {
                switch (characterSettingPreset.bodyType)
                {
                    case 1: return 1.6f;
                    case 2: return 2.0f;
                    case 3: return 2.3f;
                    case 4: return 2.7f;
                    case 5: return 3.0f;
                    default: return 0;
                }
            }
        }

        #region function

        /// <summary>
        /// Goes through outlookSet, so it creates a default set first if none exists yet.
        /// </summary>
        public bool IsUsingOutlook(int outlookId)
        {
            return outlookSet.IsUsingOutlook(outlookId);
        }

        /// <summary>
        /// Called by BaseUser when loading characters from server JSON; the value is clamped only
        /// when read.
        /// </summary>
        public void SetLevel(int level)
        {
            _level = level;
        }

        #region Display Result
        /// <summary>
        /// The displayBase values always read level 1's settings, so they stay fixed as the
        /// character levels up. The display values below follow the current level instead.
        /// </summary>
        public float displayBaseStartSpeed { get { return GetAttributeDisplayValue(AttributeType.START_SPEED, baseLevelSetting.startSpeed); } }
        public float displayBaseMaxSpeed { get { return GetAttributeDisplayValue(AttributeType.SPEED, baseLevelSetting.maxSpeed); } }
        public float displayBaseAcceleration { get { return GetAttributeDisplayValue(AttributeType.ACCELERATION, baseLevelSetting.acceleration); } }
        public float displayBasePower { get { return GetAttributeDisplayValue(AttributeType.POWER, baseLevelSetting.power); } }
        public float displayBaseEndurance { get { return GetAttributeDisplayValue(AttributeType.ENDURANCE, baseLevelSetting.endurance); } }

        public float displayStartSpeed { get { return GetAttributeDisplayValue(AttributeType.START_SPEED, levelSetting.startSpeed); } }
        public float displayMaxSpeed { get { return GetAttributeDisplayValue(AttributeType.SPEED, levelSetting.maxSpeed); } }
        public float displayAcceleration { get { return GetAttributeDisplayValue(AttributeType.ACCELERATION, levelSetting.acceleration); } }
        public float displayPower { get { return GetAttributeDisplayValue(AttributeType.POWER, levelSetting.power); } }
        public float displayEndurance { get { return GetAttributeDisplayValue(AttributeType.ENDURANCE, levelSetting.endurance); } }

        /// <summary>
        /// Body types 1 to 5 give 20, 40, 60, 80 and 100, rising 20 per step.
        /// </summary>
        public float displayBodySize
        {
            get
            {
                switch (characterSettingPreset.bodyType)
                {
                    case 1: return 20;
                    case 2: return 40;
                    case 3: return 60;
                    case 4: return 80;
                    case 5: return 100;
                    default: return 0;
                }
            }
        }
        #endregion

        /// <summary>
        /// BODY_TYPE has a name in AttributeType2Name, but GetAttributeDisplayValue maps it to 0
        /// and powerUpAttributeType does not report it.
        /// </summary>
        public enum AttributeType
        {
            NONE,
            SPEED,
            ACCELERATION,
            POWER,
            ENDURANCE,
            BODY_TYPE,
            START_SPEED
        }

        /// <summary>
        /// Maps each attribute to its "attributePanel.*" key. NONE yields an empty string.
        /// </summary>
        public static string AttributeType2Name(AttributeType attributeType)
        {
            switch (attributeType)
            {
                case AttributeType.SPEED:
                    return Translate.T("attributePanel.speed");
                case AttributeType.ACCELERATION:
                    return Translate.T("attributePanel.acceleration");
                case AttributeType.POWER:
                    return Translate.T("attributePanel.power");
                case AttributeType.ENDURANCE:
                    return Translate.T("attributePanel.endurance");
                case AttributeType.BODY_TYPE:
                    return Translate.T("attributePanel.bodyType");
                case AttributeType.START_SPEED:
                    return Translate.T("attributePanel.startSpeed");
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Rescales a raw stat for display. Speed maps 6.5..8.5 to 0..100, acceleration maps
        /// 0.5..2.0 to 0..100, and start speed maps 3..6 to 0..100; power and endurance pass
        /// through unchanged. Values outside those ranges give results below 0 or above 100, since
        /// nothing clamps them. Example: acceleration 1.25 gives (1.25-0.5)/1.5*100 = 50.
        /// </summary>
        public static float GetAttributeDisplayValue(AttributeType attributeType, float value)
        {
            switch (attributeType)
            {
                case AttributeType.SPEED:
                    return (value - 6.5f) / 2.0f * 100;
                case AttributeType.ACCELERATION:
                    return (value - 0.5f) / 1.5f * 100;
                case AttributeType.POWER:
                    return value;
                case AttributeType.ENDURANCE:
                    return value;
                case AttributeType.START_SPEED:
                    return (value - 3.0f) / 3.0f * 100;
                default:
                    return 0.0f;
            }
        }
        #endregion
    }
    #endregion

    #region Facebook
    /// <summary>
    /// A Facebook id and name from the game API. The name is non-null when built from JSON, but
    /// stays null after the parameterless constructor.
    /// </summary>
    public class FacebookUser
    {
        public string facebookUid = string.Empty;

        public FacebookUser() { }

        public FacebookUser(ApiJson.GameApi.FacebookUser facebookUserJson)
        {
            facebookUid = facebookUserJson.facebookUid;
            // A null name from the server is stored as an empty string, so readers of this path
            // need no null check.
            facebookName = facebookUserJson.facebookName == null ? string.Empty : facebookUserJson.facebookName;
        }

        public string facebookName { get; private set; }
    }
    #endregion

    #region Fairy
    /// <summary>
    /// Wraps a fairy preset by id. Id 0 has no preset: for it, the text getters pass "ui.none" to
    /// Translate.T and the rank is NONE.
    /// </summary>
    public class Fairy
    {
        public Fairy(int fairyId)
        {
            this.fairyId = fairyId;
        }

        public int fairyId { get; protected set; }

        /// <summary>
        /// Returns null for id 0 without a lookup. Any other id missing from fairyPresetDict
        /// throws.
        /// </summary>
        public FairyPreset currentPreset
        {
            get
            {
                if (fairyId == 0) return null;
                return RSProductionData.Get().fairyPresetDict[fairyId];
            }
        }

        public string name
        {
            get
            {
                if (currentPreset == null)
                    return Translate.T("ui.none");
                return Translate.T(currentPreset.nameTK);
            }
        }

        public string descriptionText
        {
            get
            {
                if (currentPreset == null)
                    return Translate.T("ui.none");
                return Translate.T(currentPreset.descriptionTK);
            }
        }

        public string detailText
        {
            get
            {
                if (currentPreset == null)
                    return Translate.T("ui.none");
                return Translate.T(currentPreset.detailTK);
            }
        }

        /// <summary>
        /// Unlike the text getters, this one and modelPrefab, value1, value2 and animationIdleSpeed
        /// dereference currentPreset directly, so they need a non-zero fairyId.
        /// </summary>
        public AnimatorOverrideController animatorOverrideController { get { return currentPreset.animationController; } }

        /// <summary>
        /// Id 0 gets the "outlookEmpty" sprite.
        /// </summary>
        public string iconSpriteName
        {
            get
            {
                if (currentPreset == null)
                    return "outlookEmpty";
                return currentPreset.iconTextureSpriteName;
            }
        }

        public GameObject modelPrefab { get { return currentPreset.fairyPrefab; } }

        public float value1 { get { return currentPreset.value1; } }
        public float value2 { get { return currentPreset.value2; } }

        public float animationIdleSpeed { get { return currentPreset.animationIdleSpeed; } }

        /// <summary>
        /// NONE for fairy 0. rankName and both border sprite getters switch on this value.
        /// </summary>
        public FairyRank fairyRank
        {
            get
            {
                if (currentPreset == null)
                    return FairyRank.NONE;
                return currentPreset.fairyRank;
            }
        }

        /// <summary>
        /// Any rank without a letter, NONE included, gives an empty string.
        /// </summary>
        public string rankName
        {
            get
            {
                switch (fairyRank)
                {
                    case FairyRank.S: return "S";
                    case FairyRank.A: return "A";
                    case FairyRank.B: return "B";
                    case FairyRank.C: return "C";
                    default: return string.Empty;
                }
            }
        }

        /// <summary>
        /// Unranked fairies fall through to the _N border. The tag sprite getter below follows the
        /// same pattern with its own names.
        /// </summary>
        public string iconBorderSpriteName
        {
            get
            {
                switch (fairyRank)
                {
                    case FairyRank.S: return "FairyBorder_S";
                    case FairyRank.A: return "FairyBorder_A";
                    case FairyRank.B: return "FairyBorder_B";
                    case FairyRank.C: return "FairyBorder_C";
                    default: return "FairyBorder_N";
                }
            }
        }

        public string iconBorderTagSpriteName
        {
            get
            {
                switch (fairyRank)
                {
                    case FairyRank.S: return "FairyBorderTag_S";
                    case FairyRank.A: return "FairyBorderTag_A";
                    case FairyRank.B: return "FairyBorderTag_B";
                    case FairyRank.C: return "FairyBorderTag_C";
                    default: return "FairyBorderTag_N";
                }
            }
        }
    }
    #endregion

    #region ItemData
    /// <summary>
    /// An item at a given level and reforge, reading its ItemPreset by itemId. level is clamped to
    /// the preset's range, and reforge reads as 0 when it exceeds the preset's reforge settings.
    /// Most display members switch to the reforge setting's assets while a reforge is active.
    /// </summary>
    public class ItemData
    {
        public ItemData() { }

        /// <summary>
        /// level defaults to 1 and reforge to 0. When null is passed, unlockedReforge keeps its
        /// empty array, so IsReforgeUnlocked still has an array to search.
        /// </summary>
        public ItemData(int itemId, int level = 1, int reforge = 0, int[] unlockedReforge = null)
        {
            this.itemId = itemId;
            this.level = level;
            this.reforge = reforge;

            if (unlockedReforge != null)
            {
                this.unlockedReforge = unlockedReforge;
            }
        }

        public ItemType type { get { return itemPreset.itemType; } }

        public int itemId { get; protected set; }

        public ItemPreset itemPreset
        {
            get
            {
                return RSProductionData.Get().itemPresetDict[itemId];
            }
        }

        public string baseName
        {
            get
            {
                return Translate.T(itemPreset.nameTK);
            }
        }

        /// <summary>
        /// With an active reforge, the reforge setting's own name key replaces the base name.
        /// baseName always uses the preset key.
        /// </summary>
        public string name
        {
            get
            {
                if (isReforge)
                {
                    return Translate.T(currentReforgeSetting.nameTK);
                }
                return baseName;
            }
        }

        public string descriptionText
        {
            get
            {
                return Translate.T(itemPreset.descriptionTK);
            }
        }

        public string detailsText
        {
            get
            {
                if (isReforge)
                {
                    return Translate.T(currentReforgeSetting.detailTK);
                }
                return Translate.T(itemPreset.detailTK);
            }
        }

        /// <summary>
        /// Compares the clamped level, so a stored level above the cap still counts as max.
        /// </summary>
        public bool isMaxLevel { get { return level == maxLevel; } }
        /// <summary>
        /// Reads the preset field mexLevel, which serves as the cap for level and isMaxLevel.
        /// </summary>
        public int maxLevel { get { return itemPreset.mexLevel; } }

        protected int _level;
        /// <summary>
        /// Clamped to 1..maxLevel on read: a stored 0 reads as 1, and a stored value above the cap
        /// reads as the cap. The setter stores the raw value.
        /// </summary>
        public int level
        {
            get
            {
                return Mathf.Clamp(_level, 1, maxLevel);
            }

            protected set
            {
                _level = value;
            }
        }

        protected int _reforge;
        /// <summary>
        /// Values above the number of reforge settings read as 0. With two settings, a stored 3
        /// reads 0 and a stored 2 reads 2. The setter is public, and
        /// BaseUser.ApplyFromReforgeString writes through it.
        /// </summary>
        public int reforge
        {
            get
            {
                if (_reforge > itemPreset.reforgeSettings.Length)
                {
                    return 0;
                }
                return _reforge;
            }

            set
            {
                _reforge = value;
            }
        }
        /// <summary>
        /// Any non-zero value that survives the reforge getter counts as an active reforge.
        /// </summary>
        public bool isReforge { get { return reforge != 0; } }

        public string reforgeTag { get { return GetReforgeTag(reforge); } }

        /// <summary>
        /// Ids 1 and 2 map to A and B. Every other id, 0 included, maps to X.
        /// </summary>
        public static string GetReforgeSymbol(int reforgeId)
        {
            switch (reforgeId)
            {
                case 1: return "A";
                case 2: return "B";
                default: return "X";
            }
        }

        /// <summary>
        /// Ids 1 and 2 pick tag keys 01 and 02. Anything else uses key 00.
        /// </summary>
        public static string GetReforgeTag(int reforgeId)
        {
            switch (reforgeId)
            {
                case 1: return Translate.T("ui.item.reforge.tag.01");
                case 2: return Translate.T("ui.item.reforge.tag.02");
                default: return Translate.T("ui.item.reforge.tag.00");
            }
        }

        /// <summary>
        /// reforge is one-based against the zero-based reforgeSettings array, so reforge 1 reads
        /// index 0. Returns null with no active reforge, which is why the getters below test
        /// isReforge first.
        /// </summary>
        public ItemPreset.ReforgeSetting currentReforgeSetting
        {
            get
            {
                if (!isReforge)
                {
                    return null;
                }
                return itemPreset.reforgeSettings[reforge - 1];
            }
        }

        /// <summary>
        /// levelSettings is zero-based, so level 1 reads index 0.
        /// </summary>
        public ItemPreset.LevelSetting currentLevelSetting { get { return itemPreset.levelSettings[level - 1]; } }
        /// <summary>
        /// Null at level 1. Otherwise reads index level-2: level 3 reads index 1, the level-2
        /// entry.
        /// </summary>
        public ItemPreset.LevelSetting prevLevelSetting
        {
            get
            {
                if (level == 1)
                    return null;
                return itemPreset.levelSettings[level - 2];
            }
        }

        /// <summary>
        /// Null at max level. Otherwise reads index level, which holds the entry for level+1.
        /// </summary>
        public ItemPreset.LevelSetting nextLevelSetting
        {
            get
            {
                if (this.isMaxLevel)
                    return null;
                return itemPreset.levelSettings[level];
            }
        }

        public string upgradeText
        {
            get
            {
                if (level == 1)
                {
                    return Translate.T(itemPreset.upgradeTK,
                    "@var1", 0, "@var2", 0, "@var3", 0);
                }
                return Translate.T(itemPreset.upgradeTK,
                "@var1", currentLevelSetting.value1, "@var2", currentLevelSetting.value2, "@var3", currentLevelSetting.value3);
            }
        }

        /// <summary>
        /// Reads the current level's entry, so the price is the one the preset attaches to the
        /// level the item is at now.
        /// </summary>
        public int upgradePrice { get { return currentLevelSetting.price; } }

        /// <summary>
        /// spriteName, announcerSpriteName and both prefabs prefer the reforge setting's asset when
        /// a reforge is active, and fall back to the preset's otherwise.
        /// </summary>
        public string spriteName
        {
            get
            {
                if (isReforge)
                {
                    return currentReforgeSetting.iconTextureSpriteName;
                }
                return itemPreset.iconTextureSpriteName;
            }
        }

        public string announcerSpriteName
        {
            get
            {
                if (isReforge)
                {
                    return currentReforgeSetting.announcerSpriteName;
                }
                return itemPreset.announcerSpriteName;
            }
        }

        public GameObject holdingItemPrefab
        {
            get
            {
                if (isReforge)
                {
                    return currentReforgeSetting.characterHoldingPrefab;
                }
                return itemPreset.characterHoldingPrefab;
            }
        }

        public GameObject fireItemPrefab
        {
            get
            {
                if (isReforge)
                {
                    return currentReforgeSetting.fireItemPrefab;
                }
                return itemPreset.fireItemPrefab;
            }
        }

        /// <summary>
        /// Only POWER and DURATION have labels. Other upgrade types give an empty string.
        /// </summary>
        public string upgradeTypeName
        {
            get
            {
                switch (itemPreset.upgradeType)
                {
                    case ItemUpgradeType.POWER:
                        return Translate.T("ui.item.detail.power");
                    case ItemUpgradeType.DURATION:
                        return Translate.T("ui.item.detail.duration");
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// Difference in value3 between the next and current level settings, or 0 at max level.
        /// Example: value3 of 4.0 now and 5.5 next gives 1.5.
        /// </summary>
        public float upgradeDifferent
        {
            get
            {
                if (isMaxLevel)
                {
                    return 0f;
                }
                return nextLevelSetting.value3 - currentLevelSetting.value3;
            }
        }

        /// <summary>
        /// Searches the array given to the constructor. Without one the array is empty, so every id
        /// reports false.
        /// </summary>
        public bool IsReforgeUnlocked(int reforgeId)
        {
            if (unlockedReforge.Contains(reforgeId))
            {
                return true;
            }
            return false;
        }
        private int[] unlockedReforge = new int[0];
    }

    #endregion

    #region Match
    /// <summary>
    /// State of one race room: roomId, the track ids, a Player list built from server JSON, and
    /// goal results keyed by search key. The handlers and the interface are attached from outside,
    /// and Clear destroys the handlers.
    /// </summary>
    public class Match
    {
        public GamePlayHandler gamePlayHandler;
        public GamePlayRaceLogHandler logHandler;

        public bool isDisconnected;
        public bool isRaceStarted;

        public Gameplay_Interface gameplayInterface;

        /// <summary>
        /// Null until GameStart assigns it.
        /// </summary>
        public ITime gameStartTime;

        /// <summary>
        /// Wraps each JSON player in a Data.Player, keeping the given order, and creates the log
        /// handler. The handler's two callbacks forward race completion and disconnection to
        /// gamePlayHandler, which this constructor does not set, so it must be assigned before
        /// either callback fires.
        /// </summary>
        public Match(string roomId, ApiJson.GameApi.Player[] players, int[] tracks)
        {
            this.roomId = roomId;
            this.tracks = tracks;
            this.players = new List<Player>();

            int i = 0;
            for (i = 0; i < players.Length; i++)
            {
                Data.Player player = new Data.Player(players[i]);
                this.players.Add(player);
            }

            logHandler = new GamePlayRaceLogHandler(this, (int exp, int coins) =>
            {
                gamePlayHandler.onRaceDone();
            }, () =>
            {
                gamePlayHandler.Disconnect();
            });
        }

        /// <summary>
        /// Returns the match held by the active playground control, or null when there is none.
        /// GoalResult and Player.goalResult resolve players through this.
        /// </summary>
        public static Match GetCurrentMatch()
        {
            if (Game.GetActivity().playgroundControl != null)
            {
                return Game.GetActivity().playgroundControl.match;
            }
            return null;
        }

        /// <summary>
        /// Destroys whichever handlers are present, but leaves their references, players and
        /// goalResults as they are.
        /// </summary>
        public void Clear()
        {
            if (gamePlayHandler != null)
            {
                gamePlayHandler.Destroy();
            }
            if (logHandler != null)
            {
                logHandler.Destroy();
            }
        }

        #region Result
        /// <summary>
        /// Keyed by player search key. Player.goalResult and orederdPlayersByGoalResult read from
        /// it.
        /// </summary>
        public Dictionary<int, GoalResult> goalResults = new Dictionary<int, GoalResult>();

        /// <summary>
        /// Stores a finish time and a search key rather than a Player, and resolves the player
        /// through the current match each time it is read.
        /// </summary>
        public class GoalResult
        {
            private int searchKey;
            public float raceTime;
            public TimeSpan timeSpan;

            public GoalResult(int searchKey, float raceTime)
            {
                this.searchKey = searchKey;
                this.raceTime = raceTime;
                // raceTime is floored and used as the millisecond part of the TimeSpan, so 1234.9
                // becomes 1234 ms.
                this.timeSpan = new TimeSpan(0, 0, 0, 0, Mathf.FloorToInt(raceTime));
            }

            /// <summary>
            /// Null when no player in the current match has this key. Throws if there is no current
            /// match, since GetCurrentMatch returns null in that case.
            /// </summary>
            public Player player
            {
                get
                {
                    return GetCurrentMatch().GetPlayerBySearchKey(searchKey);
                }
            }
        }
        #endregion
        #region property
        public string roomId { get; private set; }
        public List<Player> players { get; private set; }
        public int[] tracks { get; private set; }

        /// <summary>
        /// AI players and disconnected players are skipped. Every other player needs a
        /// loadingProgress of at least 100. An empty player list counts as complete.
        /// </summary>
        public bool isAllPlayerLoadComplete
        {
            get
            {
                foreach (Player player in players)
                {
                    if (player.isDisconnected == false && player.isAI == false && player.loadingProgress < 100)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Requires a room id, at least one player and one track, and that the signed-in user is
        /// among the players.
        /// </summary>
        public bool isValidMatch
        {
            get
            {
                if (string.IsNullOrEmpty(roomId))
                {
                    return false;
                }
                if (players == null || players.Count <= 0)
                {
                    return false;
                }
                if (tracks == null || tracks.Length <= 0)
                {
                    return false;
                }
                foreach (Player player in players)
                {
                    if (player.isMe)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// The first player whose isMe is true, or null.
        /// </summary>
        public Player me
        {
            get
            {
                foreach (Player player in players)
                {
                    if (player.isMe)
                    {
                        return player;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// buffer refers to the same list as players, so the sort reorders players itself. Larger
        /// physics localX comes first. Every player needs a playerControl with a physicsControl, or
        /// the comparison throws.
        /// </summary>
        public List<Player> orderedPlayers
        {
            get
            {
                List<Player> buffer = players;
                buffer.Sort((Player x, Player y) =>
                {
                    return y.playerControl.physicsControl.localX.CompareTo(x.playerControl.physicsControl.localX);
                });
                return buffer;
            }
        }

        /// <summary>
        /// Finished players come first, sorted by ascending raceTime, followed by unfinished
        /// players in list order. FindAll makes new lists, so players is left unchanged. Example:
        /// times 52.1 and 49.8 plus one unfinished player give the 49.8 player, then the 52.1
        /// player, then the unfinished one.
        /// </summary>
        public List<Player> orederdPlayersByGoalResult
        {
            get
            {
                List<Player> FinishedPlayers = players.FindAll((Player x) =>
                {
                    return x.goalResult != null;
                });
                FinishedPlayers.Sort((Player x, Player y) =>
                {
                    return x.goalResult.raceTime.CompareTo(y.goalResult.raceTime);
                });
                FinishedPlayers.AddRange(players.FindAll((Player x) =>
                {
                    return x.goalResult == null;
                }));
                return FinishedPlayers;
            }
        }
        #endregion

        /// <summary>
        /// Linear scan returning the first match or null. photonId is recomputed for each player,
        /// which walks the roommates list every time.
        /// </summary>
        public Player GetPlayerByPhotonId(int photonID)
        {
            foreach (Player player in players)
            {
                if (player.photonId == photonID)
                {
                    return player;
                }
            }
            return null;
        }

        public Player GetPlayerBySearchKey(int searchKey)
        {
            foreach (Player player in players)
            {
                if (player.searchKey == searchKey)
                {
                    return player;
                }
            }
            return null;
        }

        /// <summary>
        /// Stores a freshly constructed ITime, which the rest of the race reads as gameStartTime.
        /// </summary>
        public void GameStart()
        {
            gameStartTime = new ITime();
        }
    }
    #endregion

    #region OutlookSet
    /// <summary>
    /// One character's appearance: an upper part, a lower part, an optional effect and a list of
    /// accessories, all ids into Game.runtimeData.outlookDb. The upper and lower setters accept
    /// only ids of the right character and position, and fall back to the preset default otherwise.
    /// Accessories clash with the upper or lower part through restrictIds, and only one accessory
    /// per accessoriePosition is kept. ToString writes "characterId:upper|lower|effect|acc..." and
    /// the string constructor parses that form.
    /// </summary>
    public class OutlookSet
    {
        private CharacterId _characterId;
        private int _upperPartId;
        public OutlookData.PartsData upper
        {
            get
            {
                // Returns null instead of throwing when the id is not in outlookDb. The lower and
                // effect getters below do the same.
                return Game.runtimeData.outlookDb.ContainsKey(upperPartId) ? Game.runtimeData.outlookDb[upperPartId] : null;
            }
        }

        private int _lowerPartId;
        public OutlookData.PartsData lower
        {
            get
            {
                return Game.runtimeData.outlookDb.ContainsKey(lowerPartId) ? Game.runtimeData.outlookDb[lowerPartId] : null;
            }
        }

        private int _effectId;
        public OutlookData.PartsData effect
        {
            get
            {
                return Game.runtimeData.outlookDb.ContainsKey(effectId) ? Game.runtimeData.outlookDb[effectId] : null;
            }
        }
        public List<int> accessorieIds = new List<int>();
        /// <summary>
        /// Unlike the getters above, this indexes outlookDb directly, so it throws for an accessory
        /// id that is not in it.
        /// </summary>
        public List<OutlookData.PartsData> accessories
        {
            get
            {
                List<OutlookData.PartsData> data = new List<OutlookData.PartsData>();
                accessorieIds.ForEach((int id) =>
                {
                    data.Add(Game.runtimeData.outlookDb[id]);
                });
                return data;
            }
        }

        public bool haveAccessories
        {
            get
            {
                if (accessorieIds.Count() == 0)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Upper and lower are always included, while the effect and each accessory are included
        /// only when positive. IsUsingOutlook checks membership in this list.
        /// </summary>
        public List<int> outlookIds
        {
            get
            {
                List<int> data = new List<int>();
                data.Add(upperPartId);
                data.Add(lowerPartId);
                if (effectId > 0)
                {
                    data.Add(effectId);
                }
                accessorieIds.ForEach((int id) =>
                {
                    if (id > 0)
                    {
                        data.Add(id);
                    }
                });
                return data;
            }
        }

        /// <summary>
        /// Parses "characterId:id|id|...". Example: "3:101|205|0|310" picks character 3 and feeds
        /// 101, 205, 0 and 310 to AddOutlook in that order. Pieces that fail int parsing are
        /// skipped.
        /// </summary>
        public OutlookSet(string outlookString)
        {
            int id = 0;
            int characterId = 0;
            List<int> ids = new List<int>();
            string[] data = outlookString.Split(':');
            if (data.Length == 2 && int.TryParse(data[0].Trim(), out characterId))
            {
                string[] idsStrings = data[1].Split('|');
                foreach (string idString in idsStrings)
                {
                    if (int.TryParse(idString.Trim(), out id))
                    {
                        ids.Add(id);
                    }
                }
            }
            // Needs a positive character number and at least two parsed ids. A missing ':', a zero
            // character or too few ids all fall back to DESMOND with default parts.
            if (characterId > 0 && ids.Count() >= 2)
            {
                Setup(Common.CharacterId2CharacterEnum(characterId), ids);
            }
            else
            {
                Setup(CharacterId.DESMOND);
            }
        }

        public OutlookSet(CharacterId characterId)
        {
            Setup(characterId);
        }

        public OutlookSet(CharacterId characterId, List<int> ids)
        {
            Setup(characterId, ids);
        }

        /// <summary>
        /// Sets the character first, because the part setters check new ids against characterId.
        /// Writing 0 to upper and lower sends them through their setters, which store the preset
        /// default unless 0 is a valid part. Each id then goes through AddOutlook in list order, so
        /// a later id at the same position replaces an earlier one.
        /// </summary>
        private void Setup(CharacterId characterId, List<int> ids = null)
        {
            this.characterId = characterId;
            this.upperPartId = 0;
            this.lowerPartId = 0;
            this.effectId = 0;
            if (ids != null)
            {
                ids.ForEach((int id) =>
                {
                    AddOutlook(id);
                });
            }
        }

        private int effectId
        {
            get
            {
                return _effectId;
            }
            set
            {
                _effectId = value;
            }
        }

        /// <summary>
        /// Accepts the id only if outlookDb holds it for this character at UPPER. Any other id,
        /// including one for another character, is replaced by the preset's defaultUpperId. An
        /// accepted id also drops accessories whose restrictIds name the current upper or lower
        /// part; the default branch does not call RemoveRestrictPart.
        /// </summary>
        private int upperPartId
        {
            get
            {
                return _upperPartId;
            }
            set
            {
                if (Game.runtimeData.outlookDb.ContainsKey(value) &&
                    Game.runtimeData.outlookDb[value].characterId == characterId &&
                    Game.runtimeData.outlookDb[value].position == OutlookPosition.UPPER)
                {
                    _upperPartId = value;
                    RemoveRestrictPart();
                }
                else
                {
                    _upperPartId = RSProductionData.Get().characterSettingPresetDict[characterId].defaultUpperId;
                }
            }
        }

        /// <summary>
        /// Same rules as upperPartId, checked at LOWER and falling back to defaultLowerId.
        /// </summary>
        private int lowerPartId
        {
            get
            {
                return _lowerPartId;
            }
            set
            {
                if (Game.runtimeData.outlookDb.ContainsKey(value) &&
                    Game.runtimeData.outlookDb[value].characterId == characterId &&
                    Game.runtimeData.outlookDb[value].position == OutlookPosition.LOWER)
                {
                    _lowerPartId = value;
                    RemoveRestrictPart();
                }
                else
                {
                    _lowerPartId = RSProductionData.Get().characterSettingPresetDict[characterId].defaultLowerId;
                }
            }
        }

        /// <summary>
        /// UNDEFINED is stored as DESMOND, so the part setters never look up UNDEFINED in
        /// characterSettingPresetDict.
        /// </summary>
        public CharacterId characterId
        {
            get
            {
                return _characterId;
            }
            set
            {
                if (value == CharacterId.UNDEFINED)
                {
                    _characterId = CharacterId.DESMOND;
                }
                else
                {
                    _characterId = value;
                }
            }
        }

        /// <summary>
        /// Unknown ids are ignored. Upper and lower ids go through their checking setters, and
        /// effect ids are stored with no further check. An accessory is added only if neither
        /// current part is in its restrictIds, and it replaces an accessory already at the same
        /// accessoriePosition. Returns this so calls can be chained.
        /// </summary>
        public Data.OutlookSet AddOutlook(int outlookId)
        {
            if (!Game.runtimeData.outlookDb.ContainsKey(outlookId))
            {
                return this;
            }

            OutlookData.PartsData partData = Game.runtimeData.outlookDb[outlookId];

            if (partData.position != OutlookPosition.ACCESSORIE)
            {
                switch (partData.position)
                {
                    case OutlookPosition.UPPER:
                        upperPartId = partData.id;
                        break;
                    case OutlookPosition.LOWER:
                        lowerPartId = partData.id;
                        break;
                    case OutlookPosition.EFFECT:
                        effectId = partData.id;
                        break;
                }
            }
            else
            {
                // Restrictions are checked against the parts in place now. Changing a part later
                // runs RemoveRestrictPart from its setter to drop accessories that clash.
                if (!partData.restrictIds.Contains(upperPartId) && !partData.restrictIds.Contains(lowerPartId))
                {
                    int removeId = 0;
                    // If several stored accessories share the position, only the last one found is
                    // removed.
                    accessorieIds.ForEach((int currentId) =>
                    {
                        if (Game.runtimeData.outlookDb[currentId].accessoriePosition == partData.accessoriePosition)
                        {
                            removeId = currentId;
                        }
                    });

                    if (removeId > 0)
                    {
                        accessorieIds.Remove(removeId);
                    }
                    accessorieIds.Add(partData.id);
                }
            }

            return this;
        }

        /// <summary>
        /// Removes the id only if it is in use and its outlookDb entry is an accessory, so upper,
        /// lower and effect parts cannot be removed this way.
        /// </summary>
        public Data.OutlookSet RemoveAccessorie(int outlookId)
        {
            if (IsUsingOutlook(outlookId))
            {
                if (Game.runtimeData.outlookDb[outlookId].position == OutlookPosition.ACCESSORIE)
                {
                    accessorieIds.Remove(outlookId);
                }

            }
            return this;
        }

        /// <summary>
        /// Collects the clashing ids first and removes them afterwards, so accessorieIds is not
        /// modified while ForEach is walking it.
        /// </summary>
        private void RemoveRestrictPart()
        {
            List<int> removeIds = new List<int>();
            accessorieIds.ForEach(delegate (int currentId)
            {
                if (Game.runtimeData.outlookDb[currentId].restrictIds.Contains(upperPartId) ||
                    Game.runtimeData.outlookDb[currentId].restrictIds.Contains(lowerPartId))
                {
                    removeIds.Add(currentId);
                }
            });
            removeIds.ForEach(delegate (int removeId)
            {
                accessorieIds.Remove(removeId);
            });
        }

        public bool IsUsingOutlook(int outlookId)
        {
            return outlookIds.Contains(outlookId);
        }

        /// <summary>
        /// Prefixes the numeric character id, e.g. "3:101|205|0", or "3:101|205|0|310" with one
        /// accessory. The string constructor reads this form back.
        /// </summary>
        public string ToString()
        {
            return Common.CharacterEnum2CharacterId(characterId) + ":" + ToStringWithoutCharacterId();
        }

        /// <summary>
        /// The effect id is written even when 0, so the string has at least three fields and parses
        /// back with two or more ids.
        /// </summary>
        public string ToStringWithoutCharacterId()
        {
            if (haveAccessories)
            {
                List<string> idStrings = new List<string>();
                accessorieIds.ForEach(delegate (int id)
                {
                    idStrings.Add(id.ToString());
                });
                return upperPartId + "|" + lowerPartId + "|" + effectId + "|" + string.Join("|", idStrings.ToArray());
            }
            return upperPartId + "|" + lowerPartId + "|" + effectId;
        }
    }
    #endregion

    #region PlayerItemData
    /// <summary>
    /// An item cast during a match. The local constructor captures the caster's position, power and
    /// a fire time from the live player. The string constructor rebuilds the same data from a
    /// ten-field '#'-joined package made by GetPackage.
    /// </summary>
    public class PlayerItemData : UserItemData
    {
        /// <summary>
        /// base(...) runs first and copies level and reforge from the player's itemDataDict through
        /// SetupUserItemData. firePower is the character's current power plus the CAST_BOUNS_POWER
        /// bonus. Shields get no fireTime here, so it stays 0 and isValid reports false for them.
        /// </summary>
        public PlayerItemData(Match match, Player player) : base(player, player.characterData.currentItem.itemId)
        {
            this.match = match;
            this.firePositionX = player.playerControl.physicsControl.localX;
            this.firePositionY = player.playerControl.physicsControl.localY;
            this.firePower = player.characterData.currentPower + StatBounsManager.GetStateBouns(StatBounsManager.Type.CAST_BOUNS_POWER, player, this);
            if (player.characterData.currentItem.type != ItemType.Shield)
            {
                // Fire time is 0.3 after the handler's serverTime; isAfterFireTime compares it
                // with PhotonNetwork.time.
                this.fireTime = match.gamePlayHandler.serverTime + 0.3f;
            }
            // A new guid per cast lets receivers tell casts apart. It travels as the tenth field.
            this.guid = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Expects exactly ten fields. Any other count leaves itemId at 0 and no owner, which
        /// isValid rejects. Within the ten fields, a failed number parse leaves that value at 0; an
        /// unparsable fireTime, for example, also fails isValid.
        /// </summary>
        public PlayerItemData(Match match, string packageContents)
        {
            this.match = match;
            string[] buffer = packageContents.Split('#');
            if (buffer.Length == 10)
            {
                Player owner = null;
                int itemId = 0;

                int searchKey = -1;
                if (int.TryParse(buffer[0], out searchKey))
                {
                    owner = match.GetPlayerBySearchKey(searchKey);
                }
                if (int.TryParse(buffer[1], out itemId))
                {
                    SetupUserItemData(owner, itemId);
                }
                float.TryParse(buffer[2], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out firePositionX);
                float.TryParse(buffer[3], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out firePositionY);
                double.TryParse(buffer[4], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out fireTime);

                this.param1 = buffer[5];
                this.param2 = buffer[6];
                this.param3 = buffer[7];

                float.TryParse(buffer[8], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out firePower);

                this.guid = buffer[9];
            }
        }

        /// <summary>
        /// Resolved from the match by the base user's search key each time it is read.
        /// </summary>
        public Player owner
        {
            get
            {
                return match.GetPlayerBySearchKey(baseUser.searchKey);
            }
        }

        /// <summary>
        /// True once Photon's clock passes fireTime. With fireTime 0 it is true at once.
        /// </summary>
        public bool isAfterFireTime
        {
            get
            {
                return PhotonNetwork.time > fireTime;
            }
        }

        /// <summary>
        /// Needs an owner, a non-zero item id, a match and a non-zero fireTime.
        /// </summary>
        public bool isValid
        {
            get
            {
                if (baseUser == null)
                {
                    return false;
                }
                if (itemId == 0)
                {
                    return false;
                }
                if (match == null)
                {
                    return false;
                }
                if (fireTime == 0)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// The fire point is 2 units ahead on x of the captured position, at the captured height,
        /// on the z = 0 plane.
        /// </summary>
        public Vector3 GetFirePosition()
        {
            return new Vector3(firePositionX + 2.0f, firePositionY, 0);
        }

        /// <summary>
        /// Numbers are written and parsed with the invariant culture, so decimal separators match
        /// on both ends.
        /// </summary>
        public string GetPackage()
        {
            // Field order is searchKey, itemId, x, y, fireTime, param1..3, power, guid, and the
            // string constructor reads the same indices. A '#' inside param1..3 or guid would
            // shift the fields and fail the ten-field check there.
            string[] buffer = new string[10];
            buffer[0] = owner.searchKey.ToString();
            buffer[1] = itemId.ToString();
            buffer[2] = firePositionX.ToString(CultureInfo.InvariantCulture);
            buffer[3] = firePositionY.ToString(CultureInfo.InvariantCulture);
            buffer[4] = fireTime.ToString(CultureInfo.InvariantCulture);
            buffer[5] = param1;
            buffer[6] = param2;
            buffer[7] = param3;
            buffer[8] = firePower.ToString(CultureInfo.InvariantCulture);
            buffer[9] = guid;
            return string.Join("#", buffer);
        }

        /// <summary>
        /// Base seconds come from the current level's value1, and some fairy and item-type pairs
        /// add the fairy's value1. The sum is scaled by 1 + power/100 - endurance/100, where
        /// endurance includes the defender's DEFENSE_BOUNS_ENDURANCE bonus. Example: base 2, bonus
        /// 0.5, power 30 and endurance 10 give 2.5 × 1.2 = 3.0.
        /// </summary>
        public float GetStunDuration(Data.Player defencer)
        {
            float baseSecond = currentLevelSetting.value1;
            float power = firePower;

            float addSecond = 0.0f;
            // Each case pairs one fairy id with one item type. Other fairies, or a listed fairy
            // with a different item, add nothing.
            switch (owner.currentFairyId)
            {
                case 7:
                    if (type == global::ItemType.FinalMissile)
                    {
                        addSecond += owner.currentFairy.value1;
                    }
                    break;
                case 8:
                    if (type == global::ItemType.MagicArrow)
                    {
                        addSecond += owner.currentFairy.value1;
                    }
                    break;
                case 9:
                    if (type == global::ItemType.Rocket)
                    {
                        addSecond += owner.currentFairy.value1;
                    }
                    break;
                case 11:
                    if (type == global::ItemType.Lightning)
                    {
                        addSecond += owner.currentFairy.value1;
                    }
                    break;
                case 12:
                    if (type == global::ItemType.BattleAxe)
                    {
                        addSecond += owner.currentFairy.value1;
                    }
                    break;
                case 14:
                    if (type == global::ItemType.Octopus)
                    {
                        addSecond += owner.currentFairy.value1;
                    }
                    break;
                case 15:
                    if (type == global::ItemType.Bomb)
                    {
                        addSecond += owner.currentFairy.value1;
                    }
                    break;
                case 17:
                    if (type == global::ItemType.ManEatingFlower)
                    {
                        addSecond += owner.currentFairy.value1;
                    }
                    break;
            }

            float endurance = defencer.characterData.currentEndurance + StatBounsManager.GetStateBouns(StatBounsManager.Type.DEFENSE_BOUNS_ENDURANCE, defencer, this);
            // The factor drops below 1 when endurance exceeds power. Example: power 20 and
            // endurance 50 give 1 + 0.2 - 0.5 = 0.7.
            return (baseSecond + addSecond) * (1.0f + power / 100 - endurance / 100);
        }

        /// <summary>
        /// Carried unchanged at package indices 5 to 7.
        /// </summary>
        public string param1 = string.Empty;
        public string param2 = string.Empty;
        public string param3 = string.Empty;

        /// <summary>
        /// Set by callers and not written to the package, so a copy rebuilt from a package starts
        /// with isFired and isHit false.
        /// </summary>
        public bool isFired;

        private Match match;

        public double fireTime;
        public float firePower;
        private float firePositionX;
        private float firePositionY;

        public bool isHit;
        public string guid = string.Empty;
    }
    #endregion

    #region PlayerSkillData
    /// <summary>
    /// A character skill cast, built from the live player or from a package. Its skill preset comes
    /// from the caster's current character through SkillData.
    /// </summary>
    public class PlayerSkillData : SkillData
    {
        /// <summary>
        /// Unlike the item cast, power gets no stat bonus, and every skill receives a fire time 0.3
        /// after serverTime.
        /// </summary>
        public PlayerSkillData(Match match, Player player) : base(player.currentCharacter.characterId)
        {
            this.player = player;
            this.firePositionX = player.playerControl.physicsControl.localX;
            this.firePositionY = player.playerControl.physicsControl.localY;
            this.firePower = player.characterData.currentPower;
            this.fireTime = match.gamePlayHandler.serverTime + 0.3f;
            this.guid = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// The layout differs from the item package: guid comes first and the caster's search key
        /// second. The tenth field, the numeric character id, is not read; characterId comes from
        /// the resolved player instead. Failed number parses leave those values at 0.
        /// </summary>
        public PlayerSkillData(Match match, string packageContents)
        {
            string[] buffer = packageContents.Split('#');
            if (buffer.Length == 10)
            {
                guid = buffer[0];

                int searchKey = -1;
                if (int.TryParse(buffer[1], out searchKey))
                {
                    player = match.GetPlayerBySearchKey(searchKey);
                    characterId = player.currentCharacter.characterId;
                }
                float.TryParse(buffer[2], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out firePositionX);
                float.TryParse(buffer[3], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out firePositionY);
                double.TryParse(buffer[4], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out fireTime);

                this.param1 = buffer[5];
                this.param2 = buffer[6];
                this.param3 = buffer[7];

                float.TryParse(buffer[8], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out firePower);
            }
        }

        public bool isAfterFireTime
        {
            get
            {
                return PhotonNetwork.time > fireTime;
            }
        }

        public bool isValid
        {
            get
            {
                if (player == null)
                {
                    return false;
                }
                if (fireTime == 0)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Writes guid, searchKey, x, y, fireTime, param1..3, power and the numeric character id,
        /// formatting the numbers with the invariant culture as the item package does.
        /// </summary>
        public string GetPackage()
        {
            string[] buffer = new string[10];
            buffer[0] = guid;
            buffer[1] = player.searchKey.ToString();
            buffer[2] = firePositionX.ToString(CultureInfo.InvariantCulture);
            buffer[3] = firePositionY.ToString(CultureInfo.InvariantCulture);
            buffer[4] = fireTime.ToString(CultureInfo.InvariantCulture);
            buffer[5] = param1;
            buffer[6] = param2;
            buffer[7] = param3;
            buffer[8] = firePower.ToString(CultureInfo.InvariantCulture);
            buffer[9] = Common.CharacterEnum2CharacterId(player.currentCharacter.characterId).ToString();
            return string.Join("#", buffer);
        }

        /// <summary>
        /// Same formula as the item version, but based on the skill preset's value1, with no fairy
        /// bonus and no endurance bonus. Example: value1 1.5, power 20 and endurance 40 give 1.5 ×
        /// 0.8 = 1.2.
        /// </summary>
        public float GetStunDuration(Data.Player defencer)
        {
            float baseSecond = value1;
            float power = firePower;
            float endurance = defencer.characterData.currentEndurance;
            return baseSecond * (1.0f + power / 100 - endurance / 100);
        }

        public Player player;

        public double fireTime;
        public float firePower;
        private float firePositionX;
        private float firePositionY;

        public bool isFired;
        public string guid = string.Empty;

        public string param1 = string.Empty;
        public string param2 = string.Empty;
        public string param3 = string.Empty;
    }
    #endregion

    #region CoinProduct
    /// <summary>
    /// A coin pack priced in diamonds, built from database JSON. The display name is passed through
    /// Translate.T once, in the constructor.
    /// </summary>
    public class CoinProduct
    {
        private int price;
        public string displayName = string.Empty;

        public CoinProduct(ApiJson.DatabaseApi.CoinData coinJson)
        {
            coinId = coinJson.coinId;
            displayName = Translate.T(coinJson.displayName);
            spriteName = coinJson.spriteName;
            coins = coinJson.coins;
            this.price = coinJson.price;
        }

        public int coinId { get; private set; }
        public string spriteName { get; private set; }
        public int coins { get; private set; }
        public GameDiamond diamondPrice { get { return new GameDiamond(price); } }
        /// <summary>
        /// Compares the signed-in user's diamonds with the raw price, so a price equal to the
        /// balance counts as affordable.
        /// </summary>
        public bool isEnoughDiamondToBuy { get { return Game.runtimeData.user.gameDiamond.diamond >= price; } }
    }
    #endregion

    #region DiamondProduct
    /// <summary>
    /// A diamond pack tied to a store platform. Platform code 1 maps to APPLE, 2 to ANDROID, and
    /// any other value to NONE. The name and price text go through Translate.T once, at
    /// construction.
    /// </summary>
    public class DiamondProduct
    {
        public string displayName = string.Empty;
        public string displayPrice = string.Empty;
        public bool isAvailable;

        public DiamondProduct(ApiJson.DatabaseApi.DiamondData diamondJson)
        {
            diamondId = diamondJson.diamondId;
            if (diamondJson.thirdPartyPlatform == 1)
            {
                this.thirdPartyPlatform = ThirdPartyPlatform.APPLE;
            }
            else if (diamondJson.thirdPartyPlatform == 2)
            {
                this.thirdPartyPlatform = ThirdPartyPlatform.ANDROID;
            }
            else
            {
                this.thirdPartyPlatform = ThirdPartyPlatform.NONE;
            }

            thirdPartyProductId = diamondJson.thirdPartyProductId;
            displayName = Translate.T(diamondJson.displayName);
            displayPrice = Translate.T(diamondJson.displayPrice);
            spriteName = diamondJson.spriteName;
            diamonds = diamondJson.diamonds;
        }

        public enum ThirdPartyPlatform
        {
            NONE,
            APPLE,
            ANDROID
        }

        public int diamondId { get; private set; }
        public ThirdPartyPlatform thirdPartyPlatform { get; private set; }
        public string thirdPartyProductId { get; private set; }
        public string spriteName { get; private set; }
        public int diamonds { get; private set; }

    }
    #endregion

    #region RegisterData
    /// <summary>
    /// Holds a user name and a selected character. haveUserName is false for both null and empty
    /// names.
    /// </summary>
    public class RegisterData
    {
        public string userName;
        public CharacterId selectedCharacter;

        public RegisterData() { }
        public bool haveUserName { get { return !string.IsNullOrEmpty(userName); } }
    }
    #endregion

    #region Reward
    /// <summary>
    /// A server reward. The raw type and two values are kept private and turned into text by type.
    /// The type id is clamped to 0..5 before the cast, so 7 reads as 5 and -1 reads as 0.
    /// </summary>
    public class Reward
    {
        public int rewardId;
        private int rewardTypeId;
        private int rewardValue1;
        private int rewardValue2;

        public Reward(ApiJson.GameApi.Reward rewardJson)
        {
            rewardId = rewardJson.rewardId;
            rewardName = rewardJson.rewardName;
            rewardTypeId = rewardJson.rewardType;
            rewardValue1 = rewardJson.rewardValue;
            rewardValue2 = rewardJson.rewardValue2;
        }

        public string rewardName { get; private set; }
        public RewardType rewardType { get { return (RewardType)Mathf.Clamp(rewardTypeId, 0, 5); } }

        public string generalRewardName
        {
            get
            {
                switch (rewardType)
                {
                    case RewardType.COINS:
                        return Translate.T("reward.coin.description", "@num", Common.NumberText(rewardValue1));
                    case RewardType.GEMS:
                        return Translate.T("reward.gem.description", "@num", Common.NumberText(rewardValue1));
                    case RewardType.FAIRY:
                        return Translate.T("reward.fairy.description"
                            , "@name", new Data.Fairy(rewardValue1).name
                            , "@num", Common.NumberText(rewardValue2));
                    case RewardType.FAIRY_EGG:
                        return Translate.T("reward.fairyegg.description", "@num", Common.NumberText(rewardValue1));
                    case RewardType.QUALITY_EGG:
                        return Translate.T("reward.qualityegg.description", "@num", Common.NumberText(rewardValue1));
                    case RewardType.OUTLOOK:
                        return Translate.T("reward.outlook.description", "@name", Game.runtimeData.outlookDb[rewardValue1].name);
                    default:
                        return string.Empty;
                }
            }
        }

        public string dialogTitle
        {
            get
            {
                return Translate.T("dialog.reward.claimed.title");
            }
        }

        public string dialogDescription
        {
            get
            {
                if (rewardType == RewardType.OUTLOOK)
                {
                    return Translate.T("dialog.reward.claimed.description.unlock",
                            "@rewardName", Translate.T(rewardName),
                            "@reward", generalRewardName);
                }
                return Translate.T("dialog.reward.claimed.description",
                            "@rewardName", Translate.T(rewardName),
                            "@reward", generalRewardName);
            }
        }
    }
    #endregion

    #region SkillData
    /// <summary>
    /// Exposes the skill preset for characterId, looked up in skillPresetDict on each read. The
    /// parameterless constructor leaves characterId at its default for a subclass to set;
    /// PlayerSkillData does so from the resolved player.
    /// </summary>
    public class SkillData
    {
        public SkillData() { }

        public SkillData(CharacterId characterId)
        {
            this.characterId = characterId;
        }
        protected CharacterId characterId;

        public SkillPreset currentSkillPreset
        {
            get
            {
                return RSProductionData.Get().skillPresetDict[characterId];
            }
        }

        public GameObject firePrefab { get { return currentSkillPreset.firePrefab; } }

        public float value1 { get { return currentSkillPreset.value1; } }
        public float value2 { get { return currentSkillPreset.value2; } }
        public float value3 { get { return currentSkillPreset.value3; } }

        public string name { get { return Translate.T(currentSkillPreset.nameTK); } }
        public string description { get { return Translate.T(currentSkillPreset.descriptionTK); } }
        public string iconSpriteName { get { return currentSkillPreset.iconSpriteName; } }
    }
    #endregion

    #region Talent
    /// <summary>
    /// A talent at a stored level, reading its TalentPreset by id. Level 0 means not learnt, and
    /// the level is clamped to 0..maxLevel when read.
    /// </summary>
    public class Talent
    {
        public enum Type
        {
            STA,
            DEX
        }

        public Talent(int talentId, int level = 0)
        {
            this.id = talentId;
            this._currentLevel = level;
        }

        public int id;
        protected int _currentLevel;


        public TalentPreset talentPreset
        {
            get
            {
                return RSProductionData.Get().talentPresetDict[id];
            }
        }

        /// <summary>
        /// With maxLevel 5, a stored 7 reads as 5 and a stored -1 reads as 0.
        /// </summary>
        public int currentLevel
        {
            get
            {
                return Mathf.Clamp(_currentLevel, 0, maxLevel);
            }
        }

        /// <summary>
        /// Null at level 0. Otherwise the one-based level indexes the zero-based levelSettings, so
        /// level 2 reads index 1.
        /// </summary>
        public TalentPreset.LevelSetting currentLevelSetting
        {
            get
            {
                if (currentLevel <= 0) return null;
                return talentPreset.levelSettings[currentLevel - 1];
            }
        }

        public string name { get { return Translate.T(talentPreset.nameTK); } }

        public string description
        {
            get
            {
                if (currentLevelSetting != null)
                {
                    return Translate.T(talentPreset.descriptionTK,
                        "@var1", currentLevelSetting.value1,
                        "@var2", currentLevelSetting.value2);
                }
                return Translate.T("ui.talent.detail.description.inactive");
            }
        }

        /// <summary>
        /// Builds a throw-away Talent one level higher and reads its description, or returns empty
        /// at max level. Example: at level 2 of 5 it shows level 3's values.
        /// </summary>
        public string nextLevelDescription
        {
            get
            {
                if (isMax)
                {
                    return string.Empty;
                }
                return new Data.Talent(id, currentLevel + 1).description;
            }
        }

        public int maxLevel { get { return talentPreset.maxLevel; } }
        public int typeRequiredPoint { get { return talentPreset.typeRequirePoint; } }
        public int talentRequiredId { get { return talentPreset.talentRequireId; } }
        public int talentRequiredPoint { get { return talentPreset.talentRequireLevel; } }
        public Type type { get { return talentPreset.type; } }

        public int displayRow { get { return talentPreset.row; } }
        public int displayCol { get { return talentPreset.col; } }
        public Color typeColor { get { return talentPreset.typeColor; } }
        public string spriteName { get { return talentPreset.iconTextureSpriteName; } }
        /// <summary>
        /// Appends D to the normal sprite name, so "Icon" becomes "IconD".
        /// </summary>
        public string noPointSpriteName { get { return spriteName + "D"; } }
        public int childernTalentId { get { return talentPreset.childernTalentId; } }
        public bool isLearnt { get { return currentLevel > 0; } }
        /// <summary>
        /// Compares the clamped level with maxLevel, so with maxLevel 0 a talent is both unlearnt
        /// and max.
        /// </summary>
        public bool isMax { get { return currentLevel == maxLevel; } }

        /// <summary>
        /// Returns the required talent at level 0 rather than at the user's level, or null when
        /// talentRequiredId is 0 or less.
        /// </summary>
        public Data.Talent parentTalent
        {
            get
            {
                if (!isRequireOtherTalent)
                {
                    return null;
                }
                return new Data.Talent(talentRequiredId, 0);
            }
        }
        public bool haveChildernTalent { get { return childernTalentId > 0; } }
        public bool isRequireOtherTalent { get { return talentRequiredId > 0; } }
    }
    #endregion

    #region UserAchievement
    /// <summary>
    /// An achievement seen through one user. Progress comes from the user's stats for the
    /// achievement's collection. Claim and completion times come from the user's achievement record
    /// when one exists.
    /// </summary>
    public class UserAchievement : Data.Achievement
    {
        public UserAchievement(Data.User user, int achievementId) : base(achievementId)
        {
            this.user = user;
            // Without a record, both times are built from 0.
            if (user.achievementJsonDict.ContainsKey(achievementId))
            {
                this.claimTime = new ITime(user.achievementJsonDict[achievementId].claimTime);
                this.completeTime = new ITime(user.achievementJsonDict[achievementId].completeTime);
            }
            else
            {
                this.claimTime = new ITime(0);
                this.completeTime = new ITime(0);
            }
        }
        private Data.User user;

        /// <summary>
        /// Collection ids 1 to 12 each read one counter. Any other collection reports 0, so it
        /// completes only when the requirement is 0 or less.
        /// </summary>
        public int currentProgress
        {
            get
            {
                switch (collection.achievementCollectionId)
                {
                    case 1:
                        return user.stats.loginTimes;
                    case 2:
                        return user.stats.desmondGames;
                    case 3:
                        return user.stats.lizGames;
                    case 4:
                        return user.stats.kapuGames;
                    case 5:
                        return user.stats.pagoGames;
                    case 6:
                        return user.gameLevel.level;
                    case 7:
                        return user.stats.wins;
                    case 8:
                        return user.stats.distanceTraveled;
                    case 9:
                        return user.stats.accumulatedCoins;
                    case 10:
                        return user.stats.outlookCount;
                    case 11:
                        return user.stats.friendCount;

                    case 12:
                        return user.stats.friendlyMatchs;
                    default:
                        return 0;
                }
            }
        }

        /// <summary>
        /// Recomputed from live stats on each read rather than taken from the record's
        /// completeTime.
        /// </summary>
        public bool isCompleted { get { return currentProgress >= requirement; } }
        /// <summary>
        /// 1 when complete. Otherwise progress divided by requirement, so 30 of 120 gives 0.25.
        /// </summary>
        public float progressRatio
        {
            get
            {
                if (isCompleted)
                {
                    return 1.0f;
                }
                return Mathf.Min((float)currentProgress, (float)requirement) / (float)requirement;
            }
        }
        public float progressRoundedRatio { get { return Common.Round(progressRatio, 2); } }
        /// <summary>
        /// False without a server record; otherwise the record's isClaimed flag.
        /// </summary>
        public bool isClaimed
        {
            get
            {
                if (!user.achievementJsonDict.ContainsKey(achievementId))
                {
                    return false;
                }
                return user.achievementJsonDict[achievementId].isClaimed;
            }
        }
        /// <summary>
        /// Complete and not yet claimed. User.unclaimedAchievement counts achievements in this
        /// state.
        /// </summary>
        public bool canClaim { get { return isCompleted && !isClaimed; } }

        public ITime claimTime { get; private set; }
        public ITime completeTime { get; private set; }
    }
    #endregion

    #region UserFairy
    /// <summary>
    /// A fairy paired with its owner, so stock can be read from that user's fairyDict.
    /// </summary>
    public class UserFairy : Fairy
    {
        public User user;
        public UserFairy(User user, int fairyId) : base(fairyId)
        {
            this.user = user;
        }

        public UserFairy(User user, Fairy fairy) : base(fairy.fairyId)
        {
            this.user = user;
        }

        /// <summary>
        /// A missing id gives 0, and a negative count is raised to 0.
        /// </summary>
        public int stockCount
        {
            get
            {
                if (user.fairyDict.ContainsKey(fairyId))
                {
                    return Mathf.Max(0, user.fairyDict[fairyId]);
                }
                return 0;
            }
        }

        /// <summary>
        /// Fairy 0 counts as in stock, so choosing no fairy does not depend on fairyDict.
        /// </summary>
        public bool isInStock
        {
            get
            {
                if (fairyId == 0) return true;
                return (stockCount > 0);
            }
        }
    }
    #endregion

    #region UserItemData
    /// <summary>
    /// An item held by a specific user. Level and reforge are copied from that user's itemDataDict,
    /// and a ready time is measured from when the item was obtained. Its string form is just the
    /// owner's search key and the item id.
    /// </summary>
    public class UserItemData : ItemData
    {
        public UserItemData() { }

        /// <summary>
        /// base(itemId) sets the defaults, then SetupUserItemData copies the owner's level and
        /// reforge. The get time is read from PhotonNetwork.time after that.
        /// </summary>
        public UserItemData(Player player, int itemId) : base(itemId)
        {
            SetupUserItemData(player, itemId);
            this.itemGetTime = PhotonNetwork.time;
        }

        /// <summary>
        /// Expects "searchKey#itemId". Anything else leaves itemId at 0 and no owner. itemGetTime
        /// stays 0 on this path, so the item counts as ready once PhotonNetwork.time passes the
        /// wait measured from zero.
        /// </summary>
        public UserItemData(Match match, string packageContents)
        {
            string[] buffer = packageContents.Split('#');
            Player owner = null;
            int itemId = 0;
            if (buffer.Length == 2)
            {
                int searchKey = -1;
                if (int.TryParse(buffer[0], out searchKey))
                {
                    owner = match.GetPlayerBySearchKey(searchKey);
                }
                if (int.TryParse(buffer[1], out itemId))
                {
                    SetupUserItemData(owner, itemId);
                }
            }
        }

        /// <summary>
        /// When a wait is needed, the item is ready 2.2 after itemGetTime, or 2.2 × value1 of
        /// talent id 1 if the owner has learnt it: value1 0.8 gives 1.76. With isWaitTimeNeed false
        /// it returns 0, so isItemReady is true. Reading it needs talent id 1 in the owner's
        /// talentDataDict.
        /// </summary>
        public double itemReadyTime
        {
            get
            {
                if(isWaitTimeNeed)
                {
                    if (baseUser.userTalentManager.talentDataDict[1].isLearnt)
                    {
                        return itemGetTime + 2.2f * baseUser.userTalentManager.talentDataDict[1].currentLevelSetting.value1;
                    }
                    return itemGetTime + 2.2f;
                }
                return 0;
            }
        }
        public bool isItemReady { get { return itemReadyTime <= PhotonNetwork.time; } }

        public bool isUsed;
        public double itemGetTime;
        /// <summary>
        /// These flags are set by callers and start false, except isWaitTimeNeed, which starts
        /// true.
        /// </summary>
        public bool isDesmondSkill;
        public bool isRollEffect;
        public bool isWaitTimeNeed = true;

        #region override
        public BaseUser GetOwner()
        {
            return baseUser;
        }

        /// <summary>
        /// The owner must be non-null, since its itemDataDict is read. If the owner has no entry
        /// for the item, level and reforge keep their current values; otherwise they take the
        /// owner's clamped values.
        /// </summary>
        protected void SetupUserItemData(BaseUser baseUser, int itemId)
        {
            this.itemId = itemId;
            this.baseUser = baseUser;
            if (baseUser.itemDataDict.ContainsKey(itemId))
            {
                this.level = baseUser.itemDataDict[itemId].level;
                this.reforge = baseUser.itemDataDict[itemId].reforge;
            }
        }

        /// <summary>
        /// Writes "searchKey#itemId", the two-field form the string constructor reads.
        /// </summary>
        public string GetPackage()
        {
            string[] buffer = new string[2];
            buffer[0] = baseUser.searchKey.ToString();
            buffer[1] = itemId.ToString();
            return string.Join("#", buffer);
        }
        #endregion
        protected BaseUser baseUser;
    }
    #endregion

    #region UserTalent
    /// <summary>
    /// A Talent whose level comes from a UserTalentManager rather than from the caller. The base is
    /// built at level 0 and then overwritten with GetCurrentLevel.
    /// </summary>
    public class UserTalent : Talent
    {
        protected UserTalentManager userTalentManager;

        public UserTalent(UserTalentManager userTalentManager, int talentId) : base(talentId, 0)
        {
            this.userTalentManager = userTalentManager;
            this._currentLevel = userTalentManager.GetCurrentLevel(talentId);
        }
    }
    #endregion

    #region BaseUser
    /// <summary>
    /// User data shared by friends, players and the signed-in user: profile, level, rank score,
    /// Facebook link, current fairy and character, talents, items and characters. The constructor
    /// seeds an entry for every item and character preset, then overlays the server's records, so
    /// itemDataDict and characters start out with every preset key.
    /// </summary>
    public class BaseUser
    {
        public BaseUser(ApiJson.GameApi.BaseUser baseUser)
        {
            _searchKey = baseUser.searchKey;
            this.name = baseUser.name;
            this.gameLevel = new GameLevel(baseUser.exp);
            this.rankScore = baseUser.rankScore;
            this.lastUpdatedTimestamp = baseUser.lastUpdated;
            this.facebook.facebookUid = baseUser.facebookUid;
            this.facebook.facebookName = baseUser.facebookName;
            this.currentFairyId = baseUser.defaultFairy;
            this.currentCharacterId = Common.CharacterId2CharacterEnum(baseUser.defaultCharacter);
            this.userTalentManager = new UserTalentManager(this, baseUser.talentDict);

            // Mirrors the reforge the server last reported for each item. It starts at 0 for every
            // preset, and isReforgeDifferentWithServer compares local values against it.
            serverReforgeDict = new Dictionary<int, int>();

            itemDataDict = new Dictionary<int, ItemData>();
            foreach (ItemPreset itemPreset in RSProductionData.Get().itemPresets)
            {
                itemDataDict.Add(itemPreset.id, new ItemData(itemPreset.id));
                serverReforgeDict.Add(itemPreset.id, 0);
            }
            // Server items with ids outside the presets are not added to itemDataDict, but their
            // reforge is still recorded in serverReforgeDict.
            if (baseUser.items != null)
            {
                foreach (ApiJson.GameApi.BaseUser.Item item in baseUser.items)
                {
                    if (itemDataDict.ContainsKey(item.itemId))
                    {
                        itemDataDict[item.itemId] = new ItemData(item.itemId, item.level, item.reforge, item.unlockedReforge);
                    }
                    if (serverReforgeDict.ContainsKey(item.itemId))
                    {
                        serverReforgeDict[item.itemId] = item.reforge;
                    }
                    else
                    {
                        serverReforgeDict.Add(item.itemId, item.reforge);
                    }
                }
            }

            characters = new Dictionary<CharacterId, Data.Character>();
            RSProductionData.Get().characterSettingPresets.ToList().ForEach(
            (characterSettingPreset) =>
            {
                characters.Add(characterSettingPreset.characterId, new Data.Character(characterSettingPreset.characterId));
            });

            // Each record becomes the outlook string "id:outlook" and is parsed. The parsed
            // characterId, not the raw JSON number, picks which entry receives the outlook, unlock
            // flag and level.
            foreach (ApiJson.GameApi.BaseUser.Character characterJson in baseUser.characters)
            {
                OutlookSet outlookSet = new Data.OutlookSet(characterJson.characterId + ":" + characterJson.outlook);
                if (characters.ContainsKey(outlookSet.characterId))
                {
                    characters[outlookSet.characterId].outlookSet = outlookSet;
                    characters[outlookSet.characterId].isUnlocked = characterJson.unlocked;
                    characters[outlookSet.characterId].SetLevel(characterJson.level);
                }
            }
        }

        /// <summary>
        /// Compares the key values of fresh GameSearchKey objects with the signed-in user's.
        /// </summary>
        public bool isMe { get { return Game.runtimeData.user.searchKeyObject.key == this.searchKeyObject.key; } }
        public bool isFriend { get { return Game.runtimeData.ownedFriends.ContainsKey(searchKey); } }

        public GameSearchKey searchKeyObject { get { return new GameSearchKey(_searchKey); } }
        public int searchKey { get { return _searchKey; } }
        public string name { get; protected set; }

        public bool isElit;

        public GameLevel gameLevel;
        public int rankScore { get; protected set; }
        /// <summary>
        /// Created on first read. The constructor writes the uid and name through this getter.
        /// </summary>
        public Facebook facebook
        {
            get
            {
                if (_facebook == null)
                {
                    _facebook = new Facebook();
                }
                return _facebook;
            }
        }

        #region Reforge
        /// <summary>
        /// True if any item's local reforge differs from serverReforgeDict, or if an item absent
        /// from it has an active reforge. Local values go through the ItemData getter, so a stored
        /// reforge beyond the item's settings compares as 0.
        /// </summary>
        public bool isReforgeDifferentWithServer
        {
            get
            {
                foreach (KeyValuePair<int, Data.ItemData> item in itemDataDict)
                {
                    if (serverReforgeDict.ContainsKey(item.Key))
                    {
                        if (serverReforgeDict[item.Key] != item.Value.reforge)
                        {
                            return true;
                        }
                    }
                    else
                    {
                        if (item.Value.isReforge)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Writes "itemId:reforge" pairs joined by commas, such as "1:0,2:2,3:1", in dictionary
        /// enumeration order.
        /// </summary>
        public string GetReforgeString()
        {
            List<string> reforgeStrings = new List<string>();
            foreach (KeyValuePair<int, Data.ItemData> item in itemDataDict)
            {
                reforgeStrings.Add(item.Key + ":" + item.Value.reforge);
            }

            return string.Join(",", reforgeStrings.ToArray());
        }

        /// <summary>
        /// Replaces serverReforgeDict with the parsed pairs and applies each reforge to the local
        /// item, so those ids agree afterwards. Malformed pairs are skipped, and a repeated item id
        /// throws from Dictionary.Add. Items left out of the string drop out of serverReforgeDict
        /// and are then flagged only if reforged.
        /// </summary>
        public void ApplyFromReforgeString(string reforgeString)
        {
            serverReforgeDict = new Dictionary<int, int>();
            string[] buffer = reforgeString.Split(',');
            foreach (string itemReforgeString in buffer)
            {
                string[] itemBuffer = itemReforgeString.Split(':');
                if (itemBuffer != null && itemBuffer.Length == 2)
                {
                    int itemId = 0;
                    int reforgeId = 0;
                    if (int.TryParse(itemBuffer[0], out itemId) && int.TryParse(itemBuffer[1], out reforgeId))
                    {
                        serverReforgeDict.Add(itemId, reforgeId);
                        if (itemDataDict.ContainsKey(itemId))
                        {
                            itemDataDict[itemId].reforge = reforgeId;
                        }
                    }
                }
            }
        }
        #endregion
        #region Rank
        /// <summary>
        /// Created once. DataRank reads rankScore live, so score changes show without rebuilding
        /// it.
        /// </summary>
        public DataRank rank
        {
            get
            {
                if (_rank == null)
                {
                    _rank = new DataRank(this);
                }
                return _rank;
            }
        }
        #endregion

        public ITime lastUpdatedTime { get { return new ITime(lastUpdatedTimestamp); } }
        public int currentFairyId { get; protected set; }
        /// <summary>
        /// Throws if currentCharacterId has no entry. The constructor fills an entry for every
        /// character preset.
        /// </summary>
        public Data.Character currentCharacter
        {
            get
            {
                return characters[currentCharacterId];
            }
        }

        /// <summary>
        /// True only for a known and unlocked character.
        /// </summary>
        public bool HaveCharacter(CharacterId characterId)
        {
            if (!characters.ContainsKey(characterId))
            {
                return false;
            }
            return (characters[characterId].isUnlocked);
        }

        #region function
        /// <summary>
        /// 0 clears the fairy. Other ids are taken only if fairyPresetDict has them, so an unknown
        /// id leaves the current fairy unchanged.
        /// </summary>
        public void UpdateFairy(int fairyId)
        {
            if (fairyId == 0)
            {
                currentFairyId = 0;
            }
            if (RSProductionData.Get().fairyPresetDict.ContainsKey(fairyId))
            {
                currentFairyId = fairyId;
            }
        }

        /// <summary>
        /// Only the stored key changes. searchKeyObject and isMe read it afresh on their next use.
        /// </summary>
        public void ChangeSearchKey(int searchKey)
        {
            this._searchKey = searchKey;
        }

        #region Outlook
        /// <summary>
        /// Joins the ToString of each unlocked character's outlook with commas, e.g.
        /// "1:101|205|0,3:150|260|0". Locked characters are left out.
        /// </summary>
        public string outlooksString
        {
            get
            {
                List<string> outlookStrings = new List<string>();
                characters.Values.ToList().ForEach(delegate (Character character)
                {
                    if (character.isUnlocked)
                    {
                        outlookStrings.Add(character.outlookSet.ToString());
                    }
                });
                return string.Join(",", outlookStrings.ToArray());
            }
        }

        /// <summary>
        /// Parses each comma-separated set and assigns it to the character it names. A set that
        /// fails to parse falls back to DESMOND defaults and is assigned to DESMOND. A character
        /// missing from characters throws.
        /// </summary>
        public void ApplyOutlooks(string outlookString)
        {
            string[] buffer = outlookString.Split(',');
            if (buffer != null && buffer.Length > 0)
            {
                foreach (string outlookSetString in buffer)
                {
                    Data.OutlookSet outlookSet = new Data.OutlookSet(outlookSetString);
                    characters[outlookSet.characterId].outlookSet = outlookSet;
                }
            }
        }

        #endregion
        #endregion

        #region member
        protected int _searchKey;
        protected Facebook _facebook;
        private DataRank _rank;
        protected int lastUpdatedTimestamp;
        protected CharacterId currentCharacterId;
        public UserTalentManager userTalentManager;
        public Dictionary<int, ItemData> itemDataDict = new Dictionary<int, ItemData>();
        public Dictionary<int, int> serverReforgeDict = new Dictionary<int, int>();
        public Dictionary<int, int> serverTalentDict = new Dictionary<int, int>();
        public Dictionary<CharacterId, Data.Character> characters = new Dictionary<CharacterId, Data.Character>();
        #endregion

        #region inner class
        /// <summary>
        /// isFacebookConnected treats an empty uid and the string "0" as not connected.
        /// </summary>
        public class Facebook
        {
            public string facebookUid = string.Empty;
            public string facebookName = string.Empty;

            public Facebook() { }
            public bool isFacebookConnected { get { return (!string.IsNullOrEmpty(facebookUid) && facebookUid != "0"); } }
        }
        #endregion
    }
    #endregion

    #region GameInvitation
    /// <summary>
    /// An invite to a friend's room, written as "targetSearchKey,hash". A valid invite needs an
    /// owner in a named room, a positive target and a non-empty hash.
    /// </summary>
    public class GameInvitation
    {
        public Friend owner;
        public int targetSearchKey;
        public string invitationHash = string.Empty;

        public GameInvitation(Friend friend, int targetSearchKey, string invitationHash)
        {
            owner = friend;
            this.targetSearchKey = targetSearchKey;
            this.invitationHash = invitationHash;
        }

        /// <summary>
        /// Text without exactly one comma, or with a target that fails to parse, leaves the target
        /// at 0, and the first case also leaves the hash empty; either way isValid is false.
        /// </summary>
        public GameInvitation(Friend friend, string fullHash)
        {
            owner = friend;
            string[] buffer = fullHash.Split(',');
            if (buffer.Length == 2)
            {
                int.TryParse(buffer[0], out targetSearchKey);
                invitationHash = buffer[1];
            }
        }

        /// <summary>
        /// No owner is set on this path, so isValid is false, but the target and hash can still be
        /// read.
        /// </summary>
        public GameInvitation(string fullHash)
        {
            string[] buffer = fullHash.Split(',');
            if (buffer.Length == 2)
            {
                int.TryParse(buffer[0], out targetSearchKey);
                invitationHash = buffer[1];
            }
        }

        /// <summary>
        /// Builds a new hash from the first eight characters of a GUID string and targets the
        /// friend's search key. owner is not set here.
        /// </summary>
        public GameInvitation(Friend friend)
        {
            targetSearchKey = friend.searchKey;
            invitationHash = Guid.NewGuid().ToString().Substring(0, 8);
        }

        public bool isValid
        {
            get
            {
                return (owner != null &&
                targetSearchKey > 0 &&
                !string.IsNullOrEmpty(invitationHash) &&
                !string.IsNullOrEmpty(roomName));
            }
        }

        /// <summary>
        /// Empty when there is no owner or the owner is not in a room. Friend.roomInfo is null
        /// unless the friend is INGAME.
        /// </summary>
        public string roomName
        {
            get
            {
                if (owner == null)
                {
                    return string.Empty;
                }
                if (owner.roomInfo == null)
                {
                    return string.Empty;
                }
                return owner.roomInfo.name;
            }
        }

        /// <summary>
        /// Valid and aimed at the signed-in user's search key.
        /// </summary>
        public bool isInvitingMe
        {
            get
            {
                if (!isValid)
                {
                    return false;
                }
                return targetSearchKey == Game.runtimeData.user.searchKey;
            }
        }

        public string GetPackage()
        {
            return targetSearchKey.ToString() + "," + invitationHash;
        }
    }
    #endregion

    #region Friend
    /// <summary>
    /// A BaseUser whose presence comes from MultiplayController. A friend is OFFLINE when the
    /// controller is not online or has no info, INGAME when in a room, and ONLINE when only online.
    /// </summary>
    public class Friend : BaseUser
    {
        public Friend(ApiJson.GameApi.Friend friendJson) : base(friendJson)
        {

        }

        /// <summary>
        /// The in-room test comes before the online test, so a friend who is both reports INGAME.
        /// </summary>
        public Status status
        {
            get
            {
                if (!MultiplayController.isOnline)
                {
                    return Status.OFFLINE;
                }
                FriendInfo friendInfo = MultiplayController.GetFriendInfo(this);
                if (friendInfo == null)
                {
                    return Status.OFFLINE;
                }
                if (friendInfo.IsInRoom)
                {
                    return Status.INGAME;
                }
                if (friendInfo.IsOnline)
                {
                    return Status.ONLINE;
                }
                return Status.OFFLINE;
            }
        }

        /// <summary>
        /// Each of these reads status again, so one call can query MultiplayController several
        /// times.
        /// </summary>
        public bool isOnline { get { return status == Status.ONLINE || status == Status.INGAME; } }
        public bool isInRoom { get { return status == Status.INGAME; } }

        public RoomInfo roomInfo
        {
            get
            {
                if (!isInRoom)
                {
                    return null;
                }
                return MultiplayController.GetRoomInfoFromFriends(this);
            }
        }

        /// <summary>
        /// Reads the "invitation" custom property of the friend's room, a '|'-separated list of
        /// "target,hash" entries. Returns the first valid entry aimed at the signed-in user, or
        /// null. Each entry gets this friend as owner, so isValid also needs the room to have a
        /// name.
        /// </summary>
        public Data.GameInvitation GetGameInvitation()
        {
            if (status != Status.INGAME)
            {
                return null;
            }
            if (roomInfo == null || roomInfo.customProperties == null)
            {
                return null;
            }

            object invitationString = null;
            bool isInvited = roomInfo.customProperties.TryGetValue("invitation", out invitationString);
            if (isInvited)
            {
                string invitationText = (string)invitationString;
                if (invitationText != null)
                {
                    string[] buffer = invitationText.Split('|');
                    if (buffer != null)
                    {
                        foreach (string invitationHash in buffer)
                        {
                            Data.GameInvitation gameInvitation = new Data.GameInvitation(this, invitationHash);
                            if (gameInvitation.isValid)
                            {
                                if (gameInvitation.isInvitingMe)
                                {
                                    return gameInvitation;
                                }
                            }
                        }
                        return null;
                    }
                    return null;
                }
                return null;
            }
            return null;
        }

        /// <summary>
        /// Offline is translucent grey, online is yellow-green and in-game is amber. An unlisted
        /// status gets fully transparent white.
        /// </summary>
        public Color statusColor
        {
            get
            {
                switch (status)
                {
                    case Status.OFFLINE:
                        return new Color(0.8f, 0.8f, 0.8f, 0.6f);
                    case Status.ONLINE:
                        return new Color(0.625f, 0.785f, 0.0f, 0.8f);
                    case Status.INGAME:
                        return new Color(1.0f, 0.825f, 0.0f, 0.8f);
                    default:
                        return new Color(1.0f, 1.0f, 1.0f, 0.0f);
                }
            }
        }
        /// <summary>
        /// An unlisted status falls back to its enum name.
        /// </summary>
        public string statusName
        {
            get
            {
                switch (status)
                {
                    case Status.OFFLINE:
                        return Translate.T("ui.social.friend.status.offline");
                    case Status.ONLINE:
                        return Translate.T("ui.social.friend.status.online");
                    case Status.INGAME:
                        return Translate.T("ui.social.friend.status.ingame");
                    default:
                        return status.ToString();
                }
            }
        }

        public enum Status
        {
            OFFLINE,
            ONLINE,
            INGAME
        }
    }
    #endregion

    #region LobbyPlayer
    /// <summary>
    /// A room member before the race. It stores the Photon player id and the Photon name, which
    /// holds the search key as text; user data is attached later through Setup.
    /// </summary>
    public class LobbyPlayer
    {
        public LobbyPlayer()
        {
            this.id = PhotonNetwork.player.ID;
            this.searchKey = PhotonNetwork.player.name;
        }

        public LobbyPlayer(PhotonPlayer photonPlayer)
        {
            this.id = photonPlayer.ID;
            this.searchKey = photonPlayer.name;
        }

        #region members
        public int id = -1;
        public string searchKey = string.Empty;
        public string playerStartKey = string.Empty;
        public int order;
        public Data.BaseUser userObject;
        public bool isKicked;
        public CharacterObject characterObject;
        #endregion

        /// <summary>
        /// True once Setup has received a user; passing null keeps it false.
        /// </summary>
        public bool isDataReady
        {
            get
            {
                return userObject != null;
            }
        }

        public void Setup(Data.BaseUser userObject)
        {
            this.userObject = userObject;
        }

        public void BindCharacterObject(CharacterObject characterObject)
        {
            this.characterObject = characterObject;
        }
    }
    #endregion

    #region Player
    /// <summary>
    /// A match participant: a Friend with race state such as order, AI flag, loading progress,
    /// disconnection, the scene's PlayerControl and the equipped fairy. Its Photon id is found by
    /// matching Photon player names against its search key.
    /// </summary>
    public class Player : Friend
    {
        private int _lastPhotonId = -1;

        public Player(ApiJson.GameApi.Player playerJson) : base(playerJson)
        {
            order = playerJson.order;
            _isAI = playerJson.isAI;
            // Only a positive fairy id creates a Fairy. Otherwise currentFairy stays null and
            // currentFairyId reports 0.
            if (playerJson.usingFairy > 0)
            {
                currentFairy = new Data.Fairy(playerJson.usingFairy);
            }
        }

        public bool _isAI;
        public bool isAI
        {
            get
            {
                if (_isAI)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Through a Player reference this replaces Friend.isInRoom. It is false outside a room or
        /// once disconnected; the local player counts as in the room, and others need a
        /// non-negative photonId.
        /// </summary>
        public bool isInRoom
        {
            get
            {
                if (!MultiplayController.isInRoom)
                {
                    return false;
                }
                if (isDisconnected)
                {
                    return false;
                }
                if (isMe)
                {
                    return true;
                }
                else if (photonId >= 0)
                {
                    return true;
                }
                return false;
            }
        }

        public int order;
        /// <summary>
        /// The local player takes PhotonNetwork.player.ID, then any roommate whose name equals the
        /// search key overrides it. The last value found stays in _lastPhotonId, which starts at
        /// -1, so a player who has left keeps returning its old id.
        /// </summary>
        public int photonId
        {
            get
            {
                if (isMe)
                {
                    _lastPhotonId = PhotonNetwork.player.ID;
                }
                foreach (PhotonPlayer roommate in MultiplayController.roommates)
                {
                    if (roommate.name == this.searchKey.ToString())
                    {
                        _lastPhotonId = roommate.ID;
                    }
                }

                return _lastPhotonId;
            }
        }
        public bool isDisconnected;

        /// <summary>
        /// False when MultiplayController has no master. Otherwise compares photonId with the
        /// master's ID.
        /// </summary>
        public bool isMasterClient
        {
            get
            {
                if (MultiplayController.master == null)
                {
                    return false;
                }
                return photonId == MultiplayController.master.ID;
            }
        }

        /// <summary>
        /// Match.isAllPlayerLoadComplete treats 100 or more as loaded.
        /// </summary>
        public int loadingProgress;

        public PlayerControl playerControl;

        #region Talent & Fairy & Character
        //===Fairy===
        public Data.Fairy currentFairy;
        public bool isUsingFairy { get { return currentFairy != null; } }
        public int currentFairyId
        {
            get
            {
                if (!isUsingFairy)
                {
                    return 0;
                }
                return currentFairy.fairyId;
            }
        }

        //===Character===
        private CharacterData _characterData;
        /// <summary>
        /// Created on first read with this player. Item and skill casts read power and endurance
        /// from it.
        /// </summary>
        public CharacterData characterData
        {
            get
            {
                if (_characterData == null)
                {
                    _characterData = new CharacterData(this);
                }
                return _characterData;
            }
        }

        /// <summary>
        /// Forwards to the playground's item controller, and does nothing when there is no
        /// playground. OnAfterHitBySkill below works the same way.
        /// </summary>
        public void OnAfterHitByItem(Data.PlayerItemData playerItemData)
        {
            if (Game.GetActivity().playgroundControl != null)
            {
                Game.GetActivity().playgroundControl.itemController.OnPlayerAfterHitByItem(this, playerItemData);
            }
        }

        public void OnAfterHitBySkill(Data.PlayerSkillData playerSkillData)
        {
            if (Game.GetActivity().playgroundControl != null)
            {
                Game.GetActivity().playgroundControl.itemController.OnPlayerAfterHitBySkill(this, playerSkillData);
            }
        }

        /// <summary>
        /// Physics x shifted back by 40, so localX 40 is track position 0. Without a PlayerControl
        /// it returns -100, which isOnTrack treats as off the track.
        /// </summary>
        public float currentTrackX
        {
            get
            {
                if (playerControl == null)
                {
                    return -100f;
                }
                return playerControl.physicsControl.localX - 40f;
            }
        }

        /// <summary>
        /// True strictly between 0 and the stage's trackTotalLength. Example: localX 140 gives
        /// track x 100, which is on the track when the length exceeds 100.
        /// </summary>
        public bool isOnTrack
        {
            get
            {
                if (currentTrackX <= 0)
                {
                    return false;
                }
                if (currentTrackX >= Game.GetActivity().playgroundControl.stage.trackTotalLength)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Null outside a match, or until goalResults holds a result under this player's search
        /// key.
        /// </summary>
        public Data.Match.GoalResult goalResult
        {
            get
            {
                if (Data.Match.GetCurrentMatch() == null)
                {
                    return null;
                }
                if (Data.Match.GetCurrentMatch().goalResults.ContainsKey(this.searchKey))
                {
                    return Data.Match.GetCurrentMatch().goalResults[this.searchKey];
                }
                return null;
            }
        }
        #endregion
    }
    #endregion

    #region RankData
    /// <summary>
    /// Derives a ladder tier and division from a user's rankScore, reading the score afresh on each
    /// access.
    /// </summary>
    public class DataRank
    {
        public DataRank(Data.BaseUser baseUser)
        {
            this.baseUser = baseUser;
        }

        private Data.BaseUser baseUser;

        /// <summary>
        /// Thresholds are checked from the top down, so the first one the score reaches wins. Wood
        /// through gold step every 200 points from 200 to 3800; platinum and diamond step every 100
        /// from 4000 to 4900; below 200 is WOOD_5. Example: 3450 is GOLD_3 and 4650 is DIAMOND_4.
        /// </summary>
        public Data.RankType type
        {
            get
            {
                if (baseUser.rankScore >= 4900)
                {
                    return Data.RankType.DIAMOND_1;
                }
                if (baseUser.rankScore >= 4800)
                {
                    return Data.RankType.DIAMOND_2;
                }
                if (baseUser.rankScore >= 4700)
                {
                    return Data.RankType.DIAMOND_3;
                }
                if (baseUser.rankScore >= 4600)
                {
                    return Data.RankType.DIAMOND_4;
                }
                if (baseUser.rankScore >= 4500)
                {
                    return Data.RankType.DIAMOND_5;
                }
                if (baseUser.rankScore >= 4400)
                {
                    return Data.RankType.PLATINUM_1;
                }
                if (baseUser.rankScore >= 4300)
                {
                    return Data.RankType.PLATINUM_2;
                }
                if (baseUser.rankScore >= 4200)
                {
                    return Data.RankType.PLATINUM_3;
                }
                if (baseUser.rankScore >= 4100)
                {
                    return Data.RankType.PLATINUM_4;
                }
                if (baseUser.rankScore >= 4000)
                {
                    return Data.RankType.PLATINUM_5;
                }
                if (baseUser.rankScore >= 3800)
                {
                    return Data.RankType.GOLD_1;
                }
                if (baseUser.rankScore >= 3600)
                {
                    return Data.RankType.GOLD_2;
                }
                if (baseUser.rankScore >= 3400)
                {
                    return Data.RankType.GOLD_3;
                }
                if (baseUser.rankScore >= 3200)
                {
                    return Data.RankType.GOLD_4;
                }
                if (baseUser.rankScore >= 3000)
                {
                    return Data.RankType.GOLD_5;
                }
                if (baseUser.rankScore >= 2800)
                {
                    return Data.RankType.SLIVER_1;
                }
                if (baseUser.rankScore >= 2600)
                {
                    return Data.RankType.SLIVER_2;
                }
                if (baseUser.rankScore >= 2400)
                {
                    return Data.RankType.SLIVER_3;
                }
                if (baseUser.rankScore >= 2200)
                {
                    return Data.RankType.SLIVER_4;
                }
                if (baseUser.rankScore >= 2000)
                {
                    return Data.RankType.SLIVER_5;
                }
                if (baseUser.rankScore >= 1800)
                {
                    return Data.RankType.BRONZE_1;
                }
                if (baseUser.rankScore >= 1600)
                {
                    return Data.RankType.BRONZE_2;
                }
                if (baseUser.rankScore >= 1400)
                {
                    return Data.RankType.BRONZE_3;
                }
                if (baseUser.rankScore >= 1200)
                {
                    return Data.RankType.BRONZE_4;
                }
                if (baseUser.rankScore >= 1000)
                {
                    return Data.RankType.BRONZE_5;
                }
                if (baseUser.rankScore >= 800)
                {
                    return Data.RankType.WOOD_1;
                }
                if (baseUser.rankScore >= 600)
                {
                    return Data.RankType.WOOD_2;
                }
                if (baseUser.rankScore >= 400)
                {
                    return Data.RankType.WOOD_3;
                }
                if (baseUser.rankScore >= 200)
                {
                    return Data.RankType.WOOD_4;
                }

                return Data.RankType.WOOD_5;
            }
        }

        /// <summary>
        /// Combines tierName and divisionName through the "ladder.format" key, and type is
        /// recomputed for each of the two.
        /// </summary>
        public string fullName
        {
            get
            {
                return Translate.T("ladder.format", "@tier", tierName, "@division", divisionName);
            }
        }
        /// <summary>
        /// All five divisions of a tier share one tier key.
        /// </summary>
        public string tierName
        {
            get
            {
                switch (type)
                {
                    case Data.RankType.WOOD_5:
                    case Data.RankType.WOOD_4:
                    case Data.RankType.WOOD_3:
                    case Data.RankType.WOOD_2:
                    case Data.RankType.WOOD_1:
                        return Translate.T("ladder.tier.wood");
                    case Data.RankType.BRONZE_5:
                    case Data.RankType.BRONZE_4:
                    case Data.RankType.BRONZE_3:
                    case Data.RankType.BRONZE_2:
                    case Data.RankType.BRONZE_1:
                        return Translate.T("ladder.tier.bronze");
                    case Data.RankType.SLIVER_5:
                    case Data.RankType.SLIVER_4:
                    case Data.RankType.SLIVER_3:
                    case Data.RankType.SLIVER_2:
                    case Data.RankType.SLIVER_1:
                        return Translate.T("ladder.tier.sliver");
                    case Data.RankType.GOLD_5:
                    case Data.RankType.GOLD_4:
                    case Data.RankType.GOLD_3:
                    case Data.RankType.GOLD_2:
                    case Data.RankType.GOLD_1:
                        return Translate.T("ladder.tier.gold");
                    case Data.RankType.PLATINUM_5:
                    case Data.RankType.PLATINUM_4:
                    case Data.RankType.PLATINUM_3:
                    case Data.RankType.PLATINUM_2:
                    case Data.RankType.PLATINUM_1:
                        return Translate.T("ladder.tier.platinum");
                    case Data.RankType.DIAMOND_5:
                    case Data.RankType.DIAMOND_4:
                    case Data.RankType.DIAMOND_3:
                    case Data.RankType.DIAMOND_2:
                    case Data.RankType.DIAMOND_1:
                        return Translate.T("ladder.tier.diamond");
                    default:
                        return string.Empty;
                }
            }
        }
        /// <summary>
        /// Division 1 is the highest in each tier, matching the thresholds in type.
        /// </summary>
        public string divisionName
        {
            get
            {
                switch (type)
                {
                    case Data.RankType.WOOD_1:
                    case Data.RankType.BRONZE_1:
                    case Data.RankType.SLIVER_1:
                    case Data.RankType.GOLD_1:
                    case Data.RankType.PLATINUM_1:
                    case Data.RankType.DIAMOND_1:
                        return Translate.T("ladder.division.1");
                    case Data.RankType.WOOD_2:
                    case Data.RankType.BRONZE_2:
                    case Data.RankType.SLIVER_2:
                    case Data.RankType.GOLD_2:
                    case Data.RankType.PLATINUM_2:
                    case Data.RankType.DIAMOND_2:
                        return Translate.T("ladder.division.2");
                    case Data.RankType.WOOD_3:
                    case Data.RankType.BRONZE_3:
                    case Data.RankType.SLIVER_3:
                    case Data.RankType.GOLD_3:
                    case Data.RankType.PLATINUM_3:
                    case Data.RankType.DIAMOND_3:
                        return Translate.T("ladder.division.3");
                    case Data.RankType.WOOD_4:
                    case Data.RankType.BRONZE_4:
                    case Data.RankType.SLIVER_4:
                    case Data.RankType.GOLD_4:
                    case Data.RankType.PLATINUM_4:
                    case Data.RankType.DIAMOND_4:
                        return Translate.T("ladder.division.4");
                    case Data.RankType.WOOD_5:
                    case Data.RankType.BRONZE_5:
                    case Data.RankType.SLIVER_5:
                    case Data.RankType.GOLD_5:
                    case Data.RankType.PLATINUM_5:
                    case Data.RankType.DIAMOND_5:
                        return Translate.T("ladder.division.5");
                    default:
                        return string.Empty;
                }
            }
        }
    }
    #endregion

    #region User
    /// <summary>
    /// The signed-in user. It adds uid, currencies, eggs, stats, achievements and fairy stock to
    /// BaseUser, plus checks of the local character and outlook choices against server values.
    /// </summary>
    public class User : BaseUser
    {
        #region Construct
        public User(ApiJson.GameApi.User userJson) : base(userJson)
        {
            this.uid = userJson.uid;
            // Rebuilt from the user JSON's exp, replacing the GameLevel the base constructor made.
            this.gameLevel = new GameLevel(userJson.exp);
            this.gameCoin = new GameCoin(userJson.coins);
            this.gameDiamond = new GameDiamond(userJson.diamonds);
            this.fairyEggs = userJson.fairyEggs;
            this.qualityEggs = userJson.qualityEggs;

            this.stats = new Stats(userJson.stats);

            // Keyed by achievement id; a repeated id in the JSON throws from Dictionary.Add. The
            // records must exist before the UserAchievement objects below, because their
            // constructors read them.
            achievementJsonDict = new Dictionary<int, ApiJson.GameApi.BaseUser.Achievement>();
            userJson.achievements.ToList().ForEach((ApiJson.GameApi.BaseUser.Achievement achivement) =>
                {
                    achievementJsonDict.Add(achivement.achievementId, achivement);
                }
            );

            // One UserAchievement per preset, whether or not the user has a record for it.
            achievementDict = new Dictionary<int, UserAchievement>();
            foreach (AchievementPreset preset in RSProductionData.Get().achievementPresets)
            {
                achievementDict.Add(preset.achievementId, new UserAchievement(this, preset.achievementId));
            }
            fairyDict = new Dictionary<int, int>();
            foreach (KeyValuePair<int, int> pair in userJson.fairyDict)
            {
                fairyDict.Add(pair.Key, pair.Value);
            }
        }
        #endregion

        #region Members
        public string uid { get; private set; }
        public GameCoin gameCoin { get; private set; }
        public GameDiamond gameDiamond { get; private set; }
        public int fairyEggs { get; private set; }
        public int qualityEggs { get; private set; }

        public Stats stats { get; private set; }
        private CharacterId serverCharacterId;
        private Dictionary<CharacterId, string> serverOutlookSets;
        public Dictionary<int, ApiJson.GameApi.BaseUser.Achievement> achievementJsonDict;
        public Dictionary<int, UserAchievement> achievementDict;

        public Dictionary<int, int> fairyDict;
        #endregion

        #region Get
        private UserAssetController _userAssetController;
        /// <summary>
        /// Created on first use and shared by CoinRequire and DiamondRequire.
        /// </summary>
        private UserAssetController userAssetController
        {
            get
            {
                if (_userAssetController == null)
                {
                    _userAssetController = new UserAssetController();
                }
                return _userAssetController;
            }
        }
        #endregion

        /// <summary>
        /// Changes only the local choice. isCurrentCharacterSyncWithServer compares it with
        /// serverCharacterId.
        /// </summary>
        public void SwitchCharacter(CharacterId currentCharacterId)
        {
            this.currentCharacterId = currentCharacterId;
        }

        #region function

        /// <summary>
        /// Ownership is read from Game.runtimeData.ownedOutlooks rather than from this object.
        /// </summary>
        public bool HaveOutlooks(int outlookId)
        {
            return Game.runtimeData.ownedOutlooks.ContainsKey(outlookId);
        }

        /// <summary>
        /// A user whose level equals minLevel qualifies. An id missing from outlookDb throws.
        /// </summary>
        public bool IsEnoughLevelForOutlook(int outlookId)
        {
            if (Game.runtimeData.outlookDb[outlookId].minLevel > gameLevel.level)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// True when the local character equals serverCharacterId.
        /// </summary>
        public bool isCurrentCharacterSyncWithServer
        {
            get
            {
                return currentCharacterId == serverCharacterId;
            }
        }

        /// <summary>
        /// False while serverOutlookSets is null. Otherwise each character with a server string
        /// must match it in ToString form, and an unlocked character with no server string counts
        /// as out of sync; locked characters without one are fine.
        /// </summary>
        public bool isOutlookSyncWithServer
        {
            get
            {
                if (serverOutlookSets == null)
                {
                    return false;
                }
                foreach (Data.Character character in characters.Values.ToList())
                {
                    if (serverOutlookSets.ContainsKey(character.characterId))
                    {
                        if (serverOutlookSets[character.characterId] != character.outlookSet.ToString())
                        {
                            return false;
                        }
                    }
                    else
                    {
                        if (character.isUnlocked)
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Wraps the amount in GameCoin or GameDiamond and defers to UserAssetController, which
        /// decides which callback runs.
        /// </summary>
        public void CoinRequire(int amount, Action onAccept, Action onReject)
        {
            userAssetController.CoinRequire(new GameCoin(amount), onAccept, onReject);
        }

        public void DiamondRequire(int amount, Action onAccept, Action onReject)
        {
            userAssetController.DiamondRequire(new GameDiamond(amount), onAccept, onReject);
        }

        /// <summary>
        /// Counts achievements that can be claimed now, recomputing each one's progress from stats.
        /// </summary>
        public int unclaimedAchievement
        {
            get
            {
                return achievementDict.Values.ToList().FindAll(x => x.isCompleted && !x.isClaimed && x.canClaim).Count();
            }
        }
        #endregion

        #region inner class
        /// <summary>
        /// Copies the server's counters. UserAchievement.currentProgress picks one of them by
        /// collection id.
        /// </summary>
        public class Stats
        {
            public int loginTimes;
            public int wins;
            public int distanceTraveled;
            public int accumulatedCoins;
            public int accumulatedGems;
            public int friendCount;
            public int outlookCount;
            public int friendlyMatchs;
            public int desmondGames;
            public int lizGames;
            public int kapuGames;
            public int pagoGames;

            public Stats(ApiJson.GameApi.BaseUser.Stats statsJson)
            {
                loginTimes = statsJson.loginTimes;
                wins = statsJson.wins;
                distanceTraveled = statsJson.distanceTraveled;
                accumulatedCoins = statsJson.accumulatedCoins;
                accumulatedGems = statsJson.accumulatedGems;
                friendCount = statsJson.friendCount;
                outlookCount = statsJson.outlookCount;
                friendlyMatchs = statsJson.friendlyMatchs;
                desmondGames = statsJson.desmondGames;
                lizGames = statsJson.lizGames;
                kapuGames = statsJson.kapuGames;
                pagoGames = statsJson.pagoGames;
            }
        }
        #endregion
    }
    #endregion

    /// <summary>
    /// Each tier fills its own block of ten values, with division 5 at the start of the block. So
    /// value / 10 gives the tier index, 0 for wood up to 5 for diamond, and value % 10 runs from 0
    /// for division 5 to 4 for division 1.
    /// </summary>
    public enum RankType
    {
        WOOD_5 = 0,
        WOOD_4 = 1,
        WOOD_3 = 2,
        WOOD_2 = 3,
        WOOD_1 = 4,
        BRONZE_5 = 10,
        BRONZE_4 = 11,
        BRONZE_3 = 12,
        BRONZE_2 = 13,
        BRONZE_1 = 14,
        SLIVER_5 = 20,
        SLIVER_4 = 21,
        SLIVER_3 = 22,
        SLIVER_2 = 23,
        SLIVER_1 = 24,
        GOLD_5 = 30,
        GOLD_4 = 31,
        GOLD_3 = 32,
        GOLD_2 = 33,
        GOLD_1 = 34,
        PLATINUM_5 = 40,
        PLATINUM_4 = 41,
        PLATINUM_3 = 42,
        PLATINUM_2 = 43,
        PLATINUM_1 = 44,
        DIAMOND_5 = 50,
        DIAMOND_4 = 51,
        DIAMOND_3 = 52,
        DIAMOND_2 = 53,
        DIAMOND_1 = 54
    }
}
