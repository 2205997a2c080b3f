/*
 * Serializable record linking an emotion id to its HUD sprite and gameplay prefab.
 */
using UnityEngine;
using ApiJson;

[System.Serializable]
public class EmotionPreset
{
    public int id;
    public string hudIconSpriteName;
    public GameObject gameplayPrefab;
}
