/*
 * Builds the achievement list from the production presets and the user's achievement state, and
 * slides the panel in and out. Setup must run before Refresh, because it stores the claim callback
 * and the list settings. Refresh rebuilds the whole list for a view mode. RefreshContent only
 * redraws rows that already have list objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Data;
using UnityEngine;

public class Achievement_ListPanel : UIComponent {
	ListArea listArea;
	List<Achievement_ListData> achievementListDatas;
	public Transform mainJoint_T;
	public tk2dSlicedSprite canvasBreakTop_Sprite;
	public tk2dSlicedSprite canvasBreakBot_Sprite;
	ListArea.Setting listAreaSetting;

	Action<int> onRewardClaim;
	public List<int> addedCollectionAchievement;
	public void Setup(Action<int> onRewardClaim)
	{
		this.onRewardClaim = onRewardClaim;

		// Centers the 1160-wide rows: a canvas 1280 wide gives an x of 60.
		mainJoint_T.localPosition = new Vector3(
			(canvasWidth - 1160f) / 2f,
			-80f,
			0f
			);

		canvasBreakTop_Sprite.transform.localPosition = new Vector3(canvasWidth / 2f, -79f);
		canvasBreakBot_Sprite.transform.localPosition= new Vector3(canvasWidth / 2f, -canvasHeight + 180 - 1);

		// The list fills the canvas minus an 80 strip on top and 180 at the bottom, which matches
		// the two break sprites placed above.
		listAreaSetting = new ListArea.Setting {
			direction = Direction.VERTICAL,
			canvasSize = new Vector2(canvasWidth, canvasHeight - 80 - 180),
			padding = new RectOffset(0, 0, 30, 30),
			itemPrefabId = PrefabID.Achievement_ListObject_Prefab,
			sortingOrder = 200
		};

		// Starts the panel one canvas width off to the left.
		walkInOut = 0f;
	}

	public void Refresh(AchievementViewMode viewMode) {
		if(listArea != null) {
			GameObject.DestroyObject(listArea.gameObject);
		}
		listArea = ListArea.Create(listAreaSetting, mainJoint_T);

		Int32 i = 0;
		achievementListDatas = new List<Achievement_ListData>();
		addedCollectionAchievement = new List<int>();
		// Every preset id must be a key in achievementDict, or the lookup throws.
		RSProductionData.Get().achievementPresets.ToList().ForEach(delegate(AchievementPreset ap) {
			Data.UserAchievement userAchievement = Game.runtimeData.user.achievementDict[ap.achievementId];
			if(viewMode == AchievementViewMode.COMPLETED) {
				if(userAchievement.isClaimed) {
					achievementListDatas.Add(
						new Achievement_ListData {
							index = i,
							userAchievement = userAchievement,
							onClaim = onRewardClaim
						}
					);
					i++;
				}
			} else  {
				// Only the first unclaimed achievement of each collection, in preset order, is
				// listed, so each collection shows at most one pending item.
				if(userAchievement.isClaimed == false && (!addedCollectionAchievement.Contains(userAchievement.collectionId))) {
					addedCollectionAchievement.Add(userAchievement.collectionId);

					achievementListDatas.Add(
						new Achievement_ListData {
							index = i,
							userAchievement = userAchievement,
							onClaim = onRewardClaim
						}
					);
					i++;
				}
			}
		});

		achievementListDatas.Sort(
			delegate(Achievement_ListData x, Achievement_ListData y) {
			// canClaim carries double weight, so claimable rows come first and index breaks ties.
			// If x is claimable and y is not, the result is -2 plus at most 1, which is always
			// negative.
			return (2 * y.userAchievement.canClaim.CompareTo(x.userAchievement.canClaim) + x.index.CompareTo(y.index));
			}
		);

		listArea.Build(achievementListDatas.ToArray());
	}

	public void RefreshContent()
	{
		// Refresh must have run first. Rows whose listObject is null are skipped.
		foreach (Achievement_ListData achievementListData in achievementListDatas) {
            if (achievementListData.listObject != null) {
                achievementListData.listObject.Reset();
            }
        }
	}

	public override void OnButtonEvent(Button button, ButtonEventId buttonEventId, TouchEvent touchEvent)
	{
		if(listArea != null) {
			listArea.OnButtonEvent(button, buttonEventId, touchEvent);
		}
		base.OnButtonEvent(button, buttonEventId, touchEvent);
	}

	public override void OnWalkInOut(float offset) {
		walkInOut = offset;
		base.OnWalkInOut (offset);
	}

	public float walkInOut {
		set {
			// A value of 0 places the panel at -canvasWidth, and a value of 1 places it at 0.
			transform.localPosition = new Vector3(Easing.EaseInCubic(-canvasWidth, 0f, value), 0f, 0f);

			spritesAlpha = value;
		}
	}
}
