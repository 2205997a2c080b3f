/*
 * Facebook tab of the social screen. Setup creates three children under one container: the bind
 * prompt, a header and a friend list shifted down 110 units. Picking an entry in the list opens an
 * add-friend confirm. Refresh reloads the list and header, then shows either the bind prompt when
 * no account is connected or the header when one is, so the two occupy the same spot. Confirming
 * an add sends API.Facebook.Friend.Add with five outcome callbacks, each showing its own dialog;
 * the success dialog refreshes the tab on OK. walkInOut swings the panel around Y while fading
 * everything.
 */
using UnityEngine;

public class Social_FacebookPanel : UIComponent
{
	public Transform mainJoint_T;
	public Transform containerJoint_T;
	public GameObject facebookBindPanel_Prefab;
	Social_FacebookBindPanel facebookBindPanel;
	public GameObject facebookHeader_Prefab;
	Social_Facebook_Header facebookHeader;
	public GameObject listPanel_Prefab;
	Social_Facebook_ListPanel listPanel;

	Color mainColor = Common.HexToColor("#645645");

	public void Setup(System.Action onBinded)
	{
		facebookBindPanel = Common.InstantiateAt<Social_FacebookBindPanel>(facebookBindPanel_Prefab, containerJoint_T);
		facebookBindPanel.Setup(onBinded);
		facebookHeader = Common.InstantiateAt<Social_Facebook_Header>(facebookHeader_Prefab, containerJoint_T);
		facebookHeader.Setup();
		listPanel = Common.InstantiateAt<Social_Facebook_ListPanel>(listPanel_Prefab, containerJoint_T);
		listPanel.Setup(AddFacebookFriend);
		listPanel.localY = -110;
	}

	/// <summary>
	/// The list and header are refreshed before the visibility switch, so the header already holds
	/// current data when it appears.
	/// </summary>
	public void Refresh()
	{
		listPanel.Refresh();
		facebookHeader.Refresh();
		if (!Game.runtimeData.user.facebook.isFacebookConnected)
		{
			facebookBindPanel.SetActive(true);
			facebookHeader.SetActive(false);
		}
		else
		{
			facebookBindPanel.SetActive(false);
			facebookHeader.SetActive(true);
		}
	}

	/// <summary>
	/// Unlike the other panels, this override does not call the base implementation.
	/// </summary>
	public override void OnWalkInOut(float offset)
	{
		walkInOut = offset;
	}

	public float walkInOut
	{
		set 
		{
			// At value 0 the panel is turned 89° and seen almost edge-on. At value 1 it settles at
			// 15°, not flat.
			mainJoint_T.localEulerAngles = new Vector3(0f, Mathf.Lerp(89f, 15f, value), 0f);
            spritesAlpha = value;
			listPanel.walkInOut = value;
			facebookHeader.walkInOut = value;
			facebookBindPanel.walkInOut = value;
		}
	}

	/// <summary>
	/// Only the bind prompt and header get taps. The list instead gets raw button events through
	/// OnButtonEvent.
	/// </summary>
	public override void OnButtonTap(Button button)
	{
		facebookBindPanel.OnButtonTap(button);
		facebookHeader.OnButtonTap(button);
	}

	public override void OnButtonEvent(Button button, ButtonEventId buttonEventId, TouchEvent touchEvent)
	{
		base.OnButtonEvent(button, buttonEventId, touchEvent);
		listPanel.OnButtonEvent(button, buttonEventId, touchEvent);
	}

	private void AddFacebookFriend(Data.FacebookUser facebookUser)
	{
		var dialog = new DialogSetting();
		dialog.SetTitle("@dialog.social.facebook.add.title");
		// The friend's Facebook name fills the {0} placeholder of the localized message.
		dialog.SetSubTitle("@dialog.social.facebook.add.description#@name#{0}#", facebookUser.facebookName);
		dialog.SetCancelButton(null);
		dialog.SetDialogIcon("FeatureButton_Social_Facebook", 1f, 10f);
		dialog.AddButton("@dialog.social.facebook.add.confirm", ()=>{
			ConfirmedAddFacebookFriend(facebookUser);
		});

		DialogController.Show(dialog);
	}

	private void ConfirmedAddFacebookFriend(Data.FacebookUser facebookUser)
	{
		// The callbacks run in this order: success, invalid target, adding oneself, own friend
		// limit, target's friend limit. Each is judged by the text keys its dialog uses.
		var add = new API.Facebook.Friend.Add(facebookUser, (fbUser, friend)=>{
			var dialog = new DialogSetting();
			dialog.SetTitle("@dialog.social.facebook.add.title");
			// The success message shows the in-game friend name followed by the Facebook name in
			// parentheses.
			dialog.SetSubTitle("@dialog.social.facebook.add.description.ok#@name#{0}#", friend.name + "(" + fbUser.facebookName + ")");
			dialog.SetDialogIcon("FeatureButton_Social_Facebook", 1f, 10f);
			dialog.AddButton("@button.ok",()=>{
				// The tab refreshes after OK so the list and the friend count show the new friend.
				Refresh();
			});
			DialogController.Show(dialog);
		}, ()=>{
			var dialog = new DialogSetting();
			dialog.SetTitle("@error.social.friend.add.title");
			dialog.SetSubTitle("@error.social.friend.add.targetinvalid.description");
			dialog.SetDialogIcon("UI_Icon_FriendRequest_Warning", 1f, 35f);
			dialog.AddButton("@button.ok");
			DialogController.Show(dialog);
		}, ()=>{
			var dialog = new DialogSetting();
			dialog.SetTitle("@error.social.friend.add.title");
			dialog.SetSubTitle("@error.social.friend.add.addmyself.description");
			dialog.SetDialogIcon("UI_Icon_FriendRequest_Warning", 1f, 35f);
			dialog.AddButton("@button.ok");
			DialogController.Show(dialog);
		}, ()=>{
			var dialog = new DialogSetting();
			dialog.SetTitle("@error.social.friendmax.title");
			dialog.SetSubTitle(string.Format("@error.social.friendmax.description#@count#{0}#", 0));
			dialog.SetDialogIcon("UI_Icon_FriendRequest_Warning", 1f, 35f);
			dialog.AddButton("@button.ok");
			DialogController.Show(dialog);
		}, ()=>{
			var dialog = new DialogSetting();
			dialog.SetTitle("@error.social.friend.add.title");
			dialog.SetSubTitle("@error.social.friend.add.targetfriendmax.description");
			dialog.SetDialogIcon("UI_Icon_FriendRequest_Warning", 1f, 35f);
			dialog.AddButton("@button.ok");
			DialogController.Show(dialog);
		});
		add.Request(true);
	}
}
