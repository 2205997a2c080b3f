/*
 * Base for pooled UI pieces. It reports size from an optional BoxCollider and returns itself to
 * UIComponentPool on Unset. It also runs walk-in/out tweens that feed a 0..1 visibility value to
 * overridable hooks. spritesAlpha and spritesDrawOrder act on the spritesCollection array.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UIComponent : iMono
{
    public tk2dBaseSprite[] spritesCollection;
    private BoxCollider _boxCollider;
    /// <summary>
    /// Original color of each sprite, keyed by instance ID, recorded the first time spritesAlpha
    /// touches that sprite.
    /// </summary>
    protected Dictionary<int, Color> spritesColorDict = new Dictionary<int, Color>();

    /// <summary>
    /// The lookup is cached once found; a missing collider is looked up again on every access.
    /// </summary>
    private BoxCollider boxCollider
    {
        get
        {
            if (_boxCollider == null)
            {
                _boxCollider = GetComponent<BoxCollider>();
            }

            return _boxCollider;
        }
    }

    /// <summary>
    /// Returns 0 when no BoxCollider is attached; uiWidth follows the same rule.
    /// </summary>
    public float uiHeight
    {
        get
        {
            if (boxCollider != null)
            {
                return boxCollider.size.y;
            }

            return 0f;
        }
    }

    public float uiWidth
    {
        get
        {
            if (boxCollider != null)
            {
                return boxCollider.size.x;
            }

            return 0f;
        }
    }

    public virtual void OnButtonTap(Button button) { }
    public virtual void OnButtonEvent(Button button, ButtonEventId buttonEventId, TouchEvent touchEvent) { }

    public virtual void Reset() { }

    public virtual void Unset()
    {
        UIComponentPool.Unload(this);
    }

    public Label AddLabel(Transform transform)
    {
        return Label.Create(transform);
    }

    public Label AddLabel()
    {
        return Label.Create(transform);
    }

    public virtual void ForceIn()
    {
        OnWalkInOut(1f);
    }

    public virtual void ForceOut()
    {
        OnWalkInOut(0f);
    }

    /// <summary>
    /// Each step passes the raw offset to OnWalkIn and to OnWalkInOut as visibility. On completion
    /// ForceIn sets visibility to exactly 1 before onComplete runs.
    /// </summary>
    public virtual void WalkIn(Action onComplete = null, float time = 0.2f)
    {
        Common.iTweenChange(gameObject, time,
        delegate (float offset)
        {
            OnWalkIn(offset);
            OnWalkInOut(offset);
        },
        delegate ()
        {
            ForceIn();

            if (onComplete != null) onComplete();
        });
    }

    public virtual void WalkOut(Action onComplete = null, float time = 0.2f)
    {
        Common.iTweenChange(gameObject, time,
        delegate (float offset)
        {
            OnWalkOut(offset);
            // Inverted so OnWalkInOut always gets visibility, going from 1 toward 0 and ending at
            // 0 via ForceOut.
            OnWalkInOut(1f - offset);
        },
        delegate ()
        {
            ForceOut();

            if (onComplete != null) onComplete();
        });
    }

    public virtual void OnWalkInOut(float offset) { }
    public virtual void OnWalkIn(float offset) { }
    public virtual void OnWalkOut(float offset) { }

    public float canvasHeight
    {
        get
        {
            return Game.GetActivityCamera().canvasResolution.y;
        }
    }

    public float canvasWidth
    {
        get
        {
            return Game.GetActivityCamera().canvasResolution.x;
        }
    }

    #region - spritesColorDict -
    /// <summary>
    /// Alpha is always the recorded alpha times value, so calls don't compound: 0.5 and then 1
    /// restores full alpha. Color changes made after the first call are reverted to the recorded
    /// RGB.
    /// </summary>
    public  float spritesAlpha
    {
        set
        {
            for (var a = 0; a < spritesCollection.Length; a++)
            {
                if (spritesCollection[a] != null)
                {
                    if (!spritesColorDict.ContainsKey(spritesCollection[a].GetInstanceID())) spritesColorDict.Add(spritesCollection[a].GetInstanceID(), spritesCollection[a].color);

                    var oriColor = spritesColorDict[spritesCollection[a].GetInstanceID()];

                    spritesCollection[a].color = new Color(oriColor.r, oriColor.g, oriColor.b, oriColor.a * value);
                }
            }
        }
    }
    #endregion

    #region - spritesDrawOrder -
    
    public  int spritesDrawOrder
    {
        set
        {
            for (var a = 0; a < spritesCollection.Length; a++)
            {
                if (spritesCollection[a] != null)
                {
                    // One layer per array index: base 10 gives 10, 11, 12 and so on; null entries
                    // still use up their index.
                    spritesCollection[a].SortingOrder = value + a;
                }
            }
        }
    }
    #endregion

    #region - InstantiateAt -
    /* 
     * To ease making prefabs
     * 自動為新物件設定正確的transform
     */

    public GameObject InstantiateAt(GameObject prefab, Transform parent) {
        return Common.InstantiateAt(prefab, parent);
    }

    public T InstantiateAt<T>(GameObject prefab, Transform parent) where T : MonoBehaviour {
        return Common.InstantiateAt<T>(prefab, parent);
    }
    #endregion

}
