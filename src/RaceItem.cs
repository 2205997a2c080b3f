using System.Linq;
using UnityEngine;

/// <summary>
/// Picks the item a runner gets from an item box.
/// </summary>
public static class RaceItem
{
    /// <summary>
    /// A weighted draw over the item presets (special ones only when includeSpecial): each item
    /// weighs 1, except the final missile, which weighs rank - 1, so the leader never gets it and
    /// it grows likelier the further back the runner is. Returns the item id, or 0 with no items.
    /// </summary>
    public static int pickRaceItem(int rank, bool includeSpecial)
    {
        ItemPreset[] presets = RSProductionData.Get().itemPresets.Where(preset => includeSpecial || !preset.isSpecial).ToArray();
        int[] weights = presets.Select(preset => preset.itemType == ItemType.FinalMissile ? Mathf.Max(0, rank - 1) : 1).ToArray();
        int pick = Random.Range(0, weights.Sum());
        for (int i = 0; i < presets.Length; i++)
        {
            pick -= weights[i];
            if (pick < 0)
            {
                return presets[i].id;
            }
        }
        return 0;
    }
}
