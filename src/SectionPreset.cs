/*
 * Serializable stage section layout: zoom type, placed patterns, specials, obstructions and an end
 * point. RSProductionData keys it by stageSectionId.
 */
using System;
using UnityEngine;

[Serializable]
public class SectionPreset
{
    public StageSectionId stageSectionId;
    public GamePlayZoomType zoomType;
    public PatternData[] patternDataArray;
    public SpecialData[] specialDataArray;
    public ObstructData[] obstructDataArray;
    public Vector2 endPoint = Vector2.zero;
    [Serializable]
    public class PatternData
    {
        public StagePatternId patternId;
        public Vector3 position = Vector3.zero;
        /// <summary>
        /// True unless set otherwise in serialized data.
        /// </summary>
        public bool isRandomAllStyle = true;
        /// <summary>
        /// Empty by default, not null.
        /// </summary>
        public string[] themePresetIds = new string[0];
    }
    [Serializable]
    public class SpecialData
    {
        public StageSpecialId specialId;
        public GemMakerData gemMakerData;
        public Vector3 position = Vector3.zero;
    }
    [Serializable]
    public class ObstructData
    {
        public StageObstructId obstructId;
        public Vector3 position = Vector3.zero;
    }
}
