/*
 * Shows the incoming friend requests as a count label above a Social_FriendRequests_ListPanel
 * child. Setup creates both children and must run before Refresh, walkInOut or OnButtonEvent,
 * because all of them use those children without null checks. A tapped request is forwarded as a
 * user switch, and the walk-in value drives both the rotation and the fades.
 */
using System;
using UnityEngine;
using System.Linq;

public class Social_FriendRequestsPanel : UIComponent 
{
		public Transform mainJoint_T;
		public Transform containerJoint_T;

		public GameObject listPanel_Prefab;
		Social_FriendRequests_ListPanel listPanel;



		Label friendCountLabel;


		Action<Data.BaseUser> onSwitchUser;

		Color mainColor = Common.HexToColor ("#645645");


		public void Setup (Action<Data.BaseUser> onSwitchUser)
		{
				this.onSwitchUser = onSwitchUser;
				friendCountLabel = Label.Create (containerJoint_T).SetSize (6f).SetTextAnchor (TextAnchor.LowerLeft).SetColor(mainColor);
				// The label sits at -40 and the list at -50, so the count appears just above the
				// list's top edge.
				friendCountLabel.localY = -40;

				listPanel = Common.InstantiateAt<Social_FriendRequests_ListPanel>(listPanel_Prefab, containerJoint_T);
			
				listPanel.Setup((Data.Friend friend) => {
						onSwitchUser(friend);
				});
				listPanel.localY = -50;

		}

		public void Refresh ()
		{
				// The count is inserted as a numbered argument into a translation key string
				// rather than into literal text.
				friendCountLabel.SetText(string.Format("@ui.social.facebook.friendRequest.count#@num#{0}#", Game.runtimeData.friendRequests.Count())).Commit();
				listPanel.Refresh();
		}

		public override void OnWalkInOut (float offset)
		{
				walkInOut = offset;
		}

		public float walkInOut {
				set {
						friendCountLabel.SetColor (new Color(mainColor.r, mainColor.g, mainColor.b, value)).Commit();
					
						// Mathf.Lerp clamps value to 0..1: value 0 turns the panel to 89 degrees
						// (almost edge-on), and value 1 turns it to 15 degrees.
						mainJoint_T.localEulerAngles = new Vector3 (0, Mathf.Lerp (89, 15, value), 0);
						spritesAlpha = value;
						listPanel.walkInOut = value;
				}
		}


		public override void OnButtonEvent (Button button, ButtonEventId buttonEventId, TouchEvent touchEvent)
		{			
				base.OnButtonEvent (button, buttonEventId, touchEvent);
				listPanel.OnButtonEvent(button, buttonEventId, touchEvent);
			
		}
}
