/*
 * Horizontal progress bar built from three sliced sprites tinted by one color. Create takes a
 * pooled instance and applies color, size, draw order and alpha. Setup then sizes the sprites and
 * resets progress to 0. Refresh then moves the bar either at once or with a 0.3-second tween.
 */
using UnityEngine;

public class UIProgress : UIComponent
{
    private Vector2 size;

    public tk2dSlicedSprite borderSprite;
    public tk2dSlicedSprite backgroundSprite;
    public tk2dSlicedSprite progressSprite;

    public static UIProgress Create(Transform parentTransform, Vector2 size, Color color, int drawOrder = 0)
    {
        UIProgress uiProgress = UIComponentPool.Load<UIProgress>(
            PrefabID.UIProgress_Prefab, parentTransform);

        uiProgress.color = color;
        uiProgress.size = size;
        uiProgress.drawOrder = drawOrder;

        uiProgress.alpha = 1f;

        uiProgress.Setup();

        return uiProgress;
    }

    public int drawOrder
    {
        set
        {
            borderSprite.SortingOrder = value + 1;
            backgroundSprite.SortingOrder = value + 2;
            progressSprite.SortingOrder = value + 3;
        }
    }

    #region - _alpha -
    private float _alpha = 1f;
    public  float alpha
    {
        get
        {
            return _alpha;
        }
        set
        {
            _alpha = value;
            // Border and bar take the full color and the background 20% of its RGB; every alpha is
            // the color alpha times this value. The color setter uses the same formula with the
            // stored alpha.
            borderSprite.color = color * new Color(1f, 1f, 1f, 1) * new Color(1f, 1f, 1f, value);
            backgroundSprite.color = color * new Color(0.2f, 0.2f, 0.2f, 1) * new Color(1f, 1f, 1f, value);
            progressSprite.color = color * new Color(1f, 1f, 1f, 1) * new Color(1f, 1f, 1f, value);
        }
    }
    #endregion

    #region - _color -
    private Color _color = new Color(1f, 1f, 1f, 1f);
    public  Color color
    {
        get
        {
            return _color;
        }
        set
        {
            _color = value;
            borderSprite.color = value * new Color(1f, 1f, 1f, 1) * new Color(1f, 1f, 1f, alpha);
            backgroundSprite.color = value * new Color(0.2f, 0.2f, 0.2f, 1) * new Color(1f, 1f, 1f, alpha);
            progressSprite.color = value * new Color(1f, 1f, 1f, 1) * new Color(1f, 1f, 1f, alpha);
        }
    }
    #endregion

    private void Setup()
    {
        backgroundSprite.dimensions = size;
        // The border is 10 units larger than the bar on each axis.
        borderSprite.dimensions = new Vector2(size.x + 10, size.y + 10);

        Refresh(0, true);
    }

    /// <summary>
    /// Last value written by SetProgress, including mid-tween values, so an interrupted tween
    /// restarts from where the bar actually is.
    /// </summary>
    private float currentProgress = 0;
    public  void Refresh(float progress, bool instant = false)
    {
        // Stopping first keeps an old tween from overwriting the new progress.
        iTween.Stop(progressSprite.gameObject);
        if (instant)
        {
            SetProgress(progress);
        }
        else
        {
            var fromVal = currentProgress;
            var toVal = progress;
            Common.iTweenChange(progressSprite.gameObject, 0.3f, delegate (float offset)
            {
                SetProgress(Easing.Linear(fromVal, toVal, offset));
            });
        }
    }

    private void SetProgress(float progress)
    {
        currentProgress = progress;

        // Zero hides the bar, because the width below never drops under 1 unit.
        if (progress == 0)
        {
            progressSprite.renderer.enabled = false;
        }
        else
        {
            progressSprite.renderer.enabled = true;
            // Width is size.x times progress, clamped to 1..size.x: with size.x 200, a progress of
            // 0.25 gives 50, 0.001 gives 1 and 1.5 gives 200.
            progressSprite.dimensions = new Vector2(Mathf.Clamp(size.x * progress, 1, size.x), size.y);
        } 
    }
}
