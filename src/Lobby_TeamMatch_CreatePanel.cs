/*
 * Panel shown when no invitation is pending, with a wrapped description and a button that calls
 * the action given to Setup. Setup builds everything fully transparent, so nothing appears until
 * WalkIn. Both walks run a tween whose offset drives OnWalkInOut, which fades the sprites, label
 * and button together.
 */
using System;
using UnityEngine;

public class Lobby_TeamMatch_CreatePanel : UIComponent
{
	public Transform mainJoint_T;

	private Label titleLabel;

	private GrowButton actionButton;

	[HideInInspector]
	public bool isListen;

	private Action onCreateTeamMatch;
 
	private Color mainColor = Common.HexToColor("#645645");

	private Color subColor = Common.HexToColor("#837058");

	public void Setup(Action onCreateTeamMatch)
	{
		this.onCreateTeamMatch = onCreateTeamMatch;
      
		// The label color starts with alpha 0, and the text wraps at 360 units.
		titleLabel = Label.Create(mainJoint_T).SetText("@ui.teamMatch.description").SetSize(5.5f).SetTextAnchor(TextAnchor.UpperLeft).SetDrawOrder(1, DrawLayerIds.DEFAULT).SetColor(subColor * new Color(1f, 1f, 1f, 0f)).SetWordWarp(360f);
		titleLabel.localX = 10f;
		titleLabel.Commit();

		actionButton = GrowButton.Create(mainJoint_T)
			.SetText("@ui.teamMatch.createRoom", new Color(0.3f, 0.2f, 0f), 7f)
			.SetBackgroundSprite("GrowButton_Yellow", "GrowButton_YellowHover")
				.SetSize(300f, 70f)
				.SetAnchor(AnchorIds.MIDDLE_CENTER)
				.SetDrawOrder(20, DrawLayerIds.DEFAULT);
		// With a centered anchor and a width of 300, the button spans x = 40 to 340 and sits 150
		// units below the joint.
		actionButton.localX = 190f;
		actionButton.localY = -150f;
		actionButton.Commit();
		this.actionButton.alpha = 0f;

		this.spritesAlpha = 0f;
	}

	public override void OnButtonTap(Button button)
	{
		if (this.actionButton == button)
		{
			this.onCreateTeamMatch();
		}
	}

	public override void OnWalkInOut(float offset)
	{
		base.OnWalkInOut(offset);
		this.spritesAlpha = offset;

		var alphaColor = new Color(1f, 1f, 1f, offset);
		this.titleLabel.SetColor(this.subColor * alphaColor).Commit();

		this.actionButton.alpha = offset;
	}

	public override void WalkIn(Action onComplete = null, float time = 0.3F)
	{
		Common.iTweenChange(this.gameObject, time, delegate (float offset)
        {
			// The panel slides in from 150 units to the left while fading in; at offset 0.5 it is
			// at x = -75 and half transparent.
			this.mainJoint_T.localPosition = new Vector3(Mathf.Lerp(-150f, 0f, offset), 0f, 0f);
			this.OnWalkInOut(offset);
        }, onComplete);
	}

	public override void WalkOut(Action onComplete = null, float time = 0.3F)
	{
		Common.iTweenChange(this.gameObject, time, delegate (float offset)
		{
			// Walking out only fades, using 1 - offset, and leaves the joint where it is.
			this.OnWalkInOut(1f - offset);
		}, onComplete);
	}
}
