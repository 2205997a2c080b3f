/*
 * A tappable purchase option that shows a preset's title icon, main icon, price icon, name and
 * price. The walkInOut setter tips the option in around its X axis, from -85 degrees to 0 with an
 * ease-out-back curve. At the same time it fades the labels and sprites in with the same value.
 */
using UnityEngine;
public class Fairy_BuyEggPanelOption : Button {
	public Transform mainJoint_T;
	public tk2dSprite titleIconSprite;
	public tk2dSprite mainIconSprite;
	public tk2dSprite priceIconSprite;

	public Transform nameLabelJoint_T;
	private Label _nameLabel;
	private Label nameLabel {
		get {
			if (_nameLabel == null) {
				// Labels are created on first use, so Setup or walkInOut can safely be the first
				// caller.
				_nameLabel = AddLabel(nameLabelJoint_T).SetDrawOrder(30, DrawLayerIds.DEFAULT).SetTextAnchor(TextAnchor.MiddleCenter).SetColor(nameLabelColor).SetSize(6);
			}
			return _nameLabel;
		}
	}

	public Transform priceLabelJoint_T;
	private Label _priceLabel;
	private Label priceLabel {
		get {
			if (_priceLabel == null) {
				_priceLabel = AddLabel(priceLabelJoint_T).SetDrawOrder(30, DrawLayerIds.DEFAULT).SetTextAnchor(TextAnchor.MiddleRight).SetColor(priceLabelColor).SetSize(6.2f);
			}
			return _priceLabel;
		}
	}

	private Color nameLabelColor = Common.HexToColor("#ffffff");
	private Color priceLabelColor = Common.HexToColor ("#645645");

	public void Setup (Fairy_BuyEggPanel.Preset preset) {
		this.titleIconSprite.SetSprite (preset.titleIconSpriteName);
		this.mainIconSprite.SetSprite (preset.mainIconSpriteName);
		this.priceIconSprite.SetSprite (preset.priceIconSpriteName);
		this.nameLabel.SetText (preset.title).Commit ();
		this.priceLabel.SetText (preset.priceText).Commit ();

		walkInOut = 0.0f;
	}

	public override void OnWalkInOut (float offset) {
		base.OnWalkInOut(offset);
		walkInOut = offset;
	}

	public float walkInOut {
		set {
			// Easing.EaseOutBack runs from -85 degrees at value 0 to upright at value 1.
			mainJoint_T.localEulerAngles = new Vector3(Easing.EaseOutBack(-85, 0, value), 0, 0);
			nameLabel.SetColor(new Color(nameLabelColor.r, nameLabelColor.g, nameLabelColor.b, value)).Commit();
			priceLabel.SetColor(new Color(priceLabelColor.r, priceLabelColor.g, priceLabelColor.b, value)).Commit();
			spritesAlpha = value;
		}
	}
}
