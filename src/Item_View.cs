/*
 * Drives the item screen. During preloading it builds the asset, navigation and info panels at
 * corner joints and selects the user's copy of the first preset item. Upgrade, reforge unlock and
 * reforge switch callbacks from the panels come back here, and each of them ends in
 * OnSelectedItem, which refreshes the platform, info and navigation panels together. Each paid
 * action is gated by a coin check before an API request is built. Leaving the screen stores a
 * pending reforge state if it differs from the server, walks every panel out and switches to the
 * home view.
 */
using UnityEngine;
using System.Collections;

public class Item_View : DragView
{
	public Transform leftTopJoint_T;
	public Transform leftBottomJoint_T;
	public Transform rightBottomJoint_T;

	public Item_PlatformController platformController;

	public GameObject navigationPanel_Prefab;
	private Item_NavigationPanel navigationPanel;

	public GameObject infoPanel_Prefab;
	private Item_InfoPanel infoPanel;

	private MyAsset myAssetPanel;

	/// <summary>
	/// -1 means nothing is selected yet.
	/// </summary>
	private int currentItemId = -1;

	protected override ViewIndex _GetViewIndex()
	{
		return ViewIndex.ITEM;
	}

	public override void OnPreLoading(System.Action onComplete)
	{
		StartCoroutine(_OnPreLoading(onComplete));
	}

	public IEnumerator _OnPreLoading(System.Action onComplete)
	{
		// myAssetPanel must exist before navigationPanel.Setup, which receives it.
		platformController.Setup(this);

		myAssetPanel = MyAsset.Create(rightBottomJoint_T);
		myAssetPanel.Refresh();

		navigationPanel = Common.InstantiateAt<Item_NavigationPanel>(navigationPanel_Prefab, leftBottomJoint_T);
		navigationPanel.Setup(myAssetPanel, OnBack, OnSelectedItem);

		infoPanel = Common.InstantiateAt<Item_InfoPanel>(infoPanel_Prefab, leftTopJoint_T);
		infoPanel.Setup(OnPowerUp, OnReforge, OnSwitchReforge);

		// Forced, so every panel draws on entry.
		OnSelectedItem(Game.runtimeData.user.itemDataDict[RSProductionData.Get().itemPresets[0].id], true);

		// Waits one frame before reporting that preloading is done.
		yield return null;
		onComplete();
	}

	private void OnPowerUp(Data.ItemData itemData)
	{
		// The request is built only in the first callback passed to CoinRequire; the second
		// callback does nothing.
		Game.runtimeData.user.CoinRequire(itemData.upgradePrice, () => {
			var apiRequest = new API.User.ItemUpgrade(itemData.itemId,
				() => {
					AudioManager.sfx.Play(SfxIds.UI_COIN_USE);
					// Reads the item from the dictionary again, so the panels show the values
					// after the upgrade rather than the captured itemData.
					OnSelectedItem(Game.runtimeData.user.itemDataDict[itemData.itemId], true);
					ShowPowerUpCompleteDialog(itemData);
				}
			);
			apiRequest.Request(true);
		}, () => {});
	}

	private void OnReforge(Data.ItemData itemData, int reforgeId)
	{
		// reforgeId counts from 1 here, because its settings sit at reforgeSettings[reforgeId -
		// 1]; reforge 1 uses index 0.
		Game.runtimeData.user.CoinRequire(itemData.itemPreset.reforgeSettings[reforgeId - 1].price, () => {
			var dialogSetting = new DialogSetting();
			dialogSetting.SetTitle("@dialog.item.reforge.unlock.title");
			// The subtitle is a key followed by #name#value# pairs that fill its placeholders with
			// the reforge tag and the formatted price.
			dialogSetting.SetSubTitle("@dialog.item.reforge.unlock.description.coin#@reforgeTag#" + Data.ItemData.GetReforgeTag(reforgeId) + "#@coin#" + Common.NumberText(itemData.itemPreset.reforgeSettings[reforgeId - 1].price) + "#");
			dialogSetting.SetCancelButton(() => {});
			dialogSetting.SetDialogIcon("UI_Icon_Unlock", 1f, 35f);
			dialogSetting.AddButton("@dialog.item.reforge.unlock.action", () => {
				var apiRequest = new API.User.ItemReforge(itemData.itemId, reforgeId,
					() => {
						AudioManager.sfx.Play(SfxIds.UI_COIN_USE);
						OnSelectedItem(Game.runtimeData.user.itemDataDict[itemData.itemId], true);
						ShowReforgeCompleteDialog(itemData, reforgeId);
					}
				);
				apiRequest.Request(true);
			});
			DialogController.Show(dialogSetting);
		}, () => {});
	}

	private void ShowReforgeCompleteDialog(Data.ItemData itemData, int reforgeId)
	{
		var dialogSetting = new DialogSetting();
		dialogSetting.SetTitle("@item.dialog.reforge.complete.title");
		dialogSetting.SetSubTitle(Translate.T("item.dialog.reforge.complete.description", "@reforgeName", Translate.T(itemData.itemPreset.reforgeSettings[reforgeId - 1].nameTK), "@itemName", itemData.baseName));
		dialogSetting.SetDialogIcon("UI_Icon_Unlock", 1f, 35f);
		dialogSetting.AddButton("@button.ok", null);
		DialogController.Show(dialogSetting);
	}

	private void ShowPowerUpCompleteDialog(Data.ItemData itemData)
	{
		// Fetched fresh, so isMaxLevel and level reflect the state after the upgrade.
		var itemData_Check = Game.runtimeData.user.itemDataDict[itemData.itemId];
		var dialogSetting = new DialogSetting();
		dialogSetting.SetTitle("@item.dialog.upgrade.complete.title");
		if (itemData_Check.isMaxLevel)
		{
			dialogSetting.SetSubTitle(Translate.T("item.dialog.upgrade.complete.description.max", "@itemName", itemData_Check.baseName));
		}
		else
		{
			dialogSetting.SetSubTitle(Translate.T("item.dialog.upgrade.complete.description", "@itemName", itemData_Check.baseName, "@level", itemData_Check.level));
		}
		dialogSetting.SetDialogIcon("UI_Icon_PowerUpComplete", 1f, 35f);
		dialogSetting.AddButton("@button.ok", null);
		DialogController.Show(dialogSetting);
	}

	private void OnBack()
	{
		// When the local reforge choices differ from the server, the reforge string is stored in
		// base data, flagged as pending and applied back to the user before the save.
		if (Game.runtimeData.user.isReforgeDifferentWithServer)
		{
			PPs.baseData.isPendingUpdate_ReforgesVal = true;
			PPs.baseData.pendingUpdate_Reforges = Game.runtimeData.user.GetReforgeString();
			Game.runtimeData.user.ApplyFromReforgeString(Game.runtimeData.user.GetReforgeString());
			PPs.SaveBaseData();
		}
		// Only the navigation panel's walk-out, the longest at 0.3 seconds, carries the view
		// switch.
		platformController.WalkOut(null, 0.2f);
		infoPanel.WalkOut(null, 0.2f);
		myAssetPanel.WalkOut(null, 0.2f);
		navigationPanel.WalkOut(() => {
			ViewController.SwitchView(ViewIndex.HOME);
		}, 0.3f);
	}

	public override void OnWalkedIn()
	{
		navigationPanel.WalkIn(null, 0.2f);
		infoPanel.WalkIn(null, 0.2f);
		myAssetPanel.WalkIn(null, 0.2f);
		base.OnWalkedIn();
	}

	private void OnSelectedItem(Data.ItemData itemData, bool forceUpdate = false)
	{
		// forceUpdate lets callers redraw the same item after its data has changed.
		if (currentItemId == itemData.itemId && !forceUpdate)
		{
			// Deny re-show
			return;
		}

		currentItemId = itemData.itemId;
		platformController.Refresh(itemData);
		infoPanel.Refresh(itemData);
		navigationPanel.Refresh();
	}

	private void OnSwitchReforge(Data.ItemData itemData, int reforgeId)
	{
		// Swaps the argument for the dictionary entry, so the checks below use current data.
		itemData = Game.runtimeData.user.itemDataDict[itemData.itemId];
		if (itemData.reforge == reforgeId)
		{
			return;
		}

		// 0 clears the reforge without an unlock check; any other id is applied only when it is
		// unlocked, and otherwise nothing happens.
		if (reforgeId == 0)
		{
			Game.runtimeData.user.itemDataDict[itemData.itemId].reforge = 0;
			OnSelectedItem(Game.runtimeData.user.itemDataDict[itemData.itemId], true);
		}
		else if (Game.runtimeData.user.itemDataDict[itemData.itemId].IsReforgeUnlocked(reforgeId))
		{
			Game.runtimeData.user.itemDataDict[itemData.itemId].reforge = reforgeId;
			OnSelectedItem(Game.runtimeData.user.itemDataDict[itemData.itemId], true);
		}
	}

	public override void OnButtonTap(Button button)
	{
		// Every tap goes to all three panels, then to the base view.
		navigationPanel.OnButtonTap(button);
		infoPanel.OnButtonTap(button);
		myAssetPanel.OnButtonTap(button);
		base.OnButtonTap(button);
	}

	public override void OnButtonEvent(Button button, ButtonEventId buttonEventId, TouchEvent touchEvent)
	{
		// Only the navigation panel receives button events.
		navigationPanel.OnButtonEvent(button, buttonEventId, touchEvent);
		base.OnButtonEvent(button, buttonEventId, touchEvent);
	}

	public override void OnDragAreaUpdate(float x, float y)
	{
		// Only the horizontal drag is used, and it spins the platform.
		platformController.OnDrag(x);
	}
}
