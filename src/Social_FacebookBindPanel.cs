/*
 * Prompt panel for linking a Facebook account, with a title, a wrapped description and a Facebook
 * login button. Tapping the button logs in through FacebookController and then sends a bind
 * request with the access token. Success invokes onBinded. The second callback clears the Facebook
 * session and shows an already-bound dialog. A failed login or the third callback shows a
 * login-error dialog. walkInOut fades every element together.
 */
using UnityEngine;

public class Social_FacebookBindPanel : UIComponent
{
	System.Action onBinded = null;
	public Transform mainJoint_T;
	Label titleLabel;
	Label descriptionLabel;
    GrowButton facebookBindButton;
	Color mainColor = Common.HexToColor("#645645");
	Color subColor = Common.HexToColor("#837058");


	public void Setup(System.Action onBinded)
	{
		this.onBinded = onBinded;
		titleLabel = Label.Create(mainJoint_T).SetSize(7.5f).SetTextAnchor(TextAnchor.LowerLeft).SetColor(mainColor);
		titleLabel.localX = 10f;
		titleLabel.localY = -50;
		// The description wraps at 400 units, the same width as the button below it.
		descriptionLabel = Label.Create(mainJoint_T).SetSize(6.5f).SetTextAnchor(TextAnchor.UpperLeft).SetWordWarp(400f).SetColor(subColor);
		descriptionLabel.localX = 10f;
		descriptionLabel.localY = -170f;

        facebookBindButton = GrowButton.Create(mainJoint_T);
        facebookBindButton.SetText("@ui.social.facebooklogin.button", new Color(1, 1, 1), 7.5f)
        .SetBackgroundSprite(R.sprite.GrowButton_Facebook.name, R.sprite.GrowButton_FacebookHover.name)
        .SetIcon("facebookIcon", 70f, 0.55f)
        .SetSize(400f, 70)
        .SetAnchor(AnchorIds.MIDDLE_CENTER)
        .Commit();

		// The button is 400 wide and centre-anchored, so x = 210 puts its left edge at 10, in line
		// with the labels.
		facebookBindButton.localX = 210f;
		facebookBindButton.localY = -110f;

		titleLabel.SetText("@ui.social.facebooklogin.title").Commit();
		descriptionLabel.SetText("@ui.social.facebooklogin.description").Commit();
		OnWalkInOut(0f);
	}

	public override void OnButtonTap(Button button)
	{
		if (button == facebookBindButton)
		{
            FacebookController.FacebookLogin(()=>{
                //登入成功
                var api = new API.Facebook.Bind(FB.AccessToken, ()=>{
                    onBinded.Invoke();
                }, ()=>{
                    // The session is cleared before the dialog is shown, so a later tap starts a
                    // fresh login.
                    FacebookController.Clear();
                    FacebookRebinded();
                }, ()=>{
                    FacebookLoginFail();
                });
                api.Request(true);
            }, ()=>{
                FacebookLoginFail();
            });
		}
		
		base.OnButtonTap(button);
	}

	private void FacebookRebinded()
	{
		var dialog = new DialogSetting();
		dialog.SetTitle("@error.social.facebook.bind.title");
		dialog.SetSubTitle("@error.social.facebook.bind.description");
		dialog.AddButton("@button.ok");
		DialogController.Show(dialog);
	}

	private void FacebookLoginFail()
	{
		var dialog = new DialogSetting();
		dialog.SetTitle("@error.facebooklogin.title");
		dialog.SetSubTitle("@error.facebooklogin.message");
		dialog.AddButton("@button.ok");
		DialogController.Show(dialog);
	}

	public float walkInOut
	{
		set
		{
			spritesAlpha = value;
			titleLabel.SetColor(new Color(mainColor.r, mainColor.g, mainColor.b, value)).Commit();
			descriptionLabel.SetColor(new Color(subColor.r, subColor.g, subColor.b, value)).Commit();
			facebookBindButton.alpha = value;
		}
	}
}
