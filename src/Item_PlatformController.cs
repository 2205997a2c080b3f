using UnityEngine;

/// <summary>
/// Shows the selected item's model, as the characters hold it, and turns it by drag.
/// </summary>
public class Item_PlatformController : UIComponent
{
	public Transform manualRotationJoint_T;
	private GameObject itemModel;
	private GameObject currentPrefab;

	private Vector3 objectScale = new Vector3(200, 200, 200);

	/// <summary>
	/// The model stands right of the info panel, in the middle of the view's free part.
	/// </summary>
	public void Setup(Item_View view)
	{
		transform.localPosition = new Vector3(view.canvasWidth * 0.7f, view.canvasHeight * 0.5f, 0);
	}

	/// <summary>
	/// A new level, or a reforge with the same model, keeps the model shown.
	/// </summary>
	public void Refresh(Data.ItemData itemData)
	{
		if (itemData.holdingItemPrefab == currentPrefab) {
			return;
		}
		currentPrefab = itemData.holdingItemPrefab;
		if (itemModel != null) {
			DestroyObject(itemModel);
		}
		itemModel = Common.InstantiateAt(currentPrefab, manualRotationJoint_T);
		itemModel.transform.localScale = objectScale;
	}

	public override void OnWalkInOut(float offset)
	{
		manualRotationJoint_T.localScale = new Vector3(offset, offset, offset);
		base.OnWalkInOut(offset);
	}

	/// <summary>
	/// Absolute yaw, as on the character platforms: x = 0.1 turns the model to -40 degrees.
	/// </summary>
	public void OnDrag(float x)
	{
		manualRotationJoint_T.localEulerAngles = new Vector3(0, x * -400f, 0);
	}
}
