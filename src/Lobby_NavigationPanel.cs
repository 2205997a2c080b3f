/*
 * Bottom bar of the lobby, 140 units tall, holding a home button and a centered match button that
 * call the two actions given to Setup. Setup must run first, because it stores the callbacks, lays
 * out the bar and builds the match button. The walkInOut setter then slides the whole joint up
 * from below and fades it in as the offset goes from 0 to 1.
 */
using System;
using UnityEngine;
using Facebook;

public class Lobby_NavigationPanel : UIComponent
{
	public Transform mainJoint_T;

	public tk2dSlicedSprite backgroundSprite;

	public Button homeButton;

	private GrowButton matchButton;

	private System.Action onBackToHome;
    
	private System.Action onMatch;

	private Color textColor = new Color(0.2f, 0.15f, 0.11f, 0.9f);

	private Color backgroundColor = new Color(0.2f, 0.15f, 0.11f, 0.1f);

	private float height = 140f;

	public void Setup(System.Action onBackToHome, System.Action onMatch)
	{
		this.onBackToHome = onBackToHome;
		this.onMatch = onMatch;

		backgroundSprite.dimensions = new Vector2(this.canvasWidth, height);
		backgroundSprite.color = backgroundColor;
		backgroundSprite.anchor = tk2dBaseSprite.Anchor.LowerLeft;

		homeButton.transform.localScale = new Vector3(0.75f,0.75f,0.75f);
		// Both coordinates are height / 2. With height 140, the home button sits 70 units in from
		// the left edge and is vertically centered in the bar.
		homeButton.localX = height / 2f;
		homeButton.localY = height / 2f;

		this.matchButton = GrowButton.Create(mainJoint_T)
			.SetText("@ui.lobby.search", new Color(0.3f, 0.2f, 0f), 9f)
			.SetBackgroundSprite("GrowButton_Yellow", "GrowButton_YellowHover")
				.SetSize(550f, 100f)
				.SetAnchor(AnchorIds.MIDDLE_CENTER)
				.SetDrawOrder(20, DrawLayerIds.DEFAULT);
		matchButton.Commit();
		matchButton.localX = canvasWidth / 2f;
		matchButton.localY = height / 2f;

		Refresh();
		// Starting at 0 leaves the bar hidden below its resting place and fully transparent until
		// a walk-in drives it.
		this.walkInOut = 0f;
	}

	public override void OnButtonTap(Button button)
	{
		// The two checks are independent, and the tapped button is passed to the base class
		// afterward. The callbacks are invoked without a null check, so Setup needs non-null
		// actions.
		if (button == this.homeButton)
		{
			this.onBackToHome();
		}
		if (button == this.matchButton)
		{
			this.onMatch();
		}
		base.OnButtonTap(button);
	}
    
	public override void OnWalkInOut(float offset)
	{
		this.walkInOut = offset;
		base.OnWalkInOut(offset);
	}

	public float walkInOut
	{
		set
		{
			// At offset 0 the joint sits at y = -140, a full bar height down; at 0.5 it is at -70;
			// at 1 it rests at 0.
			this.mainJoint_T.localPosition = new Vector3(0f, Mathf.Lerp(-this.height, 0f, value), 0f);
			this.spritesAlpha = value;
			this.matchButton.alpha = value;
		}
	}

	public void Refresh()
	{
	}
}
