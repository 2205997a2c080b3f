/*
 * Draws one talent as a layered icon and recolors its sprites to match the talent's state. Create
 * takes an instance from UIComponentPool and scales it. Setup then shows either a fixed demo look
 * or binds to a UserTalentManager entry. Each Refresh sorts the talent into a Status and, only
 * when that status changes, picks a seven-slot color set. ColorTransition snapshots the current
 * sprite colors and blends them toward that set, either at once or through an iTween on
 * tweeningGO.
 */
using UnityEngine;
using System.Linq;

public class TalentIcon : Button
{
    public enum Status
    {
        NONE,
        OUT_OF_POINT,
        NOT_FULFILL,
        CAN_ADD,
        ADDED
    }

    /// <summary>
    /// Status whose colors were last applied; Refresh compares against it to skip redundant
    /// transitions.
    /// </summary>
    private Status lastStatus = Status.NONE;
    private Status currentStatus = Status.NONE;

    #region - alpha -
    /// <summary>
    /// -1 is outside the usual 0..1 range, so the first alpha assignment always passes the change
    /// check.
    /// </summary>
    private float _alpha = -1;
    public Transform mainJoin_T;
    public tk2dSprite backgroundSprite;
    public tk2dSprite borderAddedSprite;
    public tk2dSprite borderCannotAddedSprite;
    public tk2dSprite borderNonAddedSprite;
    public tk2dSprite typeBackgroundSprite;
    public tk2dSprite iconSprite;
    public Transform talentPointContainer_T;
    /// <summary>
    /// Slot order used by ColorChange: 0 background, 1 type background, 2 cannot-add border, 3
    /// non-added border, 4 added border, 5 icon, 6 point button (alpha only). The initial set hides
    /// everything except the point button.
    /// </summary>
    private Color[] currentColor = new Color[] {
        new Color(0f, 0f, 0f, 0f),
        new Color(0f, 0f, 0f, 0f),
        new Color(0f, 0f, 0f, 0f),
        new Color(0f, 0f, 0f, 0f),
        new Color(0f, 0f, 0f, 0f),
        new Color(0f, 0f, 0f, 0f),
        new Color(1f, 1f, 1f, 1f)
    };
    #endregion

    public Data.UserTalent talent;

    public static TalentIcon Create(Transform parent, float scale = 1f)
    {
        TalentIcon talentIcon = UIComponentPool.Load<TalentIcon>(PrefabID.TalentIcon_Prefab, parent);
        talentIcon.mainJoin_T.localScale = new Vector3(scale, scale, scale);
        // The touch area is 160 units per unit of scale, so scale 0.5 gives 80 by 80 to match the
        // scaled mainJoin_T.
        talentIcon.boxCollider.size = new Vector3(160f * scale, 160f * scale, 0f);
        return talentIcon;
    }

    private GrowButton _talentPointGrowButton;
    public GrowButton talentPointGrowButton
    {
        get
        {
            // Built lazily under talentPointContainer_T on first access; drawOrder, Refresh and
            // ColorTransition all read this property, so any of them creates it.
            if (_talentPointGrowButton == null)
            {
                _talentPointGrowButton = GrowButton.Create(talentPointContainer_T)
                .SetSize(50, 26)
                .SetBackgroundSprite("Grow_TalentPoint", string.Empty)
                .SetTextSize(6.5f)
                .SetTitleBold(false)
                .SetTextColor(new Color(1f, 1f, 1f))
                .SetDrawOrder(20)
                .SetAnchor(AnchorIds.MIDDLE_CENTER);
                _talentPointGrowButton.isPenetrable = true;
            }

            return _talentPointGrowButton;
        }
    }

    /// <summary>
    /// Demo mode has no user data, so the level counter container is hidden. Resetting both
    /// statuses keeps a pooled icon from carrying over its previous state.
    /// </summary>
    public void Setup(Data.Talent talent)
    {
        lastStatus = Status.NONE;
        currentStatus = Status.NONE;

        talentPointContainer_T.gameObject.SetActive(false);

        SetToDemo(talent);
    }

    public void Setup(UserTalentManager talentManager, int talentId)
    {
        // With lastStatus back at NONE, the Refresh below always applies a color set, instantly,
        // even on a reused icon.
        lastStatus = Status.NONE;
        currentStatus = Status.NONE;

        talent = talentManager.GetTalent(talentId);

        talentPointContainer_T.gameObject.SetActive(true);

        Refresh(talentManager, talentId, true);
    }

    /// <summary>
    /// Stacks parts above the base value. All three borders share +2; in every color set at most
    /// one of them has non-zero alpha.
    /// </summary>
    public int drawOrder
    {
        set
        {
            backgroundSprite.SortingOrder = value + 1;
            borderAddedSprite.SortingOrder = value + 2;
            borderCannotAddedSprite.SortingOrder = value + 2;
            borderNonAddedSprite.SortingOrder = value + 2;
            typeBackgroundSprite.SortingOrder = value + 3;
            iconSprite.SortingOrder = value + 4;
            talentPointGrowButton.SetDrawOrder(value + 5).Commit();
        }
    }

    public void Refresh(UserTalentManager talentManager, int talentId, bool isInstant = false)
    {
        Data.UserTalent talent = talentManager.GetTalent(talentId);
        // Shows currentLevel/maxLevel, e.g. 2/5. The text color is slot 6 of currentColor as it
        // was before this call picks a new status.
        talentPointGrowButton.SetText(talent.currentLevel + "/" + talent.maxLevel).SetTextColor(currentColor.Last()).Commit();

        // Precedence: a learnt talent wins. Otherwise meeting the requirements gives CAN_ADD
        // whatever the points. Only unmet requirements are split on whether points remain.
        if (talent.isLearnt)
        {
            currentStatus = Status.ADDED;
        }
        else if (talentManager.isFulfillRequirement(talentId))
        {
            currentStatus = Status.CAN_ADD;
        }
        else if (talentManager.havePointLeft)
        {
            currentStatus = Status.NOT_FULFILL;
        }
        else
        {
            currentStatus = Status.OUT_OF_POINT;            
        }

        // Visuals change only on a status change, so repeated refreshes don't restart the tween.
        if (lastStatus != currentStatus)
        {
            lastStatus = currentStatus;

            switch(lastStatus)
            {
                case Status.ADDED:
                    SetToAdded(talent, isInstant);
                    break;
                case Status.CAN_ADD:
                    SetToCanAdd(talent, isInstant);
                    break;
                case Status.NOT_FULFILL:
                    SetToNotFulfill(talent, isInstant);
                    break;
                case Status.OUT_OF_POINT:
                    SetToOutOfPoint(talent, isInstant);
                    break;
            }
        }
    }

    #region - alpha -
    /// <summary>
    /// Scales every slot's alpha and applies the result at once (offset 1). currentColor itself is
    /// left unchanged, so values never compound: setting 0.5 twice gives half the state alpha, not
    /// a quarter. The next status change overwrites this.
    /// </summary>
    public float alpha
    {
        set
        {
            if (_alpha != value)
            {
                _alpha = value;
                ColorChange(
                    this.currentColor,
                    new Color[] {
                        currentColor[0] * new Color(1f, 1f, 1f, value),
                        currentColor[1] * new Color(1f, 1f, 1f, value),
                        currentColor[2] * new Color(1f, 1f, 1f, value),
                        currentColor[3] * new Color(1f, 1f, 1f, value),
                        currentColor[4] * new Color(1f, 1f, 1f, value),
                        currentColor[5] * new Color(1f, 1f, 1f, value),
                        currentColor[6] * new Color(1f, 1f, 1f, value)
                    },
                    1f
                );
            }
        }
    }
    #endregion

    public GameObject tweeningGO;

    /// <summary>
    /// Out of points: no-point icon at 0.85 alpha, no borders or type background, and the counter
    /// is hidden.
    /// </summary>
    private void SetToOutOfPoint(Data.Talent talent, bool isInstant = false)
    {
        currentColor = new Color[] {
            new Color(1f, 1f, 1f, 1f),
            new Color(0f, 0f, 0f, 0f),
            new Color(1f, 1f, 1f, 0f),
            new Color(1f, 1f, 1f, 0f),
            new Color(1f, 1f, 1f, 0f),
            new Color(1f, 1f, 1f, 0.85f),
            new Color(1f, 1f, 1f, 0f)
        };

        ColorTransition(talent.noPointSpriteName, currentColor, isInstant);
    }

    /// <summary>
    /// Requirements unmet: no-point icon at full alpha, with the cannot-add border shown.
    /// </summary>
    private void SetToNotFulfill(Data.Talent talent, bool isInstant = false)
    {
        currentColor = new Color[] {
            new Color(1f, 1f, 1f, 1f),
            new Color(0f, 0f, 0f, 0f),
            new Color(1f, 1f, 1f, 1f),
            new Color(1f, 1f, 1f, 0f),
            new Color(1f, 1f, 1f, 0f),
            new Color(1f, 1f, 1f, 1f),
            new Color(1f, 1f, 1f, 1f)
        };

        ColorTransition(talent.noPointSpriteName, currentColor, isInstant);
    }

    private void SetToCanAdd(Data.Talent talent, bool isInstant = false)
    {
        // Addable: normal icon, non-added border, and the type color at 70% RGB with its own
        // alpha.
        currentColor = new Color[] {
            new Color(1f, 1f, 1f, 1f),
            talent.typeColor * new Color(0.7f, 0.7f, 0.7f, 1f),
            new Color(1f, 1f, 1f, 0f),
            new Color(1f, 1f, 1f, 1f),
            new Color(1f, 1f, 1f, 0f),
            new Color(1f, 1f, 1f, 1f),
            new Color(1f, 1f, 1f, 1f)
        };

        ColorTransition(talent.spriteName, currentColor, isInstant);
    }

    private void SetToAdded(Data.Talent talent, bool isInstant = false)
    {
        // Learnt: full type color behind the icon, with the added border.
        currentColor = new Color[] {
            new Color(1f, 1f, 1f, 1f),
            talent.typeColor,
            new Color(1f, 1f, 1f, 0f),
            new Color(1f, 1f, 1f, 0f),
            new Color(1f, 1f, 1f, 1f),
            new Color(1f, 1f, 1f, 1f),
            new Color(1f, 1f, 1f, 1f)
        };

        ColorTransition(talent.spriteName, currentColor, isInstant);
    }

    private void SetToDemo(Data.Talent talent)
    {
        // Multiplying by white leaves typeColor unchanged. The demo shows the cannot-add border,
        // hides the counter and is always instant.
        currentColor = new Color[] {
            new Color(1f, 1f, 1f, 1f),
            talent.typeColor * new Color(1, 1, 1, 1),
            new Color(1f, 1f, 1f, 1f),
            new Color(1f, 1f, 1f, 0f),
            new Color(1f, 1f, 1f, 0f),
            new Color(1f, 1f, 1f, 1f),
            new Color(1f, 1f, 1f, 0f)
        };

        ColorTransition(talent.spriteName, currentColor, true);
    }

    private void ColorTransition(string spriteName, Color[] afterColors, bool isInstant = false)
    {
        // Stopping first keeps an unfinished tween from writing its old targets over the new ones.
        iTween.Stop(tweeningGO);

        if (!string.IsNullOrEmpty(spriteName)) iconSprite.SetSprite(spriteName);

        // Any other length is ignored, since ColorChange indexes slots 0 through 6.
        if (afterColors.Length == 7)
        {
            Color[] currentColors;

            // The snapshot is taken once, so a tween blends from the colors at call time. Slot 6
            // is rebuilt from the button's alpha alone.
            currentColors = new Color[] {
               backgroundSprite.color,
               typeBackgroundSprite.color,
               borderCannotAddedSprite.color,
               borderNonAddedSprite.color,
               borderAddedSprite.color,
               iconSprite.color,
               new Color(1f, 1f, 1f, talentPointGrowButton.alpha)
            };

            if (isInstant)
            {
                ColorChange(currentColors, afterColors, 1f);
            }
            else
            {
                Common.iTweenChange(tweeningGO, 0.3f, (float offset) => {
                    ColorChange(currentColors, afterColors, offset);
                });
            }
        }
    }

    private void ColorChange(Color[] currentColors, Color[] afterColors, float offset)
    {
        backgroundSprite.color = GetCurrentColor(currentColors[0], afterColors[0], offset);
        typeBackgroundSprite.color = GetCurrentColor(currentColors[1], afterColors[1], offset);
        borderCannotAddedSprite.color = GetCurrentColor(currentColors[2], afterColors[2], offset);
        borderNonAddedSprite.color = GetCurrentColor(currentColors[3], afterColors[3], offset);
        borderAddedSprite.color = GetCurrentColor(currentColors[4], afterColors[4], offset);
        iconSprite.color = GetCurrentColor(currentColors[5], afterColors[5], offset);
        // Only slot 6's alpha reaches the point button; its RGB is ignored.
        talentPointGrowButton.alpha = GetCurrentColor(currentColors[6], afterColors[6], offset).a;
    }

    /// <summary>
    /// Each channel, alpha included, is blended separately with Easing.Linear at the same offset.
    /// </summary>
    private Color GetCurrentColor(Color before, Color after, float offset)
    {
        return new Color(
            Easing.Linear(before.r, after.r, offset),
            Easing.Linear(before.g, after.g, offset),
            Easing.Linear(before.b, after.b, offset),
            Easing.Linear(before.a, after.a, offset)
        );
    }
}
