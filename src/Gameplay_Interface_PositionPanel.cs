/*
 * Shows the local player's rank as a badge prefab and swaps it whenever the rank from
 * physicsControl changes. Refresh is polled each frame and does nothing until the player is on the
 * track. On each change, the old badge walks out and is destroyed, and the prefab for the new rank
 * is instantiated and walked in.
 */
using UnityEngine;
using System;

public class Gameplay_Interface_PositionPanel : UIComponent {
    public Gameplay_Interface gameplayInterface;

    public Transform MainJoint_T;

    public GameObject[] positionPrefabs;
    [HideInInspector]public Gameplay_Interface_PositionObject currentPosition_PO;

    /// <summary>
    /// -1 never matches a real rank, so the first on-track Refresh always creates a badge.
    /// </summary>
    private int currentRank = -1;

	public static Gameplay_Interface_PositionPanel Create(Gameplay_Interface gameplayInterface){
        var gameplay_Interface_Position_Panel = UIComponentPool.Load<Gameplay_Interface_PositionPanel>(PrefabID.Gameplay_Interface_PositionPanel_Prefab, gameplayInterface.mainJoint_T);
        gameplay_Interface_Position_Panel.gameplayInterface = gameplayInterface;

        gameplay_Interface_Position_Panel.Setup();

        return gameplay_Interface_Position_Panel;
    }

    private void Setup(){
        this.localX = 0;
        this.localY = 0;
    }

    private void OnPositionChange(int position){
        // Ranks past fourth reuse the last prefab, so positionPrefabs needs at least four entries.
        position = Mathf.Clamp(position, 0, 3);
      
        if(currentPosition_PO != null){
            this.currentPosition_PO.WalkOut(delegate(){}, 0.3f);
            // The badge is destroyed after 0.4 seconds, just after its 0.3-second walk-out ends.
            UnityEngine.Object.DestroyObject(this.currentPosition_PO.gameObject, 0.4f);
            this.currentPosition_PO = null;
        }

        this.currentPosition_PO = Common.InstantiateAt<Gameplay_Interface_PositionObject>(this.positionPrefabs[position], this.MainJoint_T);
        this.currentPosition_PO.WalkIn(null, 0.2f);
    }

    public void Refresh(){
        // if player is not on track return
        if(!this.gameplayInterface.myPlayerControl.player.isOnTrack) return;

        // physicsControl.rank starts at 1; subtracting 1 gives the prefab index, so rank 1 maps to
        // 0.
        int rank = this.gameplayInterface.myPlayerControl.physicsControl.rank - 1;

        // currentRank stores the unclamped value, so moving from fifth to sixth still swaps in a
        // fresh copy of the same badge.
        if(rank != this.currentRank){
            this.OnPositionChange(rank);
            this.currentRank = rank;
        }
    }
}
