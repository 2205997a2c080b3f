/*
 * Base for full screens that ViewController loads, walks in and out, and feeds button events. By
 * default every hook is empty or permissive: OnPreLoading completes at once and both Should checks
 * return true. A ViewHeader is loaded from the pool on the first title or back-button call, and it
 * receives taps before the view does.
 */
using System;
using UnityEngine;


public abstract class View : UIComponent {
	[HideInInspector]
	public ViewHeader viewHeader;
	
	public bool haveWalkInAnimation = true;
	public bool haveWalkOutAnimation = true;
	public BackgroundId backgroundId;

	protected ViewData _viewData;
	protected abstract ViewIndex _GetViewIndex();
	public ViewIndex viewIndex {
		get {
			return _GetViewIndex();
		}	
	}

	public void SetViewData(ViewData viewData)
	{
		_viewData = viewData;
	}

	/// <summary>
	/// An override must call onComplete, or the view never walks in.
	/// </summary>
	public virtual void OnPreLoading(System.Action onComplete) {
		onComplete();
	}

	public virtual bool ShouldWalkIn()
	{
		return true;
	}

	public virtual void OnWalkIn(float process)
	{
	}
	
	public virtual void OnWalkedIn()
	{
	}
	
	public virtual bool ShouldWalkOut()
	{
		return true;
	}

	public virtual void OnWalkOut(float process)
	{
	}

	public virtual void OnWalkedOut()
	{
	}

	public virtual void OnWalkInOut(float process) {
	}

	public virtual void OnNativeBack()
	{
	}


	
	public override void OnButtonTap(Button button)
	{
		if(viewHeader != null) {
			viewHeader.OnButtonTap(button);
		}

		base.OnButtonTap (button);
	}

	protected void SetViewTitle(string title)
	{
		if(viewHeader == null) {
			viewHeader = UIComponentPool.Load<ViewHeader>(PrefabID.ViewHeader_Prefab, transform);
		}

		viewHeader.SetTitle(title);
	}

	protected void SetViewBackButton(System.Action backAction)
	{
		if(viewHeader == null) {
			viewHeader = UIComponentPool.Load<ViewHeader>(PrefabID.ViewHeader_Prefab, transform);
		}

		viewHeader.SetButton(backAction);
	}

	protected void ResetBackButton()
	{
		// Needs a header that SetViewTitle or SetViewBackButton created earlier.
		viewHeader.ResetBackAction();
	}
}
