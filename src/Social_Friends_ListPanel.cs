/*
 * Shows the player's owned friends in a scroll area, with each row's online or last-login text
 * refreshed on a timer. Refresh rebuilds the data items from Game.runtimeData.ownedFriends and
 * builds a new ListArea. When there are no friends, Refresh hides the ListArea and shows an
 * empty-list message in descriptionLabel instead. Each Social_Friends_ListObject fills its labels
 * on Reset and then refreshes the status text from FixedUpdate. Taps map the row index back to its
 * Friend for the callback stored by Setup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Data;


public class Social_Friends_ListData : ListAreaItemData
{
		public bool isSelected = false;
		public Friend friend; 


		/// <summary>
		/// Friend rows are 110 tall, taller than request rows, to fit the extra last-login line.
		/// </summary>
		public override float GetHeight ()
		{
				return 110;
		}

		public override float GetWidth ()
		{
				return 500;
		}


}



public class Social_Friends_ListObject : ListAreaItemObject
{
		public Transform nameLabelContainer_T;
		Label _nameLabel;

	public Transform levelLabelContainer_T;
	Label _levelLabel;

	public Transform lastLoginLabelContainer;
	Label _lastLoginLabel;

		public Transform avatarContainer_T;
		UserAvatar _avatar;



		 Social_Friends_ListData friendListData;

		Color mainColor = Common.HexToColor ("#645645");
		Color subColor = Common.HexToColor ("#837058");

	/// <summary>
	/// The elapsed-time counter and the interval of about 2 seconds between status refreshes.
	/// </summary>
	float updateInterval = 2.0f;
	float currentUpdateInterval = 0f;

		public Label nameLabel {
			get {
				if (_nameLabel == null) {
					_nameLabel = Label.Create (nameLabelContainer_T);
					_nameLabel.SetSize (7f).SetTextAnchor (TextAnchor.LowerLeft).SetDrawOrder (130, DrawLayerIds.DEFAULT).SetColor (mainColor);
				}
				return _nameLabel;
			}
		}

		public Label levelLabel {
			get {
				if (_levelLabel == null) {
					_levelLabel = Label.Create (levelLabelContainer_T);
					_levelLabel.SetSize (5.5f).SetTextAnchor (TextAnchor.LowerRight).SetDrawOrder (130, DrawLayerIds.DEFAULT).SetColor (subColor);
				}
				return _levelLabel;
			}
		}

	public Label lastLoginLabel {
		get {
			if (_lastLoginLabel == null) {
				_lastLoginLabel = Label.Create (lastLoginLabelContainer);
				_lastLoginLabel.SetSize (5.5f).SetTextAnchor (TextAnchor.MiddleLeft).SetDrawOrder (130, DrawLayerIds.DEFAULT).SetColor (mainColor);
			}
			return _lastLoginLabel;
		}
	}

		UserAvatar avatar {
			get {
				if (_avatar == null) {
					_avatar = UserAvatar.Create (avatarContainer_T, 0.85f);
					_avatar.drawOrder = 130;
				}
				return _avatar;
			}
		}

		public override void Reset ()
		{
				friendListData = (Social_Friends_ListData)listData;
				nameLabel.SetText (friendListData.friend.name).Commit ();
			 	levelLabel.SetText (friendListData.friend.gameLevel.levelString).Commit ();
			// The status is filled in immediately so a freshly reset row does not wait for the
			// first timer tick.
			UpdateOnlineStatus ();
				avatar.SetAvatar (friendListData.friend);

				base.Reset ();
		}

		public float alpha {
				set {
						
					nameLabel.SetColor (mainColor * new Color(1,1,1,value)).Commit ();	
						levelLabel.SetColor (subColor * new Color(1,1,1,value)).Commit ();	
						lastLoginLabel.SetColor (mainColor * new Color(1,1,1,value)).Commit ();	
						avatar.alpha = value;
				}
		}

	void FixedUpdate ()
	{
		// The strict comparison means a refresh happens on the first step after the counter passes
		// 2.0. With a 0.02 step, for example, that is after about 101 steps, after which the
		// counter restarts from 0.
		if (currentUpdateInterval > updateInterval) {
			currentUpdateInterval = 0;
			UpdateOnlineStatus ();
		}
		// Inside FixedUpdate, Time.deltaTime returns the fixed timestep, so the counter advances
		// by one step per call.
		currentUpdateInterval+=Time.deltaTime;
	}

	void UpdateOnlineStatus ()
	{
		// friendListData is only set by Reset, so before the first Reset the timer ticks without
		// touching the label.
		if (friendListData != null) {
			if (friendListData.friend.isOnline) {
				// An online friend gets the translated "currently online" text, and any other
				// friend gets the time span since lastUpdatedTime, both placed in the same
				// last-login key.
				lastLoginLabel.SetText (string.Format ("@ui.social.friend.lastlogin#@time#{0}#", Translate.T ("ui.currentlyOnline"))).Commit ();
			} else {
				lastLoginLabel.SetText (string.Format ("@ui.social.friend.lastlogin#@time#{0}#", friendListData.friend.lastUpdatedTime.GetTimeSpanString ())).Commit ();
			} 
		}
	}
}



public class Social_Friends_ListPanel : UIComponent
{
		public Transform mainJoint_T;
		ListArea listArea;
		Label descriptionLabel;

		List<Social_Friends_ListData> friendListDatas = new List<Social_Friends_ListData> ();

		Action<Friend> onSelectedFriend;

		Color mainColor = Common.HexToColor("#645645");

		public void Setup (Action<Friend> onSelectedFriend)
		{
				this.onSelectedFriend = onSelectedFriend;
				// The description label is created once in Setup and lives under mainJoint_T, next
				// to the ListArea that Refresh replaces. It therefore survives every refresh.
				descriptionLabel = Label.Create (mainJoint_T);
				descriptionLabel.SetSize (6.5f).SetTextAnchor (TextAnchor.UpperLeft).SetWordWarp (400).SetDrawOrder (20, DrawLayerIds.DEFAULT).SetColor(mainColor);
				descriptionLabel.localY = -20;
				descriptionLabel.localX = 10;

				walkInOut = 0;
		}

		public void Refresh ()
		{
				if (listArea != null) {
						UnityEngine.Object.DestroyObject (listArea.gameObject);
				}

				friendListDatas = new List<Social_Friends_ListData> ();

				int i = 0;
				Game.runtimeData.ownedFriends.Values.ToList().ForEach ((Friend friend) => {
						friendListDatas.Add(new Social_Friends_ListData(){ 
								index = i, 
								friend = friend
						});	

						i++;
				});

				ListArea.Setting setting = new ListArea.Setting{ 
						direction = Direction.VERTICAL,
						canvasSize = new Vector2(420, 490), 
						padding = new RectOffset(0, 0, 20, 20),
						itemPrefabId = PrefabID.Social_Friends_ListItem_Prefab,
						onListItemTapped = (int index, ListAreaItemData listData, ListAreaItemObject listObject) => {
								onSelectedFriend(friendListDatas[index].friend);
						}
				};
				listArea = ListArea.Create (setting, mainJoint_T);	

				listArea.Build (friendListDatas.ToArray ());

				listArea.topMask.renderer.sortingOrder = 100;
				listArea.bottomMask.renderer.sortingOrder = 100;

				if (Game.runtimeData.ownedFriends.Count () > 0) {
						// An empty string clears any earlier empty-list message once friends
						// exist.
						descriptionLabel.SetText (string.Empty).Commit ();
						listArea.SetActive (true);
				} else {
						descriptionLabel.SetText ("@ui.social.friend.list.empty").Commit ();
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
					// The description label is faded as well, so the empty-list message also
					// follows the walk-in value.
					descriptionLabel.SetColor(mainColor * new Color(1,1,1,value)).Commit();
						if (friendListDatas != null && friendListDatas.Count > 0) {
								foreach (Social_Friends_ListData listData in friendListDatas) {
										if (listData != null && listData.listObject != null) {
												Social_Friends_ListObject partnerListObject = listData.listObject.GetComponent<Social_Friends_ListObject> ();
												if (partnerListObject != null) {
														partnerListObject.alpha = value;
												}
										}
								}
						}
				}
		}
}
