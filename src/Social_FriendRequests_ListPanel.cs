/*
 * Lists pending friend requests in a scroll area and fades the rows together with their parent
 * panel. Refresh rebuilds the data items from Game.runtimeData.friendRequests and builds a new
 * ListArea, which creates one Social_FriendRequests_ListObject per item. Each row's Reset fills in
 * its name, level and avatar. A tap maps the row index back to its Friend and calls the callback
 * stored by Setup.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Data;


public class Social_FriendRequests_ListData : ListAreaItemData
{
		public bool isSelected = false;
		public Friend friend; 


		/// <summary>
		/// Each row reports a fixed 90 by 500 size; the ListArea uses these values to lay out the
		/// rows.
		/// </summary>
		public override float GetHeight ()
		{
				return 90;
		}

		public override float GetWidth ()
		{
				return 500;
		}


}



/// <summary>
/// A single request row. Its labels and avatar are created lazily at draw order 130 the first time
/// Reset or alpha touches them.
/// </summary>
public class Social_FriendRequests_ListObject : ListAreaItemObject
{
		public Transform nameLabelContainer_T;
		Label _nameLabel;
		public Transform levelLabelContainer_T;
		Label _levelLabel;
		public Transform avatarContainer_T;
		UserAvatar _avatar;



		Social_FriendRequests_ListData friendListData;

		Color mainColor = Common.HexToColor ("#ffffff");
		Color subColor = Common.HexToColor ("#eeeeee");

		public Label nameLabel {
			get {
				if (_nameLabel == null) {
					_nameLabel = Label.Create (nameLabelContainer_T);
					_nameLabel.SetSize (7f).SetTextAnchor (TextAnchor.MiddleLeft).SetDrawOrder (130, DrawLayerIds.DEFAULT).SetColor (mainColor);
				}
				return _nameLabel;
			}
		}

		public Label levelLabel {
			get {
				if (_levelLabel == null) {
					_levelLabel = Label.Create (levelLabelContainer_T);
					_levelLabel.SetSize (5.5f).SetTextAnchor (TextAnchor.MiddleRight).SetDrawOrder (130, DrawLayerIds.DEFAULT).SetColor (subColor);
				}
				return _levelLabel;
			}
		}

		UserAvatar avatar {
			get {
				if (_avatar == null) {
					_avatar = UserAvatar.Create (avatarContainer_T, 0.8f);
					_avatar.drawOrder = 130;
				}
				return _avatar;
			}
		}

		public override void Reset ()
		{
				// The cast requires the ListArea to pair this object only with
				// Social_FriendRequests_ListData.
				friendListData = (Social_FriendRequests_ListData)listData;
				nameLabel.SetText (friendListData.friend.name).Commit ();
				levelLabel.SetText (friendListData.friend.gameLevel.levelString).Commit ();
				avatar.SetAvatar (friendListData.friend);

				base.Reset ();
		}

		public float alpha {
			set {
				
				nameLabel.SetColor (mainColor * new Color(1,1,1,value)).Commit ();	
				// The level label scales its own subColor, so each label keeps its hue and only
				// the alpha changes.
				levelLabel.SetColor (subColor * new Color(1,1,1,value)).Commit ();	
				avatar.alpha = value;
			}
		}
}




public class Social_FriendRequests_ListPanel : UIComponent
{
	public Transform mainJoint_T;
	ListArea listArea;
	List<Social_FriendRequests_ListData> friendListDatas = new List<Social_FriendRequests_ListData> ();

	Action<Data.Friend> onSelectedFriend;

	public void Setup (Action<Data.Friend> onSelectedFriend)
	{
		this.onSelectedFriend = onSelectedFriend;
		walkInOut = 0;
	}

	public void Refresh ()
	{
		// The previous ListArea is destroyed before a new one is created, so repeated refreshes do
		// not stack lists under mainJoint_T.
		if (listArea != null) {
			UnityEngine.Object.DestroyObject (listArea.gameObject);
		}

		friendListDatas = new List<Social_FriendRequests_ListData> ();

		int i = 0;
		// The dictionary values are copied to a list and numbered 0, 1, 2 in enumeration order.
		// That numbering is what makes friendListDatas[index] in the tap handler return the tapped
		// friend.
		Game.runtimeData.friendRequests.Values.ToList().ForEach ((Friend friend) => {
				friendListDatas.Add(new Social_FriendRequests_ListData(){ 
						index = i, 
						friend = friend
				});	

				i++;
		});

		ListArea.Setting setting = new ListArea.Setting{ 
				direction = Direction.VERTICAL,
				canvasSize = new Vector2(420, 520), 
				padding = new RectOffset(0, 0, 20, 20),
				itemPrefabId = PrefabID.Social_FriendRequests_ListItem_Prefab,
				onListItemTapped = (int index, ListAreaItemData listData, ListAreaItemObject listObject) => {
						onSelectedFriend(friendListDatas[index].friend);
				}
		};
		listArea = ListArea.Create (setting, mainJoint_T);	

		listArea.Build (friendListDatas.ToArray ());

		listArea.topMask.renderer.sortingOrder = 100;
		listArea.bottomMask.renderer.sortingOrder = 100;

		// Visibility is decided from the live request count, which equals the number of items
		// built just above.
		if (Game.runtimeData.friendRequests.Count() > 0) {
				listArea.SetActive (true);
		} else {
				listArea.SetActive (false);
		}

	}




	public override void OnButtonEvent (Button button, ButtonEventId buttonEventId, TouchEvent touchEvent)
	{
		if (listArea != null) {
			listArea.OnButtonEvent (button, buttonEventId, touchEvent);
		}
	}

	public float walkInOut {
		set {
			// Rows without a created object are skipped, so fading before the first Refresh or
			// after an empty one has no effect.
			if (friendListDatas != null && friendListDatas.Count > 0) {
				foreach (Social_FriendRequests_ListData listData in friendListDatas) {
					if (listData != null && listData.listObject != null) {
						Social_FriendRequests_ListObject partnerListObject = listData.listObject.GetComponent<Social_FriendRequests_ListObject> ();
						if (partnerListObject != null) {
							partnerListObject.alpha = value;
						}
					}
				}
			}
		}
	}
}
