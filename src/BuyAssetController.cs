/*
 * Runs the coin and diamond shop overlay: a singleton built on first use slides a ShopPanel in
 * over a dimmed camera layer, then loads purchase data from the game server and starts Google
 * in-app billing before it unlocks touches and shows the requested mode. A diamond purchase goes
 * through the store first. The returned token is then sent to the server, and the store item is
 * consumed only after the server credits diamonds. Store results arrive as GoogleIABManager events
 * and are passed on through single-slot callback fields, so only one pending list, purchase or
 * consume is tracked at a time. Coin purchases spend diamonds through a server request alone.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class BuyAssetController : UIComponent {

	/// <summary>
	/// Callback slots that are set just before the matching store call and invoked by the event
	/// handlers below; each new request overwrites the previous one.
	/// </summary>
	private Action<bool> onGetProductList;
	private Action<bool> onConsumed;
	private Action<string> onPurchasedSuccess;
	private Action onPurchaseFail;

	static private BuyAssetController _instance;
	/// <summary>
	/// On first access the controller is loaded from its prefab under the shop camera container,
	/// placed at z -100 and scaled by the camera ratio; Setup then hooks the store events and hides
	/// the overlay. Any static entry point therefore builds the whole UI exactly once.
	/// </summary>
	static private BuyAssetController instance {
		get {
			if(_instance == null) {
				_instance = PrefabLoader.Load<BuyAssetController>(
					PrefabID.BuyAssetController_Prefab,
					Game.GetActivity().buyAssetCameraContainer_T,
					new Vector3(0f, 0f, -100f)
				);
				_instance.transform.localScale = new Vector3(Game.GetBuyAssetCamera().ratio, Game.GetBuyAssetCamera().ratio, 1f);
				_instance.Setup();
			}

			return _instance;
		}
	}

	private bool _isEnabled;
	/// <summary>
	/// True from Show until the exit tween finishes; Update copies it onto the shop camera and
	/// overlay every frame. Reading it creates the singleton if none exists yet.
	/// </summary>
	static public bool isEnabled {
		get {
			return instance._isEnabled;
		}
	}

	public Canvas canvas;
	public Canvas overlay_Canvas;
	public tk2dSlicedSprite overlay_Sprite;

	#region ShopMode
	public ShopMode shopMode;
	public Action onBack;

	public Transform shopPanelContainer_T;
	private ShopPanel shopPanel;
	#endregion
	#region ProductList

	#endregion
	/// <summary>
	/// Blocks button input while the shop is loading or leaving; it is cleared only when the
	/// product list callback arrives inside Show.
	/// </summary>
	private bool isTouchBlock;

	static public void BuyDiamond(Action onBack) {
		instance.Show(ShopMode.DIAMOND, onBack);
	}

	static public void BuyCoin(Action onBack) {
		instance.Show(ShopMode.COIN, onBack);
	}

	/// <summary>
	/// shopPanel is still null here, so OnWalkInOut(0) only sets the overlay alpha to zero.
	/// </summary>
	private void Setup() {
		SetupEvents();

		canvas.worldCamera = Game.GetBuyAssetCamera().camera;
		overlay_Canvas.worldCamera = Game.GetBuyAssetCamera().camera;
		overlay_Sprite.gameObject.SetActive(false);

		isTouchBlock = true;
		_isEnabled = false;
		OnWalkInOut(0f);
	}

	public void Show(ShopMode shopMode, Action onBack) {
		if(shopPanel == null) {
			// On the first call this centres the 1000 by 760 panel in the canvas; for example, a
			// 1920 by 1080 canvas puts the container at (460, -160).
			float x = (Game.GetActivityCamera().canvasResolution.x - 1000f) / 2f;
			float y = (Game.GetActivityCamera().canvasResolution.y - 760f) / 2f;
			shopPanelContainer_T.localPosition = new Vector3(x, -y, 0f);
			shopPanel = ShopPanel.Create(shopPanelContainer_T, this);
		}

		this.shopMode = shopMode;
		this.onBack = onBack;

		_isEnabled = true;
		{
			// Re-running the panel's Setup clears the previous items and resets its mode to NONE,
			// so the SwitchMode call below always rebuilds the list, even for the same mode.
			shopPanel.Setup();
		}

		// After the 0.5 s slide-in, the server purchase data is loaded and then billing is
		// started. The list result is not checked: either outcome unlocks touches and switches the
		// panel to the requested mode.
		Common.iTweenChange(gameObject, 0.5f, (offset) => {
			OnWalkInOut(offset);
		}, () => {
			CallPurchaseListAPI(() => {
				GetThirdPartyList((result) => {
					isTouchBlock = false;
					
					shopPanel.SwitchMode(this.shopMode);
				});
			});
		});
	}

	private void CallPurchaseListAPI(Action onComplete) {
		API.Database.GetPurchase request = new API.Database.GetPurchase(onComplete);
		request.Request(true);
	}

	/// <summary>
	/// offset runs from 0 to 1. Overlay alpha rises to 0.7 while the panel eases from one canvas
	/// height below up to y 0; for example, offset 0.5 gives alpha 0.35 and the midpoint of the
	/// cubic curve.
	/// </summary>
	private void OnWalkInOut(float offset) {
		overlay_Sprite.color = new Color(0, 0, 0, (float)(offset * 0.7f));
		if(shopPanel != null) 
			shopPanel.localY = Easing.EaseInOutCubic(-Game.GetActivityCamera().canvasResolution.y, 0, offset);
	}

	/// <summary>
	/// Blocks touches, then plays the walk in reverse over 0.4 s by passing 1 - offset. Only at the
	/// end does it disable the shop and call the onBack given to Show.
	/// </summary>
	public void OnExit() {
		isTouchBlock = true;
		Common.iTweenChange(gameObject, 0.4f, (offset) => {
			OnWalkInOut(1.0f - offset);
		}, () => {
			_isEnabled = false;
			if(onBack != null)
				onBack();
		});
	}

	private void Update() {
		Game.GetBuyAssetCamera().camera.enabled = isEnabled;
		overlay_Sprite.gameObject.SetActive(isEnabled);
	}

	#region Button Event
	/// <summary>
	/// Static relay for button events; it creates the singleton if needed, and the private handler
	/// forwards only taps, and only while touches are unblocked.
	/// </summary>
	static public void OnButtonEventListener(ButtonEventId buttonEventId, TouchEvent touchEvent, Button button) {
		instance._OnButtonEventListener(buttonEventId, touchEvent, button);
	}

	private void _OnButtonEventListener(ButtonEventId buttonEventId, TouchEvent touchEvent, Button button) {
		if(isTouchBlock)
			return;

		switch(buttonEventId) {
		case ButtonEventId.BUTTON_TAP:
			if(shopPanel != null) {
				shopPanel.OnButtonTap(button);
			}
			break;
		}
	}

	/// <summary>
	/// count is the number of diamonds the server reports as added; a store-side failure shows the
	/// fail dialog.
	/// </summary>
	public void OnBuyDiamonds(Data.DiamondProduct diamondProduct) {
		PurchaseDiamondsFlow(diamondProduct, (count) => {
			OnBuyDiamondsCompleted(count);
		}, () => {
			OnBuyDiamondsFail();
		});
	}

	/// <summary>
	/// onComplete runs when OK is pressed. The inventory replay in OnGetListSucceeded uses it to
	/// start the next pending purchase only after the user dismisses this dialog.
	/// </summary>
	private void OnBuyDiamondsCompleted(int count, Action onComplete = null) {
		DialogSetting dialogSetting = new DialogSetting();
		dialogSetting.SetTitle("@shop.dialog.purchase.diamond.complete.title");
		dialogSetting.SetSubTitle(string.Format("@shop.dialog.purchase.diamond.complete.description#@gain#{0}#@current#{1}#", Common.NumberText(count), Game.runtimeData.user.gameDiamond.diamondString));
		dialogSetting.AddButton("@button.ok", () => {
			if(onComplete != null)
				onComplete();
		});

		DialogController.Show(dialogSetting);
	}

	private void OnBuyDiamondsFail() {
		DialogSetting dialogSetting = new DialogSetting();
		dialogSetting.SetTitle("@shop.dialog.purchase.diamond.fail.title");
		dialogSetting.SetSubTitle("@shop.dialog.purchase.diamond.fail.description");
		dialogSetting.AddButton("@button.ok", null);

		DialogController.Show(dialogSetting);
	}

	/// <summary>
	/// Passed to the DiamondAndroid request as its failure callback.
	/// </summary>
	private void OnBuyDiamondsOrderFail() {
		DialogSetting dialogSetting = new DialogSetting();
		dialogSetting.SetTitle("@error.purchase.fail.title");
		dialogSetting.SetSubTitle("@error.purchase.fail.message");
		dialogSetting.AddButton("@button.ok", null);
		
		DialogController.Show(dialogSetting);
	}
	
	/// <summary>
	/// Passed to the DiamondAndroid request as its third callback.
	/// </summary>
	private void OnBuyDiamondsOrderDuplicate() {
		DialogSetting dialogSetting = new DialogSetting();
		dialogSetting.SetTitle("@error.purchase.claimed.title");
		dialogSetting.SetSubTitle("@error.purchase.claimed.message");
		dialogSetting.AddButton("@button.ok", null);
		
		DialogController.Show(dialogSetting);
	}

	public void OnBuyCoins(Data.CoinProduct coinProduct) {
		// With enough diamonds the user is asked to confirm before the coin purchase is sent;
		// otherwise the dialog offers to switch the panel to diamond mode. The product name and
		// price travel as #-separated parameters after each text key.
		if(coinProduct.isEnoughDiamondToBuy) {
			DialogSetting dialogSetting = new DialogSetting();
			dialogSetting.SetTitle("@shop.dialog.purchase.coin.title#@productName#" + coinProduct.displayName + "#");
			dialogSetting.SetSubTitle(string.Format("@shop.dialog.purchase.coin.description#@productName#{0}#@diamond#{1}#", coinProduct.displayName, coinProduct.diamondPrice.diamondString));
			dialogSetting.SetCancelButton(null);
			dialogSetting.AddButton("@shop.dialog.buy.action", () => {
				PurchaseCoinsFlow(coinProduct, OnBuyCoinsCompleted);
			});

			DialogController.Show(dialogSetting);
		}
		else {
			DialogSetting dialogSetting = new DialogSetting();
			dialogSetting.SetTitle("@error.diamond.insufficient.title");
			dialogSetting.SetSubTitle(string.Format("@error.diamond.insufficient.message#@diamondNeed#{0}#", coinProduct.diamondPrice));
			dialogSetting.SetCancelButton(null);
			dialogSetting.AddButton("@error.diamond.insufficient.action", () => {
				shopPanel.SwitchMode(ShopMode.DIAMOND);
			});
			
			DialogController.Show(dialogSetting);
		}
	}

	private void OnBuyCoinsCompleted(int count) {
		DialogSetting dialogSetting = new DialogSetting();
		dialogSetting.SetTitle("@shop.dialog.purchase.coin.complete.title");
		dialogSetting.SetSubTitle(string.Format("@shop.dialog.purchase.coin.complete.description#@gain#{0}#@current#{1}#", Common.NumberText(count), Game.runtimeData.user.gameCoin.coinString));
		dialogSetting.AddButton("@button.ok", null);
		
		DialogController.Show(dialogSetting);
	}
	#endregion

	/// <summary>
	/// A single server request; the count it passes to onComplete is shown as coins gained.
	/// </summary>
	private void PurchaseCoinsFlow(Data.CoinProduct coinProduct, Action<int> onComplete) {
		API.Purchase.Coin request = new API.Purchase.Coin(coinProduct, onComplete);
		request.Request(true);
	}

	/// <summary>
	/// The order matters: store purchase, then server check with the token, then consume, then
	/// onComplete. Because consuming waits for the server to credit the purchase, a purchase that
	/// is never credited stays in the store inventory, and OnGetListSucceeded replays it the next
	/// time the list loads.
	/// </summary>
	private void PurchaseDiamondsFlow(Data.DiamondProduct diamondProduct, Action<int> onComplete, Action onFail) {
		PurchaseDiamondsFlowGoogle(diamondProduct.thirdPartyProductId, (token) => {
			API.Purchase.DiamondAndroid request = new API.Purchase.DiamondAndroid(diamondProduct.thirdPartyProductId, token, (diamondAdded) => {
				ConsumeProduct(diamondProduct.thirdPartyProductId, () => {
					onComplete(diamondAdded);
				});
			}, OnBuyDiamondsOrderFail, OnBuyDiamondsOrderDuplicate);
			request.Request(true);
		}, onFail);
	}

	#region Android
	/// <summary>
	/// Called once from Setup. The handlers stay attached to these static events until OnDestroy
	/// removes the same set.
	/// </summary>
	private void SetupEvents() {
		GoogleIAB.enableLogging(true);

		GoogleIABManager.billingSupportedEvent += OnBillingSupported;
		GoogleIABManager.billingNotSupportedEvent += OnBillingNotSupported;
		GoogleIABManager.queryInventorySucceededEvent += OnGetListSucceeded;
		GoogleIABManager.queryInventoryFailedEvent += OnGetListFail;
		GoogleIABManager.purchaseSucceededEvent += OnPurchaseSucceeded;
		GoogleIABManager.purchaseFailedEvent += OnPurchaseFail;
		GoogleIABManager.consumePurchaseSucceededEvent += OnConsumeSucceeded;
		GoogleIABManager.consumePurchaseFailedEvent += OnConsumeFail;
	}
	
	private void OnDestroy() {
		GoogleIABManager.billingSupportedEvent -= OnBillingSupported;
		GoogleIABManager.billingNotSupportedEvent -= OnBillingNotSupported;
		GoogleIABManager.queryInventorySucceededEvent -= OnGetListSucceeded;
		GoogleIABManager.queryInventoryFailedEvent -= OnGetListFail;
		GoogleIABManager.purchaseSucceededEvent -= OnPurchaseSucceeded;
		GoogleIABManager.purchaseFailedEvent -= OnPurchaseFail;
		GoogleIABManager.consumePurchaseSucceededEvent -= OnConsumeSucceeded;
		GoogleIABManager.consumePurchaseFailedEvent -= OnConsumeFail;
	}
	
	/// <summary>
	/// Stores the callbacks first, so that OnPurchaseSucceeded or OnPurchaseFail can reach them
	/// when the store answers.
	/// </summary>
	private void PurchaseDiamondsFlowGoogle(string thirdPartyId, Action<string> onPurchasedSuccess, Action onPurchaseFail) {
		this.onPurchasedSuccess = onPurchasedSuccess;
		this.onPurchaseFail = onPurchaseFail;

		GoogleIAB.purchaseProduct(thirdPartyId);
	}

	/// <summary>
	/// Runs after billing starts up. It queries the inventory only for Android products that have a
	/// non-empty store id, which leads to OnGetListSucceeded or OnGetListFail.
	/// </summary>
	private void OnBillingSupported() {
		List<string> skus = new List<string>();
		Game.runtimeData.productDiamonds.ForEach((diamondProduct) => {
			if(diamondProduct.thirdPartyPlatform == Data.DiamondProduct.ThirdPartyPlatform.ANDROID && !string.IsNullOrEmpty(diamondProduct.thirdPartyProductId))
				skus.Add(diamondProduct.thirdPartyProductId);
		});

		GoogleIAB.queryInventory(skus.ToArray());
	}

	/// <summary>
	/// Recursive. While unconsumed purchases remain, the first one is sent to the server and the
	/// method calls itself with the rest. Only when the list is empty are products matched to store
	/// SKUs and onGetProductList(true) fired. For example, with two pending purchases, the second
	/// is processed after the OK button on the first credit dialog.
	/// </summary>
	private void OnGetListSucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus) {
		if(purchases == null || purchases.Count == 0) {
			// An Android product is available only if a SKU with the same productId came back, and
			// it then takes its name and price from the store, with the currency code placed
			// before the price. Products for other platforms are marked unavailable.
			for(int i = 0; i < Game.runtimeData.productDiamonds.Count(); i++) {
				if(Game.runtimeData.productDiamonds[i].thirdPartyPlatform == Data.DiamondProduct.ThirdPartyPlatform.ANDROID) {
					bool isOnSourceList = false;
					foreach(GoogleSkuInfo sku in skus) {
						if(!isOnSourceList) {
							if(sku.productId == Game.runtimeData.productDiamonds[i].thirdPartyProductId) {
								isOnSourceList = true;
								Game.runtimeData.productDiamonds[i].displayName = sku.title;
								Game.runtimeData.productDiamonds[i].displayPrice = sku.priceCurrencyCode + sku.price;
							}
						}
					}
					
					Game.runtimeData.productDiamonds[i].isAvailable = isOnSourceList;
				}
				else {
					Game.runtimeData.productDiamonds[i].isAvailable = false;
				}
			}
			
			onGetProductList(true);
		} else {
			// The three callbacks handle the outcomes. A credit consumes the purchase, removes it
			// and shows the dialog before continuing. A failure drops the purchase without
			// consuming it. The third consumes it and continues without a dialog. Removal happens
			// after the consume, so purchases[0] still points to the same item inside these
			// callbacks.
			API.Purchase.DiamondAndroid request = new API.Purchase.DiamondAndroid(purchases[0].productId, purchases[0].purchaseToken, (diamondAdded) => {
					ConsumeProduct(purchases[0].productId, () => {
						purchases.RemoveAt(0);
						OnBuyDiamondsCompleted(diamondAdded, () => {
							OnGetListSucceeded(purchases, skus);
						});
					});
				}, () => {
					purchases.RemoveAt(0);
					OnGetListSucceeded(purchases, skus);
				}, () => {
					ConsumeProduct(purchases[0].productId, () => {
						purchases.RemoveAt(0);
						OnGetListSucceeded(purchases, skus);
					});
				});
			request.Request(true);
		}
	}

	/// <summary>
	/// onConsumed is replaced on each call, so only one consume can be pending. This overload runs
	/// onComplete whether the consume succeeded or failed.
	/// </summary>
	private void ConsumeProduct(string productId, Action onComplete) {
		onConsumed = (bool result) => {
			onComplete();
		};
		GoogleIAB.consumeProduct (productId);
	}

	/// <summary>
	/// Unlike the overload above, this one routes a failed consume to onFail.
	/// </summary>
	private void ConsumeProduct(string productId, Action onComplete, Action onFail) {
		onConsumed = (bool result) => {
			if(result)
				onComplete();
			else
				onFail();
		};
		GoogleIAB.consumeProduct (productId);
	}
	
	/// <summary>
	/// Passes the purchase token to the callback stored by PurchaseDiamondsFlowGoogle.
	/// </summary>
	private void OnPurchaseSucceeded(GooglePurchase purchase) {
		onPurchasedSuccess(purchase.purchaseToken);
	}

	private void OnConsumeSucceeded(GooglePurchase purchase) {
		onConsumed(true);
	}

	/// <summary>
	/// Both a billing start failure and an inventory failure report false to the list callback
	/// stored by GetThirdPartyList.
	/// </summary>
	private void OnBillingNotSupported(string errorMessage) {
		onGetProductList(false);
	}
	
	private void OnGetListFail(string errorMessage) {
		onGetProductList(false);
	}
	
	private void OnPurchaseFail(string errorMessage,  int errorCode) {
		onPurchaseFail();
	}

	private void OnConsumeFail(string errorMessage) {
		onConsumed(false);
	}

	/// <summary>
	/// Starting billing is what triggers the list: the supported event queries the inventory, and
	/// that chain ends in onGetProductList.
	/// </summary>
	private void GetThirdPartyList(Action<bool> onGetProductList) {
		this.onGetProductList = onGetProductList;
		
		string publicKey = "YOUR_GOOGLE_PLAY_LICENSE_PUBLIC_KEY";
		GoogleIAB.init(publicKey);
	}
	#endregion
}
