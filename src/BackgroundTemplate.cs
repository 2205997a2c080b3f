/*
 * Defines the setup, walk-in and walk-out steps every background provides, with completion
 * callbacks.
 */
using UnityEngine;
using System;

public abstract class BackgroundTemplate : iMono
{
	public abstract void OnSetup();
	public abstract void OnWalkIn(Action onWalkInCompleted);
	public abstract void OnWalkOut(Action onWalkOutCompleted);
}
