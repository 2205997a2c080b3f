/*
 * Builds the scrolling side panel of the outlook preview: a user info header, a detail panel for
 * the selected outlook, and a grid header and grid for one position. Setup and ChangePosition
 * replace these parts in the same way: the old instance is detached, walked out and destroyed,
 * then a new one is created and walked in with slightly staggered times. The scroll area must be
 * built last, because its content height is read from the grid that was just created. On each
 * scroll update, OnScrollUpdate moves the content and re-parents three content layers between the
 * scrolling content and mainJoint_T, so some layers can stay pinned while the rest scrolls. Tap
 * and touch events are forwarded to the sub-panels and to the scroll area.
 */
using UnityEngine;
using System;
using System.Linq;

//================================================================================
public class Outlook_Preview_SelectionPanel : UIComponent {
    // FUNC: Action
    OutlookPosition position;
    Action<int, OutlookPosition> onOutlookChanged;
    public Action<int> onUnlockItem;
    public Action<int> onApplyItem;
    public Action<int> onRemoveItem;

    // FUNC: UserInfo
    public Transform userInfoPanelContainer_T;
    private UIUserInfoPanel userInfoPanel;

    // FUNC: Build detail
    public Transform outlookDetailContainer_T;
    Outlook_Preview_OutlookDetail currentOutlookDetail;

    // FUNC: Title
    public Transform outlookGridHeaderContainer_T;
    Outlook_Preview_OutlookGirdHeader currentOutlookGridHeader;
    
    // FUNC: Build grid
    public Transform outlookGridContainer_T;
    Outlook_Preview_OutlookGird currentOutlookGrid;

    /////////////////
    public float panelWidth = 700;
    /// <summary>
    /// The viewport height follows the activity camera's canvas height, so the panel fills the
    /// screen vertically.
    /// </summary>
    public float panelHeight {
        get {
            return Game.GetActivityCamera().canvasResolution.y;
        }
    }

    /// <summary>
    /// The content runs from the top to the bottom of the grid. For example, a grid container at y
    /// -600 holding a grid 1400 high gives 2000.
    /// </summary>
    public float scrollContentHeight {
        get {
            return Mathf.Abs(outlookGridContainer_T.localPosition.y) + currentOutlookGrid.height;
        }
    }

    // FUNC: ScrollArea
    public Transform mainJoint_T;
    ScrollArea scrollArea;
    public Transform scrollAreaContainer_T;
    public Transform scrollContent_T;
    public Transform scrollContentLayer1_T;
    public Transform scrollContentLayer2_T;
    public Transform scrollContentLayer3_T;

    float lastY = 0;
    public float layer1Different = 0;
    public float layer2Different = 0;
    public float layer3Different = 0;
    public void Setup(
        OutlookPosition position,
        Action<int, OutlookPosition> onOutlookChanged,
        Action<int> onUnlockItem,
        Action<int> onApplyItem,
        Action<int> onRemoveItem
    ) {
        this.position = position;
        this.onOutlookChanged = onOutlookChanged;
        this.onUnlockItem = onUnlockItem;
        this.onApplyItem = onApplyItem;
        this.onRemoveItem = onRemoveItem;

        // 1. header
        SetUserInfoPanel();

        // 2. outlook detail
        
        SetOutlookDetail(position);

        // 4. outlook grid
        SetOutlookGrid(position);

        // 5. cells
        SetScrollArea();
    }


    void SetScrollArea() {
        // Any previous scroll area is destroyed, so repeated calls from ChangePosition never stack
        // viewports. Scrolling is vertical only, with the viewport panelWidth by panelHeight.
        if(scrollArea != null) { DestroyObject(scrollArea.gameObject); }
        scrollArea = ScrollArea.Create(scrollAreaContainer_T, new Vector2(panelWidth, panelHeight), new Vector2(panelWidth, scrollContentHeight), OnScrollUpdate);
        scrollArea.scrollX = false;
        scrollArea.scrollY = true;
        scrollArea.scrollArea_Button.order = 10;

        // The layers are put back under the scrolling content at zero offset. This clears any
        // pinning to mainJoint_T left by OnScrollUpdate before the new grid is shown.
        scrollContentLayer1_T.parent = scrollContent_T;
        scrollContentLayer2_T.parent = scrollContent_T;
        scrollContentLayer3_T.parent = scrollContent_T;
        
        scrollContent_T.localPosition = Vector3.zero;
        scrollContentLayer1_T.localPosition = Vector3.zero;
        scrollContentLayer2_T.localPosition = Vector3.zero;
        scrollContentLayer3_T.localPosition = Vector3.zero;
    }

    public void SetUserInfoPanel() {
        if(userInfoPanel != null) {
            var tempPanel = userInfoPanel;
            // The outgoing panel is detached before its walk-out animation, so the new panel
            // created under the same container is not disturbed while the old one fades away.
            tempPanel.transform.parent = null;
            tempPanel.WalkOut(()=> {
                DestroyObject(tempPanel.gameObject);
            }, 0.3f);
        }

        userInfoPanel = UIUserInfoPanel.Create(userInfoPanelContainer_T);
        userInfoPanel.WalkIn(()=> {}, 0.3f);

    }
    public void SetOutlookDetail(OutlookPosition position) {
        if(currentOutlookDetail != null) {
            var tempPanel = currentOutlookDetail;
            tempPanel.transform.parent = null;
            tempPanel.WalkOut(()=> {
                DestroyObject(tempPanel.gameObject);
            }, 0.3f);
        }
        
        // The id stays -1 when nothing is worn at that position, and for any position not listed
        // here, such as NONE; the detail is still created with that id. For accessories, only the
        // first worn accessory is shown.
        int outlookId = -1;
        switch(position) {
            case OutlookPosition.UPPER:
            if(Game.runtimeData.user.currentCharacter.outlookSet.upper != null) {
                outlookId = Game.runtimeData.user.currentCharacter.outlookSet.upper.id;
            }
            break;
            case OutlookPosition.LOWER:
            if(Game.runtimeData.user.currentCharacter.outlookSet.lower != null) { 
                outlookId = Game.runtimeData.user.currentCharacter.outlookSet.lower.id;
            }
            break;
            case OutlookPosition.EFFECT:
            if(Game.runtimeData.user.currentCharacter.outlookSet.effect != null) {
                outlookId = Game.runtimeData.user.currentCharacter.outlookSet.effect.id;
            }
            break;
            case OutlookPosition.ACCESSORIE:
            if(Game.runtimeData.user.currentCharacter.outlookSet.haveAccessories) { 
                outlookId = Game.runtimeData.user.currentCharacter.outlookSet.accessories.First().id;
            }
            break;
        }
        currentOutlookDetail = Outlook_Preview_OutlookDetail.Create(this, outlookId);
        currentOutlookDetail.WalkIn(()=> {}, 0.4f);
    }

    public void SetOutlookDetail(int id) {
        if(currentOutlookDetail != null) {
            var tempPanel = currentOutlookDetail;
            tempPanel.transform.parent = null;
            tempPanel.WalkOut(()=> {
                DestroyObject(tempPanel.gameObject);
            }, 0.3f);
        }

        // When the id is not found in outlookDb, the old detail is still walked out but no new one
        // is created.
        if(Game.runtimeData.outlookDb.ContainsKey(id)) {
            currentOutlookDetail = Outlook_Preview_OutlookDetail.Create(this, id);
            currentOutlookDetail.WalkIn(()=> {}, 0.4f);
        }
    }

    public void SetOutlookGrid(OutlookPosition position) {
        if(currentOutlookGrid != null) {
            var tempPanel = currentOutlookGrid;
            tempPanel.transform.parent = null;
            tempPanel.WalkOut(()=> {
                DestroyObject(tempPanel.gameObject);
            }, 0.3f);
        }

        currentOutlookGrid = Outlook_Preview_OutlookGird.Create(this, position);
        currentOutlookGrid.WalkIn(()=> {}, 0.5f);

        if(currentOutlookGridHeader != null) {
            var tempPanel = currentOutlookGridHeader;
            tempPanel.transform.parent = null;
            tempPanel.WalkOut(()=> {
                DestroyObject(tempPanel.gameObject);
            }, 0.3f);
        }
        // The header walks in at 0.45, between the detail at 0.4 and the grid at 0.5, so the parts
        // appear in sequence.
        currentOutlookGridHeader = Outlook_Preview_OutlookGirdHeader.Create(this, position);
        currentOutlookGridHeader.WalkIn(()=> {}, 0.45f);
    }

    public void OnOutlookChanged(int outlookId, OutlookPosition position) {
        // The detail switches to the picked outlook first, then the view's callback receives the
        // id and position.
        SetOutlookDetail(outlookId);
        onOutlookChanged(outlookId, position);
    }

    public override void OnButtonTap (Button button){
        if(currentOutlookDetail != null) {
            currentOutlookDetail.OnButtonTap(button);
        }
        if(currentOutlookGrid != null) {
            currentOutlookGrid.OnButtonTap(button);
        }
        // userInfoPanel is used without a null check, so Setup must have run before taps arrive.
        userInfoPanel.OnButtonTap(button);
        base.OnButtonTap(button);
    }

    /// <summary>
    /// Each sub-panel plays WalkInBack over the same duration, then the base walk-out runs and
    /// receives onComplete.
    /// </summary>
    public override void WalkOut(Action onComplete, float time) {
        if(userInfoPanel != null) {
            userInfoPanel.WalkInBack(()=> {}, time);
        }

        if(currentOutlookDetail != null) {
            currentOutlookDetail.WalkInBack(()=> {
                
            }, time);
        }

        if(currentOutlookGrid != null) {
            currentOutlookGrid.WalkInBack(()=> {}, time);
        }

        if(currentOutlookGridHeader != null) {
            currentOutlookGridHeader.WalkInBack(()=> {}, time);
        }
        base.WalkOut(onComplete, time);
    }

    void OnScrollUpdate(Vector2 offsetVect) {
        // Turns the normalized scroll offset into a whole-number content y. For example, a height
        // of 2000 at offset 0.25 gives -500. A value smaller than the previous one counts as
        // moving up.
        float diffY = Mathf.FloorToInt(- scrollContentHeight * offsetVect.y);
        bool flagMoveUp = lastY > diffY;
        bool flagMoveDown = lastY < diffY;

        // calculate local position
        layer1Different = Mathf.RoundToInt((mainJoint_T.position - scrollContentLayer1_T.position).y / scrollContentLayer1_T.lossyScale.y);
        layer2Different = Mathf.RoundToInt((mainJoint_T.position - scrollContentLayer2_T.position).y / scrollContentLayer1_T.lossyScale.y);
        layer3Different = Mathf.RoundToInt((mainJoint_T.position - scrollContentLayer3_T.position).y / scrollContentLayer1_T.lossyScale.y);

        // 主体移动
        scrollContent_T.localPosition = new Vector3(0, lastY, 0);

        if(flagMoveUp) { // 上滑
            // Once layer1 reaches mainJoint_T it is pinned there at zero. Layer2 goes back to the
            // content while layer3 is still below the joint, and is pinned only when layer3 is not
            // below and layer2 itself is below. Re-parenting through Transform.parent keeps a
            // layer's world position, so released layers do not jump.
            if(layer1Different >= 0) {
                scrollContentLayer1_T.parent = mainJoint_T;
                scrollContentLayer1_T.localPosition = new Vector3(0, 0, 0);
                if(layer3Different > 0) {
                    scrollContentLayer2_T.parent = scrollContent_T;
                } else {
                    if(layer2Different > 0) {
                        scrollContentLayer2_T.parent = mainJoint_T;
                        scrollContentLayer2_T.localPosition = new Vector3(0, 0, 0);
                    }
                }

            } else if(layer3Different > - (scrollContentHeight - panelHeight)) {
                scrollContentLayer1_T.parent = scrollContent_T;
                scrollContentLayer2_T.parent = scrollContent_T;   
            }
 
        }
        else if(flagMoveDown) { // 下滑
            // While scrolling down, layer1 is pinned 80 above the joint once it is 80 or more
            // above it. Otherwise it is pinned at zero if layer3 is at or below the joint, and
            // released in any other case.
            if(layer1Different <= -80) {
                scrollContentLayer1_T.parent = mainJoint_T;
                scrollContentLayer1_T.localPosition = new Vector3(0, 80, 0); 
            } else {
                if(layer3Different >= 0) {
                    scrollContentLayer1_T.parent = mainJoint_T;
                    scrollContentLayer1_T.localPosition = new Vector3(0, 0, 0);
                } else {
                    scrollContentLayer1_T.parent = scrollContent_T;
                }
            }

            // Layer2 follows the same rule with a 90 offset, but is pinned at zero only when
            // layer3 is at or below the joint and layer2 is at or above it.
            if(layer2Different <= -90) {
                scrollContentLayer2_T.parent = mainJoint_T;
                scrollContentLayer2_T.localPosition = new Vector3(0, 90, 0);
            } else {
                if(layer3Different >= 0 && layer2Different <= 0) {
                    scrollContentLayer2_T.parent = mainJoint_T;
                    scrollContentLayer2_T.localPosition = new Vector3(0, 0, 0);
                }
                else {
                    scrollContentLayer2_T.parent = scrollContent_T;   
                }
            }
        }

        // Layer3 is always returned to the scrolling content, whatever branch ran above.
        scrollContentLayer3_T.parent = scrollContent_T;

        lastY = diffY;
    }


    public override void OnButtonEvent (Button button, ButtonEventId buttonEventId, TouchEvent touchEvent){
        if(scrollArea != null) {
            scrollArea.OnButtonEvent(button, buttonEventId, touchEvent);
        }
    }


    /// <summary>
    /// Detail, grid and grid header are refreshed in place without null checks, so Setup must have
    /// created them first.
    /// </summary>
    public void Refresh() {
        currentOutlookDetail.Refresh();
        currentOutlookGrid.RefreshGrid();
        currentOutlookGridHeader.Refresh();
    }

    /// <summary>
    /// The user info panel is kept; only the position-dependent parts are rebuilt, and the scroll
    /// area comes last so it measures the new grid.
    /// </summary>
    public void ChangePosition(OutlookPosition position) {
        this.position = position;
        SetOutlookDetail(position);
        SetOutlookGrid(position);
        SetScrollArea();
    }
}
