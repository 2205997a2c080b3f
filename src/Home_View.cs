using UnityEngine;
using System.Collections;

/// <summary>
/// Home screen: the header with the player's assets, the strip of feature buttons, the current
/// character on its platform, and the play button that leads to the lobby.
/// </summary>
public class Home_View : DragView
{
	public Transform leftTopJoint_T;
	public Transform leftBottomJoint_T;
	public Transform rightBottomJoint_T;
	public Home_PlatformController platformController;

	public GameObject navigationPanel_Prefab;
	private Home_NavigationPanel navigationPanel;
	private Home_HeaderPanel headerPanel;
	[HideInInspector]
	public GrowButton playButton;

	private float playButtonWidth = 300f;

	/// <summary>
	/// Starts true so no input is handled until the entry flow (daily login, rewards) has finished.
	/// </summary>
	private bool isBusy = true;

	protected override ViewIndex _GetViewIndex()
	{
		return ViewIndex.HOME;
	}

	public override void OnPreLoading(System.Action onComplete)
	{
		StartCoroutine(_OnPreLoading(onComplete));
	}

	public IEnumerator _OnPreLoading(System.Action onComplete)
	{
		AudioManager.bgm.Play(BgmIds.SHOPPING);
		BackgroundController.LoadBackbround(BackgroundId.MAIN_THEME_BRIGHT);

		// Character_View hands its platform on under "CP"; otherwise a new one shows the current
		// character.
		GameObject handedPlatform = _viewData.GetParam<GameObject>("CP");
		if (handedPlatform != null) {
			platformController.Setup(handedPlatform.GetComponent<CharacterPlatform>());
		} else {
			platformController.Setup(Game.runtimeData.user.currentCharacter);
		}

		headerPanel = Home_HeaderPanel.Create(leftTopJoint_T);
		headerPanel.Setup(() => SwitchTo(new ViewData(ViewIndex.SETTING)));

		// The strip takes the bottom edge left of the play button.
		navigationPanel = Common.InstantiateAt<Home_NavigationPanel>(navigationPanel_Prefab, leftBottomJoint_T);
		navigationPanel.Setup(canvasWidth - playButtonWidth, OnFeatureSelected);

		playButton = GrowButton.Create(rightBottomJoint_T)
			.SetText("@ui.home.play", new Color(0.3f, 0.2f, 0f), 11f)
			.SetBackgroundSprite("GrowButton_Yellow", "GrowButton_YellowHover")
			.SetSize(playButtonWidth - 40f, 140f)
			.SetAnchor(AnchorIds.BOTTOM_RIGHT)
			.SetDrawOrder(20, DrawLayerIds.DEFAULT)
			.Commit();
		playButton.localX = -20f;
		playButton.localY = 30f;

		yield return null;

		headerPanel.Refresh();
		yield return null;

		onComplete();
	}

	/// <summary>
	/// The panels follow the view's own walk-in and walk-out, 0 hidden and 1 shown.
	/// </summary>
	public override void OnWalkInOut(float process)
	{
		headerPanel.walkInOut = process;
		navigationPanel.walkInOut = process;
		playButton.alpha = process;
		base.OnWalkInOut(process);
	}

	public override void OnWalkedIn()
	{
		base.OnWalkedIn();

		new Home_FlowController(() => {
			// Login and rewards may have changed the assets and badges.
			headerPanel.Refresh();
			navigationPanel.Refresh();
			isBusy = false;
		});
	}

	private void OnFeatureSelected(Home_FeatureButton_ListData.Type type)
	{
		switch (type) {
		case Home_FeatureButton_ListData.Type.CHARACTER:
			SwitchTo(new ViewData(ViewIndex.CHARACTER));
			break;
		case Home_FeatureButton_ListData.Type.OUTLOOK:
			Outlook_Preview_View.InitData initData = new Outlook_Preview_View.InitData();
			initData.outlookPosition = OutlookPosition.UPPER;
			SwitchTo(new ViewData(ViewIndex.OUTLOOK_PREVIEW).AddParam(Outlook_Preview_View.DATA_KEY, initData));
			break;
		case Home_FeatureButton_ListData.Type.TALENT:
			SwitchTo(new ViewData(ViewIndex.TALENT));
			break;
		case Home_FeatureButton_ListData.Type.ITEM:
			SwitchTo(new ViewData(ViewIndex.ITEM));
			break;
		case Home_FeatureButton_ListData.Type.FAIRY:
			SwitchTo(new ViewData(ViewIndex.FAIRY));
			break;
		case Home_FeatureButton_ListData.Type.SOCIAL:
			SwitchTo(new ViewData(ViewIndex.SOCIAL));
			break;
		case Home_FeatureButton_ListData.Type.ACHIEVEMENT:
			SwitchTo(new ViewData(ViewIndex.ACHIEVEMENT));
			break;
		}
	}

	/// <summary>
	/// Locks input at once so a second tap cannot start another switch while this one walks out.
	/// </summary>
	private void SwitchTo(ViewData viewData)
	{
		if (isBusy) return;

		isBusy = true;
		AudioManager.sfx.Play(SfxIds.UI_TAP);
		ViewController.SwitchView(viewData);
	}

	public override void OnButtonTap(Button button)
	{
		if (isBusy) return;

		headerPanel.OnButtonTap(button);
		if (button == playButton) {
			SwitchTo(new ViewData(ViewIndex.LOBBY));
		}
		base.OnButtonTap(button);
	}

	public override void OnButtonEvent(Button button, ButtonEventId buttonEventId, TouchEvent touchEvent)
	{
		if (isBusy) return;

		navigationPanel.OnButtonEvent(button, buttonEventId, touchEvent);
		base.OnButtonEvent(button, buttonEventId, touchEvent);
	}

	public override void OnDragAreaUpdate(float x, float y)
	{
		if (isBusy) return;
		platformController.OnDrag(x);
	}
}
