using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A character model put together from an outfit: the upper and lower part models and the
/// accessories placed on them, moved by one animator. Menus use the normal controller, races the
/// in-game one.
/// </summary>
public class CharacterObject : iMono {
	/// <summary>
	/// Joints of the lower part model; the held item hangs from itemContainer.
	/// </summary>
	[System.Serializable]
	public class LowerPart {
		public Transform itemContainer;
	}

	public Animator animator;
	public RuntimeAnimatorController normalController;
	public RuntimeAnimatorController inGameController;
	[HideInInspector] public LowerPart characterLower = new LowerPart();
	public readonly HashIDs hashIds = new HashIDs();

	private List<GameObject> models = new List<GameObject>();
	private Renderer[] renderers = new Renderer[0];

	/// <summary>
	/// Replaces the models of any earlier outfit. An accessory goes where its decoration map says
	/// for the part it sits on (the lower part for back and tail ones), or is left off where that
	/// part cannot wear it.
	/// </summary>
	public void Setup(Data.OutlookSet outlookSet, AnimationType animationType) {
		models.ForEach(model => DestroyObject(model));
		models.Clear();
		CharacterId characterId = outlookSet.characterId;
		GameObject upper = LoadPart(outlookSet.upper, characterId, transform);
		GameObject lower = LoadPart(outlookSet.lower, characterId, transform);
		characterLower.itemContainer = FindJoint(lower, "ItemContainer");
		foreach (OutlookData.PartsData accessorie in outlookSet.accessories) {
			bool onLower = accessorie.outlookSection == OutlookSection.LOWER;
			OutlookData.PartsData part = onLower ? outlookSet.lower : outlookSet.upper;
			OutlookData.DecrorationMapDetail detail = null;
			if (part != null) {
				accessorie.decrorationMapDetailDict.TryGetValue(part.id, out detail);
			}
			if (detail != null && !detail.canWear) {
				continue;
			}
			GameObject model = LoadPart(accessorie, characterId, detail == null ? transform : FindJoint(onLower ? lower : upper, detail.parentObjectName));
			if (model != null && detail != null) {
				model.transform.localPosition = detail.relativePosition;
				model.transform.localScale = detail.relativeScale;
				model.transform.localEulerAngles = detail.relativeRotation;
			}
		}
		renderers = GetComponentsInChildren<Renderer>(true);
		animator.runtimeAnimatorController = animationType == AnimationType.IN_GAME ? inGameController : normalController;
	}

	private GameObject LoadPart(OutlookData.PartsData part, CharacterId characterId, Transform parent) {
		if (part == null || string.IsNullOrEmpty(part.GetModelPrefabPath(characterId))) {
			return null;
		}
		GameObject prefab = Resources.Load(part.GetModelPrefabPath(characterId)) as GameObject;
		if (prefab == null) {
			return null;
		}
		GameObject model = prefab.InstantiateAt(parent);
		models.Add(model);
		return model;
	}

	/// <summary>
	/// The named joint inside the model, else the model itself, else this object.
	/// </summary>
	private Transform FindJoint(GameObject model, string jointName) {
		if (model == null) {
			return transform;
		}
		foreach (Transform joint in model.GetComponentsInChildren<Transform>(true)) {
			if (joint.name == jointName) {
				return joint;
			}
		}
		return model.transform;
	}

	public void PlayAnimation(int stateHash) {
		animator.Play(stateHash);
	}

	public void PlayFireItemAnimation(Data.PlayerItemData itemData) {
		animator.Play("FireItem");
	}

	/// <summary>
	/// Sets the rim light colour of every part; black turns it off.
	/// </summary>
	public void SetRim(Color color) {
		foreach (Renderer partRenderer in renderers) {
			partRenderer.material.SetColor("_RimColor", color);
		}
	}
}
