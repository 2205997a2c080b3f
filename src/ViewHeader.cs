/*
 * Shows a view's title and back button on the HUD layer and animates them in and out. Each new
 * title or button first dismisses the previous one. A back tap runs the action only after the
 * button has armed it.
 */
using System;
using UnityEngine;

public class ViewHeader : UIComponent {
	public Transform titleContainer_T;
	public Transform backButtonContainer_T;
	public Transform mainJoint_T;

	Label title_Label;
	BackButton backButton;
	public Canvas canvas;

	System.Action backAction;
	System.Action staticbackAction;

	void Awake()
	{
		canvas.worldCamera = Game.GetActivity().activityCamera.camera;
	}
	
	public void SetTitle(string title, float size = 12f)
	{			
		// The old title fades out over 0.2 seconds while the new one slides from x 300 to 0 and
		// fades in over 0.35 seconds.
		DismissTitle();

		title_Label = Label.Create(titleContainer_T);
		title_Label.SetText(title)
			.SetColor(new Color(1f, 1f, 1f, 0f))
			.SetSize(size)
			.SetTextAnchor(TextAnchor.MiddleLeft)
			.SetDrawOrder(15, DrawLayerIds.HUD)
			;

		Common.iTweenChange(title_Label.gameObject, 0.35f,
			delegate(float offset) {
				title_Label.localX = Easing.EaseInOutCubic(300f, 0f, offset);
				title_Label
					.SetColor(new Color(1f, 1f, 1f, offset))
					.Commit()
					;
			}, null
		);
	}

	void DismissTitle()
	{
		if(title_Label != null) {
			Label tempTitle = title_Label;
			// Clearing the field first lets a new title replace this one while it fades, and
			// iTween.Stop halts its slide-in.
			title_Label = null;
			
			iTween.Stop(tempTitle.gameObject);
			Common.iTweenChange(this.gameObject, 0.2f,
				delegate(float offset) {
					tempTitle
						.SetColor(new Color(1f, 1f, 1f, (1f - offset)))
						.Commit()
						;
				}, delegate() {
					GameObject.DestroyObject(tempTitle.gameObject);
				}
			);
		}
	}

	public void SetButton(System.Action onBack) {
		
		// The action stays null until the button's show animation finishes, so early taps do
		// nothing.
		backAction = null;
		staticbackAction = delegate() {
			// The action disarms itself before running onBack, so repeated taps do not repeat it.
			// ResetBackAction rearms it.
			RemoveBackAction();
			
			onBack();
		};

		DismissBackButton();

		backButton = BackButton.Create(backButtonContainer_T, new Color(1f, 1f, 1f), 15, DrawLayerIds.HUD);
		backButton.Show(delegate() {
			backAction = staticbackAction;
		});
	}

	void DismissBackButton()
	{
		if(backButton != null) {
			BackButton tempBackButton = backButton;
			tempBackButton.Dismiss(true);
			backButton = null;
		};
	}

	void RemoveBackAction()
	{
		backAction = null;
	}
	
	public void ResetBackAction()
	{
		backAction = staticbackAction;
	}

	public void Dismiss()
	{
		DismissTitle();
		DismissBackButton();

		Common.iTweenChange(this.gameObject, 0.3f,
			delegate(float offset) {
				mainJoint_T.localPosition = new Vector3(Easing.EaseInOutCubic(0f, -500f, offset), 0f, 0f);
			}, null
		);
	}
	
	public override void OnButtonTap(Button button)
	{
		if(backButton != null && backButton == button && backAction != null) {
			backAction();
		}
	}
}
