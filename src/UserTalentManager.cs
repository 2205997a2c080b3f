using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A user's talent levels. Talents open at REQUIRED_LEVEL, which gives one point, and each level
/// above it gives one more. A talent takes a point while points are left, it is below max, the
/// points in other talents of its type reach its typeRequiredPoint and its parent talent has
/// talentRequiredPoint levels. Points are only taken back while every learnt talent stays within
/// those rules. Changes stay local until Save; ToString gives them as "id:level" pairs joined by
/// commas (learnt talents only), the form ApplyFromString reads.
/// </summary>
public class UserTalentManager
{
    public const int REQUIRED_LEVEL = 5;

    private Data.BaseUser user;
    private Dictionary<int, int> levels = new Dictionary<int, int>();
    private Dictionary<int, int> savedLevels = new Dictionary<int, int>();

    public UserTalentManager(Data.BaseUser user, Dictionary<int, int> talentDict)
    {
        this.user = user;
        foreach (TalentPreset preset in RSProductionData.Get().talentPresets)
        {
            int level;
            levels[preset.id] = talentDict.TryGetValue(preset.id, out level) ? level : 0;
        }
        Save();
    }

    /// <summary>
    /// Every talent of the production data, at its current level.
    /// </summary>
    public Dictionary<int, Data.UserTalent> talentDataDict { get; private set; }

    public int requiredLevel { get { return REQUIRED_LEVEL; } }

    public bool isAvailable { get { return user.gameLevel.level >= requiredLevel; } }

    public int pointsTotal { get { return isAvailable ? user.gameLevel.level - requiredLevel + 1 : 0; } }

    public int pointsLeft { get { return pointsTotal - levels.Values.Sum(); } }

    public bool havePointLeft { get { return pointsLeft > 0; } }

    public bool isDifferent { get { return levels.Any(pair => GetSavedLevel(pair.Key) != pair.Value); } }

    public int GetCurrentLevel(int talentId)
    {
        int level;
        return levels.TryGetValue(talentId, out level) ? level : 0;
    }

    public Data.UserTalent GetTalent(int talentId)
    {
        return talentDataDict[talentId];
    }

    public int GetTypeUsedPoints(Data.Talent.Type type)
    {
        return talentDataDict.Values.Where(talent => talent.type == type).Sum(talent => talent.currentLevel);
    }

    public bool isFulfillRequirement_TypePoint(int talentId)
    {
        Data.UserTalent talent = GetTalent(talentId);
        return GetTypeUsedPoints(talent.type) - talent.currentLevel >= talent.typeRequiredPoint;
    }

    public bool isFulfillRequirement_OtherTalent(int talentId)
    {
        Data.UserTalent talent = GetTalent(talentId);
        return !talent.isRequireOtherTalent || GetCurrentLevel(talent.talentRequiredId) >= talent.talentRequiredPoint;
    }

    /// <summary>
    /// Whether a point can be added now, max level aside.
    /// </summary>
    public bool isFulfillRequirement(int talentId)
    {
        return havePointLeft && isFulfillRequirement_TypePoint(talentId) && isFulfillRequirement_OtherTalent(talentId);
    }

    public bool AddPointTo(int talentId)
    {
        if (!isFulfillRequirement(talentId) || GetTalent(talentId).isMax)
        {
            return false;
        }
        SetLevel(talentId, GetCurrentLevel(talentId) + 1);
        return true;
    }

    public bool canRemovePoint(int talentId)
    {
        return GetCurrentLevel(talentId) > 0 && isValidWith(talentId, GetCurrentLevel(talentId) - 1);
    }

    public bool RemovePointFrom(int talentId)
    {
        if (!canRemovePoint(talentId))
        {
            return false;
        }
        SetLevel(talentId, GetCurrentLevel(talentId) - 1);
        return true;
    }

    /// <summary>
    /// Takes back all of one talent's points, unless another learnt talent needs them.
    /// </summary>
    public bool ResetPointFor(int talentId)
    {
        if (GetCurrentLevel(talentId) <= 0 || !isValidWith(talentId, 0))
        {
            return false;
        }
        SetLevel(talentId, 0);
        return true;
    }

    public void ResetAll()
    {
        levels.Keys.ToList().ForEach(talentId => levels[talentId] = 0);
        Refresh();
    }

    /// <summary>
    /// Keeps the current levels as the saved ones, so isDifferent is false until the next change.
    /// </summary>
    public void Save()
    {
        savedLevels = new Dictionary<int, int>(levels);
        Refresh();
    }

    /// <summary>
    /// Sets the levels from a ToString text, as saved; talents it does not name go to 0, and
    /// malformed pairs are skipped.
    /// </summary>
    public void ApplyFromString(string talentString)
    {
        levels.Keys.ToList().ForEach(talentId => levels[talentId] = 0);
        foreach (string pair in talentString.Split(','))
        {
            string[] buffer = pair.Split(':');
            int talentId, level;
            if (buffer.Length == 2 && int.TryParse(buffer[0], out talentId) && int.TryParse(buffer[1], out level) && levels.ContainsKey(talentId))
            {
                levels[talentId] = level;
            }
        }
        Save();
    }

    public override string ToString()
    {
        return string.Join(",", levels.Where(pair => pair.Value > 0).Select(pair => pair.Key + ":" + pair.Value).ToArray());
    }

    private int GetSavedLevel(int talentId)
    {
        int level;
        return savedLevels.TryGetValue(talentId, out level) ? level : 0;
    }

    private void SetLevel(int talentId, int level)
    {
        levels[talentId] = level;
        Refresh();
    }

    /// <summary>
    /// Whether every learnt talent would still meet its type and parent rules with talentId at
    /// the given level.
    /// </summary>
    private bool isValidWith(int talentId, int level)
    {
        int current = GetCurrentLevel(talentId);
        SetLevel(talentId, level);
        bool isValid = talentDataDict.Values.Where(talent => talent.isLearnt)
            .All(talent => isFulfillRequirement_TypePoint(talent.id) && isFulfillRequirement_OtherTalent(talent.id));
        SetLevel(talentId, current);
        return isValid;
    }

    private void Refresh()
    {
        talentDataDict = levels.Keys.ToDictionary(talentId => talentId, talentId => new Data.UserTalent(this, talentId));
    }
}
