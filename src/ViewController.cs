/*
 * Switches between full-screen views one at a time through a lazily created singleton. Each
 * SwitchView overload packs a ViewData and starts a coroutine. The current view walks out and is
 * destroyed, then the flow reruns, loads the new prefab, parents it under the activity's view
 * layer, lets it preload and walks it in. The new view becomes current only after its walk-in
 * completes, and button events go only to the current view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Data;
using UnityEngine;

public class ViewController : iMono {
	private static ViewController __instance;
	private static ViewController _instance {
		get {
			if(__instance == null) {
				// First access creates the component and scales the view layer by the camera
				// ratio.
				__instance = Game.CreateSystemComponent<ViewController>("ViewController");
				__instance._Init();
			}
			
			return __instance;
		}
	}

	public Activity activity {
		get {
			return Game.GetActivity();
		}
	}
	public void _Init()
	{
		float ratio = Game.GetActivityCamera().ratio;
		Game.GetActivity().viewLayer_T.localScale = new Vector3(ratio, ratio, ratio);
	}


	public static void SwitchView(ViewIndex viewIndex, string param1Key, object param1Value) {
		ViewData viewData = new ViewData(viewIndex);
		viewData.AddParam(param1Key, param1Value);

		SwitchView(viewData);
	}

	public static void SwitchView(ViewIndex viewIndex) {
		ViewData viewData = new ViewData(viewIndex);
		
		SwitchView(viewData);
	}

	public static void SwitchView(ViewIndex viewIndex, CharacterPlatform characterPlatform) {
		ViewData viewData = new ViewData(viewIndex);

		// Detaching keeps the platform alive if it sat under the old view, because destroying a
		// GameObject also destroys its children.
		characterPlatform.transform.parent = null;
		viewData.AddParam("CP", characterPlatform.gameObject);

		SwitchView(viewData);
	}

	public static void SwitchView(System.Action onSwitchAction) {
		ViewData viewData = new ViewData(ViewIndex.EMPTY);

		viewData.AddParam("SWITCH_ACTION_KEY", onSwitchAction);

		SwitchView(viewData);
	}
	
	public static void SwitchView(ViewData viewData) {
		_instance._SwitchView(viewData);
	}

	// The most recent switch request; earlier flows that have not loaded their view yet stop.
	private ViewData _pendingViewData;

	private void _SwitchView(ViewData viewData)
	{
		_pendingViewData = viewData;
		StartCoroutine(_SwitchViewFlow(viewData));
	}

	public View _currentView;
	public static View currentView {
		get {
			return _instance._currentView;
		}
	}
	public static ViewIndex currentViewIndex {
		get {
			if(currentView == null) {
				return ViewIndex.NONE;
			}

			return currentView.viewIndex;	
		}
	}
	
	float VIEWOUT_DURATION = 0.4f;
	float VIEWIN_DURATION = 0.6f;
	IEnumerator _SwitchViewFlow(ViewData viewData)
	{
		yield return null;
		
		// Each rerun checks this again, so a request made during a walk-out replaces the one that
		// started it.
		if(viewData != _pendingViewData) {
			yield break;
		}
		
		if(_currentView != null) {
			// After walk-out the current view is null, so the rerun takes the load branch.
			_ViewWalkOut(_currentView, () => {
				StartCoroutine(_SwitchViewFlow(viewData));
			});			
		} else {
			View newView = _LoadView(viewData);
			yield return null;
			
			if (newView != null) {
				newView.SetViewData(viewData);
				_SetupView(newView);
				
				yield return null;
				newView.OnPreLoading(delegate() {
					if(newView.backgroundId != BackgroundId.NONE) {
						BackgroundController.LoadBackbround(newView.backgroundId);
					}
					_ViewWalkIn(newView, () => {
						// Until this point currentView is null, so button events are dropped
						// during the walk-in.
						_currentView = newView;
					});
				});
			}
		}
	}

	void _ViewWalkOut(View view, System.Action onComplete)
	{
		// A view that declines to leave stays current, and this switch ends here because
		// onComplete is never called.
		if(view.ShouldWalkOut() == false) {
			return;
		}
		
		_currentView = null;
		
		if(view.haveWalkOutAnimation) {
			if(view.viewHeader != null) {
				view.viewHeader.Dismiss();
			}
			Common.iTweenChange(Game.GetActivity().gameObject, VIEWOUT_DURATION,
				delegate(float process) {
					view.OnWalkOut(process);	
					// Walk-out feeds OnWalkInOut from 1 down to 0, so a view can use one mapping
					// for both directions.
					process = 1 - process;
					view.OnWalkInOut(process);
				},
				delegate() {
					_ViewWalkOutComplete(view, onComplete);
				}
			);
		} else {
			_ViewWalkOutComplete(view, onComplete);	
		}
	}
	
	void _ViewWalkOutComplete(View view, System.Action onComplete)
	{
		view.OnWalkedOut();
		_DestroyView(view);

		onComplete();
	}
	
	void _ViewWalkIn(View view, System.Action onComplete)
	{
		// The calls at 0 put the view in its starting pose before the tween begins.
		view.OnWalkIn(0f);		
		view.OnWalkInOut(0f);

		List<Canvas> _canvasList = Common.GetAllChilds<Canvas>(view.gameObject, true);
		_canvasList.ForEach(delegate(Canvas canvas){
			canvas.worldCamera = Game.GetActivity().activityCamera.camera;
		});
		
		
		// A refused walk-in destroys the new view without calling onComplete, which leaves no
		// current view.
		if(view.ShouldWalkIn() == false) {
			_DestroyView(view);

			return;
		}
		
		if(view.haveWalkInAnimation) {			
			Common.iTweenChange(this.gameObject, VIEWIN_DURATION, 
				delegate(float process) {
					view.OnWalkIn(process);
					view.OnWalkInOut(process);
				},
				delegate() {
					_ViewWalkInComplete(view, onComplete);
				}
			);
		} else {
			_ViewWalkInComplete(view, onComplete);
		}
	}
	
	void _ViewWalkInComplete(View view, System.Action onComplete)
	{
		view.OnWalkedIn();
		onComplete();
	}

	
	View _LoadView(ViewData viewData) {
		// The path is built from the target index, e.g. Views/EMPTY_ViewPrefab for
		// ViewIndex.EMPTY. If the prefab is missing or has no View component, the result is null
		// and the flow stops.
		UnityEngine.Object viewPrefab = Resources.Load("Views/" + viewData.toView + "_ViewPrefab");
		if(viewPrefab != null) {
			View newView = (GameObject.Instantiate(viewPrefab) as GameObject).GetComponent<View>();
			
			if(newView != null) {
				return newView;
			}
		}
		
		return null;
	}


	void _DestroyView(View view)
	{
		if(view != null) {
			GameObject.DestroyObject(view.gameObject);
		}
	}

	void _SetupView(View view)
	{			
		// The new view is not yet parented, so only what is already in the view layer is removed.
		List<Transform> _childList = Common.GetAllChilds(Game.GetActivity().viewLayer_T.gameObject, false);
		_childList.ForEach(delegate(Transform childen){
			GameObject.Destroy(childen.gameObject);
		});
		
		view.gameObject.SetActive(false);
		view.transform.parent = Game.GetActivity().viewLayer_T;
		view.transform.localScale = Vector3.one;
		view.transform.localPosition = Vector3.zero;
		view.gameObject.SetActive(true);
	}


	public static void OnButtonEventListener(ButtonEventId buttonEventId, TouchEvent touchEvent, Button button) {
		_instance._OnButtonEventListener(buttonEventId, touchEvent, button);
	}

	private void _OnButtonEventListener(ButtonEventId buttonEventId, TouchEvent touchEvent, Button button)
	{
		// Every event goes to OnButtonEvent, and taps also go to OnButtonTap.
		if(_instance._currentView != null) {
			_currentView.OnButtonEvent(button, buttonEventId, touchEvent);
			
			switch (buttonEventId) {
			case ButtonEventId.TAP:
				_currentView.OnButtonTap(button);
				break;
			}
		}
	}
}
