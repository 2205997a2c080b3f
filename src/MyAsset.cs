/*
 * Shows the user's coin and diamond totals in two right-aligned, bordered labels and offers a buy
 * button for each. Create takes an instance from the pool, and Setup builds the labels and starts
 * the panel hidden through walkInOut = 0. The numbers appear only once Refresh runs. OnWalkInOut
 * then slides and fades the panel as its screen changes.
 */
using UnityEngine;

public class MyAsset : UIComponent {
	public Transform mainJoint_T;

	public Transform coin_LabelJoint_T;
	private Label coin_Label;

	public Transform diamond_LabelJoint_T;
	private Label diamond_Label;

	private Color textColor = Common.HexToColor("#f4ede4");

	public BoxCollider boxCollider;
	public Button buyCoinButton;
	public Button buyDiamondButton;

	public static MyAsset Create(Transform parent) {
		MyAsset myAsset = UIComponentPool.Load<MyAsset>(PrefabID.MyAsset_Prefab, parent);
		myAsset.Setup();
		return myAsset;
	}

	public float width {
		get {return boxCollider.size.x;}
	}

	private void Setup() {
		coin_Label = AddLabel(coin_LabelJoint_T)
			.SetColor(textColor).SetSize(7f).SetDrawOrder(20, DrawLayerIds.DEFAULT).SetTextAnchor(TextAnchor.MiddleRight)
			.SetBorder(true, new Color(0f, 0f, 0f));
		diamond_Label = AddLabel(diamond_LabelJoint_T)
			.SetColor(textColor).SetSize(7f).SetDrawOrder(20, DrawLayerIds.DEFAULT).SetTextAnchor(TextAnchor.MiddleRight)
			.SetBorder(true, new Color(0f, 0f, 0f));
		// At 0 the panel sits 140 units below its rest spot, with its labels and sprites fully
		// transparent.
		walkInOut = 0f;
	}

	public void Refresh () {
		coin_Label.SetText(Game.runtimeData.user.gameCoin.coinString).Commit();
		diamond_Label.SetText(Game.runtimeData.user.gameDiamond.diamondString).Commit();
	}

	public override void OnWalkInOut (float offset) {
		base.OnWalkInOut (offset);
		walkInOut = offset;
	}

	public float walkInOut {
		set {
			// The offset runs from 0, hidden, to 1, shown; at 0.5 the joint sits at y -70 and
			// every alpha is 0.5.
			mainJoint_T.localPosition = new Vector3(0f, Mathf.Lerp(-140f, 0f, value), 0f);
			coin_Label.SetColor(new Color(textColor.r, textColor.g, textColor.b, value)).Commit();
			diamond_Label.SetColor(new Color(textColor.r, textColor.g, textColor.b, value)).Commit();
			spritesAlpha = value;
		}
	}

	/// <summary>
	/// Each purchase is started with an empty completion callback, and this override does not call
	/// the base tap handler.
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
