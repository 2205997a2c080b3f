/*
 * Setup stores the back and mode callbacks, lays the bar out across the canvas and fills the three
 * mode buttons, leaving everything hidden. OnButtonTap sends the back button to onBack and mode
 * button i to onSwitchMode with modes[i]. The walk-in and walk-out slide the bar up and fade it,
 * its mode buttons included.
 */
using System;
using UnityEngine;

/// <summary>
/// Bottom bar with a back button and three mode buttons: draw eggs, buy eggs, and view owned
/// fairies.
/// </summary>
public class Fairy_NavigationPanel : UIComponent {
	public Transform mainJoint_T;
	public tk2dSlicedSprite backgroundSprite;

	public Button backButton;
	public tk2dSprite backButtonSprite;

	public Transform selectionJoint_T;
	private NavigationButton[] navButtons = new NavigationButton[3];
	/// <summary>
	/// Index-aligned with navButtons: Setup labels the buttons draw, buy egg and view in this
	/// order.
	/// </summary>
	private FairyViewMode[] modes = { FairyViewMode.DRAW, FairyViewMode.BUY, FairyViewMode.VIEW };

	private Action onBack;
	private Action<FairyViewMode> onSwitchMode;

	private Color backgroundColor = new Color(0.2f, 0.15f, 0.11f, 0.1f);
	private float height = 140f;

	public void Setup(Action onBack, Action<FairyViewMode> onSwitchMode) {
		this.onBack = onBack;
		this.onSwitchMode = onSwitchMode;

		backgroundSprite.dimensions = new Vector2(canvasWidth, height);
		backgroundSprite.color = backgroundColor;
		// With a lower-left anchor the bar runs up 140 from the joint's origin across the full
		// canvas width.
		backgroundSprite.anchor = tk2dBaseSprite.Anchor.LowerLeft;

		backButton.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
		// Centres the back button in the bar's leftmost 140-square, at (70, 70).
		backButton.localX = height / 2;
		backButton.localY = height / 2;

		for (int i = 0; i < navButtons.Length; i++) {
			navButtons[i] = NavigationButton.Create(selectionJoint_T);
			// Buttons sit at 0, 150 and 300 in the joint; on a 1280-wide canvas the joint is at
			// 490, putting the middle button at 640.
			navButtons[i].localX = i * 150;
		}
		// The row of three, 150 apart, is centred on the bar.
		selectionJoint_T.localPosition = new Vector3(canvasWidth / 2 - 150, 0, 0);

		navButtons[0].Setup("@ui.fairy.navbutton.draw", "FeatureButton_Fairy_Draw");
		navButtons[1].Setup("@ui.fairy.navbutton.buyEgg", "FeatureButton_Fairy_BuyEgg");
		navButtons[2].Setup("@ui.fairy.navbutton.view", "FeatureButton_Fairy");

		walkInOut = 0;
	}

	public override void OnButtonTap(Button button) {
		if (button == backButton) {
			onBack();
		}
		// The back button and the mode buttons are matched separately, and every mode button is
		// checked.
		for (int i = 0; i < navButtons.Length; i++) {
			if (button == navButtons[i]) {
				onSwitchMode(modes[i]);
			}
		}
		base.OnButtonTap(button);
	}

	public override void OnWalkInOut(float offset) {
		walkInOut = offset;
		base.OnWalkInOut(offset);
	}

	public float walkInOut {
		set {
			// Slides up from 140 below its place at 0 to fully shown at 1.
			mainJoint_T.localPosition = new Vector3(0, Mathf.Lerp(-height, 0, value), 0);
			spritesAlpha = value;
			foreach (NavigationButton navButton in navButtons) {
				// The mode buttons take the same offset as the bar.
				navButton.walkInOut = value;
			}
		}
	}
}
