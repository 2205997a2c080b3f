/*
 * Computes the bonus numbers CharacterData adds to or multiplies into its stats. GetStateBouns
 * dispatches on the bonus type to one private helper; each helper starts from a base (an extraStat
 * field, 0 or 1), then adds the value1 of each learnt talent and of certain equipped fairies, some
 * only under a rank or action-state condition. The helpers read the player's talents, action
 * state, physics rank and characterData, so results change during the race and are recomputed on
 * every call.
 */
using UnityEngine;

public class StatBounsManager {

	public enum Type
	{
		CAST_BOUNS_POWER,
		DEFENSE_BOUNS_ENDURANCE,
		
		
		CHARACTER_BOUNS_STARTSPEED,
		CHARACTER_BOUNS_MAXSPEED,
		CHARACTER_BOUNS_ACCELERATION,
		CHARACTER_BOUNS_POWER,
		CHARACTER_BOUNS_ENDURANCE,

		CHARACTER_BOUNS_TRAP_IMMUNITY,
		CHARACTER_BOUNS_JUMP_FORCE,

		MP_FROM_COINS,
	}

	/// <summary>
	/// All ten Type values have a case; the final 0 is reached only for a number cast to Type
	/// outside the enum. Only the cast and defense helpers read userItemData, which is why
	/// CharacterData passes null.
	/// </summary>
	public static float GetStateBouns(Type type, Data.Player player, Data.UserItemData userItemData){
		
		switch (type) {

		case Type.CHARACTER_BOUNS_STARTSPEED: 		return 	GetStateBouns_CharStartSpeed(player);
		case Type.CHARACTER_BOUNS_MAXSPEED: 		return 	GetStateBouns_CharMaxSpeed(player);

		case Type.CHARACTER_BOUNS_ACCELERATION: 	return 	GetStateBouns_CharAcceleration(player);

		case Type.CHARACTER_BOUNS_POWER: 			return 	GetStateBouns_CharPower(player);
		case Type.CHARACTER_BOUNS_ENDURANCE: 		return 	GetStateBouns_CharEndurance(player);

		case Type.CAST_BOUNS_POWER: 				return 	GetCastBouns_Power(player, userItemData);
		case Type.DEFENSE_BOUNS_ENDURANCE: 			return 	GetDefenseBouns_Endurance(player, userItemData);

		case Type.MP_FROM_COINS: 					return 	GetStatBouns_MpFromCoins(player);

		case Type.CHARACTER_BOUNS_TRAP_IMMUNITY: 	return 	GetStateBouns_TrapImmunity(player);

		case Type.CHARACTER_BOUNS_JUMP_FORCE: 		return 	GetStateBouns_JumpForce(player);

		}

		return 0;

	}


	/// <summary>
	/// A multiplier rather than an addend: it starts at 1, so with talent 10 at 0.2 and no other
	/// term a gem yields 1.2 MP in AddMp. Talent 18 counts only in FREEFALL, JUMP or JUMP2.
	/// </summary>
	static float GetStatBouns_MpFromCoins(Data.Player player){
		
		float _stateBouns = 1;
		
		if(player.userTalentManager.talentDataDict[10].isLearnt){

			_stateBouns += player.userTalentManager.talentDataDict[10].currentLevelSetting.value1;
		}
		
		if(player.userTalentManager.talentDataDict[18].isLearnt){
			if(player.playerControl.currentActionManagerType == ActionManager.Type.FREEFALL ||
			   player.playerControl.currentActionManagerType == ActionManager.Type.JUMP ||
			   player.playerControl.currentActionManagerType == ActionManager.Type.JUMP2){

				_stateBouns += player.userTalentManager.talentDataDict[18].currentLevelSetting.value1;
			}
		}

		
		if (player.currentFairyId == 19) {
			
			_stateBouns += player.currentFairy.value1;
		}
		
		return _stateBouns;
	}

	
	/// <summary>
	/// Talent 9 applies only to Bomb and ManEatingFlower items; other item types, or the talent
	/// unlearnt, give 0. userItemData is read only when the talent is learnt.
	/// </summary>
	static float GetCastBouns_Power(Data.Player player, Data.UserItemData userItemData){
		
		
		float _stateBouns = 0;
		
		
		if(player.userTalentManager.talentDataDict[9].isLearnt){
			
			switch (userItemData.type) {

			case ItemType.Bomb:
			case ItemType.ManEatingFlower:
					_stateBouns += player.userTalentManager.talentDataDict[9].currentLevelSetting.value1;
					break;
				}
		}
		
		
		return _stateBouns;
	}


	/// <summary>
	/// Same item-type rule as the power bonus, driven by talent 22.
	/// </summary>
	static float GetDefenseBouns_Endurance(Data.Player player, Data.UserItemData userItemData){


		float _stateBouns = 0;
		
		
		if(player.userTalentManager.talentDataDict[22].isLearnt){
			
			switch (userItemData.type) {
			case ItemType.Bomb:
			case ItemType.ManEatingFlower:
				
				_stateBouns += player.userTalentManager.talentDataDict[22].currentLevelSetting.value1;
				break;

			}
		}
		
				
		return _stateBouns;
	}

	/// <summary>
	/// Has no terms, so the trap immunity time stays at its 1.5 base.
	/// </summary>
	static float GetStateBouns_TrapImmunity(Data.Player player){
		
		float _stateBouns = 0;
		
		return _stateBouns;
	}

	/// <summary>
	/// Starts from extraStat.startingSpeed so in-race additions stack with talent 23.
	/// </summary>
	static float GetStateBouns_CharStartSpeed(Data.Player player){
		
		float _stateBouns = player.characterData.extraStat.startingSpeed;


		if(player.userTalentManager.talentDataDict[23].isLearnt){
			_stateBouns += player.userTalentManager.talentDataDict[23].currentLevelSetting.value1;
		}
		
		return _stateBouns;
	}	
	
	/// <summary>
	/// Talent 19 counts only while physicsControl reports the player ranked last; fairies 1 and 5
	/// add their value1. Talent 25 and fairy 5 also appear in the acceleration bonus, so either
	/// raises both stats.
	/// </summary>
	static float GetStateBouns_CharMaxSpeed(Data.Player player){
		
		float _stateBouns = player.characterData.extraStat.maxSpeed;


		if(player.userTalentManager.talentDataDict[16].isLearnt){
			_stateBouns += player.userTalentManager.talentDataDict[16].currentLevelSetting.value1;
		}

		if(player.userTalentManager.talentDataDict[19].isLearnt){
			if (player.playerControl.physicsControl.isRankLast) {
				_stateBouns += player.userTalentManager.talentDataDict[19].currentLevelSetting.value1;
			}
		}

		if(player.userTalentManager.talentDataDict[25].isLearnt){
			
			_stateBouns += player.userTalentManager.talentDataDict[25].currentLevelSetting.value1;
		}


		switch (player.currentFairyId) {
		case 1:
		case 5:

			_stateBouns += player.currentFairy.value1;
			break;
		}
		
		return _stateBouns;
	}

	/// <summary>
	/// Talent 27 depends on isMpHalf, so acceleration rises once MP reaches half of maxMp and drops
	/// back after ReleaseMp.
	/// </summary>
	static float GetStateBouns_CharAcceleration(Data.Player player){
		
		float _stateBouns = player.characterData.extraStat.acceleration;
		
		if(player.userTalentManager.talentDataDict[17].isLearnt){
			_stateBouns += player.userTalentManager.talentDataDict[17].currentLevelSetting.value1;
		}

		if(player.userTalentManager.talentDataDict[25].isLearnt){
			
			_stateBouns += player.userTalentManager.talentDataDict[25].currentLevelSetting.value1;
		}

		if(player.userTalentManager.talentDataDict[27].isLearnt){
			
			if (player.characterData.isMpHalf) {
				_stateBouns += player.userTalentManager.talentDataDict[27].currentLevelSetting.value1;
			}
		}
		
		
		switch (player.currentFairyId) {
		case 2:
		case 5:
			
			_stateBouns += player.currentFairy.value1;
			break;
		}
		
		return _stateBouns;
	}			
	
	/// <summary>
	/// Talent 5 counts only when ranked first and talent 20 only in FREEFALL, JUMP or JUMP2; talent
	/// 11 and fairy 6 also feed the power bonus.
	/// </summary>
	static float GetStateBouns_CharEndurance(Data.Player player){
		
		float _stateBouns = player.characterData.extraStat.endurance;

		if(player.userTalentManager.talentDataDict[3].isLearnt){
			_stateBouns += player.userTalentManager.talentDataDict[3].currentLevelSetting.value1;
		}
		
		if(player.userTalentManager.talentDataDict[5].isLearnt){
			
			if (player.playerControl.physicsControl.isRankFirst) {
				_stateBouns += player.userTalentManager.talentDataDict[5].currentLevelSetting.value1;
			}
		}

		if(player.userTalentManager.talentDataDict[11].isLearnt){

			_stateBouns += player.userTalentManager.talentDataDict[11].currentLevelSetting.value1;
		}

		if(player.userTalentManager.talentDataDict[20].isLearnt){
			if(player.playerControl.currentActionManagerType == ActionManager.Type.FREEFALL ||
			   player.playerControl.currentActionManagerType == ActionManager.Type.JUMP ||
			   player.playerControl.currentActionManagerType == ActionManager.Type.JUMP2){
				
				_stateBouns += player.userTalentManager.talentDataDict[20].currentLevelSetting.value1;
			}
		}
		
		
		switch (player.currentFairyId) {
		case 4:
		case 6:
			
			_stateBouns += player.currentFairy.value1;
			break;
		}
		
		
		return _stateBouns;
	}				
	
	/// <summary>
	/// Talent 6 needs FREEFALL, JUMP or JUMP2 and talent 13 needs isMpHalf; fairies 3 and 6 add
	/// their value1.
	/// </summary>
	static float GetStateBouns_CharPower(Data.Player player){
		
		float _stateBouns = player.characterData.extraStat.power;

		if(player.userTalentManager.talentDataDict[2].isLearnt){
			_stateBouns += player.userTalentManager.talentDataDict[2].currentLevelSetting.value1;
		}

		if(player.userTalentManager.talentDataDict[6].isLearnt){
			if(player.playerControl.currentActionManagerType == ActionManager.Type.FREEFALL ||
			   player.playerControl.currentActionManagerType == ActionManager.Type.JUMP ||
			   player.playerControl.currentActionManagerType == ActionManager.Type.JUMP2){

				_stateBouns += player.userTalentManager.talentDataDict[6].currentLevelSetting.value1;
			}
		}

		if(player.userTalentManager.talentDataDict[11].isLearnt){
			
			_stateBouns += player.userTalentManager.talentDataDict[11].currentLevelSetting.value1;
		}

		if(player.userTalentManager.talentDataDict[13].isLearnt){
			
			if (player.characterData.isMpHalf) {
				_stateBouns += player.userTalentManager.talentDataDict[13].currentLevelSetting.value1;
			}
		}
		
		switch (player.currentFairyId) {
		case 3:
		case 6:
			
			_stateBouns += player.currentFairy.value1;
			break;
		}
		
		
		return _stateBouns;
	}	

	/// <summary>
	/// Returned as a fraction that CharacterData applies as 1 + bonus to both jump forces; only
	/// talent 15 contributes.
	/// </summary>
	static float GetStateBouns_JumpForce(Data.Player player){
		
		float _stateBouns = 0;

		if(player.userTalentManager.talentDataDict[15].isLearnt){
			
			_stateBouns += player.userTalentManager.talentDataDict[15].currentLevelSetting.value1;
		}
 
		return _stateBouns;
	}

}
