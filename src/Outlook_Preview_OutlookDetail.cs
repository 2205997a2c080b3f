/*
 * Shows the detail card for one outlook part inside a selection panel: its icon, name, level
 * requirement, description, price or status, and a single action button. Create looks the id up in
 * Game.runtimeData.outlookDb, and an id that isn't there leaves the card in an empty state.
 * SetupUIs and SetupTexts branch on the same ladder of states (in use, owned, unlockable at the
 * user's level, blocked by level, unavailable) to pick text, sprites and which container shows.
 * OnButtonTap acts on that ladder by calling the parent panel's remove, apply or unlock handler.
 * The walk methods slide mainJoint_T sideways while OnWalkInOut fades everything.
 */
using UnityEngine;
using System;
using Data;


public class Outlook_Preview_OutlookDetail : UIComponent
{

    Outlook_Preview_SelectionPanel parentPanel;

    OutlookData.PartsData currentOutlookData;

    public Transform mainJoint_T;

    public Transform titleLabelContainer_T;
    Label titleLabel;

    public Transform subTitleLabelContainer_T;
    Label subTitleLabel;

    /// <summary>
    /// These are the base text colours; OnWalkInOut multiplies them by a white colour whose alpha
    /// is the fade offset.
    /// </summary>
    Color mainColor = Common.HexToColor("#645645");
    Color subColor = Common.HexToColor("#837058");

    public Transform detailLabelContainer_T;
    Label detailLabel;

    public Transform priceLabelContainer_T;
    Label priceLabel;

    public Transform statusLabelContainer_T;
    Label statusLabel;

    OutlookIcon outlookIcon;
    public Transform outlookIconContainer_T;

    public tk2dSprite priceIcon;

    public Transform actionButtonJoint_T;
    GrowButton _actionButton;

    public Transform pricingContainer_T;
    public Transform statusContainer_T;
    public tk2dSprite statusIcon;

    public static Outlook_Preview_OutlookDetail Create(Outlook_Preview_SelectionPanel parentPanel, int outlookId)
    {
        var outlookDetail = PrefabLoader.Load<Outlook_Preview_OutlookDetail>(
        PrefabID.Outlook_Preview_OutlookDetail_Prefab,
        parentPanel.outlookDetailContainer_T);

        outlookDetail.parentPanel = parentPanel;
        // A missing id gives null data rather than an exception, and isOutlook turns that into the
        // empty-card state.
        outlookDetail.currentOutlookData = (Game.runtimeData.outlookDb.ContainsKey(outlookId) ? Game.runtimeData.outlookDb[outlookId] : null);

        outlookDetail.Setup();

        return outlookDetail;
    }

    bool isOutlook
    {
        get
        {
            return currentOutlookData != null;
        }
    }

    GrowButton actionButton
    {
        get
        {
            // The button is built on first read, so any access creates it, including the null
            // check in OnWalkInOut. Size, anchor and draw order are fixed here, while text and
            // sprites are set for each state in SetupUIs.
            if (_actionButton == null)
            {
                _actionButton = GrowButton.Create(actionButtonJoint_T)
                    .SetSize(250f, 70f)
                    .SetTextSize(7.5f)
                    .SetAnchor(AnchorIds.BOTTOM_RIGHT)
                    .SetDrawOrder(5, DrawLayerIds.DEFAULT);
                _actionButton.order = 10;
            }

            return _actionButton;
        }
    }

    void Setup()
    {
        // The UIs and texts must be built before OnWalkInOut, which reads outlookIcon and every
        // label. The joint is then parked 720 to the right and faded to zero, which matches the
        // start of WalkIn.
        this.SetupUIs();
        this.SetupTexts();

        this.mainJoint_T.localPosition = new Vector3(720f, 0f, 0f);
        this.OnWalkInOut(0f);
    }

    public override void OnButtonTap(Button button)
    {
        // With no data the tap is dropped before base.OnButtonTap runs.
        if(isOutlook == false){
            return;
        }

        if(button == this.actionButton){                
            // While a part is in use, only an accessory can be removed; tapping any other in-use
            // part does nothing here.
            if(Game.runtimeData.user.currentCharacter.IsUsingOutlook(currentOutlookData.id))
            {
                if(currentOutlookData.position == OutlookPosition.ACCESSORIE){
                    parentPanel.onRemoveItem(currentOutlookData.id);
                }
            }
            else if(Game.runtimeData.user.HaveOutlooks(currentOutlookData.id))
            {
                parentPanel.onApplyItem(currentOutlookData.id);
            }
            else
            {
                // Unlocking needs both canUnlock and a high enough user level. The tap sound plays
                // only on that path; otherwise the blocked sound plays.
                if(currentOutlookData.canUnlock && Game.runtimeData.user.IsEnoughLevelForOutlook(currentOutlookData.id))
                {
                    AudioManager.sfx.Play(SfxIds.UI_TAP);
                    parentPanel.onUnlockItem(currentOutlookData.id);
                }
                else
                {
                    if(Game.runtimeData.user.currentCharacter.IsUsingOutlook(currentOutlookData.id) == false)
                    {
                        AudioManager.sfx.Play(SfxIds.UI_TAP_BLOCK);
                    }
                }
            }
        }

        base.OnButtonTap(button);
    }

    /// <summary>
    /// Re-runs both setup passes after ownership or usage changes. Controls are created once, and
    /// only their content is redone.
    /// </summary>
    public void Refresh()
    {
        SetupUIs();
        SetupTexts();
    }

    void SetupUIs()
    {
        // The icon is created once and reused. It gets -1 as its id when there is no data.
        if(outlookIcon == null){
            outlookIcon = OutlookIcon.Create(outlookIconContainer_T, 1f);
        }
        outlookIcon.Setup(OutlookIcon.Type.BUTTON, isOutlook ? currentOutlookData.id : -1);
        outlookIcon.isEnable = false;

        if(isOutlook){
            priceIcon.SetSprite(currentOutlookData.buyType == BuyType.COIN ? "UI_CoinSmall" : "UI_DiamondSmall");

            // The price row shows only for a part that is unlockable but not owned. Every other
            // state shows the status icon instead: used, owned, event or blocked.
            if(Game.runtimeData.user.currentCharacter.IsUsingOutlook(currentOutlookData.id))
            {
                if(currentOutlookData.position == OutlookPosition.ACCESSORIE)
                {
                    // In-use accessories offer removal. Other in-use parts get a brown button with
                    // the same normal and hover sprite, and OnButtonTap ignores it.
                    actionButton.SetText("@ui.outlook.remove", new Color(0.3f, 0.2f, 0.0f))
                        .SetBackgroundSprite("GrowButton_Yellow", "GrowButton_YellowHover")
                        .Commit();
                }
                else
                {
                    actionButton.SetText("@ui.outlook.inuse", subColor)
                        .SetBackgroundSprite("GrowButton_Brown", "GrowButton_Brown")
                        .Commit();
                }

                pricingContainer_T.gameObject.SetActive(false);
                statusContainer_T.gameObject.SetActive(true);
                statusIcon.SetSprite("outlookIconUsed");
            }else{
                if(Game.runtimeData.user.HaveOutlooks(currentOutlookData.id))
                {
                    actionButton.SetText("@ui.outlook.use", new Color(0.3f, 0.2f, 0.0f))
                        .SetBackgroundSprite("GrowButton_Yellow", "GrowButton_YellowHover")
                        .Commit();
                    
                    pricingContainer_T.gameObject.SetActive(false);
                    statusContainer_T.gameObject.SetActive(true);
                    statusIcon.SetSprite("outlookIconOwned");
                }else{
                    if(currentOutlookData.canUnlock){
                        if(Game.runtimeData.user.IsEnoughLevelForOutlook(currentOutlookData.id)){
                            actionButton.SetText("@ui.outlook.unlock", new Color(0.3f, 0.2f, 0.0f))
                                .SetBackgroundSprite("GrowButton_Yellow", "GrowButton_YellowHover")
                                .Commit();
                        }else{
                            // A part blocked by level still shows its price, but the button is
                            // red-brown and a tap plays the blocked sound.
                            actionButton.SetText("@ui.outlook.detail.blocked.level", Common.HexToColor("#c17474"))
                                .SetBackgroundSprite("GrowButton_RedBrown", "GrowButton_RedBrown")
                                .Commit();
                        }
                        pricingContainer_T.gameObject.SetActive(true);
                        statusContainer_T.gameObject.SetActive(false);
                    }else{
                        actionButton.SetText("@ui.outlook.detail.blocked.unavailable", Common.HexToColor("#c17474"))
                            .SetBackgroundSprite("GrowButton_RedBrown", "GrowButton_RedBrown")
                            .Commit();
                        pricingContainer_T.gameObject.SetActive(false);
                        statusContainer_T.gameObject.SetActive(true);
                        if(currentOutlookData.isEventOutlook){
                            statusIcon.SetSprite("outlookIconEvent");
                        }else{
                            statusIcon.SetSprite("outlookIconBlocked");
                        }
                    }
                }
            }

            actionButtonJoint_T.gameObject.SetActive(true);                
        }else{
            pricingContainer_T.gameObject.SetActive(false);
            
            actionButtonJoint_T.gameObject.SetActive(false);
            statusContainer_T.gameObject.SetActive(false);
        }
    }

    void SetupTexts()
    {
        // Each label is created once with a fixed size, anchor and colour; later calls change only
        // its text.
        if(titleLabel == null){
            titleLabel = Label.Create(titleLabelContainer_T).SetSize(9f).SetTextAnchor(TextAnchor.LowerLeft).SetColor(mainColor);
        }
        if(subTitleLabel == null){
            subTitleLabel = Label.Create(subTitleLabelContainer_T).SetSize(7f).SetTextAnchor(TextAnchor.LowerRight).SetColor(mainColor);
        }        
        if(detailLabel == null){
            detailLabel = Label.Create(detailLabelContainer_T).SetSize(6.5f).SetTextAnchor(TextAnchor.UpperLeft).SetColor(subColor).SetWordWarp(500f).SetDrawOrder(5, DrawLayerIds.DEFAULT);
        }
        if(priceLabel == null){
            priceLabel = Label.Create(priceLabelContainer_T).SetSize(6.5f).SetTextAnchor(TextAnchor.MiddleLeft).SetColor(mainColor);
        }
        if(statusLabel == null){
            statusLabel = Label.Create(statusLabelContainer_T).SetSize(6.5f).SetTextAnchor(TextAnchor.MiddleLeft).SetColor(subColor);
        }

        if(isOutlook){            
            titleLabel.SetText(currentOutlookData.name).Commit();
            // Parameters are carried inside the key between # marks: a minLevelString of "5" gives
            // @ui.outlook.levelrequire#@level#5#.
            subTitleLabel.SetText("@ui.outlook.levelrequire#@level#" + currentOutlookData.minLevelString + "#").Commit();
            detailLabel.SetText(currentOutlookData.description).Commit();
            // The currency follows buyType. COIN picks the coin key and any other buy type picks
            // the diamond key, which matches the price icon in SetupUIs. The cost is formatted by
            // Common.NumberText.
            priceLabel.SetText((currentOutlookData.buyType == BuyType.COIN ? "@ui.outlook.price.coin#@coin#" : "@ui.outlook.price.diamond#@diamond#") + Common.NumberText(currentOutlookData.cost) + "#").Commit();
            
            if(Game.runtimeData.user.currentCharacter.IsUsingOutlook(currentOutlookData.id)){
                statusLabel.SetText("@ui.outlook.detail.status.used").Commit();
            }else{
                if(Game.runtimeData.user.HaveOutlooks(currentOutlookData.id))
                {
                    statusLabel.SetText("@ui.outlook.detail.status.unlocked").Commit();
                }else{
                    // An unlockable part that isn't owned shows no status text, because the price
                    // row replaces the status row in that state.
                    if(currentOutlookData.canUnlock){
                        statusLabel.SetText("").Commit();
                    }else{
                        if(currentOutlookData.isEventOutlook){
                            statusLabel.SetText("@ui.outlook.detail.status.event").Commit();
                        }else{
                            statusLabel.SetText("@ui.outlook.detail.status.unavailable").Commit();
                        }
                    }
                }
            }
        }else{
            titleLabel.SetText("@ui.outlook.detail.empty").Commit();
            detailLabel.SetText("@ui.outlook.detail.empty.description").Commit();
            priceLabel.SetText("").Commit();
            subTitleLabel.SetText("").Commit();
            statusLabel.SetText("").Commit();
        }
    }

    public override void OnWalkInOut(float offset)
    {
        // The linear offset is eased first, so the fade follows the same cubic curve as the
        // slides.
        offset = Easing.EaseInOutCubic(0f, 1f, offset);
        
        spritesAlpha = offset;
        Color spriteColor = new Color(1f, 1f, 1f, offset);
        outlookIcon.color = spriteColor;

        // In Unity, colour times colour multiplies each channel, so each label keeps its RGB and
        // its alpha becomes the base alpha times the offset.
        titleLabel.SetColor(mainColor * spriteColor).Commit();
        subTitleLabel.SetColor(mainColor * spriteColor).Commit();
        detailLabel.SetColor(subColor * spriteColor).Commit();
        priceLabel.SetColor(mainColor * spriteColor).Commit();
        statusLabel.SetColor(subColor * spriteColor).Commit();

        if(actionButton != null){
            actionButton.alpha = offset;            
        }
    }

    public override void WalkIn(Action onComplete, float time)
    {
        // The slide tween has no callback and runs alongside base.WalkIn, which is given
        // onComplete. The joint moves from x 720 to 0.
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
        // Slides left from 0 to -300 while base.WalkOut receives the completion callback.
        Common.iTweenChange(gameObject, time, (Action<float>)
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
        // Slides right from 0 to 500, the opposite way to WalkOut, and passes completion to
        // base.WalkOut.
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
