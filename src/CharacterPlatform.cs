/*
 * A selectable stand that shows a character model and an optional fairy model. Create loads the
 * platform prefab and a CharacterObject under innerJoint_T; either Setup overload then dresses the
 * model and scales it by the character's interfaceScale preset, and SetupFairy swaps the fairy
 * under fairyJoint_T.
 */
using UnityEngine;

public class CharacterPlatform : Button  {

	public		Transform			verticalJoint_T;
	public		Transform			horizontalJoint_T;
	public		Transform			innerJoint_T;
	public		Transform 			fairyJoint_T;

	CharacterObject					characterObject;
	FairyModelController			fairyModelController;


	public static CharacterPlatform Create(Transform parent){

		CharacterPlatform _cp =  PrefabLoader.Load<CharacterPlatform> (PrefabID.CharacterPlatform_Prefab, parent);
		
		
		// Loads a model only when the prefab has none, so Setup always has one to dress.
		if (_cp.characterObject == null) {
			_cp.characterObject = PrefabLoader.Load<CharacterObject>(PrefabID.CharacterObject_Prefab, _cp.innerJoint_T);
		}


		return _cp;
	}



	public void Setup(Data.Character character){
		characterObject.Setup (character.outlookSet, AnimationType.NORMAL);

		float _interfaceScale    = RSProductionData.Get().characterSettingPresetDict[character.characterId].interfaceScale;

		characterObject.transform.localScale = new Vector3(_interfaceScale,_interfaceScale,_interfaceScale);
	}

	/// <summary>
	/// Destroys any previous fairy first, so an id of 0 or less leaves the platform with no fairy.
	/// </summary>
	public void SetupFairy(int fairyId){
		
		
		Data.Fairy _fairy = new Data.Fairy (fairyId);
		
		if (fairyModelController != null) {
			DestroyObject(fairyModelController.gameObject);
		}
		
		if(_fairy.fairyId > 0){
			
			fairyModelController = _fairy.modelPrefab.InstantiateAt<FairyModelController> (fairyJoint_T);
			fairyModelController.Setup (_fairy.fairyId);
			
		}
	}



	public void Setup(Data.OutlookSet outlookSet){


		characterObject.Setup(outlookSet, AnimationType.NORMAL);
	
		float _interfaceScale    = RSProductionData.Get().characterSettingPresetDict[outlookSet.characterId].interfaceScale;
			
		characterObject.transform.localScale = new Vector3(_interfaceScale,_interfaceScale,_interfaceScale);
	}

}
