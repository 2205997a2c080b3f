/*
 * Bottom bar for the team match room. It holds a home button that calls the lobby callback and a
 * central status button. Refresh sets the status button's text, look and enabled state from the
 * matching handler's mode, whether this player hosts, and how many roommates are present. Only the
 * host's tap on the status button calls the start-search callback, and walkInOut slides the bar up
 * from below while fading it in.
 */
using UnityEngine;

public class TeamMatch_NavigationPanel : UIComponent
{
	public Transform mainJoint_T;
	public tk2dSlicedSprite backgroundSprite;
	public Button homeButton;
	GrowButton statusButton; 

	private System.Action onStartSearch;
	private System.Action onBackToLobby;
	private bool isHost;

	private Color textColor = new Color(0.2f, 0.15f, 0.11f, 0.9f);
	private Color backgroundColor = new Color(0.2f, 0.15f, 0.11f, 0.1f);
	private Color statusColor = Common.HexToColor("#a19688");

	/// <summary>
	/// Bar height: used for the background, to centre the home and status buttons vertically, and
	/// as the slide distance.
	/// </summary>
	private float height = 140;
	public void Setup(bool isHost, System.Action onBackToLobby, System.Action onStartSearch)
	{
		this.onBackToLobby = onBackToLobby;
		this.isHost = isHost;
		this.onStartSearch = onStartSearch;
		// The background spans the full canvas width, anchored at its lower left.
		backgroundSprite.dimensions = new Vector2(canvasWidth, height);
		backgroundSprite.color = backgroundColor;
		backgroundSprite.anchor = tk2dBaseSprite.Anchor.LowerLeft;
		homeButton.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
		homeButton.localX = height / 2f;
		homeButton.localY = height / 2f;

		statusButton = GrowButton.Create(mainJoint_T).SetSize(550f, 100f).SetAnchor(AnchorIds.MIDDLE_CENTER).SetDrawOrder(20, DrawLayerIds.DEFAULT);
		statusButton.SetText("@ui.matchMaking.waiting", statusColor, 8f).SetBackgroundSprite("GrowButton_Brown", "GrowButton_Brown").Commit();
		statusButton.localX = canvasWidth / 2f;
		statusButton.localY = height / 2f;



		walkInOut = 0f;
	}

	public override void OnButtonTap(Button button)
	{
		if (button == homeButton) onBackToLobby();
		// The host check is repeated here, so a guest's tap never starts a search even if the
		// button is enabled.
		if (button == statusButton && isHost) onStartSearch();
		base.OnButtonTap(button);
	}

	public override void OnWalkInOut(float offset)
	{
		walkInOut = offset;
		base.OnWalkInOut(offset);
	}

	public float walkInOut
	{
		set
		{
			// Offset 0 puts the bar at y -140, a full height below its place; offset 1 puts it at
			// 0.
			mainJoint_T.transform.localPosition = new Vector3(0, Mathf.Lerp(-height, 0, value), 0);
			spritesAlpha = value;
			statusButton.alpha = value;
		}
	}

	public void Refresh(TeamMatchingHandler matchingHandler)
	{
		// A missing handler leaves the button as it is.
		if (matchingHandler == null) return;

		// In CREATED mode, a guest only waits, a host with no roommates cannot start, and a host
		// with at least one roommate gets the enabled start button.
		if (matchingHandler.mode == TeamMatchingHandler.Mode.CREATED)
		{
			if (!isHost)
			{
				statusButton.SetText("@ui.teamMatch.waiting", statusColor, 8f).SetBackgroundSprite("GrowButton_Brown", "GrowButton_Brown").Commit();
				statusButton.isEnable = false;
			}
			else if (MultiplayController.roommates.Length == 0)
			{
				statusButton.SetText("@ui.teamMatch.action.insufficientMember", statusColor, 8f).SetBackgroundSprite("GrowButton_Brown", "GrowButton_Brown").Commit();
				statusButton.isEnable = false;
			}
			else
			{
				statusButton.SetText("@ui.teamMatch.action.startMatch", new Color(0.3f, 0.2f, 0f), 8f).SetBackgroundSprite("GrowButton_Yellow", "GrowButton_YellowHover").Commit();
				statusButton.isEnable = true;
			}
		}
		else if (matchingHandler.mode == TeamMatchingHandler.Mode.WAIT_MATCH_RESPONSE)
		{
			// While waiting for a match response, the elapsed search time is shown in whole
			// seconds, so 12.7 shows as 12. Modes other than these two leave the button unchanged.
			statusButton.SetText("@ui.matchMaking.searching#@seconds#" + Mathf.FloorToInt(matchingHandler.startSearchTime.GetSecondFromNow()) + "#", statusColor, 8f).SetBackgroundSprite("GrowButton_Brown", "GrowButton_Brown").Commit();
			statusButton.isEnable = false;
		}
	}
}
