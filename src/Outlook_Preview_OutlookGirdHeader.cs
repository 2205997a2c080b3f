/*
 * Shows the grid's title, built from the current character's name and the chosen outlook position,
 * and slides and fades it with the other selection-panel parts. Create loads the prefab under the
 * panel's header container. Setup builds the label, parks it 720 to the right and fades it to zero
 * so WalkIn can bring it in.
 */
using UnityEngine;
using System;
using Data;


public class Outlook_Preview_OutlookGirdHeader : UIComponent
{

    Outlook_Preview_SelectionPanel parentPanel;

    OutlookPosition currentOutlookPosition;

    public Transform mainJoint_T;

    public Transform titleLabelContainer_T;
    Label titleLabel;
    Color mainColor = Common.HexToColor("#645645");

    public static Outlook_Preview_OutlookGirdHeader Create(Outlook_Preview_SelectionPanel parentPanel, OutlookPosition position)
    {
        var girdHeader = PrefabLoader.Load<Outlook_Preview_OutlookGirdHeader>(
        PrefabID.Outlook_Preview_OutlookGirdHeader_Prefab,
        parentPanel.outlookGridHeaderContainer_T);

        girdHeader.parentPanel = parentPanel;
        girdHeader.currentOutlookPosition = position;
        girdHeader.Setup();

        return girdHeader;
    }

    void Setup()
    {
        // Refresh must run before OnWalkInOut, which reads titleLabel.
        Refresh();

        this.mainJoint_T.localPosition = new Vector3(720f, 0f, 0f);
        this.OnWalkInOut(0f);
    }

    public void Refresh()
    {
        if(titleLabel == null){
            titleLabel = Label.Create(titleLabelContainer_T).SetSize(6.5f).SetTextAnchor(TextAnchor.LowerCenter).SetColor(mainColor);
        }

        // The character name and the position's display name are appended after the @name and
        // @part markers. Calling Refresh again picks up a changed name or character.
        titleLabel.SetText("@ui.outlook.grid.title#@name#" + Game.runtimeData.user.currentCharacter.name + "#@part#" + Common.OutlookPosition2Name(currentOutlookPosition)).Commit();
    }

    public override void OnWalkInOut(float offset)
    {
        offset = Easing.EaseInOutCubic(0f, 1f, offset);

        this.spritesAlpha = offset;
        // Only alpha changes; the RGB stays at mainColor.
        titleLabel.SetColor(new Color(mainColor.r, mainColor.g, mainColor.b, offset)).Commit();
    }

    /// <summary>
    /// The slides match the other panel parts: 720 to 0 on the way in, 0 to -300 on the way out,
    /// and 0 to 500 going back, with completion left to the base walk methods.
    /// </summary>
    public override void WalkIn(Action onComplete, float time)
    {
        Common.iTweenChange(gameObject, time, (Action<float>)
        ((offset) => 
        {
            var position = Easing.EaseInOutCubic(720f, 0, offset); 
            mainJoint_T.localPosition = new Vector3(position, 0f, 0f);
        }), 
        null);

        base.WalkIn(onComplete, time);
    }

    public override void WalkOut(Action onComplete, float time)
    {
        Common.iTweenChange(this.gameObject, time, (Action<float>)
        ((offset) => 
        {
            var position = Easing.EaseInOutCubic(0f, -300f, offset); 
            mainJoint_T.localPosition = new Vector3(position, 0f, 0f);
        }), 
        null);

        base.WalkOut(onComplete, time);
    }

    public void WalkInBack(Action onComplete, float time)
    {
        Common.iTweenChange(gameObject, time, (Action<float>)
        ((offset) => 
        {
            var position = Easing.EaseInOutCubic(0f, 500f, offset); 
            mainJoint_T.localPosition = new Vector3(position, 0f, 0f);
        }), 
        null);

        base.WalkOut(onComplete, time);
    }
}
