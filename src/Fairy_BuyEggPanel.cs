/*
 * Offers four egg purchase options built from fixed presets: basic or quality egg, single or
 * 11-pack, paid in coins or diamonds. Setup creates an option button for each container and fills
 * in its preset. A tap on an option opens a confirmation dialog, and that dialog appears only
 * after the matching currency check passes. Confirming sends a purchase request, and a completion
 * dialog follows once it succeeds. The walkInOut setter animates the options with a stagger. It
 * uses buyOptions, so Setup must run before any walk animation.
 */
using System.Collections.Generic;
using UnityEngine;

public class Fairy_BuyEggPanel : UIComponent{

	public Transform mainJoint_T;
	public GameObject buyEggPanelOption_Prefab;
	public Transform[] optionContainer_Ts;

	public Transform nameLabelJoint_T;
	private Label _nameLabel;
	private Label nameLabel {
		get {
			if (_nameLabel == null) {
				_nameLabel = AddLabel(nameLabelJoint_T).SetDrawOrder(30, DrawLayerIds.DEFAULT).SetTextAnchor(TextAnchor.MiddleCenter).SetColor(nameLabelColor).SetSize(8);
			}
			return _nameLabel;
		}
	}

	/// <summary>
	/// Index 0–3 matches both optionContainer_Ts and the keys of presetDict.
	/// </summary>
	private Fairy_BuyEggPanelOption[] buyOptions = new Fairy_BuyEggPanelOption[4];

	private Color nameLabelColor = Common.HexToColor("#645645");

	/// <summary>
	/// Setup must run only once, because Dictionary.Add throws on a key that already exists.
	/// </summary>
	public Dictionary <int,Preset> presetDict = new Dictionary<int, Preset>();

	public void Setup () {
		nameLabel.SetText("@ui.fairy.navbutton.buyEgg").Commit();

		buyOptions[0] = Common.InstantiateAt<Fairy_BuyEggPanelOption> (buyEggPanelOption_Prefab, optionContainer_Ts[0]);
		buyOptions[1] = Common.InstantiateAt<Fairy_BuyEggPanelOption> (buyEggPanelOption_Prefab, optionContainer_Ts[1]);
		buyOptions[2] = Common.InstantiateAt<Fairy_BuyEggPanelOption> (buyEggPanelOption_Prefab, optionContainer_Ts[2]);
		buyOptions[3] = Common.InstantiateAt<Fairy_BuyEggPanelOption> (buyEggPanelOption_Prefab, optionContainer_Ts[3]);

		// Constructor arguments are egg type, count, currency, price and main icon sprite. Type 0
		// is the basic egg; any other value is treated as the quality egg.
		presetDict.Add(0,new Preset(0,1,BuyType.COIN,10000,"ShopEgg"));
		presetDict.Add(1,new Preset(0,11,BuyType.COIN,100000,"ShopEggs"));
		presetDict.Add(2,new Preset(1,1,BuyType.DIAMOND,20,"ShopQualityEgg"));
		presetDict.Add(3,new Preset(1,11,BuyType.DIAMOND,200,"ShopQualityEggs"));

		buyOptions[0].Setup(presetDict[0]);
		buyOptions[1].Setup(presetDict[1]);
		buyOptions[2].Setup(presetDict[2]);
		buyOptions[3].Setup(presetDict[3]);
		walkInOut = 0.0f;
	}

	private void BuyEggs (Preset preset) {
		// The dialog is prepared up front but shown only from the success callback of CoinRequire
		// or DiamondRequire, chosen by the preset's buyType.
		DialogSetting ds = new DialogSetting ();
		ds.SetTitle (preset.dialogTitle);
		ds.SetSubTitle (preset.dialogDescription);
		ds.SetCancelButton (() => {});
		ds.SetDialogIcon ("UI_ShopEgg", 1.0f, 35.0f);
		ds.AddButton ("@dialog.fairy.buyEgg.action", () => {
			CallPurchaseApi(preset);
		});
		if (preset.buyType == BuyType.COIN) {
			Game.runtimeData.user.CoinRequire (preset.price, () => {DialogController.Show (ds);}, () => {});
		} else {
			Game.runtimeData.user.DiamondRequire (preset.price, () => {DialogController.Show (ds);}, () => {});
		}
	}

	private void CallPurchaseApi (Preset preset) {
		// Sends whether this is a multi-egg pack rather than the count itself, so an 11-egg preset
		// passes true.
		API.User.FairyPurchase api = new API.User.FairyPurchase (preset.eggTypeId, preset.eggCounts > 1, () => {
			// The sound played after a successful purchase follows the currency used: coin sound
			// for coins, diamond sound otherwise.
			AudioManager.sfx.Play(preset.buyType == BuyType.COIN ? SfxIds.UI_COIN_USE : SfxIds.UI_DIAMOND_USE);
			DialogSetting ds = new DialogSetting();
			ds.SetTitle(preset.dialogCompleteTitle);
			ds.SetSubTitle(preset.dialogCompleteDescription);
			ds.AddButton("@button.ok");
			ds.SetDialogIcon("UI_ShopEgg", 1.0f, 35.0f);
			DialogController.Show(ds);
		});
		api.Request ();
	}
	public override void OnButtonTap (Button button) {
		// Each option is compared with the tapped button, and the base handler still runs after
		// these checks.
		if (buyOptions[0] == button) {
			BuyEggs(presetDict[0]);
		}
		if (buyOptions[1] == button) {
			BuyEggs(presetDict[1]);
		}
		if (buyOptions[2] == button) {
			BuyEggs(presetDict[2]);
		}
		if (buyOptions[3] == button) {
			BuyEggs(presetDict[3]);
		}
		base.OnButtonTap (button);
	}

	public override void OnWalkInOut (float offset) {
		base.OnWalkInOut(offset);
		walkInOut = offset;
	}

	public float walkInOut {
		set {
			buyOptions[0].walkInOut = value;
			// Each later option lags by an amount that shrinks to zero as value reaches 1. For
			// example, at 0.5 the options get 0.5, 0.4, 0.3 and 0.2. At 0.2 the fourth option
			// gives 0.2 - 0.48 and is clamped to 0, so it stays hidden until later in the
			// animation.
			buyOptions[1].walkInOut = Mathf.Max(0, value - 0.2f * (1.0f - value));
			buyOptions[2].walkInOut = Mathf.Max(0, value - 0.4f * (1.0f - value));
			buyOptions[3].walkInOut = Mathf.Max(0, value - 0.6f * (1.0f - value));

			nameLabel.SetColor(new Color(nameLabelColor.r, nameLabelColor.g, nameLabelColor.b, value)).Commit();
			spritesAlpha = value;
		}
	}

	/// <summary>
	/// Holds everything one purchase option needs and derives its localized texts and sprite names
	/// from eggTypeId and buyType.
	/// </summary>
	public class Preset {
		public int eggTypeId;
		public int eggCounts;	// EGG die 1 or 11
		public BuyType buyType = BuyType.COIN;	// buy type : coin or diamond
		public int price;
		public string mainIconSpriteName = string.Empty;

		public Preset (int eggTypeId, int eggCounts, BuyType buyType, int price, string mainIconSpriteName) {
			this.eggTypeId = eggTypeId;
			this.eggCounts = eggCounts;
			this.buyType = buyType;
			this.price = price;
			this.mainIconSpriteName = mainIconSpriteName;
		}

		public string title {
			get {
				if (eggTypeId == 0) {
					// Both branches share one translation key; only the egg keyword differs, basic
					// for type 0 and high for any other type.
					return Translate.T("ui.fairy.purchaseEgg.title", new object[] { "@name", Translate.T ("keyword.fairy.basicEgg"), "@num", Common.NumberText (eggCounts) });
				}
				return Translate.T("ui.fairy.purchaseEgg.title", new object[] { "@name", Translate.T ("keyword.fairy.highEgg"), "@num", Common.NumberText (eggCounts) });
			}
		}

		public string titleIconSpriteName {
			get {
				if (eggTypeId == 0) {
					return "UI_EggSmall";
				}
				return "UI_QualityEggSmall";
			}
		}

		public string priceIconSpriteName {
			get {
				if (buyType == BuyType.COIN) {
					return "UI_CoinSmall";
				}
				return "UI_DiamondSmall";
			}
		}

		public string priceText {
			get {
				if (buyType == BuyType.COIN) {
					return new GameCoin(price).coinString;
				}
				return new GameDiamond(price).diamondString;
			}
		}
		public string dialogTitle {
			get {
				return Translate.T("dialog.fairy.buyEgg.title", new object[] { "@name", eggTypeId == 0 ? Translate.T("keyword.fairy.basicEgg") : Translate.T("keyword.fairy.highEgg")});
			}
		}

		public string dialogDescription {
			get {
				if (buyType == BuyType.COIN) {
					return Translate.T("dialog.fairy.buyEgg.description.coin", new object[] { "@packageName", this.title, "@coin", Common.NumberText(price)});
				}
				return Translate.T("dialog.fairy.buyEgg.description.diamond", new object[] { "@packageName", this.title, "@diamond", Common.NumberText(price)});
			}
		}

		public string dialogCompleteTitle {
			get {
				return Translate.T ("dialog.fairy.buyEgg.complete.title");
			}
		}

		public string dialogCompleteDescription {
			get {
				// Both currency branches produce the same text; only the package title varies.
				if (buyType == BuyType.COIN) {
					return Translate.T("dialog.fairy.buyEgg.complete.description", new object[] { "@packageName", this.title});
				}
				return Translate.T("dialog.fairy.buyEgg.complete.description", new object[] { "@packageName", this.title});
			}
		}
	}
}
