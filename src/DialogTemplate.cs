using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Draws one DialogSetting: a dark mask over the whole canvas that swallows touches, and a frame
/// centred on it with the icon above, title, subtitle, a row of buttons and an optional close
/// button. A tapped button dismisses the dialog through DialogController and its action runs once
/// the dialog is gone.
/// </summary>
public class DialogTemplate : Button {
	private const float PADDING = 50f;
	private const float BUTTON_HEIGHT = 70f;
	private const float BUTTON_GAP = 20f;

	public tk2dSlicedSprite maskSprite;
	public tk2dSlicedSprite frameSprite;
	public tk2dSprite iconSprite;
	public Transform mainJoint_T;

	public DialogSetting dialogSetting { get; private set; }

	private Label titleLabel;
	private Label subTitleLabel;
	private List<GrowButton> buttons = new List<GrowButton>();
	private GrowButton cancelButton;
	private Color titleColor = Common.HexToColor("#645645");
	private Color subTitleColor = Common.HexToColor("#837058");

	public static DialogTemplate Create(DialogSetting dialogSetting) {
		var result = PrefabLoader.Load<DialogTemplate>(PrefabID.DialogTemplate_Prefab);
		result.dialogSetting = dialogSetting;
		return result;
	}

	/// <summary>
	/// Builds the dialog in the container and walks it in; the setting's after-show action runs when
	/// the walk-in ends, and a one-time action is then cleared from the setting.
	/// </summary>
	public void Show(Transform container) {
		transform.parent = container;
		transform.localPosition = Vector3.zero;
		transform.localScale = Vector3.one;
		Build();
		ForceOut();
		AudioManager.sfx.Play(SfxIds.DIALOG_POPUP);

		WalkIn(() => {
			Action onAfterShow = dialogSetting.onAfterShow;
			if (dialogSetting.isOneTimeAfterShowAction) dialogSetting.SetAfterShowAction(null);
			if (onAfterShow != null) onAfterShow();
		}, 0.2f);
	}

	/// <summary>
	/// Buttons stop taking touches at once; the object is destroyed when the walk-out ends and then
	/// onAfterDismiss runs.
	/// </summary>
	public void Dismiss(Action onAfterDismiss) {
		buttons.ForEach(button => button.isEnable = false);
		if (cancelButton != null) cancelButton.isEnable = false;

		// The walk-in is left running and is shorter, so a dialog dismissed while still walking in
		// runs its after-show action first.
		WalkOut(() => {
			Destroy(gameObject);
			if (onAfterDismiss != null) onAfterDismiss();
		}, 0.25f);
	}

	public override void OnButtonTap(Button button) {
		int index = buttons.FindIndex(x => x == button);
		if (index >= 0) {
			DialogController.Dismiss(dialogSetting, dialogSetting.buttonSettings[index].action);
		} else if (cancelButton != null && button == cancelButton) {
			DialogController.Dismiss(dialogSetting, dialogSetting.cancelAction);
		}
	}

	/// <summary>
	/// Fades the mask to 0.7 black and pops the frame in with an overshoot.
	/// </summary>
	public override void OnWalkInOut(float offset) {
		maskSprite.color = new Color(0f, 0f, 0f, 0.7f * offset);
		float scale = Easing.EaseOutBack(0.8f, 1f, offset);
		mainJoint_T.localScale = new Vector3(scale, scale, 1f);
		frameSprite.color = new Color(1f, 1f, 1f, offset);
		iconSprite.color = new Color(1f, 1f, 1f, offset);
		titleLabel.alpha = offset;
		subTitleLabel.alpha = offset;
		buttons.ForEach(button => button.alpha = offset);
		if (cancelButton != null) cancelButton.alpha = offset;
	}

	/// <summary>
	/// Stacks the parts from the top of the frame: padding, title, subtitle wrapped to the frame
	/// width less padding, then the buttons sharing one row; the frame height follows the content.
	/// </summary>
	private void Build() {
		float canvasWidth = Game.GetDialogCamera().canvasResolution.x;
		float canvasHeight = Game.GetDialogCamera().canvasResolution.y;
		float width = dialogSetting.dialogWidth;

		// The mask covers the canvas and, being a non-penetrable button itself, keeps touches from
		// the view beneath.
		maskSprite.dimensions = new Vector2(canvasWidth, canvasHeight);
		maskSprite.transform.localPosition = new Vector3(-canvasWidth / 2, canvasHeight / 2, 0);
		maskSprite.SortingOrder = 0;
		boxCollider.size = new Vector3(canvasWidth, canvasHeight, 0);
		boxCollider.center = Vector3.zero;

		titleLabel = Label.Create(mainJoint_T).SetText(dialogSetting.title).SetSize(9f).SetBold(true)
			.SetTextAnchor(TextAnchor.UpperCenter).SetColor(titleColor).SetDrawOrder(5).Commit();
		subTitleLabel = Label.Create(mainJoint_T).SetText(dialogSetting.subTitle).SetSize(6.5f)
			.SetWordWarp(width - PADDING * 2).SetTextAnchor(TextAnchor.UpperCenter).SetColor(subTitleColor).SetDrawOrder(5).Commit();

		float contentHeight = PADDING + titleLabel.height + BUTTON_GAP + subTitleLabel.height + PADDING;
		if (dialogSetting.haveButtons) contentHeight += BUTTON_HEIGHT + PADDING;
		float top = contentHeight / 2;

		frameSprite.dimensions = new Vector2(width, contentHeight);
		frameSprite.transform.localPosition = new Vector3(-width / 2, top, 0);
		frameSprite.SortingOrder = 1;

		iconSprite.gameObject.SetActive(!string.IsNullOrEmpty(dialogSetting.dialogIconSpriteName));
		if (!string.IsNullOrEmpty(dialogSetting.dialogIconSpriteName)) {
			iconSprite.SetSprite(dialogSetting.dialogIconSpriteName);
			iconSprite.scale = new Vector3(dialogSetting.dialogIconScale, dialogSetting.dialogIconScale, 1f);
			iconSprite.transform.localPosition = new Vector3(0, top + dialogSetting.dialogIconOffsetY, 0);
			iconSprite.SortingOrder = 2;
		}

		titleLabel.transform.localPosition = new Vector3(0, top - PADDING, 0);
		subTitleLabel.transform.localPosition = new Vector3(0, top - PADDING - titleLabel.height - BUTTON_GAP, 0);

		// With an 800 frame and two buttons each is (700 - 20) / 2 = 340 wide.
		int count = dialogSetting.buttonSettings.Count;
		float buttonWidth = (width - PADDING * 2 - BUTTON_GAP * (count - 1)) / Mathf.Max(count, 1);
		for (int i = 0; i < count; i++) {
			var setting = dialogSetting.buttonSettings[i];
			var button = GrowButton.Create(mainJoint_T)
				.SetText(setting.title, setting.titleColor)
				.SetBackgroundSprite(setting.buttonSprite, setting.buttonHoverSprite)
				.SetSize(buttonWidth, BUTTON_HEIGHT)
				.SetAnchor(AnchorIds.BOTTOM_LEFT)
				.SetDrawOrder(10)
				.Commit();
			button.localX = -width / 2 + PADDING + i * (buttonWidth + BUTTON_GAP);
			button.localY = -top + PADDING;
			button.order = 1;
			buttons.Add(button);
		}

		if (dialogSetting.cancelAction != null) {
			cancelButton = GrowButton.Create(mainJoint_T)
				.SetBackgroundSprite("GrowButton_Brown", "GrowButton_Brown")
				.SetIcon("UI_Icon_Close", 60f, 0.6f)
				.SetSize(60f, 60f)
				.SetAnchor(AnchorIds.MIDDLE_CENTER)
				.SetDrawOrder(10)
				.Commit();
			cancelButton.localX = width / 2;
			cancelButton.localY = top;
			cancelButton.order = 1;
		}
	}
}
