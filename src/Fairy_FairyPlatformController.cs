/*
 * Shows one 3D fairy model on a joint the player can spin by dragging. Refresh swaps the model
 * only when the fairy id changes: the old model shrinks out over 0.15 seconds while the new one
 * grows in over 0.25 seconds. currentId and fairyModelController together record what is on show,
 * and passing null clears both.
 */
using UnityEngine;

public class Fairy_FairyPlatformController : UIComponent
{
	public Transform manualRotationJoint_T;
	private FairyModelController fairyModelController;
	/// <summary>
	/// -1 marks that no fairy is shown.
	/// </summary>
	private int currentId = -1;

	public Fairy_FairyPlatformController()
	{}

	public void Refresh(Data.Fairy fairyData)
	{
		if (fairyData == null)
		{
			currentId = -1;
			RemoveCurrent(() => {});
		}
		else
		{
			// Prevent reshow

			if (currentId == fairyData.fairyId)
			{
				return;
			}

			// Refresh

			currentId = fairyData.fairyId;
			// RemoveCurrent runs this callback straight away, so the new model grows in while the
			// old one is still shrinking.
			RemoveCurrent(() => {
				fairyModelController = Common.InstantiateAt<FairyModelController>(fairyData.modelPrefab, manualRotationJoint_T);
				fairyModelController.Setup(fairyData.fairyId);
				fairyModelController.transform.localScale = new Vector3(0f, 0f, 0f);
				Common.iTweenChange(fairyModelController.gameObject, 0.25f,
					(float offset) => {
						var scale = Easing.EaseInCubic(0f, 1f, offset);
						fairyModelController.transform.localScale = new Vector3(scale, scale, scale);
					},
					null
				);
			});
		}
	}

	private void RemoveCurrent(System.Action onComplete)
	{
		if (fairyModelController == null)
		{
			onComplete();
		}
		else
		{
			var _currentModel = fairyModelController.gameObject;
			// Cleared before the shrink tween starts, so a later call sees no current model and
			// leaves this object to its own destroy callback.
			fairyModelController = null;
			iTween.Stop(_currentModel);
			Common.iTweenChange(_currentModel, 0.15f,
				(float offset) => {
					var scale = Easing.EaseOutCubic(1f, 0f, offset);
					_currentModel.transform.localScale = new Vector3(scale, scale, scale);
				},
				() => {
					DestroyObject(_currentModel);
				}
			);
			onComplete();
		}
	}

	public void OnDrag(float x)
	{
		// The drag value maps to a full turn about Y, so x = 0.25 gives -90 degrees.
		manualRotationJoint_T.localEulerAngles = new Vector3(0f, x * -360f, 0f);
	}
}
