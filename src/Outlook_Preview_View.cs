/*
 * Drives the outlook preview screen. OnPreLoading reads the start position from the view data and
 * builds the selection and position panels. It places the position panel and the model platform in
 * the model area left of the 720-wide content, and dresses the model in the current outfit. Panel
 * callbacks then drive sounds, model previews, the coin or diamond unlock dialog and request, and
 * wearing or removing items on the current character. Choosing NONE stores the outfit data for
 * later upload and switches to the home view.
 */
using UnityEngine;
using System;

//================================================================================
public class Outlook_Preview_View: DragView {
    float contentWidth = 720f;
    protected override ViewIndex _GetViewIndex() {
        return ViewIndex.OUTLOOK_PREVIEW;
    }

    public static string DATA_KEY = "OUTLOOK_CHARACTER_DATA";

    // FUNC: Meshs
    InitData initData;
    public Transform outlookSelectionPanelContainer_T;
    Outlook_Preview_SelectionPanel outlookSelectionPanel;

    float modelViewWidth {
        // For example, a canvas 1280 wide leaves 560 for the model, and its centre at 280 is used
        // for the position panel and the platform.
        get { return canvasWidth - contentWidth; }
    }
    float contentHeight { 
        get { return canvasHeight; }
    }

    public Transform outlookPositionPanelContainer_T;
    Outlook_Preview_PositionPanel outlookPositionPanel;

    public Outlook_Preview_PlatformController platformController;

    // FUNC: Events
    public override void OnPreLoading (System.Action onComplete){
        AudioManager.bgm.Play(BgmIds.SHOPPING);

        // The view must be opened with an InitData stored under DATA_KEY; its outlookPosition sets
        // both panels' starting position.
        initData = _viewData.GetParam<InitData>(DATA_KEY);
        outlookSelectionPanel = PrefabLoader.Load<Outlook_Preview_SelectionPanel>(PrefabID.Outlook_Preview_SelectionPanel_Prefab, outlookSelectionPanelContainer_T);
        outlookPositionPanel = Outlook_Preview_PositionPanel.Create(outlookPositionPanelContainer_T, initData.outlookPosition, OnPositionChanged);
        
        outlookSelectionPanel.Setup(
            initData.outlookPosition,
            OnOutlookChanged,
            OnUnlockItem,
            OnApplyItem,
            OnRemoveItem
        );

        // WalkIn
        outlookSelectionPanel.WalkIn(null, 0.2f);
        
        outlookPositionPanelContainer_T.localPosition = new Vector3(modelViewWidth / 2, 80, 0);
        outlookPositionPanel.WalkIn(null, 0.2f);
        
        

        // SetModel
        platformController.localX = modelViewWidth / 2;
        platformController.localY = 400;
        platformController.Setup();
        platformController.Refresh(Game.runtimeData.user.currentCharacter.outlookSet);

        base.OnPreLoading(onComplete);
    }

    // CALLBACK
    private void OnPositionChanged(OutlookPosition position) {
        if(position == OutlookPosition.NONE) {
            AudioManager.sfx.Play(SfxIds.UI_TAP_BACK); //back
            // Stores an empty string when the outfit is already in sync with the server, and
            // otherwise the user's outfit string, then saves it before leaving.
            PPs.baseData.pendingUpdate_Outlooks = Game.runtimeData.user.isOutlookSyncWithServer ? string.Empty : Game.runtimeData.user.outlooksString;
            PPs.SaveBaseData();
            ViewController.SwitchView(ViewIndex.HOME);
            return;
        } else {
            AudioManager.sfx.Play(SfxIds.UI_TAP);
            platformController.Refresh(Game.runtimeData.user.currentCharacter.outlookSet);
            outlookSelectionPanel.ChangePosition(position);
        }
    }

    public override bool ShouldWalkOut () {
        outlookSelectionPanel.WalkOut(()=> {}, 0.3f);
        outlookPositionPanel.WalkOut(()=> {}, 0.3f);
        return base.ShouldWalkOut();
    }

    public override void OnButtonEvent (Button button, ButtonEventId buttonEventId, TouchEvent touchEvent){
        if(outlookSelectionPanel != null) {
            outlookSelectionPanel.OnButtonEvent(button, buttonEventId, touchEvent);
        }
        base.OnButtonEvent(button, buttonEventId, touchEvent);
    }

    public override void OnButtonTap (Button button){
        if(outlookSelectionPanel != null) {
            outlookSelectionPanel.OnButtonTap(button);
        }
        
        if(outlookPositionPanel != null) {
            outlookPositionPanel.OnButtonTap(button);
        }
        
        base.OnButtonTap(button);
    }

    void OnOutlookChanged(int outlookId, OutlookPosition position) {
        AudioManager.sfx.Play(SfxIds.UI_TAP_LIGHT);
        // The outfit is rebuilt from its string form into a new character. The tapped outlook is
        // added only to that copy, so the model previews it without the user's own set being
        // passed to AddOutlook.
        Data.Character tempChar = new Data.Character(Game.runtimeData.user.currentCharacter.characterId);
        tempChar.outlookSet = new Data.OutlookSet(Game.runtimeData.user.currentCharacter.outlookSet.ToString());
        tempChar.outlookSet.AddOutlook(outlookId);

        platformController.Refresh(tempChar.outlookSet);
    }


    public override void OnDragAreaUpdate (float x, float y){
        // Only the horizontal drag is used, to move the model platform; y is ignored.
        platformController.OnDrag(x);
    }

    ////=============================================================
    void OnUnlockItem (int outlookId){
        OutlookData.PartsData outlook = Game.runtimeData.outlookDb[outlookId];
        // A buy type other than COIN is treated as a diamond purchase.
        if(outlook.buyType == BuyType.COIN) {
            OnUnlockItemByCoin(outlook);
        } else {
            OnUnlockItemByDiamond(outlook);
        }
    }

    void OnUnlockItemByCoin (OutlookData.PartsData outlook){
        // The confirm dialog is built inside the first callback given to CoinRequire; the second
        // callback does nothing. Only the dialog's action button sends the unlock request.
        Game.runtimeData.user.CoinRequire(outlook.cost, ()=> {
			DialogSetting dialogSetting = new DialogSetting();
	        dialogSetting.SetTitle("@dialog.outlook.unlock.title");
	        dialogSetting.SetSubTitle(string.Format("@dialog.outlook.unlock.description.coin#@outlookName#{0}#@coin#{1}#", outlook.name, Common.NumberText(outlook.cost)));
	        dialogSetting.SetCancelButton(()=> {});
	        dialogSetting.SetDialogIcon("UI_Icon_Unlock", 1, 35);
	        dialogSetting.AddButton("@dialog.outlook.unlock.action", ()=> {
	            CallUnlockAPI(outlook);
	        });
            DialogController.Show(dialogSetting);
        }, ()=> {});
    }

    void OnUnlockItemByDiamond (OutlookData.PartsData outlook){
        Game.runtimeData.user.DiamondRequire(outlook.cost, ()=> {
        DialogSetting dialogSetting = new DialogSetting();
        dialogSetting.SetTitle("@dialog.outlook.unlock.title");
        dialogSetting.SetSubTitle(string.Format("@dialog.outlook.unlock.description.diamond#@outlookName#{0}#@diamond#{1}#", outlook.name, Common.NumberText(outlook.cost)));
        dialogSetting.SetCancelButton(()=> {});
        dialogSetting.SetDialogIcon("UI_Icon_Unlock", 1, 35);
        dialogSetting.AddButton("@dialog.outlook.unlock.action", ()=> {
            CallUnlockAPI(outlook);
            });
            DialogController.Show(dialogSetting);
        }, ()=> {});
    }


    void CallUnlockAPI (OutlookData.PartsData outlook){
        // The pending outfit data is saved before the request, as on the return to home. On
        // success the matching coin or diamond sound plays and the item is put on at once through
        // OnApplyItem.
        PPs.baseData.pendingUpdate_Outlooks = Game.runtimeData.user.isOutlookSyncWithServer ? string.Empty : Game.runtimeData.user.outlooksString;
        PPs.SaveBaseData();
        API.User.OutlookUnlock request = new API.User.OutlookUnlock(outlook.id, ()=> {
            AudioManager.sfx.Play(outlook.buyType == BuyType.COIN ? SfxIds.UI_BTN_UNLOCK_BY_COIN: SfxIds.UI_BTN_UNLOCK_BY_DIAMOND);
            OnApplyItem(outlook.id);
            });
        request.Request(true);
    }

    void OnApplyItem (int outlookId){
        // Does nothing if the character already wears this outlook. Otherwise it adds it to the
        // live outfit, then refreshes the panel and the model.
        if(!Game.runtimeData.user.currentCharacter.IsUsingOutlook(outlookId)) {
            // 穿上该服装
            AudioManager.sfx.Play(SfxIds.UI_OUTLOOK_WEAR);
            Game.runtimeData.user.currentCharacter.outlookSet.AddOutlook(outlookId);
            outlookSelectionPanel.Refresh();
            platformController.Refresh(Game.runtimeData.user.currentCharacter.outlookSet);
        }
    }

    void OnRemoveItem (int outlookId){
        AudioManager.sfx.Play(SfxIds.UI_OUTLOOK_UNWEAR);
        // 脱下某个装扮        
        Game.runtimeData.user.currentCharacter.outlookSet.RemoveAccessorie(outlookId);
        outlookSelectionPanel.Refresh();
        platformController.Refresh(Game.runtimeData.user.currentCharacter.outlookSet);
    }

    public class InitData {
        public OutlookPosition outlookPosition;
    }
}
