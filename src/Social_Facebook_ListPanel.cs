/*
 * Builds a vertically scrolling list of the filtered Facebook friends and fades its rows in and
 * out. Social_Facebook_ListPanel.Refresh discards any previous ListArea and wraps each friend in
 * an indexed data item. ListArea then builds one Social_Facebook_ListObject per item, and each
 * row's Reset fills in its name and avatar. A tapped row's index is mapped back to its friend and
 * passed to the callback stored by Setup, so Setup must run before any tap can be handled. The
 * walkInOut setter pushes one alpha value to every row object that currently exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A single row of the Facebook list. Its label and avatar are created on first access under the
/// container transforms, so a row that is never reset or faded creates neither.
/// </summary>
public class Social_Facebook_ListObject : ListAreaItemObject
{
		public Transform nameLabelContainer_T;
		Label _nameLabel;
		public Transform avatarContainer_T;
		UserAvatar _avatar;

		Social_Facebook_ListData facebookListData;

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
				// The cast throws if the row is given data of another type, so this object must
				// only be paired with Social_Facebook_ListData items.
				facebookListData = (Social_Facebook_ListData)listData;
				nameLabel.SetText (facebookListData.facebookUser.facebookName).Commit ();
				avatar.SetAvatar (facebookListData.facebookUser);

				base.Reset ();
		}

		public float alpha {
			set {
				
				// Multiplying by (1,1,1,value) keeps the base RGB and scales only the alpha: white
				// with value 0.5 becomes (1,1,1,0.5).
				nameLabel.SetColor (mainColor * new Color(1,1,1,value)).Commit ();
				avatar.alpha = value;
			}
		}
}




public class Social_Facebook_ListPanel : UIComponent
{
	public Transform mainJoint_T;
	ListArea listArea;
	List<Social_Facebook_ListData> facebookListDatas = new List<Social_Facebook_ListData> ();

	Action<Data.FacebookUser> onSelectedFacebookUser;

	public void Setup (Action<Data.FacebookUser> onSelectedFacebookUser)
	{
		this.onSelectedFacebookUser = onSelectedFacebookUser;
		walkInOut = 0;
	}

	public void Refresh ()
	{
		if (listArea != null) {
			UnityEngine.Object.DestroyObject (listArea.gameObject);
		}

		facebookListDatas = new List<Social_Facebook_ListData> ();

		int i = 0;
		// i advances in enumeration order, so each item's index equals its position in
		// facebookListDatas, which the tap handler depends on.
		Game.runtimeData.filteredFacebookFrieds.ForEach ((Data.FacebookUser facebookUser) => {
				facebookListDatas.Add(new Social_Facebook_ListData(){ 
						index = i, 
						facebookUser = facebookUser
				});	

				i++;
		});

		ListArea.Setting setting = new ListArea.Setting{ 
				direction = Direction.VERTICAL,
				canvasSize = new Vector2(420, 520), 
				padding = new RectOffset(0, 0, 20, 20),
				itemPrefabId = PrefabID.Social_Facebook_ListItem_Prefab,
				onListItemTapped = (int index, ListAreaItemData listData, ListAreaItemObject listObject) => {
						// The lambda reads the field at tap time, and Refresh reassigns it
						// together with the ListArea, so the index always refers to the list the
						// current ListArea was built from.
						onSelectedFacebookUser(facebookListDatas[index].facebookUser);
				}
		};
		listArea = ListArea.Create (setting, mainJoint_T);	
		listArea.Build (facebookListDatas.ToArray ());

		listArea.topMask.renderer.sortingOrder = 100;
		listArea.bottomMask.renderer.sortingOrder = 100;

		// With no friends the ListArea is deactivated instead of showing an empty scroll area.
		if (facebookListDatas.Count > 0) {
				listArea.SetActive (true);
		}else {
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
			// Only rows whose ListArea has created an object are faded. When Setup calls this
			// before any Refresh, the list is empty and nothing changes.
			if (facebookListDatas != null && facebookListDatas.Count > 0) {
				foreach (Social_Facebook_ListData listData in facebookListDatas) {
					if (listData != null && listData.listObject != null) {
						Social_Facebook_ListObject partnerListObject = listData.listObject.GetComponent<Social_Facebook_ListObject> ();
						if (partnerListObject != null) {
							partnerListObject.alpha = value;
						}
					}
				}
			}
		}
	}
}
