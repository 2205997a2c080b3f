using UnityEngine;

/// <summary>
/// A fairy's picture in a border coloured by its rank, with an optional rank tag.
/// </summary>
public class FairyIcon : Button {
	public tk2dSprite iconSprite;
	public tk2dSprite borderSprite;
	public tk2dSprite borderTagSprite;

	public static FairyIcon Create(Transform parent) {
		return UIComponentPool.Load<FairyIcon>(PrefabID.FairyIcon_Prefab, parent);
	}

	/// <summary>
	/// Picture at drawOrder, border +1, tag +2. No fairy (id 0) shows the empty picture and the
	/// plain border.
	/// </summary>
	public void Setup(Data.Fairy fairy, int drawOrder, bool showRankTag) {
		iconSprite.SetSprite(fairy.iconSpriteName);
		borderSprite.SetSprite(fairy.iconBorderSpriteName);
		borderTagSprite.SetSprite(fairy.iconBorderTagSpriteName);
		borderTagSprite.gameObject.SetActive(showRankTag);

		iconSprite.SortingOrder = drawOrder;
		borderSprite.SortingOrder = drawOrder + 1;
		borderTagSprite.SortingOrder = drawOrder + 2;
		alpha = 1f;
	}

	public float alpha {
		set {
			var color = new Color(1f, 1f, 1f, value);
			iconSprite.color = color;
			borderSprite.color = color;
			borderTagSprite.color = color;
		}
	}
}
