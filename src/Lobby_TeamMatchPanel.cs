/*
 * Team-match area of the lobby, showing either a panel for creating a room or a panel for the
 * first pending invitation, and swapping between them as invitations arrive or disappear. While
 * isListen is set, FixedUpdate calls Refresh on every second fixed step. Refresh compares
 * Game.runtimeData.unrejectedInvitations with the panel currently shown, builds the missing panel
 * from its prefab and walks the other one out. Taps are ignored while a new panel walks in, and
 * walkInOut fades the title and forwards the offset to whichever child panels exist.
 */
using System;
using UnityEngine;

public class Lobby_TeamMatchPanel : UIComponent
{
	public Transform mainJoint_T;

	public Transform titleLableJoint_T;

	private Label titleLabel;

	public Transform contentJoint_T;

	[HideInInspector]
	public bool isListen;

	private Action onCreateTeamMatch;

	private Action<Data.GameInvitation> onJoinTeamMatch;

	public GameObject createPanel_Prefab;

	public GameObject joinPanel_Prefab;

	private Lobby_TeamMatch_CreatePanel createPanel;

	private Lobby_TeamMatch_JoinPanel joinPanel;

	private Color mainColor = Common.HexToColor("#645645");

	private Color subColor = Common.HexToColor("#837058");

	/// <summary>
	/// Hash of the invitation the join panel was built for, used to notice when that invitation
	/// leaves the list.
	/// </summary>
	private string currentInvitationHash = string.Empty;

	private float updateInterval = 0f;

	/// <summary>
	/// Set while a newly built panel walks in and cleared by its completion callback; taps are
	/// dropped in the meantime.
	/// </summary>
	private bool isBusy = false;
	
	public void Setup(Action onCreateTeamMatch, Action<Data.GameInvitation> onJoinTeamMatch)
	{
		this.onCreateTeamMatch = onCreateTeamMatch;
		this.onJoinTeamMatch = onJoinTeamMatch;

		this.titleLabel = Label.Create(titleLableJoint_T)
			.SetText("@ui.teamMatch.title")
			.SetSize(7f)
			.SetTextAnchor(TextAnchor.LowerLeft)
			.SetDrawOrder(1, DrawLayerIds.DEFAULT)
			.SetColor(mainColor);
		this.titleLabel.Commit();
		
		this.walkInOut = 0f;
	}

	public void FixedUpdate()
	{
		if (this.isListen == false)
		{
			return;
		}

		// The counter goes 1, then 2, and at 2 it passes the threshold; Refresh then resets it to
		// 0, so the refresh runs on every second call.
		updateInterval++;
		if (updateInterval > 1f)
		{
			Refresh();
		}
	}

	public void Refresh()
	{
		updateInterval = 0f;

		if (Game.runtimeData.unrejectedInvitations.Count == 0)
		{
			if (createPanel == null)
			{
				isBusy = true;

				createPanel = this.InstantiateAt<Lobby_TeamMatch_CreatePanel>(createPanel_Prefab, contentJoint_T);
				createPanel.Setup(onCreateTeamMatch);
				createPanel.WalkIn(delegate 
				{
					isBusy = false;
				}, 0.2f);
			}
			
			if (joinPanel != null)
			{
				// The field is cleared at once so a later Refresh can build a new panel while this
				// one is still fading. The closure keeps the old instance so it can be destroyed
				// when the walk-out ends.
				var tempPanel = joinPanel;
				joinPanel = null;
				tempPanel.WalkOut(delegate 
					{
						UnityEngine.Object.DestroyObject(tempPanel.gameObject);
					}, 0.1f);
			}
		}
		else
		{
			if (joinPanel == null)
			{
				isBusy = true;
				// Only the first invitation is shown; any others wait until it leaves the list.
				currentInvitationHash = Game.runtimeData.unrejectedInvitations[0].invitationHash;

				joinPanel = this.InstantiateAt<Lobby_TeamMatch_JoinPanel>(joinPanel_Prefab, contentJoint_T);
				joinPanel.Setup(Game.runtimeData.unrejectedInvitations[0], onJoinTeamMatch);
				AudioManager.sfx.Play(SfxIds.UI_PLAYER_JOIN);
				joinPanel.WalkIn(delegate 
				{
					isBusy = false;
				}, 0.2f);
			}
			else
			{
				bool isStillHasInvite = Game.runtimeData.unrejectedInvitations.Exists(x => x.invitationHash == currentInvitationHash);
				// When the shown invitation is gone, its panel is only walked out here. The next
				// Refresh finds joinPanel null and builds a panel for the new first invitation, if
				// any.
				if (isStillHasInvite == false)
				{
					var tempPanel = joinPanel;
					joinPanel = null;
					tempPanel.WalkOut(delegate 
					{
						UnityEngine.Object.DestroyObject(tempPanel.gameObject);
					}, 0.1f);
				}
			}

			if (createPanel != null)
			{
				var tempPanel = createPanel;
				createPanel = null;
				tempPanel.WalkOut(delegate 
					{
						UnityEngine.Object.DestroyObject(tempPanel.gameObject);
					}, 0.1f);
			}
		}
	}

	public override void OnButtonTap(Button button)
	{
		if (isBusy)
		{
			return;
		}

		if (createPanel != null)
		{
			createPanel.OnButtonTap(button);
		}
		if (joinPanel != null)
		{
			joinPanel.OnButtonTap(button);
		}
	}

	public float walkInOut
	{
		set
		{
			this.spritesAlpha = value;
			// Multiplying by (1, 1, 1, value) scales only the alpha, so mainColor keeps its hue
			// and fades with the offset.
			var alphaColor = new Color(1f, 1f, 1f, value);
			titleLabel.SetColor(mainColor * alphaColor).Commit();

			if (joinPanel != null)
			{
				joinPanel.OnWalkInOut(value);
			}
			if (createPanel != null)
			{
				createPanel.OnWalkInOut(value);
			}
		}
	}
}
