/*
 * Draws the bottom navigation bar of the social screen: a back button plus four buttons that
 * switch between the friends, Facebook, search and requests views. Setup sizes the background,
 * creates and positions the buttons, and fills them through Refresh. Taps are translated into
 * SocialViewMode values for the callback stored by Setup. Walking in slides the bar up from below
 * and fades it.
 */
using System;
using UnityEngine;

public class Social_NavigationPanel : UIComponent {

	public Transform mainJoint_T;

		public tk2dSlicedSprite backgroundSprite;

		public Button backButton;
		public tk2dSprite backButtonSprite;

		Action<SocialViewMode> onSwitchMode;

		public GameObject selectionButtonPrefab;
		public Transform selectionJoint_T;

		Color textColor = new Color(0.2f, 0.15f, 0.11f, 0.9f);
		Color backgroundColor =  new Color(0.2f, 0.15f, 0.11f,0.1f);

		float height = 140f;


		/// <summary>
		/// The array has four fixed slots, and the tap handler maps slot 0 to friends, 1 to
		/// Facebook, 2 to search and 3 to requests.
		/// </summary>
		NavigationButton[] navButtons = new NavigationButton[4];


		public void Setup (Action<SocialViewMode> onSwitchMode)
		{
				this.onSwitchMode = onSwitchMode;
				backgroundSprite.dimensions = new Vector2(canvasWidth, height);
				backgroundSprite.color = backgroundColor;
				backgroundSprite.anchor = tk2dSprite.Anchor.LowerLeft;


				backButton.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
				// Placing the back button at half the bar height in both x and y puts it 70 units
				// in from the left and vertically centred on the 140-tall bar.
				backButton.localX = height/2;
				backButton.localY = height/2;

				navButtons [0] = NavigationButton.Create (selectionJoint_T);
				navButtons [1] = NavigationButton.Create (selectionJoint_T);
				navButtons [2] = NavigationButton.Create (selectionJoint_T);
				navButtons [3] = NavigationButton.Create (selectionJoint_T);

				navButtons [0].localX = 0;
				// Buttons are 150 units apart, and the row is shifted so that 0 lies 300 units
				// left of the canvas centre.
				navButtons [1].localX = 150;
				navButtons [2].localX = 300;
				navButtons [3].localX = 450;

				selectionJoint_T.localPosition = new Vector3(canvasWidth/2 - 300, 0, 0);
				// Refresh must follow the creation of all four buttons, because it calls Setup on
				// each of them.
				Refresh();
			
				walkInOut = 0;
		}



		public override void OnButtonTap (Button button)
		{
				if (button == backButton) {
					onSwitchMode(SocialViewMode.NONE);
				} 
			
				// Each check is independent, and base.OnButtonTap still runs afterwards for every
				// tapped button.
				if (button == navButtons [0]) {
						onSwitchMode (SocialViewMode.FRIENDS);
				}
				if (button == navButtons [1]) {
						onSwitchMode (SocialViewMode.FACEBOOK_FRIENDS);
				}
				if (button == navButtons [2]) {
						onSwitchMode (SocialViewMode.SEARCH_FRIEND);
				}
				if (button == navButtons [3]) {
						onSwitchMode (SocialViewMode.FRIEND_REQUEST);
				}

				base.OnButtonTap (button);
		}

		public override void OnWalkInOut (float offset)
		{
				walkInOut = offset;
				base.OnWalkInOut (offset);
		}


		public float walkInOut {
				set {
						// With height 140, value 0 puts the bar at y = -140, fully below its rest
						// position, and value 1 puts it at 0.
						mainJoint_T.localPosition = new Vector3 (0, Mathf.Lerp (-height, 0, value), 0);

						spritesAlpha = value;
						navButtons [0].walkInOut = value;
						navButtons [1].walkInOut = value;
						navButtons [2].walkInOut = value;
						navButtons [3].walkInOut = value;



				}
		}


		public void Refresh ()
		{
				navButtons [0].Setup ("@ui.social.nav.friend", "FeatureButton_Social", 0);
				navButtons [1].Setup ("@ui.social.nav.facebook", "FeatureButton_Social_Facebook", 0);
				navButtons [2].Setup ("@ui.social.nav.search", "FeatureButton_Social_Search", 0);
				// The request button's count is the live number of friend requests, and the button
				// is enabled only when that number is above 0.
				navButtons [3].Setup ("@ui.social.nav.request", "FeatureButton_Social_Invitation", Game.runtimeData.friendRequests.Count);
		
			navButtons[3].isEnable = (Game.runtimeData.friendRequests.Count>0);
			// This sets the request button to full opacity after Setup, whatever the current
			// walk-in value of the panel.
			navButtons [3].walkInOut = 1;
		}


}
