/*
 * Keeps the list of announcer rows at the top right of the HUD. AddEvent either adds a target to
 * the row with the same item guid or creates a new row. Reorder sorts the rows newest first and
 * assigns slots. FixedUpdate expires rows that have gone more than 5 seconds without an update.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class Gameplay_Interface_AnnouncerPanel : UIComponent
{
    public Gameplay_Interface gameplayInterface;

    /// <summary>
    /// Increases with every event, and rows copy its value so they can be sorted by recency.
    /// </summary>
    private int eventCounter = 0;

    public Transform MainJoint_T;

    public GameObject announcerObject_Prefab;

    private List<Gameplay_Interface_AnnouncerObject> announcerObjects = new List<Gameplay_Interface_AnnouncerObject>();

    public static Gameplay_Interface_AnnouncerPanel Create(Gameplay_Interface gameplayInterface)
    {
        Gameplay_Interface_AnnouncerPanel announcePanel = UIComponentPool.Load<Gameplay_Interface_AnnouncerPanel>(PrefabID.Gameplay_Interface_AnnouncerPanel_Prefab, gameplayInterface.mainJoint_T);
        announcePanel.gameplayInterface = gameplayInterface;
        announcePanel.Setup();
        return announcePanel;
    }

    private void Setup()
    {
        this.localY = -15f;
        this.localX = this.gameplayInterface.canvasWidth;
    }

    public void AddEvent(Data.PlayerItemData itemData, Data.Player defenser)
    {
        this.eventCounter++;

        bool founded = false;

        Gameplay_Interface_AnnouncerObject current = null;

        foreach (var item in this.announcerObjects)
        {
            // The loop does not stop at the first match; every row with this guid gets the target.
            if (item.guid == itemData.guid)
            {
                founded = true;
                item.AddTarget(defenser, this.eventCounter);
            }
        }

        if (founded == false)
        {
            current = Common.InstantiateAt<Gameplay_Interface_AnnouncerObject>(this.announcerObject_Prefab, this.MainJoint_T);
            current.Setup(itemData, this.eventCounter);
            current.AddTarget(defenser, this.eventCounter);
            current.WalkIn(null, 0.2f);
            this.announcerObjects.Add(current);
        }

        this.Reorder();

    }

    private void Reorder()
    {
        // Sorts by eventCounter in descending order, so the newest row gets slot 0. A fifth or
        // later row is clamped to slot 3, where it is invisible.
        this.announcerObjects.Sort((Gameplay_Interface_AnnouncerObject x, Gameplay_Interface_AnnouncerObject y) =>
        {
            return y.eventCounter.CompareTo(x.eventCounter);
        });

        for (int index = 0; index < this.announcerObjects.Count; index++)
        {
            this.announcerObjects[index].SetToPosition(index);
        }
    }

    private void FixedUpdate()
    {
        int removeIndex = -1;

        // Keeps the last expired index only, so at most one row is removed per physics step.
        for (int index = 0; index < this.announcerObjects.Count; index++)
        {
            if (this.announcerObjects[index].lastUpdateTime.GetSecondFromNow() > 5f)
            {
                removeIndex = index;
            }
        }

        if (removeIndex >= 0)
        {
            var removeObject = this.announcerObjects[removeIndex];
            removeObject.WalkOut(()=> { GameObject.Destroy(removeObject.gameObject); }, 0.2f);
            // The row leaves the list immediately, while its walk-out and destruction run over the
            // next 0.2 seconds.
            this.announcerObjects.RemoveAt(removeIndex);

            this.Reorder();
        }

    }
}
