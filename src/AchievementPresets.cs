/*
 * Serializable preset records for achievement collections and single achievements, filled in
 * through Unity serialization; RSProductionData indexes collections by achievementCollectionId and
 * achievements by achievementId.
 */
using UnityEngine;

[System.Serializable]
public class AchievementCollectionPreset
{
    public int achievementCollectionId;
    public string nameTK = string.Empty;
    public string detailTK = string.Empty;
    public string iconTextureSpriteName = string.Empty;
}

[System.Serializable]
public class AchievementPreset
{
    /// <summary>
    /// Holds a collectionId value; RSProductionData keys achievements only by achievementId.
    /// </summary>
    public int collectionId;
    public int achievementId;
    public string nameTK = string.Empty;
    public string detailTK = string.Empty;
    public int points;
    public int requirement;
    /// <summary>
    /// Unless set in serialized data, the reward type is COINS.
    /// </summary>
    public AchievementRewardType rewardType = AchievementRewardType.COINS;
    public int rewardValue;
    public string achievementBackgroundSpriteName;
}
