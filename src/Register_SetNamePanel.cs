using UnityEngine;

/// <summary>
/// Name field of the set-name screen: a tap opens the on-screen keyboard, and finishing it, or
/// the confirm button, hands the name on.
/// </summary>
public class Register_SetNamePanel : UIComponent
{
	public Button inputArea_Button;
	public Transform inputLabelContainer_T;
	public Transform confirmButtonContainer_T;

	private GrowButton confirmButton;
	private Label inputLabel;

	private string userName = string.Empty;
	private System.Action<string> onConfirm;

	public void Setup(string defaultName, System.Action<string> onConfirm)
	{
		this.onConfirm = onConfirm;

		inputLabel = Label.Create(inputLabelContainer_T).SetTextAnchor(TextAnchor.MiddleLeft).SetSize(13).SetColor(new Color(0.3f, 0.3f, 0.3f)).SetDrawOrder(10, DrawLayerIds.DEFAULT);
		SetName(defaultName);

		confirmButton = GrowButton.Create(confirmButtonContainer_T).SetText("@register.setName.confirm", new Color(0.3f, 0.2f, 0.0f), 10.0f).SetBackgroundSprite("GrowButton_Yellow", "GrowButton_YellowHover").SetSize(240f, 100f).SetAnchor(AnchorIds.MIDDLE_LEFT);
		confirmButton.Commit();
	}

	public override void OnButtonTap(Button button)
	{
		if (button == inputArea_Button) {
			// The label follows the typing; finishing the keyboard confirms, cancelling keeps the
			// name as it was before the keyboard opened.
			string nameBefore = userName;
			InputManager.Setup(userName, SetName, (name) => {
				SetName(name);
				Confirm();
			}, () => {
				SetName(nameBefore);
			});
		} else if (button == confirmButton) {
			Confirm();
		}
		base.OnButtonTap(button);
	}

	private void SetName(string name)
	{
		userName = name ?? string.Empty;
		inputLabel.SetText(userName).Commit();
	}

	/// <summary>
	/// An empty name never reaches the server; other names are checked there (User/Setup).
	/// </summary>
	private void Confirm()
	{
		string name = userName.Trim();
		if (name.Length == 0) {
			DialogSetting setting = new DialogSetting();
			setting.SetTitle("@error.register.invalidName.title");
			setting.SetSubTitle("@error.register.invalidName.description");
			setting.AddButton("@button.ok");
			DialogController.Show(setting);
			return;
		}

		AudioManager.sfx.Play(SfxIds.UI_TAP);
		onConfirm(name);
	}
}
