/*
 * Acts as the scene root. It lazily builds the base, activity, buy-asset and dialog cameras and
 * the touch manager from prefabs, and Setup must run first to set each of them up and fit the
 * overlay, then logs a launch event. Button events are fanned out to the view, dialog and
 * buy-asset controllers. It also runs delayed actions through coroutines and sends analytics
 * events.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Activity : iMono
{
	#region CAMERAS
	public Transform baseCameraContainer_T;
	public Transform activityCameraContainer_T;
	public Transform platformCameraContainer_T;
	public Transform dialogCameraContainer_T;
	public Transform buyAssetCameraContainer_T;

	ActivityCamera _activityCamera;
	ActivityCamera _dialogCamera;
	ActivityCamera _buyAssetCamera;
	BaseCamera _baseCamera;

	/// <summary>
	/// The camera is built on first access under its container. Depth 40 draws it above the base
	/// camera and below the buy-asset (50) and dialog (60) cameras, since Unity renders higher
	/// depths later.
	/// </summary>
	public ActivityCamera activityCamera {
		get {
			if (_activityCamera == null)
			{
				_activityCamera = PrefabLoader.Load<ActivityCamera>(PrefabID.ActivityCamera_Prefab, activityCameraContainer_T);
				_activityCamera.camera.depth = 40;
			}
			return _activityCamera;
		}
	}

	public ActivityCamera dialogCamera {
		get {
			if (_dialogCamera == null)
			{
				_dialogCamera = PrefabLoader.Load<ActivityCamera>(PrefabID.ActivityCamera_Prefab, dialogCameraContainer_T);
				_dialogCamera.camera.depth = 60;
			}
			return _dialogCamera;
		}
	}

	public ActivityCamera buyAssetCamera {
		get
		{
			if (_buyAssetCamera == null)
			{
				_buyAssetCamera = PrefabLoader.Load<ActivityCamera>(PrefabID.ActivityCamera_Prefab, buyAssetCameraContainer_T);
				_buyAssetCamera.camera.depth = 50;
			}
			return _buyAssetCamera;
		}
	}

	/// <summary>
	/// Depth -99 makes the base camera render before every other camera here, so backgrounds sit
	/// behind all layers.
	/// </summary>
	public BaseCamera baseCamera {
		get {
			if (_baseCamera == null) {
				_baseCamera = PrefabLoader.Load<BaseCamera> (PrefabID.BaseCamera_Prefab, baseCameraContainer_T);
				_baseCamera.camera.depth = -99;
			}
			return _baseCamera;
		}
	}
	#endregion
	TouchManager _touchManager;
	TouchManager touchManager {
		get {
			if (_touchManager == null) {
				_touchManager = PrefabLoader.Load<TouchManager>(PrefabID.TouchManager_Prefab, transform);
			}
			return _touchManager;
		}
	}

	public PlaygroundControl playgroundControl;

	public Transform viewLayer_T;
	public Transform hudController_T;

	Dictionary<ItemType, int> itemCheck = new Dictionary<ItemType, int>();

	IdleHandler idleHandler;

	public tk2dSlicedSprite staticOverlaySprite;
	public Transform overlayContainer_T;
	public Canvas overlayCanvas;

	public GoogleAnalyticsV3 googleAnalytics;

	public void Setup ()
	{
		var data = RSProductionData.Get ();
		activityCamera.Setup ();
		dialogCamera.Setup ();
		buyAssetCamera.Setup ();
		baseCamera.Setup ();
		touchManager.Setup ();
		SetupOverlay ();
		idleHandler = new IdleHandler ();


		SetGAEvent (GoogleAnalyticsEventCategory.GameAccess, "Launch");
	}
	
	/// <summary>
	/// Scales the overlay container by the activity camera's ratio and stretches the static sprite
	/// to the camera's canvasResolution, so the overlay matches the canvas size.
	/// </summary>
	private void SetupOverlay ()
	{
		float tmp = Game.GetActivityCamera ().ratio;
		overlayContainer_T.localScale = new Vector3 (tmp, tmp, tmp);
		overlayCanvas.worldCamera = Game.GetActivityCamera ().camera;
		staticOverlaySprite.dimensions = new Vector2 (
			Game.GetActivityCamera ().canvasResolution.x,
			Game.GetActivityCamera ().canvasResolution.y
			);
		staticOverlaySprite.renderer.sortingLayerID = 1;
		staticOverlaySprite.renderer.sortingOrder = 1;
	}
	
	/// <summary>
	/// Every event goes to all three controllers, in this order, with no filtering here.
	/// </summary>
	public void OnButtonEventListener (ButtonEventId buttonEventId, TouchEvent touchEvent, Button button)
	{
		ViewController.OnButtonEventListener (buttonEventId, touchEvent, button);
		DialogController.OnButtonEventListener(buttonEventId, touchEvent, button);
		BuyAssetController.OnButtonEventListener(buttonEventId, touchEvent, button);
	}
	
	public void RunDelayAction (Action action, float delay)
	{
		StartCoroutine (DelayAction (action, delay));
	}
	
	/// <summary>
	/// Waits delay seconds of scaled game time, then runs the action; anything it throws is caught
	/// and dropped.
	/// </summary>
	IEnumerator DelayAction (Action action, float delay)
	{
		yield return new WaitForSeconds (delay);
		try {
			action ();
		} catch (Exception) {
		}
	}

	public void SetGAEvent (GoogleAnalyticsEventCategory category, string action, string lable = null, int value = 0)
	{
		try {
			var eventHitBuilder = new EventHitBuilder();

			eventHitBuilder.SetEventCategory(category.ToString());
			eventHitBuilder.SetEventAction(action);

			// Label and value are sent only when both label and action are non-empty; for example,
			// a call with a null label logs just the category and action.
			if (!string.IsNullOrEmpty(lable) && !string.IsNullOrEmpty(action))
			{
				eventHitBuilder.SetEventLabel(lable);
				eventHitBuilder.SetEventValue(value);
			}

			googleAnalytics.LogEvent(eventHitBuilder);
		}
		catch (Exception ex) {
		}
	}
}
