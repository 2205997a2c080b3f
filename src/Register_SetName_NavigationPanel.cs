/*
 * Top navigation bar for the name-entry registration screen. Setup sizes the background to the
 * canvas width and a fixed 140-unit height, puts the back button in the bar's left square, creates
 * the title and subtitle labels, and then hides everything by setting walkInOut to 0. The
 * walkInOut setter turns a 0..1 progress, fed in by OnWalkInOut, into a slide and a fade. The back
 * button stays disabled until WalkIn completes and is disabled again as soon as WalkOut starts.
 */
using UnityEngine;

public class Register_SetName_NavigationPanel : UIComponent
{
	private Data.Character characterData;
	public Transform mainJoint_T;
	public tk2dSlicedSprite backgroundSprite;
	public Button backButton;
	public tk2dSprite backButtonSprite;
	private Label title_Label;
	private Label subtitle_Label;
	private Color textColor = new Color(50 / 256f, 38 / 256f, 28 / 256f, 0.9f);
	private Color backgroundColor = new Color(50 / 256f, 38 / 256f, 28 / 256f, 0.1f);
	private float height = 140f;

	private System.Action onBack = null;
	public void Setup(System.Action onBack)
	{
		this.onBack = onBack;
		backgroundSprite.dimensions = new Vector2(canvasWidth, height);
		backgroundSprite.color = new Color(0f, 0f, 0f, 0f);
		backgroundSprite.anchor = tk2dBaseSprite.Anchor.UpperLeft;
		backButton.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
		// With height 140 the button sits at (70, -70), the centre of a 140×140 square. Y is
		// negative because the background is anchored upper-left, so the bar extends downward from
		// the joint.
		backButton.localX = height / 2;
		backButton.localY = -height / 2;

		title_Label = AddLabel(mainJoint_T).SetText("@register.setName.title").SetColor(textColor).SetSize(12f).SetDrawOrder(10, DrawLayerIds.DEFAULT).SetTextAnchor(TextAnchor.LowerCenter);
		subtitle_Label = AddLabel(mainJoint_T).SetText("@register.setName.panel.title").SetColor(textColor).SetSize(8f).SetDrawOrder(10, DrawLayerIds.DEFAULT).SetTextAnchor(TextAnchor.UpperCenter);
		title_Label.Commit();
		subtitle_Label.Commit();

		title_Label.localX = canvasWidth / 2f;
		subtitle_Label.localX = canvasWidth / 2f;
		// Both labels share one baseline 84 units below the top. The title is anchored LowerCenter
		// so it sits above that line, and the subtitle is anchored UpperCenter so it hangs below
		// it.
		title_Label.localY = -height * 0.6f;
		subtitle_Label.localY = -height * 0.6f;
		backButton.isEnable = false;
		walkInOut = 0f;
	}

	public float walkInOut
	{
		set
		{
			// At value 0 the joint is at y = 140, one bar height up and out of view. At value 1 it
			// is at y = 0.
			mainJoint_T.transform.localPosition = new Vector3(0, Mathf.Lerp(height, 0, value));
			// The background alpha scales from the base 0.1, so a fully shown bar is only 10%
			// opaque.
			backgroundSprite.color = new Color(backgroundColor.r, backgroundColor.g, backgroundColor.b, backgroundColor.a * value);
			backButtonSprite.color = new Color(backButtonSprite.color.r, backButtonSprite.color.g, backButtonSprite.color.b, value);
			title_Label.SetColor(new Color(textColor.r, textColor.g, textColor.b, value)).Commit();
			subtitle_Label.SetColor(new Color(textColor.r, textColor.g, textColor.b, value)).Commit();
		}
	}

	public override void OnButtonTap(Button button)
	{
		if (button == backButton)
			onBack();
		base.OnButtonTap(button);
	}

	public override void OnWalkInOut(float offset)
	{
		base.OnWalkInOut(offset);
		walkInOut = offset;
	}

	public override void WalkIn(System.Action onComplete = null, float time = 0.2F)
	{
		// The back button is enabled only after the base walk-in finishes, so it cannot be tapped
		// mid-animation.
		base.WalkIn(()=>{
			backButton.isEnable = true;
			if (onComplete != null)
				onComplete();
		}, time);
	}

	public override void WalkOut(System.Action onComplete = null, float time = 0.2F)
	{
		backButton.isEnable = false;
		base.WalkOut(onComplete, time);
	}
}
