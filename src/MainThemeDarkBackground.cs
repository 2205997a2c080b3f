/*
 * Shows a tiled row of boxes that fades up to alpha 0.2 over one second, fades out in 0.3 s and
 * scrolls sideways at xOffset units per second.
 */
using UnityEngine;
using System;

public class MainThemeDarkBackground : BackgroundTemplate
{
	public tk2dTiledSprite boxesSprite;
	public Transform boxes_T;

	float counter;
	public float xOffset = 20f;
	public float maxWidth = 160f;
	
	Color boxesColor = new Color(0.47f, 0.35f, 0.2f, 0.2f);
	
	public override void OnSetup ()
	{
		boxesSprite.color = new Color(boxesColor.r, boxesColor.g, boxesColor.b, 0);
	}
	
	public override void OnWalkIn (Action onWalkInCompleted)
	{
		Common.iTweenChange(gameObject, 1f, offset => {
			boxesSprite.color = new Color(boxesColor.r, boxesColor.g, boxesColor.b, boxesColor.a * offset);
		}, onWalkInCompleted);
	}
	
	public override void OnWalkOut (Action onWalkOutCompleted)
	{
		Common.iTweenChange(gameObject, 0.3f, offset => {
			boxesSprite.color = new Color(boxesColor.r, boxesColor.g, boxesColor.b, boxesColor.a * (1 - offset));
		}, onWalkOutCompleted);
	}
	
	void FixedUpdate ()
	{
		counter += Time.deltaTime;
		
		
		float tmp = counter * xOffset;
		// Keeps the offset within one maxWidth either way; for example, 165 becomes 5, and counter
		// is reset to 5 / 20 = 0.25.
		if (tmp >= maxWidth)
		{
			tmp -= maxWidth;
			counter = tmp / xOffset;
		} 
		if (tmp <= -maxWidth)
		{
			tmp += maxWidth;
			counter = tmp / xOffset;
		}
		
		boxes_T.localPosition = new Vector3(tmp, 0, 0);
	}
}
