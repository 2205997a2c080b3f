/*
 * Fades its sprite from transparent to opaque over one second on walk-in and back out over one
 * second, keeping the sprite's own RGB. OnSetup makes it invisible until walk-in.
 */
using UnityEngine;
using System;

public class LandingThemeBackground : BackgroundTemplate
{
	public tk2dSlicedSprite backgroundSprite;
	public override void OnSetup ()
	{
		backgroundSprite.color = new Color(backgroundSprite.color.r, backgroundSprite.color.g, backgroundSprite.color.b, 0);
	}
	
	public override void OnWalkIn (Action onWalkInCompleted)
	{
		Common.iTweenChange(gameObject, 1f, offset => {
			backgroundSprite.color = new Color(backgroundSprite.color.r, backgroundSprite.color.g, backgroundSprite.color.b, offset);
		}, onWalkInCompleted);
	}
	
	public override void OnWalkOut (Action onWalkOutCompleted)
	{
		Common.iTweenChange(gameObject, 1f, offset => {
			backgroundSprite.color = new Color(backgroundSprite.color.r, backgroundSprite.color.g, backgroundSprite.color.b, 1 - offset);
		}, onWalkOutCompleted);
	}

}
