/*
 * Bottom navigation bar for the settings screen. The background is anchored lower-left so it grows
 * upward from the joint, the back button sits in its left square, and the title and warning labels
 * are centred. Setup stores only onBack; its onSwitchMode parameter is not used. walkInOut slides
 * mainJoint up from one bar height below to 0 and fades the labels and sprites together.
 */
using UnityEngine;

public class Setting_NavigationPanel : UIComponent
{
	public Transform mainJoint_T;
	public tk2dSlicedSprite backgroundSprite;
	public Button backButton;
	public tk2dSprite backButtonSprite;
	System.Action onBack = null;
	public Transform labelJoint_T;
	private Label title_Label;
	private Label subtitle_Label;
	private Color textColor = new Color(50 / 256f, 38 / 256f, 28 / 256f, 0.9f);
	private Color backgroundColor = new Color(50 / 256f, 38 / 256f, 28 / 256f, 0.1f);
	private float height = 140f;

	public void Setup(System.Action onBack, System.Action<AchievementViewMode> onSwitchMode)
	{
		this.onBack = onBack;
		// The labels sit 56 units above the bar's bottom edge and halfway across the canvas. The
		// title is anchored above that line and the subtitle below it.
		labelJoint_T.transform.localPosition = new Vector3(canvasWidth / 2, height * 0.4f, 0f);
		title_Label = AddLabel(labelJoint_T).SetColor(textColor).SetSize(12f).SetDrawOrder(10, DrawLayerIds.DEFAULT).SetTextAnchor(TextAnchor.LowerCenter);
		subtitle_Label = AddLabel(labelJoint_T).SetColor(textColor).SetSize(8f).SetDrawOrder(10, DrawLayerIds.DEFAULT).SetTextAnchor(TextAnchor.UpperCenter);
		title_Label.SetText("@ui.setting.title").Commit();
		subtitle_Label.SetText("@ui.setting.warning").Commit();

		backgroundSprite.dimensions = new Vector2(canvasWidth, height);
		backgroundSprite.color = backgroundColor;
		backgroundSprite.anchor = tk2dBaseSprite.Anchor.LowerLeft;
		backButton.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
		backButton.localX = height / 2;
		// Y is positive here, unlike the top bar, because this bar extends upward from a
		// lower-left anchor.
		backButton.localY = height / 2;
		walkInOut = 0;
	}

	public override void OnButtonTap(Button button)
	{
		if (button == backButton)
			onBack();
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
			// At value 0 the bar is at y = -140, fully below its joint. At value 1 it is at y = 0.
			mainJoint_T.transform.localPosition = new Vector3(0, Mathf.Lerp(-height, 0, value));
			// Label alpha is textColor.a × value, so fully shown text reaches 0.9 rather than 1.
			title_Label.SetColor(new Color(textColor.r, textColor.g, textColor.b, textColor.a * value)).Commit();
			subtitle_Label.SetColor(new Color(textColor.r, textColor.g, textColor.b, textColor.a * value)).Commit();
			spritesAlpha = value;
		}
	}
}
