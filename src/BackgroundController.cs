/*
 * Swaps backgrounds by crossfading between two canvases on the base camera. A requested id is
 * built from a prefab into a template, placed on the free canvas just in front of the current one,
 * and walked in. Once it is in, the old template walks out and is destroyed, and the two canvases
 * trade roles so the next load again uses the free one.
 */
using UnityEngine;
using System.Collections.Generic;

public class BackgroundController : iMono
{
	static BackgroundController _instance;
	
	public Canvas canvas01;
	public Canvas canvas02;
	
	public BackgroundTemplate currentTemplate;
	
	Canvas currentCanvas;
	Canvas freeCanvas;

	BackgroundId currentBackgroundId;
	
	
	
	static BackgroundController instance {
		get
		{
			if (_instance == null)
			{
				_instance = PrefabLoader.Load<BackgroundController>(PrefabID.BackgroundController_Prefab, Game.GetActivity().transform, new Vector3(0, 0, 0));
				_instance.transform.localScale = new Vector3(Game.GetActivityCamera().ratio, Game.GetDialogCamera().ratio, 1);
				_instance.Init();
			}
			return _instance;
		}
	}
	
	void Init ()
	{
		canvas01.worldCamera = Game.GetBaseCamera().camera;
		canvas02.worldCamera = Game.GetBaseCamera().camera;
		
		freeCanvas = canvas01;
		currentCanvas = canvas02;
	}
	
	public static void LoadBackbround (BackgroundId backgroundId)
	{
		instance._LoadBackbround(backgroundId);
	}

	private void _LoadBackbround (BackgroundId backgroundId)
	{
		// Repeating the current id or asking for NONE does nothing, so the shown background stays.
		if (currentBackgroundId == backgroundId)
		{
			return;
		}
		if (backgroundId == BackgroundId.NONE)
		{
			return;
		}
		currentBackgroundId = backgroundId;
		// The free canvas is set nearer the camera than the current one, so the incoming
		// background draws over the outgoing one during the fade.
		currentCanvas.planeDistance = 2950f;
		freeCanvas.planeDistance = 2900f;
		
		
		BackgroundTemplate template = GetTemplate(backgroundId);

		if (template == null) {
			return;
		}

		template.transform.parent = freeCanvas.transform;
		template.transform.localPosition = Vector3.zero;
		template.transform.localScale = Vector3.one;
		template.OnWalkIn(() => {
			if (currentTemplate != null)
			{
				currentTemplate.OnWalkOut(() => {
					GameObject.DestroyObject(currentTemplate.gameObject);
					currentTemplate = template;
					ExchangeCanvas();
				});
			}
			else 
			{
				currentTemplate = template;
				ExchangeCanvas();
			}

		});
		
		
		
	}
	
	void ExchangeCanvas ()
	{
		Canvas _canvas = freeCanvas;
		freeCanvas = currentCanvas;
		currentCanvas = _canvas;
		_canvas = null;
	}
	
	/// <summary>
	/// Ids missing from this map make GetTemplate throw KeyNotFoundException.
	/// </summary>
	Dictionary<BackgroundId, string> map = new Dictionary<BackgroundId, string>()
	{
		{BackgroundId.MAIN_THEME_BRIGHT, "MainThemeBright_BackgroundPrefab"},
		{BackgroundId.MAIN_THEME_DARK, "MainThemeDark_BackgroundPrefab"},
		{BackgroundId.LANDING, "LandingTheme_BackgroundPrefab"},
		{BackgroundId.THEME01, "Theme01_BackgroundPrefab"}
	};
	
	BackgroundTemplate GetTemplate (BackgroundId backgroundId)
	{
		
		string prefabPath = map[backgroundId];
		
		GameObject templatePrefab = Instantiate(Resources.Load("Backgrounds/" + prefabPath)) as GameObject;
		
		BackgroundTemplate template = templatePrefab.GetComponent<BackgroundTemplate>();
		
		// A prefab without a BackgroundTemplate is destroyed and null is returned, so the load
		// stops and the current background stays.
		if (template == null)
		{
			DestroyObject(templatePrefab);
			return null;
		}
		
		template.name = "[BC]" + templatePrefab.name;
		template.transform.parent = transform;
		template.transform.localPosition = Vector3.zero;
		template.transform.localEulerAngles = Vector3.zero;
		template.transform.localScale = Vector3.one;
		
		template.OnSetup();
		
		return template;
	}
	
}
