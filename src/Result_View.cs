/*
 * Runs the post-match results screen. A preload coroutine builds the player info, right-hand
 * option, level-up, navigation and matching panels and wires their callbacks to this view. It then
 * shows the local player on the card and the character platform. After walking in, the level-up
 * panel is shown, and its callback clears isBusy, which until then blocks most taps and drags.
 * From there the user can switch which player is shown, send friend requests through confirmation
 * dialogs, search for another match that leads to gameplay, or go home or to the lobby, leaving
 * any Photon room first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Data;

public class Result_View : DragView
{
	public Transform leftTopJoint_T;
	public Transform rightTopJoint_T;
	public Transform leftBottomJoint_T;
	public Transform rightBottomJoint_T;
	public Transform levelUpPanelJoint_T;
	//
	public Lobby_PlatformController platformController;
	public GameObject navigationPanel_Prefab; private Result_NavigationPanel navigationPanel;
	public GameObject playerInfoPanel_Prefab; private Result_PlayerInfo_Panel playerInfoPanel;
	private Matching_NavigationPanel matchingPanel;
	public GameObject levelUpPanel_Prefab; private Result_LevelUpPanel levelUpPanel;
	public GameObject rightPanel_Prefab; private Result_RightPanel rightPanel;

	protected override ViewIndex _GetViewIndex()
	{
		return ViewIndex.RESULT;
	}

	public Data.Match currentMatch
	{
		get
		{
			return Data.Match.GetCurrentMatch();
		}
	}

	/// <summary>
	/// Starts true, so taps other than the level-up panel's and all drags are ignored until the
	/// level-up panel finishes; it is raised again while the navigation panel walks in or out.
	/// </summary>
	private bool isBusy = true;

	public override void OnPreLoading(System.Action onComplete)
	{
		StartCoroutine(_OnPreLoading(onComplete));
	}

	/// <summary>
	/// The yields spread the work over several frames: music starts first, the panels are built
	/// next, and only after another frame is data pushed into them. onComplete is called one frame
	/// after that.
	/// </summary>
	public System.Collections.IEnumerator _OnPreLoading(System.Action onComplete)
	{
		AudioManager.bgm.Play(BgmIds.MATCH_MAKING, 0);
		yield return null;

		platformController.Setup();

		// The matching panel and the navigation panel share the bottom-left joint and are swapped
		// by walking the navigation panel out and in.
		matchingPanel = Matching_NavigationPanel.Create(leftBottomJoint_T);
		matchingPanel.Setup(OnMatchCancel, OnMatchFound);
		levelUpPanel = InstantiateAt<Result_LevelUpPanel>(levelUpPanel_Prefab, levelUpPanelJoint_T);
		levelUpPanel.Setup();
		navigationPanel = InstantiateAt<Result_NavigationPanel>(navigationPanel_Prefab, leftBottomJoint_T);
		navigationPanel.Setup(OnBackToHome,OnBackToLobby,OnPlayAgain);

		playerInfoPanel = Common.InstantiateAt<Result_PlayerInfo_Panel>(playerInfoPanel_Prefab, leftTopJoint_T);
		playerInfoPanel.localX = 30f;
		playerInfoPanel.localY = -30f;
		playerInfoPanel.Setup(OnSendFriendRequest);

		rightPanel = InstantiateAt<Result_RightPanel>(rightPanel_Prefab, rightTopJoint_T);
		rightPanel.localX = -30f;
		rightPanel.localY = -70f;
		rightPanel.Setup(OnSwitchPlayer);

		yield return null;

		platformController.Refresh(currentMatch.me.currentCharacter, currentMatch.me.currentFairyId);

		navigationPanel.Refresh();
		// Fills the info card and platform with the local player as the first selection.
		OnSwitchPlayer(currentMatch.me);

		yield return null;
		onComplete();
	}

	/// <summary>
	/// Input is blocked while the navigation panel leaves; the match search starts only once it is
	/// gone.
	/// </summary>
	void OnPlayAgain()
	{
		isBusy = true;
		navigationPanel.WalkOut(() =>
		{
			isBusy = false;
			matchingPanel.Search();
		});
	}
	/// <summary>
	/// WalkOutElements calls back at once, so the music stops and the view switches to gameplay
	/// immediately, with the found match passed as "match".
	/// </summary>
	void OnMatchFound(Match match)
	{
		WalkOutElements(() =>
		{
			AudioManager.bgm.Play(BgmIds.NONE, 0);
			ViewController.SwitchView(ViewIndex.GAMEPLAY, "match", match);
		});
	}
	/// <summary>
	/// After a cancelled search the navigation panel comes back, and input stays blocked until it
	/// finishes walking in.
	/// </summary>
	void OnMatchCancel()
	{
		isBusy = true;
		navigationPanel.WalkIn(() =>
		{
			isBusy = false;
		});
	}
	void WalkOutElements(System.Action onComplete)
	{
		onComplete();
	}

	/// <summary>
	/// Leaves the multiplayer room, if in one, before switching views.
	/// </summary>
	void OnBackToHome()
	{
		if (MultiplayController.isInRoom)
		{
			PhotonNetwork.LeaveRoom();
		}
		ViewController.SwitchView(ViewIndex.HOME);
	}
	void OnBackToLobby()
	{
		if (MultiplayController.isInRoom)
		{
			PhotonNetwork.LeaveRoom();
		}
		ViewController.SwitchView(ViewIndex.LOBBY);
	}

	private void OnSwitchPlayer(Data.Player player)
	{
		playerInfoPanel.Refresh(player);
		platformController.Refresh(player.currentCharacter, player.currentFairyId);
	}

	/// <summary>
	/// Nothing is sent until the dialog's confirm button is pressed.
	/// </summary>
	private void OnSendFriendRequest(Data.Player player)
	{
		DialogSetting dialog = new DialogSetting();
		dialog.SetTitle("@dialog.social.friendrequest.add.title");
		dialog.SetSubTitle("@dialog.social.friendrequest.add.description#@name#{0}#", player.name);
		dialog.SetCancelButton(null);
		dialog.SetDialogIcon("FeatureButton_Social_Invitation");
		dialog.AddButton("@dialog.social.friendrequest.add.confirm", () =>
		{
			ConfirmedSendFriendRequest(player);
		});
		DialogController.Show(dialog);
	}

	/// <summary>
	/// Both callbacks record the search key and refresh the card, so the add-friend section hides;
	/// the second one shows the already-added message instead of the success message.
	/// </summary>
	private void ConfirmedSendFriendRequest(Player player)
	{
		new API.Friend.RequestSend(player, () =>
		{
			playerInfoPanel.sentFriendRequest.Add(player.searchKey);
			playerInfoPanel.Refresh(player);
			DialogSetting succeedDialog = new DialogSetting();
			succeedDialog.SetTitle("@dialog.social.friendrequest.add.title");
			succeedDialog.SetSubTitle("@dialog.social.friendrequest.add.description.ok#@name#{0}#", player.name);
			succeedDialog.AddButton("@button.ok", null);
			succeedDialog.SetDialogIcon("FeatureButton_Social_Invitation");
			DialogController.Show(succeedDialog);
		},
		() =>
		{
			playerInfoPanel.sentFriendRequest.Add(player.searchKey);
			playerInfoPanel.Refresh(player);
			DialogSetting succeedDialog = new DialogSetting();
			succeedDialog.SetDialogIcon("FeatureButton_Social_Search");
			succeedDialog.SetTitle("@error.social.friendrequest.alreadyadd.title");
			succeedDialog.SetSubTitle("@error.social.friendrequest.alreadyadd.description#@name#{0}#", player.name);
			succeedDialog.AddButton("@button.ok", null);
			DialogController.Show(succeedDialog);
		}).Request(true);
	}

	/// <summary>
	/// The info and right panels walk in together; the level-up panel appears only after the
	/// navigation panel has walked in, and its completion is what ends the busy state.
	/// </summary>
	public override void OnWalkedIn()
	{
		playerInfoPanel.WalkIn();
		rightPanel.WalkIn();
		navigationPanel.WalkIn(() => 
		{ 
			levelUpPanel.Show(Game.runtimeData.lastLevel, Game.runtimeData.user.gameLevel.level, () =>
			{ isBusy = false; });
		});

		base.OnWalkedIn();
	}

	public override void OnButtonTap(Button button)
	{
		// The level-up panel sees every tap, even while busy; the other panels get taps only when
		// not busy.
		if (levelUpPanel != null) levelUpPanel.OnButtonTap(button);
		if (isBusy) return;
		navigationPanel.OnButtonTap(button);
		playerInfoPanel.OnButtonTap(button);
		matchingPanel.OnButtonTap(button);
		rightPanel.OnButtonTap(button);
	}

	public override void OnDragAreaUpdate(float x, float y)
	{
		if (isBusy) return;
		// Only horizontal drag movement is passed to the platform.
		platformController.OnDrag(x);
	}
}
