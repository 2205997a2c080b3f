using UnityEngine;

/// <summary>
/// First registration screen: the new player browses the four starting characters, may try their
/// outlooks on, and picks one before going on to set a name.
/// </summary>
public class Register_SelectCharacter_View : DragView
{
	public GameObject infoPanel_Prefab;
	private Register_SelectCharacter_InfoPanel infoPanel;
	public Register_SelectCharacter_PlatformsController platformsController;

	public Transform leftTopJoint_T;
	public Transform rightBottomJoint_T;

	public Button previousButton;
	public Button nextButton;
	[HideInInspector]
	public GrowButton confirmButton;

	private Data.RegisterData regData;
	private int currentIndex;

	/// <summary>
	/// Starts true so nothing is handled until the first character has walked in.
	/// </summary>
	private bool isBusy = true;

	protected override ViewIndex _GetViewIndex()
	{
		return ViewIndex.REGISTER_SELECTCHARACTER;
	}

	public override void OnPreLoading(System.Action onComplete)
	{
		// regData comes from landing, or back from the name screen with the character picked
		// before, which is shown first again.
		regData = _viewData.GetParam<Data.RegisterData>("data");
		currentIndex = Mathf.Max(0, System.Array.IndexOf(Register_SelectCharacter_PlatformsController.characterIds, regData.selectedCharacter));

		platformsController.Setup();

		infoPanel = Common.InstantiateAt<Register_SelectCharacter_InfoPanel>(infoPanel_Prefab, leftTopJoint_T);
		infoPanel.Setup(platformsController);

		confirmButton = GrowButton.Create(rightBottomJoint_T)
			.SetText("@register.selectCharacter.confirm", new Color(0.3f, 0.2f, 0f), 10f)
			.SetBackgroundSprite("GrowButton_Yellow", "GrowButton_YellowHover")
			.SetSize(300f, 110f)
			.SetAnchor(AnchorIds.BOTTOM_RIGHT)
			.SetDrawOrder(20, DrawLayerIds.DEFAULT)
			.Commit();
		confirmButton.localX = -30f;
		confirmButton.localY = 30f;

		base.OnPreLoading(onComplete);
	}

	public override void OnWalkInOut(float process)
	{
		confirmButton.alpha = process;
		base.OnWalkInOut(process);
	}

	public override void OnWalkedIn()
	{
		base.OnWalkedIn();
		ShowCharacter(currentIndex);
	}

	private void ShowCharacter(int index)
	{
		CharacterId characterId = Register_SelectCharacter_PlatformsController.characterIds[index];

		currentIndex = index;
		platformsController.SwitchCharacter(characterId);
		// The drag restarts from a neutral rotation for the newly shown character.
		SetDragOffset(0, 0);
		infoPanel.WalkIn(new Data.Character(characterId));
		Common.RunDelayAction(() => {
			isBusy = false;
		}, 0.2f);
	}

	/// <summary>
	/// Wraps round both ways; the new character walks in once the old panels have walked out.
	/// </summary>
	private void Browse(int step)
	{
		int count = Register_SelectCharacter_PlatformsController.characterIds.Length;

		isBusy = true;
		AudioManager.sfx.Play(SfxIds.UI_TAP_LIGHT);
		infoPanel.WalkOut();
		Common.RunDelayAction(() => {
			ShowCharacter((currentIndex + step + count) % count);
		}, 0.22f);
	}

	private void Confirm()
	{
		isBusy = true;
		AudioManager.sfx.Play(SfxIds.UI_TAP);
		regData.selectedCharacter = Register_SelectCharacter_PlatformsController.characterIds[currentIndex];
		infoPanel.WalkOut();
		Common.RunDelayAction(() => {
			ViewController.SwitchView(ViewIndex.REGISTER_SETNAME, "data", regData);
		}, 0.22f);
	}

	public override void OnButtonTap(Button button)
	{
		if (isBusy) return;

		if (button == previousButton) {
			Browse(-1);
		} else if (button == nextButton) {
			Browse(1);
		} else if (button == confirmButton) {
			Confirm();
		} else {
			infoPanel.OnButtonTap(button);
		}
		base.OnButtonTap(button);
	}

	public override void OnButtonEvent(Button button, ButtonEventId buttonEventId, TouchEvent touchEvent)
	{
		if (isBusy) return;
		base.OnButtonEvent(button, buttonEventId, touchEvent);
	}

	public override void OnDragAreaUpdate(float x, float y)
	{
		if (isBusy) return;
		platformsController.OnDrag(x);
	}
}
