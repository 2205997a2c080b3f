/*
 * Lays out the talent tree for one talent type on a grid of fifths of the panel's width and body
 * height. It links each icon that requires another talent to the nearest icon above it in the same
 * column with a connector, and turns touches into selection or add-point callbacks. Create takes a
 * pooled instance, stores size, header height, type and callbacks, then Reset builds the grid.
 * Refresh redraws icon and connector state from the user's talent manager, and OnWalkInOut fades
 * both sets together.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;

public class Talent_OverviewPanel : UIComponent
{
    Data.Talent.Type talentType;
    Action<int> onSelectTalent;
    Action<int> onAddPoint;
    /// <summary>
    /// Holds the id last reported through onSelectTalent; 0 means none yet, and repeats of the same
    /// id are suppressed.
    /// </summary>
    int currentSelectedId = 0;

    public Transform mainJoint_T;
    public Transform container_T;

    Vector2 size;
    float headerHeight;

    Dictionary<Data.Talent, TalentIcon> talentIcons = new Dictionary<Data.Talent, TalentIcon>();
    public Dictionary<Data.Talent, Talent_IconConnector> talentConnectorDict = new Dictionary<Data.Talent, Talent_IconConnector>();

	/// <summary>
	/// All fields are assigned before Reset, because layout reads size and headerHeight and
	/// filtering reads talentType.
	/// </summary>
	public static Talent_OverviewPanel Create(Transform parentTransform, Vector2 size, float headerHeight, Data.Talent.Type talentType, Action<int> onSelectTalent, Action<int> onAddPoint)
    {
        Talent_OverviewPanel panel = UIComponentPool.Load<Talent_OverviewPanel>(PrefabID.Talent_OverviewPanel_Prefab, parentTransform);
        panel.talentType = talentType;
        panel.onSelectTalent = onSelectTalent;
        panel.onAddPoint = onAddPoint;
        panel.size = size;
        panel.headerHeight = headerHeight;
        panel.Reset();

        return panel;
    }

    public override void Reset()
    {
        // Example: with size (500, 600) and header 80, each cell is (500 - 40) / 5 = 92 wide and
        // (600 - 80) / 5 = 104 tall.
        float iconContainerWidth = (size.x - 40) / 5;
        float iconContainerHeight = (size.y - headerHeight) / 5;
        // This rebuilds both the icon map and the connector map, so a second Reset starts from
        // empty maps.
        talentIcons = new Dictionary<Data.Talent, TalentIcon>();
        talentConnectorDict.Clear();

        RSProductionData.Get().talentPresets.ToList().ForEach((talentPreset) =>
        {
            // A Talent is built from each preset with second argument 0, only to read its type and
            // grid position.
            var talent = new Data.Talent(talentPreset.id, 0);
            if (talent.type == talentType)
            {
                var talentIcon = TalentIcon.Create(container_T, 0.7f);
                // Icons are centered in their cell and shifted right by 20, with rows going down
                // as negative y. Example: column 2 with 92-wide cells gives x = 184 + 46 + 20 =
                // 250.
                talentIcon.localX = iconContainerWidth * talent.displayCol + iconContainerWidth / 2 + 20;
                talentIcon.localY = -iconContainerHeight * talent.displayRow - iconContainerHeight / 2;
                talentIcon.drawOrder = 20;
                talentIcon.Setup(Game.runtimeData.user.userTalentManager, talent.id);
                // Dictionary.Add throws if two presets produce keys that compare equal.
                talentIcons.Add(talent, talentIcon);
            }
        });

        foreach (var talent in talentIcons)
        {
            // Connectors are built in a second pass because the icon they reach toward must
            // already be placed.
            if (talent.Key.isRequireOtherTalent)
            {
                var connectingTalentIcon = FindConnectingWith(talent.Key);
                if (connectingTalentIcon != null)
                {
                    // The length is the vertical gap up to the connecting icon. It is positive
                    // because an earlier row has a larger localY.
                    var connector = Talent_IconConnector.Create(container_T, talent.Key, connectingTalentIcon.localY - talent.Value.localY);
                    connector.transform.localPosition = talent.Value.transform.localPosition;

                    talentConnectorDict.Add(talent.Key, connector);
                }
            }
        }

        Refresh();
    }

    /// <summary>
    /// Among icons in the same column with a smaller row, it keeps the one with the largest row,
    /// which is the nearest above; it returns null if there is none. Example: for column 1 row 3,
    /// icons at rows 0 and 2 of column 1 qualify, and row 2 wins.
    /// </summary>
    public TalentIcon FindConnectingWith(Data.Talent talent)
    {
        TalentIcon resultTalentIcon = null;
        int resultTalentRow = -1;

        foreach (var talentIcon in talentIcons)
        {
            if (talentIcon.Key.displayCol == talent.displayCol && talentIcon.Key.displayRow < talent.displayRow)
            {
                if (resultTalentIcon == null || talentIcon.Key.displayRow > resultTalentRow)
                {
                    resultTalentIcon = talentIcon.Value;
                    resultTalentRow = talentIcon.Key.displayRow;
                }
            }
        }

        return resultTalentIcon;
    }

    /// <summary>
    /// Refresh pulls the current point state into every icon and connector, and is called again
    /// after any point change.
    /// </summary>
    public void Refresh()
    {
        foreach (var talent in talentIcons)
            talent.Value.Refresh(Game.runtimeData.user.userTalentManager, talent.Key.id, false);

        talentConnectorDict.Values.ToList().ForEach((connector) => connector.Refresh());
    }

    public override void OnButtonEvent(Button button, ButtonEventId buttonEventId, TouchEvent touchEvent)
    {
        base.OnButtonEvent(button, buttonEventId, touchEvent);

        // DOWN and MOVE_OVER both select, so dragging across icons moves the selection; the id
        // check skips repeat callbacks for the same icon.
        if (buttonEventId == ButtonEventId.DOWN || buttonEventId == ButtonEventId.MOVE_OVER)
        {
            if (button.prefabId == PrefabID.TalentIcon_Prefab)
            {
                var talentIcon = button.GetComponent<TalentIcon>();
                if (talentIcon != null && talentIcon.talent != null && currentSelectedId != talentIcon.talent.id)
                {
                    currentSelectedId = talentIcon.talent.id;
                    onSelectTalent(talentIcon.talent.id);
                }
            }
        }
        else if (buttonEventId == ButtonEventId.DOUBLE_TAP)
        {
            if (button.prefabId == PrefabID.TalentIcon_Prefab)
            {
                TalentIcon talentIcon = button.GetComponent<TalentIcon>();
                // A double tap adds points only for icons of this panel's type.
                if (talentIcon != null && talentIcon.talent != null && talentIcon.talent.type == talentType)
                {
                    onAddPoint(talentIcon.talent.id);
                }
            }
        }
    }

    public override void OnWalkInOut(float offset)
    {
        // offset is used directly as the alpha of icons and connectors before the base handling
        // runs.
        talentIcons.Values.ToList().ForEach(talentIcon => 
        {
            talentIcon.alpha = offset;
        });

        talentConnectorDict.Values.ToList().ForEach(connector =>
        {
            connector.alpha = offset;
        });

        base.OnWalkInOut(offset);
    }
}
