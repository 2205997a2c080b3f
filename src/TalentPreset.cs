/*
 * Serializable talent preset: type, text keys, requirements on points and on another talent's
 * level, grid row and column, color and icon.
 */
using Data;
using UnityEngine;

[System.Serializable]
public class TalentPreset
{
    public int id;
    public Talent.Type type;
    public string nameTK;
    public string descriptionTK;
    public int childernTalentId;
    public int maxLevel;
    public int typeRequirePoint;
    public int talentRequireId;
    public int talentRequireLevel;
    public int row; public int col;
    public Color typeColor;
    public string iconTextureSpriteName;

    /// <summary>
    /// Starts empty rather than null; each level holds two float values.
    /// </summary>
    public LevelSetting[] levelSettings = new LevelSetting[0];
    [System.Serializable]
    public class LevelSetting
    {
        public float value1;
        public float value2;
    }
}
