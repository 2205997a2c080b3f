/*
 * Holds locally pending user changes and player settings as a JSON-backed object.
 * DeserializeFromDict reads each field by name with a default, and SerializeToDict writes the same
 * names back, so a field added to one must be added to the other. Flags are stored as ints behind
 * bool wrappers. When no language is stored, the default follows the device language.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerPrefsBaseJson : JsonObject
{
    public PlayerPrefsBaseJson(string jsonString) : base(jsonString) { }
    public PlayerPrefsBaseJson(Dictionary<string, object> jsonObject) : base(jsonObject) { }

    /// <summary>
    /// A value above zero names a character switch still to be applied to the user; 0 means none.
    /// </summary>
    public int pendingUpdate_CurrentCharacter = 0;
    public string pendingUpdate_Outlooks = String.Empty;
    public int pendingUpdate_TalentsVal = 0;
    public string pendingUpdate_Talents = String.Empty;
    public int pendingUpdate_ReforgesVal = 0;
    public string pendingUpdate_Reforges = String.Empty;

    public bool playerSetting_IsMusicOn = true;
    public bool playerSetting_IsAudioOn = true;
    /// <summary>
    /// Stored as an int so it serializes as a number; playerSetting_Language converts to and from
    /// LanguageId.
    /// </summary>
    public int playerSetting_LanguageKey = (int)LanguageId.English;
    public LanguageId playerSetting_Language
    {
        get
        {
            return (LanguageId)playerSetting_LanguageKey;
        }
        set
        {
            playerSetting_LanguageKey = (int)value;
        }
    }

    /// <summary>
    /// Any positive stored value reads as true; setting it writes exactly 1 or 0.
    /// </summary>
    public bool isPendingUpdate_TalentsVal
    {
        get
        {
            return pendingUpdate_TalentsVal > 0;
        }
        set
        {
            pendingUpdate_TalentsVal = value ? 1 : 0;
        }
    }
    public bool isPendingUpdate_ReforgesVal
    {
        get
        {
            return pendingUpdate_ReforgesVal > 0;
        }
        set
        {
            pendingUpdate_ReforgesVal = value ? 1 : 0;
        }
    }
    public override void DeserializeFromDict(Dictionary<string, object> dict)
    {
        TryGetInt("pendingUpdate_CurrentCharacter", out pendingUpdate_CurrentCharacter, 0);
        TryGetString("pendingUpdate_Outlooks", out pendingUpdate_Outlooks, String.Empty);
        TryGetInt("pendingUpdate_TalentsVal", out pendingUpdate_TalentsVal, 0);
        TryGetString("pendingUpdate_Talents", out pendingUpdate_Talents, String.Empty);
        TryGetInt("pendingUpdate_ReforgesVal", out pendingUpdate_ReforgesVal, 0);
        TryGetString("pendingUpdate_Reforges", out pendingUpdate_Reforges, String.Empty);

        TryGetBool("playerSetting_IsMusicOn", out playerSetting_IsMusicOn, true);
        TryGetBool("playerSetting_IsAudioOn", out playerSetting_IsAudioOn, true);

        // This default is used only when no language key is stored. A Chinese device starts in
        // ChineseTraditional and every other language starts in English.
        int defaultPlayerSettingLanguageKey = (int)LanguageId.English;
        SystemLanguage language = Application.systemLanguage;
        switch (language)
        {
            case SystemLanguage.Chinese:
                defaultPlayerSettingLanguageKey = (int)LanguageId.ChineseTraditional;
                break;
            default:
                break;
        }
        TryGetInt("playerSetting_LanguageKey", out playerSetting_LanguageKey, defaultPlayerSettingLanguageKey);
    }
    public override Dictionary<string, object> SerializeToDict()
    {
        return new Dictionary<string, object>() { 
            { "pendingUpdate_CurrentCharacter", pendingUpdate_CurrentCharacter }, 
            { "pendingUpdate_Outlooks", pendingUpdate_Outlooks }, 
            { "pendingUpdate_TalentsVal", pendingUpdate_TalentsVal }, 
            { "pendingUpdate_Talents", pendingUpdate_Talents }, 
            { "pendingUpdate_ReforgesVal", pendingUpdate_ReforgesVal }, 
            { "pendingUpdate_Reforges", pendingUpdate_Reforges }, 
            
            { "playerSetting_IsMusicOn", playerSetting_IsMusicOn }, 
            { "playerSetting_IsAudioOn", playerSetting_IsAudioOn }, 
            { "playerSetting_LanguageKey", playerSetting_LanguageKey }, 
        };
    }
}
