/*
 * A pooled, tappable product card that shows either a diamond product or a coin product; whichever
 * field is non-null decides its mode. Setup assigns one product and clears the other, builds the
 * labels on first use, fills the texts, colours and icon, then applies the draw order so the
 * labels already exist when it is set. The walk animations slide the card in from 400 units to the
 * right, fade every part through alpha, and enable the collider only while walking in.
 */
using UnityEngine;

public class ShopProductItem : Button {	
	#region Data
	public Data.DiamondProduct diamondProduct;
	public Data.CoinProduct coinProduct;
	#endregion
	#region UI
	public Transform mainJoint_T;
	public tk2dSprite iconSprite;
	public tk2dSprite priceSprite;
	public tk2dSlicedSprite headerSprite;
	
	public Transform titleLabelContainer_T;
	private Label titleLable;
	
	public Transform priceLabelContainer_T;
	private Label priceLable;
	
	public tk2dBaseSprite backgroundSprite;
	#endregion
	#region Getter
	/// <summary>
	/// Diamond is checked first; Setup always clears the other product, so only one is set.
	/// </summary>
	new public ShopMode shopMode {
		get {
			if(diamondProduct != null) {
				return ShopMode.DIAMOND;
			} else if(coinProduct != null) {
				return ShopMode.COIN;
			} else {
				return ShopMode.NONE;
			}
		}
	}
	
	new public float alpha {
		set {
			spritesAlpha = value;
			// The header keeps its RGB, and each label colour is multiplied by (1, 1, 1, value),
			// which scales only its alpha.
			headerSprite.color = new Color(headerSprite.color.r, headerSprite.color.g, headerSprite.color.b, value);
			if(titleLable != null)
				titleLable.SetColor(nameLabelColor * new Color(1f, 1f, 1f, value)).Commit();
			if(priceLable != null)
				priceLable.SetColor(priceLabelColor * new Color(1f, 1f, 1f, value)).Commit();
		}
	}
	
	/// <summary>
	/// Labels are created in _Setup, so their order is set only once they exist.
	/// </summary>
	new public int drawOrder {
		set {
			spritesDrawOrder = value;
			// The header draws 7 above the sprites and the labels 9 above; with the value 10 used
			// by ShopPanel, that is 17 and 19.
			headerSprite.SortingOrder = value + 7;
			if(titleLable != null)
				titleLable.drawOrder = value + 9;
			if(priceLable != null)
				priceLable.drawOrder = value + 9;
		}
	}
	#endregion
	#region Color
	private Color nameLabelColor = "#ffffff".HexToColor();
	private Color priceLabelColor = "#645645".HexToColor();
	#endregion
	#region Factory
	/// <summary>
	/// Taken from the pool with no parent and faded to zero alpha before it is parented, with the
	/// scale reset to one under the new parent.
	/// </summary>
	new static public ShopProductItem Create(Transform parent) {
		ShopProductItem buyDiamondItem = UIComponentPool.Load<ShopProductItem>(PrefabID.ShopProductItem_Prefab, null);
		buyDiamondItem.OnWalkInOut(0f);
		buyDiamondItem.transform.SetParent(parent); 
		buyDiamondItem.transform.localScale = Vector3.one;
		return buyDiamondItem;
    }
	
	public void Setup(Data.CoinProduct coinProduct, int drawOrder) {
		this.coinProduct = coinProduct;
		this.diamondProduct = null;
		
		_Setup();
		
		this.drawOrder = drawOrder;
	}
	
	public void Setup(Data.DiamondProduct diamondProduct, int drawOrder) {
		this.coinProduct = null;
		this.diamondProduct = diamondProduct;
		
		_Setup();
		
		this.drawOrder = drawOrder;
	}
	
	/// <summary>
	/// With neither product set, the card's content is hidden and no labels or button handlers are
	/// set up.
	/// </summary>
	private void _Setup() {
		if(shopMode != ShopMode.NONE) {
			mainJoint_T.gameObject.SetActive(true);
			SetupUIs();
			SetupButton();
		} else {
			mainJoint_T.gameObject.SetActive(false);
		}
	}
	
	private void SetupUIs() {
		if(titleLable == null) {
			titleLable = Label.Create(titleLabelContainer_T)
				.SetColor(nameLabelColor)
					.SetTextAnchor(TextAnchor.MiddleCenter)
					.SetSize(6f);
		}
		
		if(priceLable == null) {
			priceLable = Label.Create(priceLabelContainer_T)
				.SetColor(priceLabelColor)
					.SetTextAnchor(TextAnchor.MiddleCenter)
					.SetSize(5.8f);
		}
		
		// A diamond card shows the store price string and hides the price icon. A coin card shows
		// its diamond price with the icon visible and shifts the label 15 units right to make room
		// for it.
		if(shopMode == ShopMode.DIAMOND) {
			headerSprite.color = new Color((float)30/255, (float)80/255, (float)120/255);
			
			titleLable.SetText(diamondProduct.displayName).Commit();
			priceLable.SetText(diamondProduct.displayPrice).Commit();
			priceLable.localX = 0;
			
			iconSprite.SetSprite(diamondProduct.spriteName);
			
			priceSprite.renderer.enabled = false;
		}
		else if(shopMode == ShopMode.COIN) {
			headerSprite.color = new Color((float)250/255, (float)160/255, (float)000/255);
			
			titleLable.SetText(coinProduct.displayName).Commit();
			priceLable.SetText(coinProduct.diamondPrice.diamondStringFull).Commit();
			priceLable.localX = 15;
			
			iconSprite.SetSprite(coinProduct.spriteName);
			
			priceSprite.renderer.enabled = true;
		}
	}
	
	/// <summary>
	/// Hover and leave swap the background sprite; each Setup assigns the handlers again.
	/// </summary>
	private void SetupButton() {
		backgroundSprite.SetSprite("MallPanelOption");
		onHover = () => {
			backgroundSprite.SetSprite("MallPanelOptionSelected");
		};
		onLeave = () => {
			backgroundSprite.SetSprite("MallPanelOption");
		};
	}
	#endregion
	#region Animation
	/// <summary>
	/// The collider is on while walking in and off while walking out, so a card that is leaving
	/// cannot be tapped; its content eases from x 400 to 0.
	/// </summary>
	public override void OnWalkIn(float offset) {
		boxCollider.enabled = true;
		mainJoint_T.localPosition = new Vector3(Easing.EaseOutCubic(400f, 0f, offset), 0f, 0f);
		base.OnWalkIn(offset);
	}
	
	public override void OnWalkOut(float offset) {
		boxCollider.enabled = false;
		base.OnWalkOut(offset);
	}
	
	/// <summary>
	/// The card's alpha follows the walk progress directly, from 0 when hidden to 1 when fully
	/// shown.
	/// </summary>
	public override void OnWalkInOut(float offset) {
		alpha = offset;
		base.OnWalkInOut(offset);
	}
	#endregion
}
