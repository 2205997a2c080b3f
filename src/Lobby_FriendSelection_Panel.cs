/*
 * Modal panel for choosing up to 6 online friends to invite to a team match. Setup builds the
 * title, subtitle and a disabled next button. Show then either pops a no-friends dialog, or fills
 * a list from ownedOnlineFriends and walks in. Selection lives in the shared
 * Game.runtimeData.selectedFriends: Show clears it and each row tap toggles it. Refresh then
 * updates the next button, the subtitle and every row from that map. isBusy blocks input during
 * walk-in and walk-out.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Data;

public class Lobby_FriendSelection_Panel : UIComponent {
	public Transform centerJoint_T, mainJoint_T;
	private Label titleLabel, subtitleLabel;
	public Button cancelButton;
	private GrowButton nextButton;
	public tk2dSlicedSprite backgroundMask;
	ListArea listArea;
	Action<List<GameInvitation>> onSelected;
	Action onCancel;
	Color mainColor = Common.HexToColor("#645645");
	Color subColor = Common.HexToColor("#837058");
	List<FriendSelection_ListData> friendListDatas = new List<FriendSelection_ListData>();
	/// <summary>
	/// isBusy starts true, so input is ignored until the walk-in in Show completes.
	/// </summary>
	public bool isBusy = true;

	public void Setup() {
		titleLabel = Label.Create(mainJoint_T).SetSize(9f).SetTextAnchor(TextAnchor.LowerCenter).SetColor(mainColor);
		subtitleLabel = Label.Create(mainJoint_T).SetSize(6f).SetTextAnchor(TextAnchor.UpperCenter).SetColor(subColor);
		nextButton = GrowButton.Create(mainJoint_T).SetTextSize(7.0f).SetSize(600, 80).SetAnchor(AnchorIds.MIDDLE_CENTER);
		titleLabel.SetText("@ui.teamMatch.invitation.title").Commit();
		titleLabel.localY = - 65;
		subtitleLabel.localY = - 75;
		nextButton.SetTextColor(Common.HexToColor("#a19688")).SetBackgroundSprite("GrowButton_Brown", "GrowButton_Brown").Commit();
		nextButton.isEnable = false;
		nextButton.localY = - 605;
		// The mask is made 2 units larger than the canvas in each dimension.
		backgroundMask.dimensions = new Vector2(canvasWidth + 2, canvasHeight + 2);
		drawOrder = 1000;
		Refresh();
		// The panel starts fully hidden; the WalkIn call in Show brings it to offset 1.
		OnWalkInOut(0.0f);
	}
	
	public void Show(Action<List<GameInvitation>> onSelected, Action onCancel) {
		this.onSelected = onSelected;
		this.onCancel = onCancel;
		// With no online friends, no list is built. Pressing OK in the dialog destroys the panel
		// and reports cancel.
		if (Game.runtimeData.ownedOnlineFriends.Count == 0) {
			DialogSetting ds = new DialogSetting();
			ds.SetTitle("@ui.teamMatch.host.nofriends.title");
			ds.SetSubTitle("@ui.teamMatch.host.nofriends.description");
			ds.SetDialogIcon("UI_Icon_PrivateRoom", 1, 35);
			ds.AddButton("@button.ok", delegate() {
				DestroyObject(gameObject);
				onCancel();
			});
			DialogController.Show(ds);			
		} else {
			AudioManager.sfx.Play(SfxIds.DIALOG_POPUP);
			Game.runtimeData.selectedFriends.Clear();
			friendListDatas = new List<FriendSelection_ListData>();
			int i = 0;
			// Row index i follows the order of ownedOnlineFriends.Values.
			Game.runtimeData.ownedOnlineFriends.Values.ToList().ForEach((friend) => {
				friendListDatas.Add(new FriendSelection_ListData() { index=i, friend=friend });
				i ++;
			});
			
			ListArea.Setting listSetting = new ListArea.Setting() {
				direction = Direction.VERTICAL,
				canvasSize = new Vector2(600, 430),
				padding = new RectOffset(0, 0, 20, 20),
				itemPrefabId = PrefabID.FriendSelection_ListItem_Prefab,
				onListItemTapped = delegate(int index, ListAreaItemData listData, ListAreaItemObject listObject) {
					// How a tap resolves: an unselected row with fewer than 6 chosen becomes
					// selected, and a selected row ends up unselected through either branch. An
					// unselected row when 6 are chosen stays unchanged.
					bool selected = ((FriendSelection_ListData)listData).isSelected;
					if (Game.runtimeData.selectedFriends.Count < 6) {
						((FriendSelection_ListData)listData).isSelected = !selected;		
						Refresh();
					}
					if (selected) {
						((FriendSelection_ListData)listData).isSelected = !selected;
						Refresh();
					}
				},
			};
			listArea = ListArea.Create(listSetting, mainJoint_T);
			listArea.Build(friendListDatas.ToArray());
			
			listArea.topMask.renderer.sortingOrder = 1050;
			listArea.bottomMask.renderer.sortingOrder = 1050;

			listArea.localX = -300;
			listArea.localY = - 120;
			WalkIn(delegate() {
				isBusy = false;
			}, 0.35f);
			
		}
	}
	public override void OnButtonTap (Button button) {
		if (isBusy) return;
		base.OnButtonTap (button);
		if (button == cancelButton) {
			// isBusy is set before WalkOut so that further taps during the 0.2 s animation are
			// ignored.
			isBusy = true;
			WalkOut(delegate() {
				onCancel();
				DestroyObject(this.gameObject);
			}, 0.2f);
		}
		if (button == nextButton) {
			isBusy = true;
			AudioManager.sfx.Play(SfxIds.UI_MATCH_MAKE);
			WalkOut(delegate() {
				// Invitations are built from the shared selection before it is cleared, then
				// handed to onSelected.
				List<GameInvitation> inviteList = new List<GameInvitation>();
				foreach(Data.Friend friend in Game.runtimeData.selectedFriends.Values)
					inviteList.Add(new GameInvitation(friend));

				Game.runtimeData.selectedFriends.Clear();
				onSelected(inviteList);
				DestroyObject(this.gameObject);
			}, 0.2f);
		}
	}

	public override void OnButtonEvent (Button button, ButtonEventId buttonEventId, TouchEvent touchEvent) {
		if(isBusy) return;
		if (listArea != null) listArea.OnButtonEvent(button, buttonEventId, touchEvent);
	}

	void Refresh() {
		nextButton.SetText("@ui.teamMatch.invitation.action#@num#" + Game.runtimeData.selectedFriends.Count + "#");
		if (Game.runtimeData.selectedFriends.Count > 0) {
			nextButton.SetTextColor(new Color(0.3f, 0.2f, 0f))
				.SetBackgroundSprite("GrowButton_Yellow", "GrowButton_YellowHover").Commit(); 
			nextButton.isEnable = true;
		} else {
			nextButton.SetTextColor(Common.HexToColor("#a19688"))
				.SetBackgroundSprite("GrowButton_Brown", "GrowButton_Brown").Commit();
			nextButton.isEnable = false;
		}
		foreach(FriendSelection_ListData data in friendListDatas) {
			if (data != null && data.listObject != null) 
				data.listObject.Reset();
		}
		// The subtitle has three variants. With 6 chosen it shows the full text; with 0 it shows
		// the initial text with 6; otherwise it shows the remaining count, so 2 chosen gives 4.
		int remaindMemberCount = 6 - Game.runtimeData.selectedFriends.Count;
		if (remaindMemberCount == 0) subtitleLabel.SetText("@ui.teamMatch.invitation.description.full#@num#" + 6 + "#").Commit(); 
		else if (Game.runtimeData.selectedFriends.Count == 0) subtitleLabel.SetText("@ui.teamMatch.invitation.description.0#@num#" + 6 + "#").Commit(); 
		else subtitleLabel.SetText("@ui.teamMatch.invitation.description.1#@num#" + remaindMemberCount + "#").Commit(); 
	}

	public int drawOrder { set {
			// The mask sits one below the panel's sprites, and the labels and next button sit 10
			// above. With the 1000 set in Setup, that puts the mask at 999 and the labels and
			// button at 1010.
			backgroundMask.SortingOrder = value - 1;
			spritesDrawOrder = value;
			titleLabel.drawOrder = value + 10;	
			subtitleLabel.drawOrder = value + 10;	
			nextButton.SetDrawOrder(value + 10, DrawLayerIds.DEFAULT).Commit();	
		}
	}

	public override void OnWalkInOut (float offset) {
		base.OnWalkInOut (offset);
		// The content scale follows the eased offset, while the mask darkens linearly to 0.6 alpha
		// at offset 1.
		float scale = Easing.EaseOutBack(0, 1, offset);
		centerJoint_T.transform.localScale = new Vector3(scale, scale, scale);
		backgroundMask.color = new Color(0,0,0, offset * 0.6f);
	}
}
