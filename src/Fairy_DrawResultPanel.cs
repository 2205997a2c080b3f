/*
 * Shows the outcome of a fairy draw. The panel holds the fairy's icon, a title with its rank, a
 * line with its name and the quantity, and its detail text over a background mask. Setup sizes the
 * mask to 110% of the canvas in each direction and fills in the content. The walkInOut setter
 * scales the panel from 0 to 1 with an ease-out-back curve while fading every part. That setter
 * uses the icon that Setup creates, so Setup must come first.
 */
using UnityEngine;

public class Fairy_DrawResultPanel : Button {
	private Data.Fairy fairyData;

	public Transform mainJoint_T;
	public tk2dSlicedSprite maskBackgroundSprite;

	public Transform fairyIconContainer_T;
	private FairyIcon faiyIcon;

	public Transform titleLabelJoint_T;
	private Label _titleLabel;
	private Label titleLabel {
		get {
			if (_titleLabel == null) {
				_titleLabel = AddLabel(titleLabelJoint_T).SetDrawOrder(120, DrawLayerIds.DEFAULT).SetTextAnchor(TextAnchor.LowerCenter).SetColor(subColor).SetSize(8.5f);
			}
			return _titleLabel;
		}
	}

	public Transform resultLabelJoint_T;
	private Label _resultLabel;
	private Label resultLabel {
		get {
			if (_resultLabel == null) {
				_resultLabel = AddLabel(resultLabelJoint_T).SetDrawOrder(120, DrawLayerIds.DEFAULT).SetTextAnchor(TextAnchor.MiddleCenter).SetColor(mainLabelColor).SetSize(7.5f);
			}
			return _resultLabel;
		}
	}

	public Transform descriptionLabelJoint_T;
	private Label _descriptionLabel;
	private Label descriptionLabel {
		get {
			if (_descriptionLabel == null) {
				_descriptionLabel = AddLabel(descriptionLabelJoint_T).SetDrawOrder(120, DrawLayerIds.DEFAULT).SetTextAnchor(TextAnchor.UpperLeft).SetColor(subColor).SetSize(6).SetWordWarp(260);
			}
			return _descriptionLabel;
		}
	}

	private Color mainLabelColor = Common.HexToColor("#645645");
	private Color subColor = Common.HexToColor ("#837058");

	public void Setup (Data.Fairy fairyData, int quantity) {
		this.fairyData = fairyData;

		// The mask is 10% larger than the canvas in both dimensions, so its edges stay outside the
		// visible area.
		maskBackgroundSprite.dimensions = new Vector2(canvasWidth * 1.1f, canvasHeight * 1.1f);
		faiyIcon = FairyIcon.Create (fairyIconContainer_T);
		faiyIcon.Setup(fairyData, 120, false);
		// The icon is made penetrable so that taps reach the panel, which is itself a Button.
		faiyIcon.isPenetrable = true;
		titleLabel.SetText ("@dialog.fairy.result.title#@rank#" + fairyData.rankName + "#").Commit ();
		resultLabel.SetText ("@dialog.fairy.result.description#@fairyName#" + fairyData.name + "#@quantity#" + Common.NumberText (quantity) + "#").Commit ();
		descriptionLabel.SetText (fairyData.detailText).Commit ();

		walkInOut = 0.0f;
	}

	public override void OnWalkInOut (float offset) {
		base.OnWalkInOut(offset);
		walkInOut = offset;
	}

	public float walkInOut {
		set {
			// The same eased ratio is used on all three axes, so the panel grows uniformly from a
			// point to full size.
			var scaleRatio = Easing.EaseOutBack(0, 1, value);
			mainJoint_T.localScale = new Vector3(scaleRatio, scaleRatio, scaleRatio);
			titleLabel.SetColor (new Color (subColor.r, subColor.g, subColor.b, value)).Commit ();
			resultLabel.SetColor (new Color (mainLabelColor.r, mainLabelColor.g, mainLabelColor.b, value)).Commit ();
			descriptionLabel.SetColor (new Color (subColor.r, subColor.g, subColor.b, value)).Commit ();
			faiyIcon.alpha = value;
			spritesAlpha = value;
		}
	}
}
