/*
 * Draws a full-width progress bar with a caption. Refresh tweens the foreground width from the
 * last value to a new one over 0.4 seconds, shading it from orange toward yellow, then runs an
 * optional callback, delayed if asked. Setup must run first, because it sizes the bar from the
 * camera canvas and creates the label that Refresh and alpha use. Walking in slides the bar in
 * from the left and raises alpha, while walking out only fades it.
 */
using UnityEngine;

public class Landing_ProgressPanel : UIComponent
{
	public Transform progressBarJoint_T;
	public Transform descriptionLabelContainer_T;
	private Label descriptionLabel;
	private float _alpha;
	private Color textColor = new Color(0f, 0f, 0f, 0.5f);

	private float progressWidth;
	private float progressHeight;
	public tk2dSlicedSprite progressBackgroundSprite;
	public tk2dSlicedSprite progressForegroundSprite;
	private Color _progressForegroundFromColor = new Color(1f, 0.5f, 0.15f);
	private Color _progressForegroundToColor = new Color(1f, 0.85f, 0f);
	private Color progressBackgroundColor = new Color(0.176f, 0.137f, 0.117f);
	/// <summary>
	/// Starts just below 0, so the Refresh(0) in Setup differs from it and runs a tween.
	/// </summary>
	private float current = -0.01f;

	public float alpha
	{
		get
		{
			return _alpha;
		}
		set
		{
			_alpha = value;
			// Keeps the foreground tint that matches current progress and swaps only alpha; the
			// label color is scaled too, so an alpha of 0.5 gives the text an alpha of 0.25.
			var progressForegroundColor = GetProgressForegroundColor(current);
			progressForegroundSprite.color = new Color(progressForegroundColor.r, progressForegroundColor.g, progressForegroundColor.b, value);
			progressBackgroundSprite.color = new Color(progressBackgroundColor.r, progressBackgroundColor.g, progressBackgroundColor.b, value);
			descriptionLabel.SetColor(textColor * new Color(1f, 1f, 1f, value)).Commit();
		}
	}

	private Color GetProgressForegroundColor(float progress)
	{
		// A progress of 0.5 gives the color halfway between the two ends.
		progress = Mathf.Clamp(progress, 0f, 1f);
		return Color.Lerp(_progressForegroundFromColor, _progressForegroundToColor, progress);
	}

	public void Setup()
	{
		progressWidth = Game.GetActivityCamera().canvasResolution.x;
		// The bar is 2% of the canvas height, so a height of 640 gives 12.8.
		progressHeight = Game.GetActivityCamera().canvasResolution.y * 0.02f;
		progressBackgroundSprite.dimensions = new Vector2(progressWidth, progressHeight);
		descriptionLabel = AddLabel(descriptionLabelContainer_T);
		descriptionLabel.SetTextAnchor(TextAnchor.LowerCenter).SetSize(5.5f).SetColor(textColor).SetDrawOrder(10, DrawLayerIds.DEFAULT);
		// Centers the label 10 units above the bar.
		descriptionLabel.localY = progressHeight + 10f;
		descriptionLabel.localX = progressWidth / 2f;
		Refresh(0f, string.Empty);
		OnWalkIn(0f);
	}

	public void Refresh(float progress, string description, System.Action onComplete = null, float delayComplete = 0f)
	{
		descriptionLabel.SetText(description).Commit();
		progress = Mathf.Clamp(progress, 0f, 1f);
		System.Action complete = () => {
			if (onComplete != null)
			{
				if (delayComplete > 0f)
				{
					Common.RunDelayAction(onComplete, delayComplete);
				}
				else
				{
					onComplete();
				}
			}
		};
		// When progress does not change, no tween runs and onComplete is called without one.
		if (progress != current)
		{
			// Stops any running tween on this object, so two tweens never write the bar at once.
			iTween.Stop(gameObject);
			// start and end are captured, so the closure keeps them after current moves on.
			var start = current;
			var end = progress;
			current = progress;
			Common.iTweenChange(gameObject, 0.4f,
				(float offset) => {
					var x = Easing.EaseOutCubic(start, end, offset);
					progressForegroundSprite.dimensions = new Vector2(progressWidth * x, progressHeight);
					progressForegroundSprite.color = GetProgressForegroundColor(x);
				},
				complete
			);
		}
		else
		{
			complete();
		}
	}

	public override void OnWalkIn(float offset)
	{
		// Offset 0 puts the bar one full width left of its joint, and 1 puts it in place.
		progressBarJoint_T.localPosition = new Vector3(Easing.EaseOutCubic(-progressWidth, 0f, offset), 0f, 0f);
		alpha = offset;
		base.OnWalkIn(offset);
	}

	public override void OnWalkOut(float offset)
	{
		// Walking out only fades; the bar does not slide.
		alpha = 1f - offset;
		base.OnWalkOut(offset);
	}
}
