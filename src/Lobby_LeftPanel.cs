/*
 * Left lobby column with the user info panel on top and the team match panel 250 units below it.
 * Setup instantiates both panels and must run before Refresh or any walk-in. Taps are passed only
 * to the team match panel.
 */
using UnityEngine;
using System;

public class Lobby_LeftPanel : UIComponent {
	public Transform mainJoint_T;
	public GameObject userInfoPanel_Prefab;
	private Lobby_UserInfo_Panel userInfoPanel;
	public GameObject teamMatchPanel_Prefab;
	[HideInInspector]
	public Lobby_TeamMatchPanel teamMatchPanel;
	Color mainColor = Common.HexToColor("#645645");
	Color subColor = Common.HexToColor("#837058");

	public void Setup(Action onCreateTeamMatch, Action<Data.GameInvitation> onJoinTeamMatch) {
		userInfoPanel = InstantiateAt<Lobby_UserInfo_Panel>(userInfoPanel_Prefab, mainJoint_T);
		userInfoPanel.localX = 0;
		userInfoPanel.localY = 0;
		userInfoPanel.Setup();
		
		teamMatchPanel = InstantiateAt<Lobby_TeamMatchPanel>(teamMatchPanel_Prefab, mainJoint_T);
		teamMatchPanel.localX = 0;
		teamMatchPanel.localY = -250;
		teamMatchPanel.Setup(onCreateTeamMatch, onJoinTeamMatch);
		
		userInfoPanel.Refresh();

		walkInOut = 0;
	}

	public void Refresh() {
		userInfoPanel.Refresh();
	}

	public override void OnButtonTap (Button button) {
		teamMatchPanel.OnButtonTap(button);
	}

	public override void OnWalkInOut (float offset) {
		walkInOut = offset;
		base.OnWalkInOut(offset);
	}

	public float walkInOut { set { 
			// The walk-in swings the column about the Y axis, from -89 degrees at offset 0 to -15
			// at offset 1; an offset of 0.5 gives -52.
			mainJoint_T.localEulerAngles = new Vector3(0,
			                                           Mathf.Lerp(-89.0f, -15.0f, value), 0);

			userInfoPanel.walkInOut = value;

			teamMatchPanel.walkInOut = value;
		} 
	}
}
