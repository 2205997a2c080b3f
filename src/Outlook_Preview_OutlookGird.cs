/*
 * Lays out a grid of tappable outlook icons for one body position of the current character inside
 * a selection panel. SetupGrid filters Game.runtimeData.outlookDb for that position and creates
 * one icon per matching part, keyed by part id. RefreshGrid sorts, places and marks those icons
 * whenever the selection changes. A tap selects an icon and notifies the parent panel, or applies
 * the already-selected part if it is owned. height reports the space the grid needs, and the walk
 * methods slide and fade it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using Data;


public class Outlook_Preview_OutlookGird : UIComponent
{

    Outlook_Preview_SelectionPanel parentPanel;
    OutlookPosition currentOutlookPosition;

    public Transform mainJoint_T;
    int selectedOutlookId;

    /// <summary>
    /// Maps each part id to its icon. SetupGrid rebuilds it, and OnButtonTap uses it to tell this
    /// grid's icons apart from others.
    /// </summary>
    Dictionary<int, OutlookIcon> outlookIconDict = new Dictionary<int, OutlookIcon>();

    public Transform gridIconsContainer_T;

    static float gridMargin{
        get{ return 10f;}
    }
    
    static float iconMargin{
        get{ return 20f;}
    }

    static float iconWidth{
        get{ return 120f;}
    }

    public static Outlook_Preview_OutlookGird Create(Outlook_Preview_SelectionPanel parentPanel, OutlookPosition position)
    {
        var grid = PrefabLoader.Load<Outlook_Preview_OutlookGird>(
        PrefabID.Outlook_Preview_OutlookGird_Prefab,
        parentPanel.outlookGridContainer_T);

        grid.parentPanel = parentPanel;
        grid.currentOutlookPosition = position;
        grid.Setup();

        return grid;
    }

    public float height
    {
        get
        {
            var gridUnit = iconWidth + iconMargin;
            // iconRowCount holds the number of icons per row and iconColumnCount the number of
            // rows. A panelWidth of 600 gives floor(600/140) = 4 per row, so 10 icons need
            // ceil(10/4) = 3 rows. The height is then 3 × 140 = 420, plus the container's vertical
            // offset, plus 10.
            var iconRowCount = Mathf.FloorToInt(parentPanel.panelWidth / gridUnit);
            var iconColumnCount = Mathf.CeilToInt((float)(outlookIconDict.Count()) / (float)iconRowCount);
            return iconColumnCount * gridUnit + Mathf.Abs(gridIconsContainer_T.localPosition.y) + gridMargin;
        }
    }

    void Setup()
    {
        SetupGrid();
        
        this.mainJoint_T.localPosition = new Vector3(720f, 0f, 0f);
        this.OnWalkInOut(0f);
    }

    float SetupGrid()
    {
        // UPPER and LOWER start with the character's worn part selected; EFFECT and ACCESSORIE
        // start with id 0 selected.
        switch(currentOutlookPosition){            
            case OutlookPosition.UPPER:
                selectedOutlookId = Game.runtimeData.user.currentCharacter.outlookSet.upper.id;
                break;
            case OutlookPosition.LOWER:
                selectedOutlookId = Game.runtimeData.user.currentCharacter.outlookSet.lower.id;
                break;
            case OutlookPosition.EFFECT:
            case OutlookPosition.ACCESSORIE:
                selectedOutlookId = 0;
                break;
        }

        outlookIconDict = new Dictionary<int, OutlookIcon>();

        Game.runtimeData.outlookDb.Values.ToList().ForEach(
            outlookPartData =>
            {
                if(outlookPartData.position == currentOutlookPosition){
                    // Upper and lower parts are kept only for the current character. Effects and
                    // accessories are kept unless their restrictIds list the worn upper or lower
                    // part id.
                    if(outlookPartData.position == OutlookPosition.UPPER || outlookPartData.position == OutlookPosition.LOWER)
                    {
                        if(outlookPartData.characterId == Game.runtimeData.user.currentCharacter.characterId)
                        {
                            var outlookIcon = OutlookIcon.Create(gridIconsContainer_T, 1f);
                            // Dictionary.Add throws on a repeated key, so each part id can appear
                            // only once among the kept parts.
                            outlookIconDict.Add(outlookPartData.id, outlookIcon);
                            outlookIcon.Setup(OutlookIcon.Type.BUTTON, outlookPartData.id, 21);

                            outlookIcon.order = 2;
                        }
                    }
                    else if((outlookPartData.position == OutlookPosition.ACCESSORIE || outlookPartData.position == OutlookPosition.EFFECT) && outlookPartData.restrictIds.Contains(Game.runtimeData.user.currentCharacter.outlookSet.upper.id) == false
                        && outlookPartData.restrictIds.Contains(Game.runtimeData.user.currentCharacter.outlookSet.lower.id) == false)
                    {
                        var outlookIcon = OutlookIcon.Create(gridIconsContainer_T, 1f);
                        outlookIconDict.Add(outlookPartData.id, outlookIcon);
                        outlookIcon.Setup(OutlookIcon.Type.BUTTON, outlookPartData.id, 21);

                        outlookIcon.order = 2;
                    }
                }
            }
        );

        RefreshGrid();

        return 0f;
    }

    public void RefreshGrid(){
        var iconList = outlookIconDict.Values.ToList();
        // Owned parts come first, then non-event before event, then ascending sorting. When each
        // CompareTo gives -1, 0 or 1, each weight outweighs all lower terms together. For example,
        // an owned event x with a higher sorting than an unowned non-event y scores -4 + 2 + 1 =
        // -1, so x still comes first.
        iconList.Sort((x, y) =>            
            (4 * Game.runtimeData.user.HaveOutlooks(y.partData.id).CompareTo(Game.runtimeData.user.HaveOutlooks(x.partData.id))
                + 2 * x.partData.isEventOutlook.CompareTo(y.partData.isEventOutlook)
                + x.partData.sorting.CompareTo(y.partData.sorting))
        );

        var index = 0;
        iconList.ForEach(outlookIcon => 
        {
            var position = GetPosition(index);
            outlookIcon.transform.localPosition = new Vector3(position.x, position.y);
            outlookIcon.isSelected = selectedOutlookId == outlookIcon.partData.id;

            // Status priority runs using, then owned, then event, then available but locked, then
            // blocked, so an owned event part shows as owned.
            if(Game.runtimeData.user.currentCharacter.IsUsingOutlook(outlookIcon.partData.id))
            {
                outlookIcon.status = OutlookIcon.Status.USING;
            }else if(Game.runtimeData.user.HaveOutlooks(outlookIcon.partData.id))
            {
                outlookIcon.status = OutlookIcon.Status.NORMAL;
            }else if(outlookIcon.partData.isEventOutlook){
                outlookIcon.status = OutlookIcon.Status.EVENT;
            }else if(outlookIcon.partData.isAvailable){
                outlookIcon.status = OutlookIcon.Status.LOCKED;
            }else{
                outlookIcon.status = OutlookIcon.Status.BLOCKED;
            }

            index++;
        });
    }

    Vector2 GetPosition(int index)
    {
        // Each cell is 140 wide, so a panelWidth of 600 fits 4 per row, and index 5 lands at row
        // 1, column 1, position (150, -150). A panelWidth below 140 gives zero per row, and index
        // % 0 then throws.
        var rowCount = Mathf.FloorToInt(parentPanel.panelWidth / (iconWidth + iconMargin));

        var row = Mathf.FloorToInt((float)(index)/rowCount);
        var column = index % rowCount;

        var x = column * (iconWidth + iconMargin) + gridMargin;
        var y = row * (iconWidth + iconMargin) + gridMargin;

        // y is negated so that rows run downward from the container.
        return new Vector2(x, -y);
    }

    public override void OnButtonTap(Button button)
    {
        var outlookIcon = button.GetComponent<OutlookIcon>();
        // Both the id and the guid must match this grid's own icon, so taps on icons from other
        // grids or earlier builds are ignored.
        if(outlookIcon != null && this.outlookIconDict != null && this.outlookIconDict.ContainsKey(outlookIcon.partData.id) && outlookIcon.guid == this.outlookIconDict[outlookIcon.partData.id].guid)
        {            
            // A first tap on a new icon selects it and tells the parent. Tapping the selected icon
            // again applies it, but only if it is owned.
            if(selectedOutlookId != outlookIcon.partData.id){
                
                selectedOutlookId = outlookIcon.partData.id;

                this.RefreshGrid();

                parentPanel.OnOutlookChanged(selectedOutlookId, currentOutlookPosition);
            }else{
                if(Game.runtimeData.user.HaveOutlooks(outlookIcon.partData.id)){
                    parentPanel.onApplyItem(outlookIcon.partData.id);
                }
            }

            
        }

        base.OnButtonTap(button);            
    }

    public override void OnWalkInOut(float offset)
    {
        offset = Easing.EaseInOutCubic(0f, 1f, offset);

        Color spriteColor = new Color(1f, 1f, 1f, offset);
        outlookIconDict.Values.ToList().ForEach(outlookIcon => outlookIcon.color = spriteColor);
    }

    /// <summary>
    /// The slides match the detail card: 720 to 0 on the way in, 0 to -300 on the way out, and 0 to
    /// 500 going back, with completion handled by the base walk methods.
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
