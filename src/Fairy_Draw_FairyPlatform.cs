using System;
using UnityEngine;

/// <summary>
/// One egg on the draw screen. A tap on it draws from that egg type; the draw animation shakes it,
/// opens it on the drawn fairy's picture, and then stands the egg back up for the next draw.
/// </summary>
public class Fairy_Draw_FairyPlatform : Button
{
	public Transform mainJoint_T;
	public tk2dSprite eggSprite;

	private string eggSpriteName;
	private float size = 200f;

	public void Setup(int eggTypeId)
	{
		eggSpriteName = eggTypeId == 0 ? "ShopEgg" : "ShopQualityEgg";
		eggSprite.SetSprite(eggSpriteName);
		boxCollider.size = new Vector3(size, size, 0);
	}

	/// <summary>
	/// A selected egg stands up fully lit; an unselected one sinks 60 and fades to a third.
	/// </summary>
	public void SetSelected(bool isSelected)
	{
		float fromY = mainJoint_T.localPosition.y;
		float toY = isSelected ? 0f : -60f;
		Color fromColor = eggSprite.color;
		Color toColor = new Color(1, 1, 1, isSelected ? 1f : 0.3f);
		Common.iTweenChange(gameObject, 0.2f, (float offset) => {
			mainJoint_T.localPosition = new Vector3(0, Easing.EaseOutCubic(fromY, toY, offset), 0);
			eggSprite.color = Color.Lerp(fromColor, toColor, offset);
		});
	}

	public void PlayClickEffect()
	{
		Common.iTweenChange(mainJoint_T.gameObject, 0.2f, (float offset) => {
			float scale = Easing.EaseOutBack(0.8f, 1f, offset);
			mainJoint_T.localScale = new Vector3(scale, scale, scale);
		});
	}

	/// <summary>
	/// Shakes harder for a second, then onHatched as the egg turns into the fairy's picture and
	/// grows while fading, then onComplete; the egg is restored afterwards.
	/// </summary>
	public void PlayDrawAnimation(int fairyId, Action onComplete, Action onHatched)
	{
		Common.iTweenChange(mainJoint_T.gameObject, 1f, (float offset) => {
			mainJoint_T.localEulerAngles = new Vector3(0, 0, (float)Math.Sin(offset * Math.PI * 10) * 15 * offset);
		}, () => {
			mainJoint_T.localEulerAngles = Vector3.zero;
			eggSprite.SetSprite(new Data.Fairy(fairyId).iconSpriteName);
			onHatched();
			Common.iTweenChange(mainJoint_T.gameObject, 0.3f, (float offset) => {
				float scale = Mathf.Lerp(1f, 1.5f, offset);
				mainJoint_T.localScale = new Vector3(scale, scale, scale);
				eggSprite.color = new Color(1, 1, 1, 1 - offset);
			}, () => {
				eggSprite.SetSprite(eggSpriteName);
				mainJoint_T.localScale = Vector3.one;
				eggSprite.color = Color.white;
				onComplete();
			});
		});
	}
}
