/*
 * Serializable per-character preset. Designer-set fields come from Unity serialization, while
 * price, default upper and lower ids and availability come from server data. Unity does not
 * serialize the auto-properties, so they hold 0 or false until UpdateDataFromServer runs.
 * RSProductionData indexes these presets by characterId.
 */
using UnityEngine;
using ApiJson;

[System.Serializable]
public class CharacterSettingPreset
{
    public CharacterId characterId;
    public string nameTK;
    public string titleTK;
    public string storyTK;
    public string introductionTK;
    /// <summary>
    /// Starts with 10 slots; the real count comes from the serialized data.
    /// </summary>
    public LevelSetting[] levelSettings = new LevelSetting[10];
    public float interfaceScale;
    public float playgroundScale;
    public int characterMpMax;
    public int bodyType = 1;
    /// <summary>
    /// Each of the four outlookTrial arrays starts with two ints.
    /// </summary>
    public int[] outlookTrial01 = new int[2];
    public int[] outlookTrial02 = new int[2];
    public int[] outlookTrial03 = new int[2];
    public int[] outlookTrial04 = new int[2];
    public Texture2D avatarIconTexture;
    public string miniMapAvatarSpriteName;
    public string homeInterfaceIconSpriteName;
    public string shopCharacterSpriteName;
    public string portraitSpriteName;
    public string uiIconSpriteName;

    /// <summary>
    /// Private setters mean only UpdateDataFromServer can change these four values.
    /// </summary>
    public int price { get; private set; }
    public int defaultUpperId { get; private set; }
    public int defaultLowerId { get; private set; }
    public bool isAvailable { get; private set; }

    /// <summary>
    /// Copies the four server values in one step and replaces any earlier ones; other fields are
    /// left unchanged.
    /// </summary>
    public void UpdateDataFromServer(ApiJson.DatabaseApi.CharacterData characterData)
    {
        this.price = characterData.price;
        this.defaultUpperId = characterData.defaultUpperId;
        this.defaultLowerId = characterData.defaultLowerId;
        this.isAvailable = characterData.isAvailable;
    }

    [System.Serializable]
    public class LevelSetting
    {
        public float startSpeed;
        public float maxSpeed;
        public float acceleration;
        public float power;
        public float endurance;
        public int upgradePrice;
    }
}
