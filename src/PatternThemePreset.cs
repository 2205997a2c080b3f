/*
 * Serializable decoration layout for one pattern. RSProductionData keys it by idHash and groups
 * idHash values under parentPattern.
 */
using System;
using UnityEngine;

[Serializable]
public class PatternThemePreset
{
    public StagePatternId parentPattern;
    public string idHash = string.Empty;
    /// <summary>
    /// Starts empty rather than null, so a preset with no decorations can still be looped over.
    /// </summary>
    public DecorationData[] decorationArray = new DecorationData[0];
    [Serializable]
    public class DecorationData
    {
        public StageDecorationId decorationId;
        public FacingId facing;
        public Vector3 position = Vector3.zero;
    }
}
