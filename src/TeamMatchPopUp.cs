/*
 * Pops up a game invitation on the home view, showing the inviter and a 10-second countdown.
 * Create takes an instance from the pool, hidden, and Popup fills it and starts the timer. Each
 * FixedUpdate dismisses the popup when time runs out, when the invitation leaves the unignored
 * list or appears among rejected or ignored hashes, or when the view is no longer home. Otherwise
 * it updates the countdown text and bar. Dismiss by default marks the invitation ignored and
 * destroys the object after walking out.
 */
using UnityEngine;
using System;

public class TeamMatchPopUp : UIComponent
{
	public Transform mainJoint_T;
	public Transform nameLabelContainer_T; private Label _nameLabel;
	public Transform autoIgnoreLabelContainer_T; private Label _autoIgnoreLabel;
	public Transform avatarContainer_T; private UserAvatar _avatar;
	private GrowButton _lobbyButton;
	public Button thisButton;

	public tk2dSlicedSprite progressSprite;
	private ITime popupTime;
	private Data.GameInvitation invitation;

	/// <summary>
	/// Makes Dismiss run once and stops FixedUpdate after it.
	/// </summary>
	private bool isDimissed = false;

	private Color mainColor = Common.HexToColor("#645645");
	private Color subColor = Common.HexToColor("#837058");

	/// <summary>
	/// Seconds the popup stays up; both the timeout check and the countdown use it.
	/// </summary>
	private float popupSecond = 10f;
	private bool canGoToLobby = true;
	static private System.Action sv;

	public static TeamMatchPopUp Create(Transform parent)
	{
		var popup = UIComponentPool.Load<TeamMatchPopUp>(PrefabID.TeamMatchPopUp_Prefab, parent);
		// Setting alpha and drawOrder here reads the lazy properties, so the labels, avatar and
		// lobby button are created at this point.
		popup.alpha = 0f;
		popup.drawOrder = 100;
		return popup;
	}

	/// <summary>
	/// Created on first read so that the alpha and drawOrder setters can reach it at any time.
	/// </summary>
	public Label nameLabel
	{
		get
		{
			if (_nameLabel == null)
			{
				_nameLabel = Label.Create(nameLabelContainer_T);
				_nameLabel.SetSize(5.2f).SetTextAnchor(TextAnchor.LowerLeft).SetColor(mainColor);
			}
			return _nameLabel;
		}
	}
	public Label autoIgnoreLabel
	{
		get
		{
			if (_autoIgnoreLabel == null)
			{
				_autoIgnoreLabel = Label.Create(autoIgnoreLabelContainer_T);
				_autoIgnoreLabel.SetSize(4.2f).SetTextAnchor(TextAnchor.LowerLeft).SetColor(subColor);
			}
			return _autoIgnoreLabel;
		}
	}

	UserAvatar avatar
	{
		get
		{
			if (_avatar == null) _avatar = UserAvatar.Create(avatarContainer_T, 0.85f);
			return _avatar;
		}
	}
	GrowButton lobbyButton
	{
		get
		{
			if (_lobbyButton == null)
			{
				// Placed at a fixed offset on the main joint and set not penetrable.
				_lobbyButton = GrowButton.Create(mainJoint_T).SetTextSize(5.8f).SetSize(160f, 55f).SetAnchor(AnchorIds.MIDDLE_RIGHT);
				_lobbyButton.localX = 470;
				_lobbyButton.localY = -40f;
				_lobbyButton.isPenetrable = false;
				_lobbyButton.order = 1;
			}
			return _lobbyButton;
		}
	}

	public void Popup(Data.GameInvitation invitation)
	{
		// Marks the start time that FixedUpdate measures elapsed seconds against.
		popupTime = new ITime();
		this.invitation = invitation;
		nameLabel.SetText("@ui.invitationPopup.title#@name#" + invitation.owner.name + "#").Commit();
		avatar.SetAvatar(invitation.owner);
		lobbyButton.SetText("@ui.invitationPopup.action.busy");
		AudioManager.sfx.Play(SfxIds.UI_PLAYER_JOIN);
		WalkIn(() => { });
	}

	private void FixedUpdate()
	{
		if (isDimissed) return;
		// Before Popup there is no start time, so nothing is checked or drawn.
		if (popupTime == null) return;

		// Timeout
		if (popupTime.GetSecondFromNow() > popupSecond)
		{
			Dismiss();
			return;
		}

		// An invitation no longer present among the unignored invitations, matched by hash, closes
		// the popup.
		if (!Game.runtimeData.unignoredInvitations.Exists(x => x.invitationHash == invitation.invitationHash))
		{
			Dismiss();
			return;
		}

		// Rejected ?
		if (Game.runtimeData.rejectedInvitationHashs.Contains(invitation.invitationHash)
			|| Game.runtimeData.ignoredInvitationHashs.Contains(invitation.invitationHash))
		{
			Dismiss();
			return;
		}

		// No longer on the home view ?
		if (ViewController.currentViewIndex != ViewIndex.HOME)
		{
			Dismiss();
			return;
		}

		// Refresh info
		float remainSeconds = Mathf.Max(0, popupSecond - popupTime.GetSecondFromNow());
		float remainPercent = Mathf.Clamp(remainSeconds / popupSecond, 0, 1f);
		autoIgnoreLabel.SetText(Translate.T("ui.invitationPopup.description", "@num", Common.NumberText(Common.Round(remainSeconds, 1)))).Commit();
		progressSprite.dimensions = new Vector2(Mathf.Lerp(54f, 740f, remainPercent), progressSprite.dimensions.y);
		lobbyButton.SetText("@ui.invitationPopup.action.busy").SetTextColor(Common.HexToColor("#a19688")).SetBackgroundSprite("GrowButton_Brown", "GrowButton_Brown").Commit();
		lobbyButton.SetText("@ui.invitationPopup.action.lobby").SetTextColor(Common.HexToColor("#ffffff")).SetBackgroundSprite("GrowButton_Accept", "GrowButton_AcceptHover").Commit();
	}

	public override void OnButtonTap(Button button)
	{
		base.OnButtonTap(button);
		// Tapping the popup itself dismisses it, and that marks it ignored.
		if (button == thisButton)
		{
			Dismiss();
		}
		else if (button == lobbyButton && canGoToLobby)
		{
			Dismiss();
			ViewController.SwitchView(ViewIndex.LOBBY);
		}
	}

	/// <summary>
	/// With ignoreThis left true, the hash joins ignoredInvitationHashs, so the ignored check in
	/// FixedUpdate would also close the popup for this invitation. The object is destroyed only
	/// after the walk-out finishes.
	/// </summary>
	public void Dismiss(bool ignoreThis = true)
	{
		if (isDimissed) return;
		isDimissed = true;
		if (ignoreThis)
			Game.runtimeData.ignoredInvitationHashs.Add(invitation.invitationHash);

		WalkOut(() => 
		{
			DestroyObject(this.gameObject);
		});
	}

	public override void OnWalkInOut(float offset)
	{
		base.OnWalkInOut(offset);
		// X is eased between 0 and -480 by the offset while y stays at -50, and the whole popup
		// fades with the same offset.
		mainJoint_T.localPosition = new Vector3(Easing.EaseOutCirc(0, -480f, offset), -50f, 0f);
		alpha = offset;
	}

	/// <summary>
	/// Labels draw 10 above the sprites, and the lobby button and avatar draw 20 above them.
	/// </summary>
	public int drawOrder
	{
		set
		{
			spritesDrawOrder = value;
			nameLabel.drawOrder = value + 10;
			autoIgnoreLabel.drawOrder = value + 10;
			lobbyButton.SetDrawOrder(value + 20, DrawLayerIds.DEFAULT).Commit();
			avatar.drawOrder = value + 20;
		}
	}
	public float alpha
	{
		set
		{
			spritesAlpha = value;
			nameLabel.SetColor(mainColor * new Color(1f, 1f, 1f, value)).Commit();
			autoIgnoreLabel.SetColor(subColor * new Color(1f, 1f, 1f, value)).Commit();
			avatar.alpha = value;
			lobbyButton.alpha = value;
		}
	}
}
