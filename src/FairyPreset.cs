/*
 * Serializable fairy preset with text keys, icon, prefab, animation override and rank;
 * RSProductionData indexes it by fairyId.
 */
using Data;
using UnityEngine;

[System.Serializable]
public class FairyPreset
{
    public int fairyId;
    public string nameTK = string.Empty;
    public string descriptionTK = string.Empty;
    public string detailTK = string.Empty;
    public string iconTextureSpriteName;
    public GameObject fairyPrefab;
    public AnimatorOverrideController animationController;
    /// <summary>
    /// Idle animation speed multiplier, 1 unless overridden.
    /// </summary>
    public float animationIdleSpeed = 1f;
    /// <summary>
    /// Rank defaults to B.
    /// </summary>
    public FairyRank fairyRank = FairyRank.B;
    public float value1;
    public float value2;
}
