/*
 * Serializable item preset: type, upgrade type, text keys, sprites, prefabs and two setting
 * tables. Per-level settings hold a price and three float values. Reforge settings hold a price
 * plus their own sprites, text keys and prefabs. RSProductionData indexes items by id.
 */
using UnityEngine;

[System.Serializable]
public class ItemPreset
{
    public int id;
    public ItemType itemType;
    public ItemUpgradeType upgradeType;
    public string nameTK = string.Empty;
    public string descriptionTK = string.Empty;
    public string detailTK = string.Empty;
    public string upgradeTK = string.Empty;
    /// <summary>
    /// Starts with 10 slots; the serialized data decides the real length, and mexLevel follows it.
    /// </summary>
    public LevelSetting[] levelSettings = new LevelSetting[10];
    /// <summary>
    /// Starts with one reforge entry.
    /// </summary>
    public ReforgeSetting[] reforgeSettings= new ReforgeSetting[1];
    public string iconTextureSpriteName = string.Empty;
    public string announcerSpriteName = string.Empty;
    public int sorting;
    public GameObject characterHoldingPrefab;
    public GameObject fireItemPrefab;
    /// <summary>
    /// False unless set in serialized data.
    /// </summary>
    public bool isSpecial = false;

    /// <summary>
    /// Equals the current length of levelSettings, so 10 with the default array.
    /// </summary>
    public int mexLevel { get { return levelSettings.Length; } }

    [System.Serializable]
    public class LevelSetting
    {
        public int price;
        public float value1;
        public float value2;
        public float value3;
    }

    [System.Serializable]
    public class ReforgeSetting
    {
        public int price;
        public string iconTextureSpriteName = string.Empty;
        public string announcerSpriteName = string.Empty;
        public string nameTK = string.Empty;
        public string detailTK = string.Empty;
        public string reforgeTK = string.Empty;
        public GameObject characterHoldingPrefab;
        public GameObject fireItemPrefab;
    }
}
