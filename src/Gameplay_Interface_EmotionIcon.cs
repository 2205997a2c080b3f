/*
 * A HUD button for one emotion, showing the icon from the emotion preset selected by emotionId.
 * The preset is looked up by id on every access, so Setup must assign emotionId first, and an id
 * missing from the table makes the lookup fail.
 */
using UnityEngine;
public class Gameplay_Interface_EmotionIcon : Button
{
    private EmotionPreset emotionPreset
    {
        get
        {
            return RSProductionData.Get().emotionPresetDict[this.emotionId];
        }
    }

    public int emotionId;
    public tk2dSprite backgroundSprite;
    public tk2dSprite iconSprite;

    public static Gameplay_Interface_EmotionIcon Create(Transform parent)
    {
        Gameplay_Interface_EmotionIcon emotionIcon = UIComponentPool.Load<Gameplay_Interface_EmotionIcon>(PrefabID.Gameplay_Interface_EmotionIcon_Prefab, parent);
        return emotionIcon;
    }

    public int drawOrder
    {
        set
        {
            // The background draws at value + 1 and the icon at value + 2, so the icon stays above
            // its background.
            this.backgroundSprite.SortingOrder = value + 1;
            this.iconSprite.SortingOrder = value + 2;
        }
    }

    public float alpha
    {
        set
        {
            this.backgroundSprite.color = new Color(1f, 1f, 1f, value);
            this.iconSprite.color = new Color(1f, 1f, 1f, value);
        }
    }

    public void Setup(int emotionId)
    {
        this.emotionId = emotionId;
        this.iconSprite.SetSprite(this.emotionPreset.hudIconSpriteName);
        this.alpha = 1f;
    }
}
