/*
 * Shows one talent's details: its name and level, current and next-level description, up to two
 * requirement lines coloured by whether they are met, and add and remove point buttons. `Create`
 * loads the prefab, stores the size and both callbacks, then builds each label and button once.
 * `Refresh(talentId)` must run before taps do anything. It reads everything from the user's talent
 * manager and restyles both buttons. A tap on either button passes the current talent id to the
 * matching callback.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Talent_DetailPanel : UIComponent {
    private Vector2 size;
    private System.Action<int> onAddPoint;
    private System.Action<int> onRemovePoint;

    public Transform mainJoint_T;

    private TalentIcon talentIcon;
    public Transform talentIconContainer_T;

    public Transform titleLabelContainer_T;
    private Label titleLabel;

    public Transform requirement01LabelContainer_T;
    private Label requirement01Label;

    public Transform requirement02LabelContainer_T;
    private Label requirement02Label;

    public Transform subtitleLabelContainer_T;
    private Label subtitleLabel;

    public Transform descriptionLabelContainer_T;
    private Label descriptionLabel;

    public Transform descriptionNextLabelContainer_T;
    private Label descriptionNextLabel;

    public tk2dSlicedSprite subTitleBreakLine;

    public Transform addButtonContainer_T;
    public Transform removeButtonContainerContainer_T;
    private GrowButton addButton;
    private GrowButton removeButton;

    /// <summary>
    /// Zero means no talent is selected yet; `OnButtonTap` ignores taps while the id is zero.
    /// </summary>
    private int currentTalentId = 0;

    /// <summary>
    /// The icon width shifts the title and requirement labels to the icon's right. The icon itself
    /// sits at 150/2 − 10 = 65.
    /// </summary>
    private Vector2 talentIconSize = new Vector2(150, 150);

    public static Talent_DetailPanel Create(Transform parent, Vector2 size, Action<int> onAddPoint, Action<int> onRemovePoint) {
        Talent_DetailPanel panel = PrefabLoader.Load<Talent_DetailPanel>(PrefabID.Talent_DetailPanel_Prefab, parent);
        panel.size = size;
        panel.onAddPoint = onAddPoint;
        panel.onRemovePoint = onRemovePoint;
        panel.Setup();
        return panel;
    }

    private void Setup() {
        SetupUIs();
    }

    /// <summary>
    /// The styling applied in `Refresh` does not block taps. Once an id is set, both callbacks fire
    /// even when a button looks disabled, so the callbacks must do their own checks.
    /// </summary>
    public override void OnButtonTap(Button button) {
        if (currentTalentId != 0) {
            if (addButton == button) {
                onAddPoint(currentTalentId);
            }

            if (removeButton == button) {
                onRemovePoint(currentTalentId);
            }
        }
    }

    public void Refresh(int talentId) {
        currentTalentId = talentId;

        Data.UserTalent userTalent = Game.runtimeData.user.userTalentManager.GetTalent(talentId);

        // A learnt talent at level 3 shows as its name followed by " Lv.3"; an unlearnt one shows
        // its name only. The description is dimmed to 0.5 alpha until the talent is learnt.
        titleLabel.SetText(userTalent.name + (userTalent.isLearnt ? " Lv." + userTalent.currentLevel : string.Empty)).Commit();
        descriptionLabel.SetText(userTalent.description)
            .SetColor(userTalent.isLearnt ? new Color(1, 1, 1, 0.95f) : new Color(1, 1, 1, 0.5f))
            .Commit();

        // At max level the next-level text is blanked. Otherwise it is placed 15 units below the
        // bottom of the wrapped description, using that label's height after its text was
        // committed above.
        if (userTalent.isMax) {
            descriptionNextLabel.SetText(string.Empty).Commit();
        }
        else {
            string descriptionNextFinalized = Translate.T("ui.talent.detail.description.next") + "\n" +
                userTalent.nextLevelDescription;
            descriptionNextLabel.SetText(descriptionNextFinalized).Commit();
            descriptionNextLabel.localY = -descriptionLabel.height - 15;
        }

        // The icon is created on the first `Refresh` and reused for every later talent.
        if (talentIcon == null) {
            talentIcon = TalentIcon.Create(talentIconContainer_T, 0.95f);
            talentIcon.localX = talentIconSize.x/2 - 10;
        }
        talentIcon.Setup(new Data.Talent(talentId, 0));

        // The first requirement is either the talent-type point requirement, when
        // `typeRequiredPoint > 0`, or the user-level requirement. A parent-talent requirement can
        // add a second line. Each key embeds its values as `#@name#value#` pairs. For example, 5
        // type points gives `…type#@talentType#<type name>#@num#5#`. Met lines are tinted
        // `#ffffffaa`, unmet ones `#ff2b2b`.
        List<string> requirements = new List<string>();
        if (userTalent.typeRequiredPoint > 0) {
            string typeRequirement = Translate.T(string.Format("ui.talent.detail.requirement.type#@talentType#{0}#@num#{1}#",
                                                          Common.TalentType2Name(userTalent.type),
                                                          userTalent.typeRequiredPoint));
            requirements.Add(Common.AddColorTag(typeRequirement,
                                                Game.runtimeData.user.userTalentManager.isFulfillRequirement_TypePoint(userTalent.id) == true ? "#ffffffaa" : "#ff2b2b"));
        }
        else {
            string levelRequirement = Translate.T(string.Format("ui.talent.detail.requirement.level#@level#{0}#", "Lv." + Game.runtimeData.user.userTalentManager.requiredLevel));
            requirements.Add(Common.AddColorTag(levelRequirement,
                                                Game.runtimeData.user.userTalentManager.isAvailable == true ? "#ffffffaa" : "#ff2b2b"));
        }

        if (userTalent.isRequireOtherTalent) {
            string otherTalentRequirement = Translate.T(string.Format("ui.talent.detail.requirement.talent#@talentName#{0}#@point#{1}#",
                                                                       userTalent.parentTalent.name, userTalent.talentRequiredPoint));
            requirements.Add(Common.AddColorTag(otherTalentRequirement,
                                                Game.runtimeData.user.userTalentManager.isFulfillRequirement_OtherTalent(userTalent.id) == true ? "#ffffffaa" : "#ff2b2b"));
        }

        if (requirements.Count >= 1) {
            requirement01Label.SetText(requirements[0]).Commit();
        }
        else {
            requirement01Label.SetText(string.Empty).Commit();
        }

        // Clearing the second label matters when a talent without a parent requirement follows one
        // that had it. Otherwise the old line would stay on screen.
        if (requirements.Count >= 2) {
            requirement02Label.SetText(requirements[1]).Commit();
        }
        else {
            requirement02Label.SetText(string.Empty).Commit();
        }

        // The add button is highlighted only when the requirements are met and the talent is not
        // at max level. Otherwise it is transparent with faded text.
        if (Game.runtimeData.user.userTalentManager.isFulfillRequirement(talentId) && userTalent.isMax == false ){
            addButton.SetBackgroundSprite("GrowButton_Yellow", "GrowButton_YellowHover")
                .SetTextColor(new Color(.3f, .2f, 0))
                .Commit();
        }
        else {
            addButton.SetBackgroundSprite("ListOption_Transperant", string.Empty)
                .SetTextColor(new Color(1, 1, 1, 0.3f))
                .Commit();
        }

        // The remove button is highlighted only for a learnt talent whose point the manager allows
        // removing.
        if (userTalent.isLearnt && Game.runtimeData.user.userTalentManager.canRemovePoint(talentId)) {
            removeButton.SetBackgroundSprite("GrowButton_Yellow", "GrowButton_YellowHover")
                .SetTextColor(new Color(.3f, .2f, 0))
                .Commit();
        }
        else {
            removeButton.SetBackgroundSprite("ListOption_Transperant", string.Empty)
                .SetTextColor(new Color(1, 1, 1, 0.3f))
                .Commit();
        }
    }

    /// <summary>
    /// The null checks let this run more than once without duplicating labels or buttons. The break
    /// line and both word-wrapped labels take the panel width.
    /// </summary>
    private void SetupUIs() {
        subTitleBreakLine.dimensions = new Vector2(size.x, subTitleBreakLine.dimensions.y);

        if (titleLabel == null) {
            titleLabel = Label.Create(titleLabelContainer_T).SetSize(9).SetTextAnchor(TextAnchor.LowerLeft).SetColor(new Color(1, 1, 1, 0.95f));
            titleLabel.localX = talentIconSize.x;
        }

        if (subtitleLabel == null) {
            subtitleLabel = Label.Create(subtitleLabelContainer_T).SetSize(6.5f).SetTextAnchor(TextAnchor.LowerLeft).SetColor(new Color(1, 1, 1, 0.8f));
            subtitleLabel.SetText("@ui.talent.effect").Commit();
        }

        if (requirement01Label == null) {
            requirement01Label = Label.Create(requirement01LabelContainer_T).SetSize(6.5f).SetTextAnchor(TextAnchor.UpperLeft);
            requirement01Label.localX = talentIconSize.x;
        }

        if (requirement02Label == null) {
            requirement02Label = Label.Create(requirement02LabelContainer_T).SetSize(6.0f).SetTextAnchor(TextAnchor.UpperLeft);
            requirement02Label.localX = talentIconSize.x;
        }

        if (descriptionLabel == null) {
            descriptionLabel = Label.Create(descriptionLabelContainer_T).SetSize(7).SetTextAnchor(TextAnchor.UpperLeft).SetColor(new Color(1, 1, 1, 0.9f)).SetWordWarp(size.x);
        }

        if (descriptionNextLabel == null) {
            descriptionNextLabel = Label.Create(descriptionNextLabelContainer_T).SetSize(6.0f).SetTextAnchor(TextAnchor.UpperLeft).SetColor(new Color(1, 1, 1, 0.7f)).SetWordWarp(size.x);
        }

        // Each button is half the panel width minus 10. For a width of 400, that makes each 190
        // wide. Add is anchored top-right at x = 400 and remove top-left at its container, which
        // leaves a 20-unit gap if both containers share an origin.
        float buttonWidth = size.x/2 - 10;

        if (addButton == null) {
            addButton = GrowButton.Create(addButtonContainer_T);
            addButton.SetSize(buttonWidth, 70).SetAnchor(AnchorIds.TOP_RIGHT).SetIcon("AddIcon", buttonWidth, 0.6f);
            addButton.localX = size.x;
        }

        if (removeButton == null) {
            removeButton = GrowButton.Create(removeButtonContainerContainer_T);
            removeButton.SetSize(buttonWidth, 70).SetAnchor(AnchorIds.TOP_LEFT).SetIcon("MinusIcon", buttonWidth, 0.6f);
        }
    }
}
