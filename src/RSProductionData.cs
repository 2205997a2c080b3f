/*
 * Central ScriptableObject for production data, loaded once on demand from Resources. Init turns
 * each serialized preset array into a lookup dictionary and builds the translation table for the
 * current language. Get is the entry point. Clear empties every dictionary and drops the cached
 * instance, so the next Get loads again and runs Init again.
 */
using System.Collections.Generic;
using Data;
using UnityEngine;

public class RSProductionData : ScriptableObject
{
    /// <summary>
    /// Cached instance; null until the first Get and again after Clear.
    /// </summary>
    public static RSProductionData _pData;

    public Dictionary<StageSectionId, SectionPreset> sectionPresetDict = new Dictionary<StageSectionId, SectionPreset>();
    public SectionPreset[] sectionPresets;

    public Dictionary<string, PatternThemePreset> patternThemePresetDict = new Dictionary<string, PatternThemePreset>();
    /// <summary>
    /// Maps each parent pattern to the idHash values of its themes, in array order.
    /// </summary>
    public Dictionary<StagePatternId, List<string>> patternThemeMapDict = new Dictionary<StagePatternId, List<string>>();
    public PatternThemePreset[] patternThemePresets;

    public Dictionary<CharacterId, CharacterSettingPreset> characterSettingPresetDict = new Dictionary<CharacterId, CharacterSettingPreset>();
    public CharacterSettingPreset[] characterSettingPresets;

    public TranslationData translationData;
    public Dictionary<string, string> translationDict = new Dictionary<string, string>();

    public Dictionary<int, ItemPreset> itemPresetDict = new Dictionary<int, ItemPreset>();
    public ItemPreset[] itemPresets;

    public TalentPreset[] talentPresets;
    public Dictionary<int, TalentPreset> talentPresetDict = new Dictionary<int, TalentPreset>();

    public EmotionPreset[] emotionPresets;
    public Dictionary<int, EmotionPreset> emotionPresetDict = new Dictionary<int, EmotionPreset>();

    public Dictionary<CharacterId, SkillPreset> skillPresetDict = new Dictionary<CharacterId, SkillPreset>();
    public SkillPreset[] skillPresets;

    public Dictionary<int, AchievementCollectionPreset> achievementCollectionPresetDict = new Dictionary<int, AchievementCollectionPreset>();
    public AchievementCollectionPreset[] achievementCollectionPresets;

    public Dictionary<int, AchievementPreset> achievementPresetDict = new Dictionary<int, AchievementPreset>();
    public AchievementPreset[] achievementPresets;

    public FairyPreset[] fairyPresets;
    public Dictionary<int, FairyPreset> fairyPresetDict = new Dictionary<int, FairyPreset>();

    public GameTips gameTips;

    /// <summary>
    /// Loads and initializes only on the first call or the first call after Clear; later calls
    /// return the cached object without running Init.
    /// </summary>
    public static RSProductionData Get()
    {
        if (_pData == null)
        {
            _pData = Resources.Load<RSProductionData>("RunningStrikeProductionData");
            _pData.Init();
        }
        return _pData;
    }

    /// <summary>
    /// Needs a prior Get, since it reads _pData. The dictionaries are replaced before the reference
    /// is dropped because Init adds into the existing dictionaries. If Resources.Load returns the
    /// same asset object again, old entries would otherwise make Add throw on duplicate keys.
    /// </summary>
    public static void Clear()
    {
        _pData.sectionPresetDict = new Dictionary<StageSectionId, SectionPreset>();
        _pData.patternThemePresetDict = new Dictionary<string, PatternThemePreset>();
        _pData.patternThemeMapDict = new Dictionary<StagePatternId, List<string>>();
        _pData.characterSettingPresetDict = new Dictionary<CharacterId, CharacterSettingPreset>();
        _pData.skillPresetDict = new Dictionary<CharacterId, SkillPreset>();
        _pData.translationDict = new Dictionary<string, string>();
        _pData.itemPresetDict = new Dictionary<int, ItemPreset>();
        _pData.talentPresetDict = new Dictionary<int, TalentPreset>();
        _pData.emotionPresetDict = new Dictionary<int, EmotionPreset>();
        _pData.achievementCollectionPresetDict = new Dictionary<int, AchievementCollectionPreset>();
        _pData.achievementPresetDict = new Dictionary<int, AchievementPreset>();
        _pData.fairyPresetDict = new Dictionary<int, FairyPreset>();
        _pData = null;
    }

    /// <summary>
    /// Every dictionary here except the achievement one uses Add, so a repeated key in the
    /// serialized arrays throws ArgumentException and stops Init partway.
    /// </summary>
    private void Init()
    {
        foreach (SectionPreset preset in sectionPresets)
        {
            sectionPresetDict.Add(preset.stageSectionId, preset);
        }

        foreach (PatternThemePreset preset in patternThemePresets)
        {
            patternThemePresetDict.Add(preset.idHash, preset);
            // The first theme for a parent pattern creates its list; later themes append to it.
            if (!patternThemeMapDict.ContainsKey(preset.parentPattern))
            {
                patternThemeMapDict.Add(preset.parentPattern, new List<string>());
            }
            patternThemeMapDict[preset.parentPattern].Add(preset.idHash);
        }

        foreach (CharacterSettingPreset preset in characterSettingPresets)
        {
            characterSettingPresetDict.Add(preset.characterId, preset);
        }

        foreach (SkillPreset preset in skillPresets)
        {
            skillPresetDict.Add(preset.characterId, preset);
        }

        foreach (ItemPreset preset in itemPresets)
        {
            itemPresetDict.Add(preset.id, preset);
        }

        foreach (TalentPreset preset in talentPresets)
        {
            talentPresetDict.Add(preset.id, preset);
        }

        foreach (EmotionPreset preset in emotionPresets)
        {
            emotionPresetDict.Add(preset.id, preset);
        }

        foreach (AchievementCollectionPreset preset in achievementCollectionPresets)
        {
            achievementCollectionPresetDict.Add(preset.achievementCollectionId, preset);
        }

        foreach (AchievementPreset preset in achievementPresets)
        {
            // For achievements, the first preset with a given achievementId is kept and later
            // duplicates are skipped.
            if (!achievementPresetDict.ContainsKey(preset.achievementId))
            {
                achievementPresetDict.Add(preset.achievementId, preset);
            }
        }

        foreach (FairyPreset preset in fairyPresets)
        {
            fairyPresetDict.Add(preset.fairyId, preset);
        }

        // The language is read only here, so the translation table stays fixed until Clear and Get
        // rebuild it.
        switch (PPs.baseData.playerSetting_Language)
        {
            case LanguageId.ZHTW:
                // Keys and value arrays are parallel: key i maps to value i, so each value array
                // must be at least as long as translationKeys.
                for (int i = 0; i < translationData.translationKeys.Length; i++)
                {
                    translationDict.Add(translationData.translationKeys[i], translationData.translationValues_ZHTW[i]);
                }
                break;
            // Any language other than ZHTW uses the EN values.
            default:
                for (int i = 0; i < translationData.translationKeys.Length; i++)
                {
                    translationDict.Add(translationData.translationKeys[i], translationData.translationValues_EN[i]);
                }
                break;
        }
    }
}
