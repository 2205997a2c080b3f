/*
 * Draws one friend row in the invitation picker from a FriendSelection_ListData. The labels,
 * avatar and select button are created on first access, so Reset can run again on a reused row
 * without adding duplicate children. Reset picks one of three looks from the shared selection
 * state: selected, unselected while the list is full, or selectable. It then reapplies the draw
 * order before calling the base reset.
 */
using UnityEngine;
using Data;

public class FriendSelection_ListObject : ListAreaItemObject {
	public Transform nameLabelContainer_T, levelLabelContainer_T, avatarContainer_T;
	private Label _nameLabel, _levelLabel;
	private UserAvatar _avatar;
	private GrowButton _selectButton;
	public tk2dBaseSprite backgroundSprite;
	FriendSelection_ListData friendListData;
	Color mainColor = Common.HexToColor("#645645");
	Color subColor = Common.HexToColor("#837058");
	

	//Label 相關
	public Label nameLabel { get {
			// The label is created once under its container; later Reset calls only change its
			// text and colour.
			if (_nameLabel == null) {
				_nameLabel = Label.Create(nameLabelContainer_T);
				_nameLabel.SetSize(7.0f).SetTextAnchor(TextAnchor.LowerLeft).SetColor(mainColor);
			} 
			return _nameLabel;
		}
	}
	
	public Label levelLabel { get {
			if (_levelLabel == null) {
				_levelLabel = Label.Create(levelLabelContainer_T);
				_levelLabel.SetSize(5.5f).SetTextAnchor(TextAnchor.MiddleLeft).SetColor(subColor);
			} 
			return _levelLabel;
		}
	}

	UserAvatar avatar { get {
			if (_avatar == null) {
				_avatar =  UserAvatar.Create(avatarContainer_T, 0.85f);	
			}
			return _avatar;
		}
	}

	GrowButton selectButton { get {
			if (_selectButton == null) {
				_selectButton = GrowButton.Create(transform).SetTextSize(7.0f).SetSize(170, 70).SetAnchor(AnchorIds.MIDDLE_RIGHT);
				_selectButton.localX = 580;
				_selectButton.localY = -50;
				// The button is disabled, so it only shows status; selection changes go through
				// the list's item-tap handler in the panel.
				_selectButton.isEnable = false;
			}
			return _selectButton;
		}
	}



	
	//
	// 設定
	// 
	public override void Reset() {
		
		// This cast requires the row to be bound to a FriendSelection_ListData; any other data
		// type throws an InvalidCastException here.
		friendListData = (FriendSelection_ListData)listData;
		nameLabel.SetText(friendListData.friend.name).Commit();
		levelLabel.SetText(friendListData.friend.gameLevel.levelString).Commit();
		avatar.SetAvatar(friendListData.friend);

		if (friendListData.isSelected) {
			nameLabel.SetColor(new Color(1.0f, 1.0f, 1.0f)).Commit();
			backgroundSprite.color = new Color(0.27451f, 0.31373f, 0.35294f);
			selectButton
				.SetText("@ui.teamMatch.invitation.unselect")
				.SetTextColor(Common.HexToColor("#a19688"))
				.SetBackgroundSprite("GrowButton_Brown", "GrowButton_Brown").Commit();
			avatar.alpha = 1f;
			spritesColorDict .Clear();				
		} else {
			nameLabel.SetColor(mainColor).Commit();
			backgroundSprite.color = new Color(1.0f, 1.0f, 1.0f);
			// This branch is reached only when the friend is unselected and 6 friends are already
			// chosen; the avatar is dimmed to 0.35 to show that the friend cannot be added.
			if (!friendListData.canSelect) {
				selectButton
					.SetText("@ui.teamMatch.invitation.cannotSelect")
					.SetTextColor(Common.HexToColor("#a19688"))
					.SetBackgroundSprite("GrowButton_Brown", "GrowButton_Brown").Commit();
				avatar.alpha = 0.35f;
			} else {
				selectButton
					.SetText("@ui.teamMatch.invitation.select")
					.SetTextColor(Common.HexToColor("#ffffff"))
					.SetBackgroundSprite("GrowButton_Accept", "GrowButton_AcceptHover").Commit();
				avatar.alpha = 1f;
			}
		}
		// The draw order is reapplied on every reset. Labels and the avatar sit 10 above the row's
		// sprites and the button 20 above, so with 1200 they are at 1210 and 1220.
		drawOrder = 1200;
		base.Reset();
	}
	
	public int drawOrder { set {
			spritesDrawOrder = value;
			levelLabel.drawOrder = value + 10;
			nameLabel.drawOrder = value + 10;
			avatar.drawOrder = value + 10;
			selectButton.SetDrawOrder(value + 20, DrawLayerIds.DEFAULT).Commit();
		}
	}

	public float alpha { set {
			spritesAlpha = value;
			// Multiplying by (1,1,1,value) keeps the base RGB and scales only alpha; for example,
			// a value of 0.5 gives mainColor at half opacity.
			nameLabel.SetColor(mainColor * new Color(1f, 1f, 1f, value)).Commit();
			levelLabel.SetColor(subColor * new Color(1f, 1f, 1f, value)).Commit();
			avatar.alpha = value;
			selectButton.alpha = value;
		}
	}
}
