/*
 * Fades a white-tinted sprite from transparent to opaque over one second on walk-in and back to
 * transparent over one second on walk-out; it starts transparent after OnSetup.
 */
using UnityEngine;
using System;

public class Theme01Background : BackgroundTemplate
{
	public tk2dSprite backgroundSprite;
	
	public override void OnSetup ()
	{
		backgroundSprite.color = new Color(1, 1, 1, 0);
	}
	
	public override void OnWalkIn (Action onWalkInCompleted)
	{
		Common.iTweenChange(gameObject, 1f, offset => {
			backgroundSprite.color = new Color(1, 1, 1, offset);
		}, onWalkInCompleted);
	}
	
	public override void OnWalkOut (Action onWalkOutCompleted)
	{
		Common.iTweenChange(gameObject, 1f, offset => {
			backgroundSprite.color = new Color(1, 1, 1, 1 - offset);
		}, onWalkOutCompleted);
	}
	
}
