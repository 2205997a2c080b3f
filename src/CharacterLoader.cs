using UnityEngine;

/// <summary>
/// Builds a runner's character model for a race.
/// </summary>
public class CharacterLoader
{
    /// <summary>
    /// Loads the character object under the parent, dressed in the player's current outlook and
    /// scaled by the character's playground scale.
    /// </summary>
    public static CharacterObject Load(PlayerControl playerControl, Transform parent, AnimationType animationType)
    {
        Data.OutlookSet outlookSet = playerControl.player.currentCharacter.outlookSet;
        CharacterObject characterObject = PrefabLoader.Load<CharacterObject>(PrefabID.CharacterObject_Prefab, parent);
        characterObject.Setup(outlookSet, animationType);
        float scale = RSProductionData.Get().characterSettingPresetDict[outlookSet.characterId].playgroundScale;
        characterObject.transform.localScale = new Vector3(scale, scale, scale);
        return characterObject;
    }
}
