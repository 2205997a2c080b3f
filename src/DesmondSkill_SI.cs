/*
 * Runs a skill that gives the firing player an item and, when the target found through param1
 * holds an item, shows a hit effect on that target and swaps its current item for a new one
 * flagged the same way. Every path ends by destroying the skill object, so each instance fires
 * once. Failed parsing or lookup falls back to GetItemFail, which shows the active effect with no
 * item.
 */
using UnityEngine;

public class DesmondSkill_SI : GameplaySkillBase {

	float yOffset = 0;

	public override void _OnFire(){

		// The height is set before any parsing so GetItemFail can use it too; a character not
		// listed here keeps the field's 0.
		switch(owner.currentCharacter.characterId){
			case CharacterId.DESMOND: yOffset = 3.5f; break;
			case CharacterId.LIZ: yOffset = 3.5f; break;
			case CharacterId.KAPU: yOffset = 3f; break;
			case CharacterId.PAGO: yOffset = 4f; break;
		}

		int searchKey = -1;
		int itemId = -1;
		// param1 is read as the target's search key and param2 as the item id; both must parse or
		// no item changes hands.
		if(int.TryParse(playerSkillData.param1,out searchKey) && int.TryParse(playerSkillData.param2,out itemId)){
			owner.playerControl.PlayAudio(SfxIds.SKILL_DESMOND_ACTIVE);
			Data.Player toPlayer = match.GetPlayerBySearchKey(searchKey);
			if(toPlayer != null && RSProductionData.Get().itemPresetDict.ContainsKey(itemId)){
				var userItemDataFake = owner.characterData.GetItem(itemId);
				userItemDataFake.isDesmondSkill = true;
				userItemDataFake.isWaitTimeNeed = false;
				Effect_DesmondSkillActive desmondSkillActiveEffect = GameEffects.LoadEffect<Effect_DesmondSkillActive>(GameEffects.instance.skill_Desmond_Active,owner.playerControl.visableObjectControl.effectContainer);
				desmondSkillActiveEffect.Setup(userItemDataFake);
				desmondSkillActiveEffect.localY = yOffset;


				if(toPlayer.characterData.haveItem){
					toPlayer.playerControl.PlayAudio(SfxIds.SKILL_DESMOND_HIT);
					float yOffset2 = 0;
					switch(owner.currentCharacter.characterId){
						case CharacterId.DESMOND: yOffset2 = 3.5f; break;
						case CharacterId.LIZ: yOffset2 = 3.5f; break;
						case CharacterId.KAPU: yOffset2 = 3f; break;
						case CharacterId.PAGO: yOffset2 = 4f; break;
					}
					Effect_DesmondSkillHit desmondSkillActiveEffect2 = GameEffects.LoadEffect<Effect_DesmondSkillHit>(GameEffects.instance.skill_Desmond_Hit,toPlayer.playerControl.visableObjectControl.effectContainer);
					desmondSkillActiveEffect2.Setup(toPlayer.characterData.currentItem);
					desmondSkillActiveEffect2.localY = yOffset2;

					// The replacement is built for the target, not the owner, and carries the same
					// two flags as the owner's item.
					var userItemData = new Data.UserItemData(toPlayer,1001);
					userItemData.isDesmondSkill = true;
					userItemData.isWaitTimeNeed = false;
					toPlayer.characterData.ReplaceCurrentItem(userItemData);
				}
			}else{
				GetItemFail();
			}
		}else{
			GetItemFail();
		}
		GameObject.DestroyObject(gameObject);
	}

	public void GetItemFail(){
		Effect_DesmondSkillActive desmondSkillActiveEffect = GameEffects.LoadEffect<Effect_DesmondSkillActive>(GameEffects.instance.skill_Desmond_Active,owner.playerControl.visableObjectControl.effectContainer);
		desmondSkillActiveEffect.Setup(null);
		desmondSkillActiveEffect.localY = yOffset;
	}
}
