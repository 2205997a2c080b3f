/*
 * Shows the race mini map: a horizontal track where each player's locator sits by progress along
 * the stage, plus an elapsed-time label. Create loads the panel and sets it up hidden, with one
 * locator per match player keyed by searchKey. Refresh, polled each frame, slides the panel in
 * once the local player is on the track, then moves every locator and updates the timer. AddEvent
 * forwards events to one player's locator and drops it from the dictionary on END_GAME, after
 * which Refresh no longer moves it.
 */
using System.Collections.Generic;
using UnityEngine;

public class Gameplay_Interface_MiniMapPanel : UIComponent {
    [HideInInspector]public Gameplay_Interface gameplayInterface;

    public Transform mainJoint_T;

    public Transform locationJoint_T;
    public tk2dSprite myLocator;

    public Transform timerJoint_T;
    private Label _timerLabel;


    public GameObject locator_Prefab;
    private Dictionary<int, Gameplay_Interface_MiniMapPlayerLocator> locators = new Dictionary<int, Gameplay_Interface_MiniMapPlayerLocator>();

    private bool isShown = false;

    public static Gameplay_Interface_MiniMapPanel Create(Gameplay_Interface gameplayInterface){
        var gameplay_Interface_MiniMapPanel = UIComponentPool.Load<Gameplay_Interface_MiniMapPanel>(PrefabID.Gameplay_Interface_MiniMapPanel_Prefab, gameplayInterface.mainJoint_T);

        gameplay_Interface_MiniMapPanel.gameplayInterface = gameplayInterface;
        gameplay_Interface_MiniMapPanel.Setup();

        return gameplay_Interface_MiniMapPanel;
    }

    /// <summary>
    /// The label is created on first access and reused after that.
    /// </summary>
    private Label timerLabel {
        get {
            if (_timerLabel == null) {
                _timerLabel = AddLabel (timerJoint_T).SetColor(new Color(1, 1, 1, 1)).SetSize(6.5f).SetTextAnchor(TextAnchor.UpperRight).SetBorder(true, new Color(0, 0, 0)).SetBold(true);
            }
            return _timerLabel;
        }
    }

    private void Setup(){
       this.localY = 0;
       this.localX = gameplayInterface.canvasWidth/2 - 370;

        // The panel stays hidden until the local player first reaches the track.
        ForceOut();

        foreach(var player in Data.Match.GetCurrentMatch().players){
            var locator = Common.InstantiateAt<Gameplay_Interface_MiniMapPlayerLocator>(this.locator_Prefab, this.locationJoint_T);
            locator.Setup(player);
            // Dictionary.Add throws if two players share a searchKey.
            locators.Add(player.searchKey, locator);
        }
    }

    public void Refresh(){
        //first show
        if(!this.isShown && gameplayInterface.me.isOnTrack){
            this.isShown = true;
            this.WalkIn(delegate(){}, 0.4f);
        }


        //update my location
        float myTrackX_Ratio = gameplayInterface.me.currentTrackX/Game.GetActivity().playgroundControl.stage.trackTotalLength;
        // Progress is mapped onto 0..660 local units, and Mathf.Lerp clamps the ratio. A ratio of
        // 0.25 gives 165, and anything past the end stays at 660.
        myLocator.transform.localPosition = new Vector3(Mathf.Lerp(0, 660, myTrackX_Ratio), 0, 0);

        //update others
        foreach(var kvp in locators){
            var player = Data.Match.GetCurrentMatch().GetPlayerBySearchKey(kvp.Key);

            float trackX_Ratio = player.currentTrackX/Game.GetActivity().playgroundControl.stage.trackTotalLength;
            kvp.Value.localX = Mathf.Lerp(0, 660, trackX_Ratio);

            //location and order
            kvp.Value.UpdatePosition(player);
        }

        if(Data.Match.GetCurrentMatch() != null && Data.Match.GetCurrentMatch().gameStartTime != null){
            var gameTimeSpan = Data.Match.GetCurrentMatch().gameStartTime.GetTimeSpanFromNow();
            // Milliseconds divided by 10 and floored give hundredths of a second; for example, 987
            // ms shows as 98.
            this.timerLabel.SetText(Translate.T("ui.result.timeFormat", "@mins", string.Format("{0:00}", gameTimeSpan.Minutes), "@seconds", string.Format("{0:00}", gameTimeSpan.Seconds), "@milliseconds", string.Format("{0:00}", Mathf.FloorToInt(gameTimeSpan.Milliseconds / 10f)))).Commit();
        }
    }

    public override void OnWalkInOut (float offset)
    {
        // An offset of 0 puts the joint 200 units up, and an offset of 1 brings it to rest at 0.
        this.mainJoint_T.localPosition = new Vector3(0, Easing.EaseInOutCubic(200, 0, offset), 0);
        base.OnWalkInOut (offset);
    }

    public void AddEvent(Data.Player player, MiniMapEvent miniMapEvent){
        if(locators.ContainsKey(player.searchKey)){
            locators[player.searchKey].OnEventUpdate(miniMapEvent);                
            // END_GAME also removes the locator, so later events for this player are ignored and
            // Refresh stops moving it.
            if(miniMapEvent == MiniMapEvent.END_GAME){
                locators[player.searchKey].OnEventUpdate(miniMapEvent);                
                locators.Remove(player.searchKey);
            }
        }
    }
}
