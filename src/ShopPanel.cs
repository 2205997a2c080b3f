/*
 * Shows the shop header with coin and diamond balances, plus a three-column grid of product cards
 * for the current mode. BuyAssetController calls Setup each time the shop opens, which resets the
 * mode to NONE, and then calls SwitchMode. Switching walks the old cards out with staggered delays
 * and builds new ones from runtime data, listing only diamond products marked available. Taps on
 * the header buttons switch mode or exit, and a tap on a card forwards its product to the
 * controller to buy.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class ShopPanel : UIComponent {
	private ShopMode shopMode;
	private Color mainColor = "#241d15".HexToColor();
	private Color subColor = "#968570".HexToColor();
	/// <summary>
	/// These match the 1000 by 760 size the controller uses to centre the panel; GetPosition uses
	/// the width for its column spacing.
	/// </summary>
	private float panelWidth = 1000f;
	private float panelHeight = 760f;
	
	public Transform productsContainer_T;
	
	/// <summary>
	/// The cards currently shown. The list is replaced on every rebuild while the old cards finish
	/// walking out through their own closures.
	/// </summary>
	private List<ShopProductItem> itemList = new List<ShopProductItem>();
	
	private BuyAssetController buyAssetController;
	
	static public ShopPanel Create(Transform parent, BuyAssetController buyAssetController) {
		ShopPanel shopPanel = PrefabLoader.Load<ShopPanel>(PrefabID.ShopPanel_Prefab, parent);
		shopPanel.buyAssetController = buyAssetController;
		shopPanel.Setup();
		return shopPanel;
    }
	
	/// <summary>
	/// Resetting the mode to NONE makes the next SwitchMode pass its change check and rebuild, even
	/// when the same mode is requested again.
	/// </summary>
	public void Setup() {
		shopMode = ShopMode.NONE;
		BuildHeader();
		if(itemList != null && itemList.Count > 0) {
			itemList.ForEach(item => {
				item.Unset();
			});
			itemList = new List<ShopProductItem>();
		}
		spritesDrawOrder = 1;
	}
	
	private Color nameLabelColor = "#645645".HexToColor();
	public Transform nameLabelJoint_T;
	private Label _nameLabel;
	/// <summary>
	/// Created on first use under its joint and drawn at order 30, above the header labels.
	/// </summary>
	private Label nameLabel {
		get {
			if(_nameLabel == null) {
				_nameLabel = AddLabel(nameLabelJoint_T)
					.SetDrawOrder(30, DrawLayerIds.DEFAULT)
						.SetTextAnchor(TextAnchor.MiddleCenter)
						.SetColor(nameLabelColor)
						.SetSize(9f);
			}
			
			return _nameLabel;
		}
	}
	
	public Button backButton;
	
	#region Header
	private Color textColor = "#f4ede4".HexToColor();
	
	public Transform coin_LabelJoint_T;
	private Label coin_Label;
	public Transform diamond_LabelJoint_T;
	private Label diamond_Label;
	public Transform headerObjectJoint_T;
	public tk2dSprite headerSprite;
	public Button buyCoinButton;
	public Button buyDiamondButton;
	
	private int currentCoin;
	private int currentDiamond;
	/// <summary>
	/// Creates the balance labels once, hides the header until a mode is chosen, and refreshes the
	/// balances from user data on every Setup.
	/// </summary>
	private void BuildHeader() {
		if(coin_Label == null) {
			coin_Label = AddLabel(coin_LabelJoint_T)
				.SetColor(textColor)
					.SetSize(6.5f)
					.SetDrawOrder(25, DrawLayerIds.DEFAULT)
					.SetTextAnchor(TextAnchor.MiddleRight)
					.SetBorder(true, new Color(0, 0, 0));
		}
		
		if(diamond_Label == null) {
			diamond_Label = AddLabel(diamond_LabelJoint_T)
				.SetColor(textColor)
					.SetSize(6.5f)
					.SetDrawOrder(25, DrawLayerIds.DEFAULT)
					.SetTextAnchor(TextAnchor.MiddleRight)
					.SetBorder(true, new Color(0, 0, 0));
		}
		
		headerObjectJoint_T.gameObject.SetActive(false);
		
		OnUserInfoUpdateBC();
	}
	
	public void SwitchMode(ShopMode shopMode) {
		// A request for the current mode is ignored; the header button for the active mode is also
		// disabled, so only the other one can trigger a switch.
		if(shopMode != this.shopMode) {
			headerObjectJoint_T.gameObject.SetActive(true);
			this.shopMode = shopMode;
			
			if(shopMode == ShopMode.COIN) {
				nameLabel.SetText("@ui.shop.coin.title").Commit();
				headerSprite.SetSprite("ShopCoin07");
				buyCoinButton.isEnable = false;
				buyDiamondButton.isEnable = true;
			}
			else if(shopMode == ShopMode.DIAMOND) {
				nameLabel.SetText("@ui.shop.diamond.title").Commit();
				headerSprite.SetSprite("ShopDiamond07");
				buyCoinButton.isEnable = true;
				buyDiamondButton.isEnable = false;
			}
			
			BuildListArea();
		}
	}
	#endregion
	#region BuildItems
	
	/// <summary>
	/// Old cards walk out over 0.15 s each, starting 0.02 s apart, and go back through Unset when
	/// done. New cards walk in over 0.2 s, starting 0.05 s apart; for example, the fourth card
	/// starts at 0.15 s.
	/// </summary>
	private void BuildListArea() {
		int index = 0;
		
		if(itemList != null && itemList.Count > 0) {
			index = 0;
			itemList.ForEach(item => {
				Common.RunDelayAction(() => {
					item.WalkOut(() => {
						item.Unset();
					}, 0.15f);
				}, 0.02f * index);
				index++;
			});
		}
		
		if(shopMode == ShopMode.NONE) {
			return;
		}
		
		itemList = new List<ShopProductItem>();
		
		index = 0;
		if(shopMode == ShopMode.COIN) {
			Game.runtimeData.productCoins.ForEach(coinProduct => {
				ShopProductItem shopProductItem = ShopProductItem.Create(productsContainer_T); 
				itemList.Add(shopProductItem);
				
				Vector2 pos = GetPosition(index);
				shopProductItem.transform.localPosition = new Vector3(pos.x, pos.y);
				shopProductItem.Setup(coinProduct, 10);
				index++;
			});
		} else if(shopMode == ShopMode.DIAMOND) {
			Game.runtimeData.productDiamonds.ForEach(diamondProduct => {
				if(diamondProduct.isAvailable) {
					ShopProductItem shopProductItem = ShopProductItem.Create(productsContainer_T); 
					itemList.Add(shopProductItem);
					
					Vector2 pos = GetPosition(index);
					shopProductItem.transform.localPosition = new Vector3(pos.x, pos.y);
					shopProductItem.Setup(diamondProduct, 10);
					index++;
				}
			});
		}
		
		index = 0;
		itemList.ForEach(item => {
			Common.RunDelayAction(() => {
				item.WalkIn(null, 0.2f);
			}, 0.05f * index);
			index++;
		});

	}
	
	/// <summary>
	/// spacing is (1000 - 100) / 3 = 300, so posX = column * 300 + 20 + 50. For example, index 4 is
	/// column 1, row 1, which gives (370, -300).
	/// </summary>
	private Vector2 GetPosition(int index) {
		float itemWidth = 260f;
		float spacing = (panelWidth - 100f) / 3f;
		float rowHeight = 300f;
		int column = 3;
		
		int y = Mathf.FloorToInt((float)index / (float)column);
		int x = index % column;
		
		float posX = x * spacing + (spacing - itemWidth) / 2f + 50f;
		float posY = y * rowHeight;
		
		return new Vector2(posX, -posY);
	}
	#endregion
	/// <summary>
	/// Header buttons and cards are both checked; a card matches when it is the tapped button
	/// itself, and its mode decides whether coins or diamonds are bought.
	/// </summary>
	public override void OnButtonTap(Button button) {		
		if(button == buyCoinButton) {
			SwitchMode(ShopMode.COIN);
		}
		else if(button == buyDiamondButton) {
			SwitchMode(ShopMode.DIAMOND);
		}
		else if(button == backButton) {
			buyAssetController.OnExit();
		}
		
		if(itemList != null && itemList.Count() > 0) {
			itemList.ForEach(item => {
				if(item == button) {
					if(item.shopMode == ShopMode.COIN) {
						buyAssetController.OnBuyCoins(item.coinProduct);
					} 
					else if(item.shopMode == ShopMode.DIAMOND) {
						buyAssetController.OnBuyDiamonds(item.diamondProduct);
					}
				}
			});
		}
		
		base.OnButtonTap(button);
	}
	
	/// <summary>
	/// Reads the current coin and diamond display strings from runtime user data.
	/// </summary>
	private void OnUserInfoUpdateBC() {
		coin_Label.SetText(Game.runtimeData.user.gameCoin.coinString).Commit();
		diamond_Label.SetText(Game.runtimeData.user.gameDiamond.diamondString).Commit();
	}
}
