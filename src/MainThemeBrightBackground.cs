/*
 * Draws a tiled row of boxes and a ground strip that fade up to alpha 0.2 over one second and fade
 * out in 0.3 s, while the boxes scroll sideways without end.
 */
using UnityEngine;
using System;

public class MainThemeBrightBackground : BackgroundTemplate
{
	public tk2dTiledSprite boxesSprite;
	public tk2dSprite groundSprite;

	public Transform boxes_T;

	float counter;
	public float xOffset = 20f;
	public float maxWidth = 160f;

	Color boxesColor = new Color(0.47f, 0.35f, 0.2f, 0.2f);
	Color groundColor = new Color(0.47f, 0.35f, 0.2f, 0.2f);

	public override void OnSetup ()
	{
		// Lowers the ground by 150 units plus half the camera's extendedHeight.
		groundSprite.transform.localPosition = new Vector3(0, -150f - Game.GetActivityCamera().extendedHeight / 2f, 0);
		boxesSprite.color = new Color(boxesColor.r, boxesColor.g, boxesColor.b, 0);
		groundSprite.color = new Color(groundColor.r, groundColor.g, groundColor.b, 0);
	}

	public override void OnWalkIn (Action onWalkInCompleted)
	{
		Common.iTweenChange(gameObject, 1f, offset => {
			boxesSprite.color = new Color(boxesColor.r, boxesColor.g, boxesColor.b, boxesColor.a * offset);
			groundSprite.color = new Color(groundColor.r, groundColor.g, groundColor.b, groundColor.a * offset);
		}, onWalkInCompleted);
	}
	
	public override void OnWalkOut (Action onWalkOutCompleted)
	{
		Common.iTweenChange(gameObject, 0.3f, offset => {
			boxesSprite.color = new Color(boxesColor.r, boxesColor.g, boxesColor.b, boxesColor.a * (1 - offset));
			groundSprite.color = new Color(groundColor.r, groundColor.g, groundColor.b, groundColor.a * (1 - offset));
		}, onWalkOutCompleted);
	}

	void FixedUpdate ()
	{
		counter += Time.deltaTime;


		float tmp = counter * xOffset;
		// Wraps the scroll at maxWidth and resets counter to match. With xOffset 20 and maxWidth
		// 160, after 8 s tmp reaches 160 and restarts at 0; the second check does the same for a
		// negative xOffset.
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
