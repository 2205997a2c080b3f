/*
 * A pooled connector bar stretched to a given length. `Refresh` shows the "added" bar for a learnt
 * talent, the "available" bar when its requirements are met, and neither bar otherwise, leaving
 * just the background. `alpha` tints all three sprites together.
 */
using UnityEngine;

public class Talent_IconConnector : UIComponent {
    private Data.Talent talent;
    private float length;

    public tk2dSlicedSprite backgroundSprite;
    public tk2dSlicedSprite barAvailableSprite;
    public tk2dSlicedSprite barAddedSprite;

    /// <summary>
    /// −1 lies outside the 0–1 alpha range, so the first value ever assigned always applies.
    /// </summary>
    private float _alpha = -1;

    public static Talent_IconConnector Create(Transform parent, Data.Talent talent, float length) {
        Talent_IconConnector icon = UIComponentPool.Load<Talent_IconConnector>(PrefabID.Talent_IconConnector_Prefab, parent);
        icon.length = length;
        icon.talent = talent;
        icon.Setup();
        icon.Refresh();
        return icon;
    }

    private void Setup() {
        // Only the height is set to `length`; each sprite keeps its prefab width.
        backgroundSprite.dimensions = new Vector2(backgroundSprite.dimensions.x, length);
        barAvailableSprite.dimensions = new Vector2(barAvailableSprite.dimensions.x, length);
        barAddedSprite.dimensions = new Vector2(barAddedSprite.dimensions.x, length);
    }

    public void Refresh() {
        if (Game.runtimeData.user.userTalentManager.GetTalent(talent.id).isLearnt) {
            barAddedSprite.gameObject.SetActive(true);
            barAvailableSprite.gameObject.SetActive(false);
        }
        else {
            if (Game.runtimeData.user.userTalentManager.isFulfillRequirement(talent.id)) {
                barAddedSprite.gameObject.SetActive(false);
                barAvailableSprite.gameObject.SetActive(true);
            }
            else {
                barAddedSprite.gameObject.SetActive(false);
                barAvailableSprite.gameObject.SetActive(false);
            }
        }
    }

    public float alpha {
        set {
            if (_alpha != value) {
                _alpha = value;
                backgroundSprite.color = new Color(1, 1, 1, value);
                barAvailableSprite.color = new Color(1, 1, 1, value);
                barAddedSprite.color = new Color(1, 1, 1, value);
            }
            
        }
    }
}
