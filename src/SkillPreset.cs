/*
 * Serializable per-character skill preset with text keys, icon, three tuning values and a fire
 * prefab; RSProductionData keys it by characterId.
 */
using UnityEngine;

[System.Serializable]
public class SkillPreset
{
    public CharacterId characterId;
    public string nameTK = string.Empty;
    public string descriptionTK = string.Empty;
    public string iconSpriteName = string.Empty;
    public float value1;
    public float value2;
    public float value3;
    public GameObject firePrefab;
}
