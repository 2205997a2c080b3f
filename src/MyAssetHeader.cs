/*
 * Header bar that shows the user's coins, diamonds, fairy eggs and quality eggs, with buy buttons
 * only for coins and diamonds. Create takes an instance from the pool, and Setup builds four
 * right-aligned, bordered labels. Setup then hides the bar through walkInOut = 0 and fills the
 * labels straight away with Refresh, so the header shows current numbers as soon as it appears.
 * OnWalkInOut slides the bar into place and fades its text and sprites together.
 */
using UnityEngine;

public class MyAssetHeader : UIComponent {
	public Transform mainJoint_T;

	public Transform coin_LabelJoint_T;
	private Label coin_Label;

	public Transform diamond_LabelJoint_T;
	private Label diamond_Label;

	public Transform egg_LabelJoint_T;
	private Label egg_Label;

	public Transform qualityEgg_LabelJoint_T;
	private Label qualityEgg_Label;

	private Color textColor = Common.HexToColor("#f4ede4");

	public Button buyCoinButton;
	public Button buyDiamondButton;

	public BoxCollider boxCollider;

	public static MyAssetHeader Create(Transform parent) {
		MyAssetHeader myAssetHeader = UIComponentPool.Load<MyAssetHeader>(PrefabID.MyAssetHeader_Prefab, parent);
		myAssetHeader.Setup();
		return myAssetHeader;
	}

	public float width {
		get {return boxCollider.size.x;}
	}

	private void Setup() {
		// Coin and diamond text is slightly smaller, at 6.5, than the egg counts at 7.
		coin_Label = AddLabel(coin_LabelJoint_T)
			.SetColor(textColor).SetSize(6.5f).SetDrawOrder(20, DrawLayerIds.DEFAULT).SetTextAnchor(TextAnchor.MiddleRight)
			.SetBorder(true, new Color(0f, 0f, 0f));
		diamond_Label = AddLabel(diamond_LabelJoint_T)
			.SetColor(textColor).SetSize(6.5f).SetDrawOrder(20, DrawLayerIds.DEFAULT).SetTextAnchor(TextAnchor.MiddleRight)
			.SetBorder(true, new Color(0f, 0f, 0f));
		egg_Label = AddLabel(egg_LabelJoint_T)
			.SetColor(textColor).SetSize(7f).SetDrawOrder(20, DrawLayerIds.DEFAULT).SetTextAnchor(TextAnchor.MiddleRight)
			.SetBorder(true, new Color(0f, 0f, 0f));
		qualityEgg_Label = AddLabel(qualityEgg_LabelJoint_T)
			.SetColor(textColor).SetSize(7f).SetDrawOrder(20, DrawLayerIds.DEFAULT).SetTextAnchor(TextAnchor.MiddleRight)
			.SetBorder(true, new Color(0f, 0f, 0f));
		
		walkInOut = 0f;
		Refresh();
	}

	public void Refresh () {
		coin_Label.SetText(Game.runtimeData.user.gameCoin.coinString).Commit();
		diamond_Label.SetText(Game.runtimeData.user.gameDiamond.diamondString).Commit();
		// Egg counts are plain numbers formatted by Common.NumberText, while coins and diamonds
		// use the display strings from their own objects.
		egg_Label.SetText(Common.NumberText(Game.runtimeData.user.fairyEggs)).Commit();
		qualityEgg_Label.SetText(Common.NumberText(Game.runtimeData.user.qualityEggs)).Commit();
	}

	public override void OnWalkInOut (float offset) {
		base.OnWalkInOut (offset);
		walkInOut = offset;
	}

	public float walkInOut {
		set {
			// At 0 the joint is raised by the collider's full height, above its rest spot; e.g.
			// height 40 and value 0.25 give y 30, and it reaches 0 at value 1.
			mainJoint_T.localPosition = new Vector3(0f, Mathf.Lerp(boxCollider.size.y, 0f, value), 0f);
			coin_Label.SetColor(new Color(textColor.r, textColor.g, textColor.b, value)).Commit();
			diamond_Label.SetColor(new Color(textColor.r, textColor.g, textColor.b, value)).Commit();
			egg_Label.SetColor(new Color(textColor.r, textColor.g, textColor.b, value)).Commit();
			qualityEgg_Label.SetColor(new Color(textColor.r, textColor.g, textColor.b, value)).Commit();
			spritesAlpha = value;
		}
	}

	/// <summary>
	/// Egg labels have no buy button; only coin and diamond taps start a purchase, each with an
	/// empty completion callback.
	/// </summary>
	public override void OnButtonTap(Button button) {
		if (button == buyCoinButton) {
			BuyAssetController.BuyCoin(() => {});
		}
		if (button == buyDiamondButton) {
			BuyAssetController.BuyDiamond(() => {});
		}
	}

	private void OnUserInfoUpdateBC() {
		Refresh();
	}
}
