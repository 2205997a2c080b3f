/// <summary>
/// Member names are resource names under "Prefabs/".
/// </summary>
public enum PrefabID
{
    /// <summary>
    /// Members run in ordinal character order, capitals before underscores, so
    /// ActivityCamera_Prefab precedes Activity_Prefab and ListAreaItemContainer_Prefab precedes
    /// ListArea_Prefab.
    /// </summary>
    Achievement_ListObject_Prefab, ActivityCamera_Prefab, Activity_Prefab, BackButton_Prefab,
    BackgroundController_Prefab, BaseCamera_Prefab, BuyAssetController_Prefab,
    CharacterObject_Prefab, CharacterPlatform_Prefab, DialogController_Prefab,
    DialogTemplate_Prefab, FairyIcon_Prefab, FriendSelection_ListItem_Prefab,
    Gameplay_Interface_AnnouncerPanel_Prefab, Gameplay_Interface_EmotionIcon_Prefab,
    Gameplay_Interface_EmotionPanel_Prefab, Gameplay_Interface_ItemSkillPanel_Prefab,
    Gameplay_Interface_MiniMapPanel_Prefab, Gameplay_Interface_PositionPanel_Prefab,
    Gameplay_Interface_Prefab, GrowButton_Prefab, Home_FeatureButton_ListObject_Prefab,
    /// <summary>
    /// Label.Create passes Label_Prefab with the parent transform to PrefabLoader.Load&lt;Label&gt;
    /// to get each new Label.
    /// </summary>
    Home_HeaderPanel_Prefab, InputManager_Prefab, Label_Prefab, ListAreaItemContainer_Prefab,
    ListArea_Prefab, Lobby_FairyOption_ListObject_Prefab, Matching_NavigationPanel_Prefab,
    MyAssetHeader_Prefab, MyAsset_Prefab, NavigationButton_Prefab, Null_Prefab, OutlookIcon_Prefab,
    OutlookTypeIcon_Prefab, Outlook_Preview_OutlookDetail_Prefab,
    Outlook_Preview_OutlookGirdHeader_Prefab, Outlook_Preview_OutlookGird_Prefab,
    Outlook_Preview_PositionPanel_Prefab, Outlook_Preview_SelectionPanel_Prefab, RankIcon_Prefab,
    Register_SetNamePanel_Prefab, ScrollArea_Prefab, ScrollLoopArea_Prefab, ShopPanel_Prefab,
    ShopProductItem_Prefab, SingleButton_Prefab, Social_Facebook_ListItem_Prefab,
    Social_FriendRequests_ListItem_Prefab, Social_Friends_ListItem_Prefab, TalentIcon_Prefab,
    Talent_DetailPanel_Prefab, Talent_IconConnector_Prefab, Talent_InfoPanel_Prefab,
    Talent_OverviewPanel_Prefab, Talent_SelectionPanel_Prefab, TeamMatchPopUp_Prefab,
    TouchManager_Prefab, UIProgress_Prefab, UIUserInfoPanel_Prefab, UserAvatar_Prefab,
    /// <summary>
    /// Values are implicit, from 0 for Achievement_ListObject_Prefab upward, so adding a member
    /// between others renumbers every later one; a stored number rather than a name would then pick
    /// a different prefab.
    /// </summary>
    ViewHeader_Prefab
}
