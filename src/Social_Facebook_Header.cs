/*
 * Header shown once a Facebook account is connected. It shows the player's Facebook name, a friend
 * count from filteredFacebookFrieds, an empty-list notice and a share button, all placed downward
 * from mainJoint. Refresh fills in the texts and shows the notice only when no friends are listed.
 * walkInOut fades every element. Tapping the button starts the invite flow, which ends in a
 * success or a failure dialog.
 */
using UnityEngine;

public class Social_Facebook_Header : UIComponent
{
	public Transform mainJoint_T;
	Label titleLabel;
	Label counterLabel;
	Label noFriendPlayingLabel;
	GrowButton facebookBindButton;
	Color mainColor = Common.HexToColor("#645645");
	Color subColor = Common.HexToColor("#837058");

	public void Setup()
	{
		titleLabel = Label.Create(mainJoint_T).SetSize(7f).SetTextAnchor(TextAnchor.LowerLeft).SetColor(mainColor);
		titleLabel.localX = 10f;
		// The title's bottom edge is at -70 and the counter's top edge at -75, leaving a 5-unit
		// gap between them.
		titleLabel.localY = -70;
		counterLabel = Label.Create(mainJoint_T).SetSize(6f).SetTextAnchor(TextAnchor.UpperLeft).SetColor(subColor);
		counterLabel.localX = 10;
		counterLabel.localY = -75;
		noFriendPlayingLabel = Label.Create(mainJoint_T).SetSize(7f).SetTextAnchor(TextAnchor.UpperLeft).SetColor(mainColor);
		noFriendPlayingLabel.SetWordWarp(400);
		noFriendPlayingLabel.localX = 10;
		noFriendPlayingLabel.localY = -110;
		noFriendPlayingLabel.SetText("@ui.social.facebook.list.empty").Commit();

		facebookBindButton = GrowButton.Create(mainJoint_T);
		facebookBindButton.SetText("@ui.social.facebook.share", new Color(1, 1, 1), 7f)
		.SetBackgroundSprite(R.sprite.GrowButton_Facebook.name, R.sprite.GrowButton_FacebookHover.name)
		.SetIcon("facebookIcon", 60, 0.5f)
		.SetSize(160f, 60)
		.SetAnchor(AnchorIds.MIDDLE_RIGHT)
		.Commit();

		// The button is anchored MIDDLE_RIGHT, so its right edge sits at x = 410 and it extends
		// 160 units to the left.
		facebookBindButton.localX = 410f;
		facebookBindButton.localY = -35;
		walkInOut = 0;
	}

	public void Refresh()
	{
		titleLabel.SetText(Game.runtimeData.user.facebook.facebookName + ",").Commit();
		// The friend count is passed as the @num parameter of the localized key.
		counterLabel.SetText("@ui.social.facebook.friend.count#@num#" + Game.runtimeData.filteredFacebookFrieds.Count + "#").Commit();
		
		// The empty-list notice is visible only when the filtered friend count is 0.
		if (Game.runtimeData.filteredFacebookFrieds.Count > 0)
		{
			noFriendPlayingLabel.SetActive(false);
		}
		else
		{
			noFriendPlayingLabel.SetActive(true);
		}
	}

	public float walkInOut
	{
		set
		{
			spritesAlpha = value;
			titleLabel.SetColor(new Color(mainColor.r, mainColor.g, mainColor.b, value)).Commit();
			counterLabel.SetColor(new Color(subColor.r, subColor.g, subColor.b, value)).Commit();
			noFriendPlayingLabel.SetColor(new Color(mainColor.r, mainColor.g, mainColor.b, value)).Commit();
			facebookBindButton.alpha = value;
		}
	}

	public override void OnButtonTap(Button button)
	{
		// This button calls the invite flow despite its field name.
		if (button == facebookBindButton)
		{
			OnShareToFacebook();
		}
	}

    public void OnShareToFacebook()
    {
		FacebookController.InviteFriends(()=>{
			var dialog = new DialogSetting();
			dialog.SetTitle("@dialog.social.facebook.request.title");
			dialog.SetSubTitle("@dialog.social.facebook.request.description.ok");
			dialog.AddButton("@button.ok");
			DialogController.Show(dialog);
		}, ()=>{
			var dialog = new DialogSetting();
			dialog.SetTitle("@dialog.social.facebook.request.title");
			dialog.SetSubTitle("@dialog.social.facebook.request.description.fail");
			dialog.AddButton("@button.ok");
			DialogController.Show(dialog);
		});
    }
}
