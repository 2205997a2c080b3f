/*
 * Hosts the player's own header above the owned-friends list and turns taps on either into a user
 * switch. Setup instantiates both children from their prefabs, so it must precede Refresh,
 * walkInOut and button handling. Tapping a friend row passes that friend, and tapping the header
 * passes Game.runtimeData.user.
 */
using UnityEngine;
using System;

public class Social_FriendsPanel : UIComponent
{
		public Transform mainJoint_T;
		public Transform containerJoint_T;

		public GameObject friendHeader_Prefab;
		Social_Friends_Header friendHeader;

		public GameObject listPanel_Prefab;
		Social_Friends_ListPanel listPanel;

		Action<Data.BaseUser> onSwitchUser;

		public void Setup (Action<Data.BaseUser> onSwitchUser)
		{
				this.onSwitchUser = onSwitchUser;

		
				friendHeader = Common.InstantiateAt<Social_Friends_Header>(friendHeader_Prefab, containerJoint_T);
				friendHeader.Setup();
			
				listPanel = Common.InstantiateAt<Social_Friends_ListPanel>(listPanel_Prefab, containerJoint_T);
				// The list is placed 100 units below the header so the two do not overlap.
				listPanel.localY = -100;

				listPanel.Setup((Data.Friend friend) => {
						onSwitchUser(friend);
				});
		}

		public void Refresh ()
		{
				friendHeader.Refresh();
				listPanel.Refresh();
		}

		public override void OnWalkInOut (float offset)
		{
				walkInOut = offset;
		}

		public float walkInOut {
				set {
					
						// The value 0 turns the panel almost edge-on at 89 degrees, and 1 turns it
						// to 15 degrees; Lerp clamps values outside 0..1.
						mainJoint_T.localEulerAngles = new Vector3 (0, Mathf.Lerp (89, 15, value), 0);
						spritesAlpha = value;

						friendHeader.walkInOut = value;
						listPanel.walkInOut = value;
				}
		}


		public override void OnButtonEvent (Button button, ButtonEventId buttonEventId, TouchEvent touchEvent)
		{
			
				base.OnButtonEvent (button, buttonEventId, touchEvent);
				listPanel.OnButtonEvent(button, buttonEventId, touchEvent);
			
		}

		public override void OnButtonTap (Button button)
		{
				// The header is itself a Button, so it is compared by reference with the tapped
				// button.
				if (button == friendHeader) {
						onSwitchUser(Game.runtimeData.user);
				}
		}
}
