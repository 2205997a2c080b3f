/*
 * Builds the scrolling list of home feature buttons and reports which feature was tapped. Setup
 * creates the ListArea with a fixed set of features in a fixed order, taking badge counts from the
 * runtime data at that moment. Refresh re-runs Reset on each item that has a list object.
 * walkInOut moves the panel and fades each button together.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Home_NavigationPanel : UIComponent
{
	public Transform mainJoint_T;

	float height = 200;

	ListArea listArea;
	System.Action<Home_FeatureButton_ListData.Type> onItemSelected;
	
	List<Home_FeatureButton_ListData> itemListDatas;

	public void Setup (float width, System.Action<Home_FeatureButton_ListData.Type> onItemSelected)
	{
		this.onItemSelected = onItemSelected;

		ListArea.Setting setting = new ListArea.Setting ();
		setting.canvasSize = new Vector2 (width, height);
		setting.padding = new RectOffset (0, 0, 0, 0);
		setting.itemPrefabId = PrefabID.Home_FeatureButton_ListObject_Prefab;
		setting.onListItemTapped = OnListItemTapped;
		setting.sortingOrder = 50;
		listArea = ListArea.Create (setting, mainJoint_T);

		itemListDatas = new List<Home_FeatureButton_ListData> ();
		// Every item is given index 0, so OnListItemTapped finds the type by the index that
		// ListArea reports. The badges show talent points left, friend requests and unclaimed
		// achievements.
		itemListDatas.Add (new Home_FeatureButton_ListData (0, Home_FeatureButton_ListData.Type.CHARACTER, 0));
		itemListDatas.Add (new Home_FeatureButton_ListData (0, Home_FeatureButton_ListData.Type.OUTLOOK, 0));
		itemListDatas.Add (new Home_FeatureButton_ListData (0, Home_FeatureButton_ListData.Type.TALENT, Game.runtimeData.user.userTalentManager.pointsLeft));
		itemListDatas.Add (new Home_FeatureButton_ListData (0, Home_FeatureButton_ListData.Type.ITEM, 0));
		itemListDatas.Add (new Home_FeatureButton_ListData (0, Home_FeatureButton_ListData.Type.FAIRY, 0));
		itemListDatas.Add (new Home_FeatureButton_ListData (0, Home_FeatureButton_ListData.Type.SOCIAL, Game.runtimeData.friendRequests.Count));
		itemListDatas.Add (new Home_FeatureButton_ListData (0, Home_FeatureButton_ListData.Type.ACHIEVEMENT, Game.runtimeData.user.unclaimedAchievement));


		listArea.Build (itemListDatas.ToArray ());
		this.walkInOut = 0;
	}

	public void Refresh ()
	{
		// Badge counts were fixed in the data at Setup, so this redraws titles and icons, such as
		// the character icon, but leaves badges at their Setup values.
		foreach (Home_FeatureButton_ListData data in itemListDatas) {
			if (data.listObject != null) {
				data.listObject.Reset ();
			}
		}
	}
	


	void OnListItemTapped (int index, ListAreaItemData listItemData, ListAreaItemObject listItemObject)
	{
		onItemSelected (itemListDatas [index].type);
	}

	public override void OnButtonEvent (Button button, ButtonEventId buttonEventId, TouchEvent touchEvent)
	{

		// The list gets the event before the base handler.
		if (listArea != null) {
			listArea.OnButtonEvent (button, buttonEventId, touchEvent);
		}
		base.OnButtonEvent (button, buttonEventId, touchEvent);
	}

	public float walkInOut {
		set {
			// A value of 0 puts the joint at y 0 and a value of 1 at y equal to height, which is
			// 200. Items without a list object are skipped.
			mainJoint_T.transform.localPosition = new Vector3(0,Mathf.Lerp(0,height,value),0);

			for (int i = 0; i < itemListDatas.Count; i++) {
				if (itemListDatas [i].listObject != null) {
						Home_FeatureButton_ListObject obj = (Home_FeatureButton_ListObject)itemListDatas [i].listObject;
						obj.walkInOut = value;
				}
			}
		}
	}
}
