/*
 * Runs the character browsing screen. During preloading it sets up the platforms controller,
 * places the navigation, info and asset panels at corner anchors, and wires their callbacks back
 * into this view. A selection, made from navigation or from the user's current character on
 * walk-in, drives both the platforms and the info panel. Unlock and power-up each pass a coin
 * check and an API request, then refresh all three panels and show a completion dialog. Going back
 * applies the selected character if it is unlocked and opens the home view. OnPreLoading must
 * finish before OnWalkedIn, because walk-in uses the panels it creates.
 */
using UnityEngine;
using System.Collections.Generic;
using Random = UnityEngine.Random;

public class Character_View : DragView {
	public GameObject navigationPanel_Prefab;
	public GameObject infoPanel_Prefab;
	public Character_PlatformsController platformsController;

	private Character_InfoPanel infoPanel;
	private Character_NavigationPanel navigationPanel;
	private MyAsset myAssetPanel;

	public Transform leftTopJoint_T;
	public Transform rightTopJoint_T;
	public Transform leftBottomJoint_T;
	public Transform rightBottomJoint_T;

	/// <summary>
	/// Remembers which character is on display between selections and across visits to this view,
	/// so re-selecting the same id is skipped.
	/// </summary>
	private CharacterId currentCharacterId;

	/// <summary>
	/// Stays true for 0.2 seconds after each accepted selection, so taps arriving during the
	/// platform switch are dropped.
	/// </summary>
	private bool isBusy;

	protected override ViewIndex _GetViewIndex () {
		return ViewIndex.CHARACTER;
	}
		
	public override void OnPreLoading (System.Action onComplete) {
		StartCoroutine (_OnPreLoading (onComplete));
	}

	public System.Collections.IEnumerator _OnPreLoading (System.Action onComplete) {
		// The platforms controller is set up before the info panel because the info panel receives
		// it in its own Setup.
		platformsController.Setup ();

		navigationPanel = Common.InstantiateAt<Character_NavigationPanel> (navigationPanel_Prefab, leftBottomJoint_T);
		navigationPanel.Setup(() => OnBack(), (characterId) => SelectedCharacter(characterId));

		infoPanel = Common.InstantiateAt<Character_InfoPanel> (infoPanel_Prefab, leftTopJoint_T);
		infoPanel.Setup (platformsController, (powerUpCharacterId) => OnPowerUp(powerUpCharacterId), (unlockCharacterId) => OnUnlock(unlockCharacterId));

		myAssetPanel = MyAsset.Create (rightBottomJoint_T);
		myAssetPanel.Refresh ();

		// Waits one frame before reporting completion, giving the newly instantiated panels a
		// frame to initialise.
		yield return null;
		onComplete ();
	}

	private void OnUnlock (CharacterId unlockCharacterId) {
		// Returns early for an unlocked character, so repeated taps never start a second purchase.
		if (Game.runtimeData.user.characters [unlockCharacterId].isUnlocked) {
			return;
		}
		// The confirmation dialog is built and shown only inside the first callback that
		// CoinRequire receives together with the price; the second callback does nothing.
		Game.runtimeData.user.CoinRequire (Game.runtimeData.user.characters [unlockCharacterId].price, () => {
			DialogSetting ds = new DialogSetting ();
			ds.SetTitle ("@dialog.character.unlock.title");
			ds.SetSubTitle (string.Format ("@dialog.character.unlock.description.coin#@characterName#{0}#@coin#{1}#", new Data.Character(unlockCharacterId).name, Common.NumberText(Game.runtimeData.user.characters [unlockCharacterId].price)));
			ds.SetCancelButton (() => {});
			ds.SetDialogIcon ("UI_Icon_Unlock", 1.0f, 35.0f);

			ds.AddButton ("@dialog.character.unlock.action", () => {
				// The success callback refreshes all three panels because the coin balance and the
				// character's lock state have both changed.
				API.User.CharacterUnlock api = new API.User.CharacterUnlock (unlockCharacterId, () => {
					AudioManager.sfx.Play(SfxIds.UI_COIN_USE);
					navigationPanel.Refresh();
					infoPanel.Refresh(Game.runtimeData.user.characters [unlockCharacterId]);
					myAssetPanel.Refresh();
					ShowUnlockCompleteDialog(unlockCharacterId);
				});
				api.Request ();
			});

			DialogController.Show (ds);
		}, () => {});
	}

	private void ShowUnlockCompleteDialog (CharacterId unlockCharacterId) {
		DialogSetting ds = new DialogSetting ();
		ds.SetTitle ("@dialog.character.unlock.complete.title");
		ds.SetSubTitle ("@dialog.character.unlock.complete.description#@characterName#" + new Data.Character(unlockCharacterId).name + "#");
		ds.SetDialogIcon ("UI_Icon_Unlock", 1.0f, 35.0f);
		ds.AddButton ("@button.ok");
		DialogController.Show (ds);
	}

	private void OnPowerUp (CharacterId powerUpCharacterId) {
		// A character at maximum level is ignored. Unlike unlock, power-up sends its request
		// directly after the coin check, with no confirmation dialog.
		if (Game.runtimeData.user.characters [powerUpCharacterId].isLevelMax) {
			return;
		}
		Game.runtimeData.user.CoinRequire (Game.runtimeData.user.characters [powerUpCharacterId].levelSetting.upgradePrice, () => {
			API.User.CharacterUpgrade api = new API.User.CharacterUpgrade (powerUpCharacterId, () => {
				AudioManager.sfx.Play(SfxIds.UI_COIN_USE);
				navigationPanel.Refresh();
				infoPanel.Refresh(Game.runtimeData.user.characters [powerUpCharacterId]);
				myAssetPanel.Refresh();
				ShowPowerUpCompleteDialog(powerUpCharacterId);
			});
			api.Request ();
		}, () => {});
	}

	private void ShowPowerUpCompleteDialog (CharacterId unlockCharacterId) {
		Data.Character character = Game.runtimeData.user.characters [unlockCharacterId];
		DialogSetting ds = new DialogSetting ();
		ds.SetTitle ("@dialog.character.powerUp.complete.title");
		// Fills the description through Translate.T with placeholder/value pairs: the character's
		// name, and the level read after the upgrade has succeeded.
		ds.SetSubTitle (Translate.T("dialog.character.powerUp.complete.description", new object[] { "@characterName", character.name, "@level", character.currentLevel} ));
		ds.SetDialogIcon ("UI_Icon_PowerUpComplete", 1.0f, 35.0f);
		ds.AddButton ("@button.ok");
		DialogController.Show (ds);
	}

	private void OnBack () {
		// The info and asset panels fade out in parallel over 0.2 seconds. Only the navigation
		// panel's completion callback goes on to apply the character and switch views.
		infoPanel.WalkOut (null, 0.2f);
		myAssetPanel.WalkOut (null, 0.2f);
		navigationPanel.WalkOut (() => {
			// 切換角色小動物成功，有時需等server才能確定角色小動物切換成功。
			if (currentCharacterId != CharacterId.NONE && Game.runtimeData.user.characters[currentCharacterId].isUnlocked) {
				Game.runtimeData.user.SwitchCharacter(currentCharacterId);

				// Stores 0 when the switch is already in sync with the server; otherwise it stores
				// the numeric id so the pending update can be sent later.
				PPs.baseData.pendingUpdate_CurrentCharacter = Game.runtimeData.user.isCurrentCharacterSyncWithServer ? 0 : Common.CharacterEnum2CharacterId(Game.runtimeData.user.currentCharacter.characterId);	// 送0表不須update
				PPs.SaveBaseData();
			}

			// Passes the platform of the user's current character, which is the previous one when
			// the selection was locked.
			ViewController.SwitchView(ViewIndex.HOME, platformsController.GetCharacterPlatform(Game.runtimeData.user.currentCharacter.characterId));
		}, 0.2f);
	}

	public override void OnWalkedIn () {
		// Selects the user's current character before walking the panels in. The call does nothing
		// if that id is already on display or a selection made less than 0.2 seconds ago is still
		// busy.
		SelectedCharacter (Game.runtimeData.user.currentCharacter.characterId);
		infoPanel.WalkIn (null, 0.2f);
		myAssetPanel.WalkIn (null, 0.2f);
		navigationPanel.WalkIn (null, 0.2f);
		base.OnWalkedIn ();
	}

	private void SelectedCharacter (CharacterId characterId) {
		if (isBusy) {
			return;
		}
		if (currentCharacterId == characterId) {
			return;
		}

		isBusy = true;
		currentCharacterId = characterId;
		platformsController.SwitchCharacter (characterId);
		infoPanel.Refresh (Game.runtimeData.user.characters [characterId]);

		// Resets the drag offset so that a drag left over from the previous character does not
		// carry into the new one.
		SetDragOffset (0, 0);

		Common.RunDelayAction (() => {
			isBusy = false;
		}, 0.2f);
	}

	public override void OnButtonTap(Button button) {
		base.OnButtonTap (button);
		// Every panel receives every tap and decides for itself whether the tap concerns it.
		navigationPanel.OnButtonTap (button);
		infoPanel.OnButtonTap (button);
		myAssetPanel.OnButtonTap (button);
	}
		
	public override void OnDragAreaUpdate (float x, float y) {
		// Only horizontal drag movement is used; the y value is ignored.
		platformsController.OnDrag(x);
	}
}
