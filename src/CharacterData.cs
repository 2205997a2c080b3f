/*
 * Holds one player's race state for their character: speed, MP, two item slots and a set of timed
 * effects, and derives the values that movement and actions read. Stats add StatBounsManager
 * bonuses to the character's level setting, and those bonuses read back this object's extraStat
 * and MP. Speed grows from a PhotonNetwork.time start toward a cap and is then scaled by the
 * active effects. GetPackage and SetPackage turn this state into a ':'-separated string and back,
 * so both must keep the same field layout.
 */
using UnityEngine;
using System;
using System.Globalization;

public class CharacterData {

	Data.Player			player;
	Data.Character 		character;

	private float _currentMp;

	/// <summary>
	/// Start of acceleration on the PhotonNetwork.time clock. At double.MaxValue the elapsed time
	/// is hugely negative, so for a positive acceleration baseSpeed stays at startingSpeed until a
	/// reset.
	/// </summary>
	double accelearateStartTime = double.MaxValue;

	[HideInInspector]
	public bool isJump1;

	[HideInInspector]
	public bool isJump2;

	/// <summary>
	/// GetItem fills _spareItem; currentItem moves it into _mainItem when that slot is empty.
	/// </summary>
	Data.UserItemData _spareItem;
	Data.UserItemData _mainItem;

	public bool isGoldShield;

	public int collectedCoins;



	public ExtraStat extraStat = new ExtraStat();

	#region CC
	/// <summary>
	/// SetPackage replaces thirteen of these with new objects, so references held elsewhere go
	/// stale after a sync; knockDown and knockBack are never packaged.
	/// </summary>
	public CrowdControl_Base lizShield		= new CrowdControl_Base();
	public CrowdControl_Base kapuSpeedUp	= new CrowdControl_Base();
	public CrowdControl_Base kapuSpeedDown	= new CrowdControl_Base();
	public CrowdControl_Base pagoSpeedUp	= new CrowdControl_Base();
	public CrowdControl_Base itemShield 	= new CrowdControl_Base();
	public CrowdControl_Base itemBoots		= new CrowdControl_Base();
	public CrowdControl_Base obstructSlow	= new CrowdControl_Base();
	public CrowdControl_Base obstructFast 	= new CrowdControl_Base();
	public CrowdControl_Base trapImmunity 	= new CrowdControl_Base();
	public CrowdControl_Base	slowImmunity	= new CrowdControl_Base();
	public CrowdControl_Base	fireSpitter		= new CrowdControl_Base();
	public CrowdControl_Base	invincible		= new CrowdControl_Base();
	public CrowdControl_Base	jumpt2Restrict		= new CrowdControl_Base();
	public CrowdControl_Base knockDown			= new CrowdControl_Base();
	public CrowdControl_Base	knockBack		= new CrowdControl_Base();


	#endregion

	public CharacterData(Data.Player player){

		this.player = player;
		character	= player.currentCharacter;


	}

	public float startingSpeed{
		get{
			return character.levelSetting.startSpeed + StatBounsManager.GetStateBouns(StatBounsManager.Type.CHARACTER_BOUNS_STARTSPEED, player,null);
		}
	}

	public float acceleration{
		get{
			return character.levelSetting.acceleration + StatBounsManager.GetStateBouns(StatBounsManager.Type.CHARACTER_BOUNS_ACCELERATION,player,null);
		}
	}

	public float maxSpeed{
		get{
			return character.levelSetting.maxSpeed + StatBounsManager.GetStateBouns(StatBounsManager.Type.CHARACTER_BOUNS_MAXSPEED,player,null);
		}
	}


	/// <summary>
	/// The jump bonus is a fraction: a bonus of 0.2 gives 14 * 1.2 = 16.8 here and 10 * 1.2 = 12
	/// for the second jump.
	/// </summary>
	public float jumpUpForce1 {

		get{
			return 14 * (1 + StatBounsManager.GetStateBouns (StatBounsManager.Type.CHARACTER_BOUNS_JUMP_FORCE, player, null));
		}
	}

	public float jumpUpForce2 {

		get{
			return 10 * (1 + StatBounsManager.GetStateBouns (StatBounsManager.Type.CHARACTER_BOUNS_JUMP_FORCE, player, null));
		}
	}





	public float flatPower{
		get{
			return character.levelSetting.power;
		}
	}
	
	public float flatEndurance{
		get{
			return character.levelSetting.endurance;
		}
	}
	
	
	public float currentPower{
		get{
			return flatPower + StatBounsManager.GetStateBouns(StatBounsManager.Type.CHARACTER_BOUNS_POWER, player, null);
		}
	}
	
	public float currentEndurance{
		get{
			return flatEndurance + StatBounsManager.GetStateBouns(StatBounsManager.Type.CHARACTER_BOUNS_ENDURANCE,player, null);
		}
	}



	/// <summary>
	/// StatBounsManager returns 0 for this bonus type, so this is 1.5.
	/// </summary>
	public float trapImmunityTime{

		get{
			return 1.5f + StatBounsManager.GetStateBouns (StatBounsManager.Type.CHARACTER_BOUNS_TRAP_IMMUNITY, player, null);
		}
	}

	/// <summary>
	/// AddMp adds to _currentMp directly, so the field can pass maxMp; clamping on read keeps every
	/// reader, and the value GetPackage sends, within 0 to maxMp.
	/// </summary>
	public float currentMp{
		get
		{
			return Mathf.Clamp (_currentMp, 0f, character.maxMp);
		}

		private set{

			_currentMp = Mathf.Clamp (value, 0f, character.maxMp);
		}
	}



	public float currentMpRatio{
		get
		{
			return currentMp / character.maxMp;
		}
	}

	/// <summary>
	/// Exact equality works because Mathf.Clamp returns maxMp itself once the stored value reaches
	/// or passes it.
	/// </summary>
	public bool isMpMax{
		get{
			return currentMp == character.maxMp;
		}
	}

	public bool isMpHalf{
		get{
			return (currentMp / character.maxMp >= 0.5f);
		}
	}


	public float currentSpeed{
		get{
			return (float)(this.baseSpeed * this.GetStateBouns());
		}
	}

	/// <summary>
	/// Linear growth capped at maxSpeed: startingSpeed 5, acceleration 0.5 and 4 seconds since
	/// ResetAccelearation give min(7, maxSpeed). Max(0, ...) stops a negative product, as before
	/// any reset, from pulling the speed below startingSpeed.
	/// </summary>
	double baseSpeed{
		get{
			return System.Math.Min(this.startingSpeed + System.Math.Max(0,this.acceleration * this.accelearateDuration), this.maxSpeed);
		}
	}

	/// <summary>
	/// Can exceed 1, since the cap applies to baseSpeed before the effect multiplier.
	/// </summary>
	public float speedRatio{
		get{
			return currentSpeed / maxSpeed;
		}

	}

	double accelearateDuration{
		get{
			return PhotonNetwork.time - accelearateStartTime;
		}
	}




	public void ResetAccelearation(){

		accelearateStartTime = PhotonNetwork.time;

	}

	/// <summary>
	/// Backdates the start by 50 seconds, which reaches the cap whenever acceleration * 50 covers
	/// maxSpeed minus startingSpeed.
	/// </summary>
	public void MaxAccelearation(){

		accelearateStartTime = PhotonNetwork.time - 50;
	}

	/// <summary>
	/// Expires eight item, obstruction and skill speed effects; lizShield, invincible, both
	/// immunities, jumpt2Restrict, knockDown and knockBack are left running.
	/// </summary>
	public void ResetCC(){

		if(itemShield.isActivated){
			itemShield.Expire();
		}

		if(itemBoots.isActivated){
			itemBoots.Expire();
		}

		if(fireSpitter.isActivated){
			fireSpitter.Expire();
		}

		if(obstructFast.isActivated){
			obstructFast.Expire();
		}

		if(obstructSlow.isActivated){
			obstructSlow.Expire();
		}



		if (kapuSpeedUp.isActivated) {
			kapuSpeedUp.Expire ();
		}
		
		if (kapuSpeedDown.isActivated) {
			kapuSpeedDown.Expire ();
		}

		if (pagoSpeedUp.isActivated) {
			pagoSpeedUp.Expire ();
		}


	}




	/// <summary>
	/// Goes through currentItem, so this check can promote the spare item.
	/// </summary>
	public bool haveItem{

		get{return(currentItem != null);}
	}



	public bool canUseSkill{
		get{
			if(!isMpMax){return false;}

			switch (player.playerControl.currentActionManagerType) {
			case ActionManager.Type.RUNNING:
			case ActionManager.Type.JUMP:
			case ActionManager.Type.JUMP2:
				case ActionManager.Type.FREEFALL:
					return true;
				default:
					return false;
				}
		}
	}

	public bool canFireItem{

		get{


			// Reads currentItem before the null check on player; haveItem is checked first so an
			// empty slot gives false.
			if(!haveItem || !currentItem.isItemReady){return false;}


			if(player == null){return false;}


			switch (player.playerControl.currentActionManagerType) {
			case ActionManager.Type.RUNNING:
			case ActionManager.Type.JUMP:
			case ActionManager.Type.JUMP2:
			case ActionManager.Type.FREEFALL:	
					return true;
				default:
					return false;
				}
				}
	}



	/// <summary>
	/// Reading has a side effect: with the main slot empty it moves the spare item up and clears
	/// the spare slot.
	/// </summary>
	public Data.UserItemData currentItem{
		get{
			if(_mainItem != null){
				return _mainItem;
			} else if(_spareItem != null){
				_mainItem = _spareItem;
				_spareItem = null;
				return _mainItem;
			}
			return null;
		}
	}



	public Data.UserItemData spareItem{
		get{
			return _spareItem;
		}
	}



	/// <summary>
	/// Mathf.Max of two constants, so this always returns 0.5.
	/// </summary>
	public float slowAndFastDuration{
		get{
			return Mathf.Max (0.1f, 0.5f);
		}
	}

	public float knockDownDuration{
		get{
			return Mathf.Max (0.1f, knockDown.timeLeft);
		}
	}

	public float knockBackDuration{
		get{
			return Mathf.Max (0.1f, knockBack.timeLeft);
		}
	}


	/// <summary>
	/// 1.6 scaled by value1 when fairy 21 is equipped, e.g. value1 0.5 gives 0.8; the 0.1 floor
	/// keeps a zero or negative value1 from giving no dive at all.
	/// </summary>
	public float diveDuration{
		get{
			float _duration = 1.6f;



			if (player.currentFairyId == 21) {
				_duration *= player.currentFairy.value1;
			}
			
			
			return Mathf.Max(0.1f, _duration);
		}
	}


	public bool canPlayerHitByItem{
		get{
			if(isGoldShield){return false;}
			if(lizShield.isActivated){return false;}
			if(invincible.isActivated){return false;}
			if(itemShield.isActivated){return false;}
			return true;


		}
	}


	
	#region public interface

	public void ReleaseMp ()
	{
		_currentMp = 0;
	}

	/// <summary>
	/// Gems and diamonds add 1 or 10 times the MP_FROM_COINS multiplier and count 1 or 10 coins;
	/// with a multiplier of 1.5 a diamond gives 15 MP. TALENT_24 adds that talent's value1 only if
	/// learnt and counts no coins.
	/// </summary>
	public void AddMp(MpResourceType mpType){

		switch (mpType) {
		case MpResourceType.GEM:

			_currentMp += 1 * StatBounsManager.GetStateBouns(StatBounsManager.Type.MP_FROM_COINS,player,null);
			collectedCoins += Mathf.RoundToInt(1);
			break;				
		case MpResourceType.DIAMOND:

			_currentMp += 10 * StatBounsManager.GetStateBouns(StatBounsManager.Type.MP_FROM_COINS,player,null);
			collectedCoins +=  Mathf.RoundToInt(10);

			
			break;

		case MpResourceType.TALENT_24:

			if (player.userTalentManager.talentDataDict [24].isLearnt) {
				_currentMp += player.userTalentManager.talentDataDict [24].currentLevelSetting.value1;
			}


			break;


		}
	}

	
	/// <summary>
	/// Multiplier starting at 1: obstructSlow takes 0.5 unless slowImmunity is on, obstructFast and
	/// itemBoots add 0.5 each, fireSpitter 0.3, and the skill effects add preset values. Slow plus
	/// boots gives 1.0; fast plus boots gives 2.0.
	/// </summary>
	double GetStateBouns(){
		
		
		double _stateBouns = 1;
		

		if (obstructSlow.isActivated && !slowImmunity.isActivated){
			_stateBouns -= 0.5;
		}
		
		if  (obstructFast.isActivated){
			_stateBouns += 0.5;
		}
		
		if (itemBoots.isActivated){
			_stateBouns += 0.5;
		}


		if(fireSpitter.isActivated){
			_stateBouns += 0.3f;
		}

		if (kapuSpeedDown.isActivated) {
			if(!slowImmunity.isActivated)
				_stateBouns += RSProductionData.Get().skillPresetDict[CharacterId.KAPU].value1;
		}


		if (kapuSpeedUp.isActivated) {
			_stateBouns += RSProductionData.Get().skillPresetDict[CharacterId.KAPU].value2;
		}

		if (pagoSpeedUp.isActivated) {
			_stateBouns += RSProductionData.Get().skillPresetDict[CharacterId.PAGO].value2;
		}


		return _stateBouns;
		
	}


	

	/// <summary>
	/// Eighteen fields in fixed order: start time, clamped MP, extraStat, main and spare item ids
	/// with 0 for an empty slot, then thirteen effects. SetPackage reads the same indices.
	/// </summary>
	public string GetPackage(){
		
		
		string[] content = new string[18];
		
		// Numbers are written and parsed with the invariant culture, so decimal separators match
		// on both ends.
		content[0] = accelearateStartTime.ToString(CultureInfo.InvariantCulture);
		content[1] = currentMp.ToString(CultureInfo.InvariantCulture);
		content[2] = extraStat.GetPackage();
		

		content[3] = (_mainItem == null) ? "0" : _mainItem.itemId.ToString(); 
		content[4] = (_spareItem == null) ? "0" : _spareItem.itemId.ToString(); 

		content[5] = itemShield.GetPackage();
		content[6] = itemBoots.GetPackage();
		content[7] = obstructSlow.GetPackage();
		content[8] = obstructFast.GetPackage();
		content[9] = trapImmunity.GetPackage();
		content[10] = fireSpitter.GetPackage();
		content[11] = jumpt2Restrict.GetPackage();
		content[12] = slowImmunity.GetPackage();
		content[13] = invincible.GetPackage();

		content[14] = lizShield.GetPackage();
		content[15] = kapuSpeedUp.GetPackage();
		content[16] = kapuSpeedDown.GetPackage();
		content[17] = pagoSpeedUp.GetPackage();


		return string.Join (":", content);
	}


	/// <summary>
	/// Ignores the string unless it has exactly eighteen fields. A failed TryParse sets its target
	/// to 0, so a bad field zeroes the start time or MP.
	/// </summary>
	public void SetPackage(string package){
		
		
		
		string[] _contentArray = package.Split (':');
		
		
		
		if(_contentArray.Length == 18)
		{
			double.TryParse (_contentArray [0], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out accelearateStartTime);
			float.TryParse (_contentArray [1], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out _currentMp);
			extraStat.SetPackage (_contentArray [2]);



			itemShield				= new CrowdControl_Base(_contentArray[5]);
			itemBoots				= new CrowdControl_Base(_contentArray[6]);
			obstructSlow			= new CrowdControl_Base(_contentArray[7]);
			obstructFast			= new CrowdControl_Base(_contentArray[8]);
			trapImmunity			= new CrowdControl_Base(_contentArray[9]);
			fireSpitter				= new CrowdControl_Base(_contentArray[10]);
			jumpt2Restrict			= new CrowdControl_Base(_contentArray[11]);
			slowImmunity			= new CrowdControl_Base(_contentArray[12]);
			invincible				= new CrowdControl_Base(_contentArray[13]);
			lizShield				= new CrowdControl_Base(_contentArray[14]);
			kapuSpeedUp				= new CrowdControl_Base(_contentArray[15]);
			kapuSpeedDown			= new CrowdControl_Base(_contentArray[16]);
			pagoSpeedUp				= new CrowdControl_Base(_contentArray[17]);


			int _currentItemId = -1;
			int _spareItemId = -1;


			// An empty or unreadable id parses as 0, which clears the slot below.
			int.TryParse (_contentArray [3], out _currentItemId);
			int.TryParse (_contentArray [4], out _spareItemId);

            #region MainItem
			// A held item with the same id is kept as the same object; a new UserItemData is made
			// only when the id changes or the slot was empty.
			if(_currentItemId > 0){

				if(_mainItem !=null){
				
				
					if(_mainItem != null && _mainItem.itemId != _currentItemId){//已经有不一样的道具了，才替换
						_mainItem = new Data.UserItemData(player ,_currentItemId);
					}
					
					
					
				}else{//原来没道具，现拾到道具

					_mainItem = new Data.UserItemData(player ,_currentItemId);
				}

			}else{//原来有道具，现被干掉，或拿道具时放过了道具

				_mainItem = null;
			} 
            #endregion

            #region SpareItem
			if(_spareItemId > 0){
				
				if(_spareItem !=null){//已经有道具，则换

					if(_spareItem != null && _spareItem.itemId != _spareItemId){//已经有不一样的道具了，才替换

						_spareItem = new Data.UserItemData(player ,_spareItemId);

					}

					
				}else{//原来没道具，拿道具现拾到道具
					
					_spareItem = new Data.UserItemData(player ,_spareItemId);
				}
				
			}else{//原来有道具，现被干掉，或者当道具为Gray的时候

				_spareItem = null;
			} 
            #endregion
			
		}
		
	}

	/// <summary>
	/// Does nothing when the main slot is empty, and does not promote the spare first.
	/// </summary>
	public void ReplaceCurrentItem(Data.UserItemData userItem){
		
		if (_mainItem != null) {
			
			_mainItem = userItem;
		}
	}


	/// <summary>
	/// Each pickup overwrites the spare slot, adds talent 7's value1 to extraStat.power when
	/// learnt, which raises currentPower through StatBounsManager, and tries the TALENT_24 MP gain.
	/// </summary>
	public Data.UserItemData GetItem(int itemId){

		_spareItem = new Data.UserItemData(player, itemId);

		if (player.userTalentManager.talentDataDict [7].isLearnt) {
			extraStat.AddPower (player.userTalentManager.talentDataDict [7].currentLevelSetting.value1);
		}

		this.AddMp (MpResourceType.TALENT_24);

		return _spareItem;

	}


	/// <summary>
	/// Clearing only the main slot lets the next currentItem read promote the spare.
	/// </summary>
	public void RemoveItem(bool both = false){

		_mainItem = null;

		if (both) {
			
			_spareItem = null;
		}
	}



	#endregion

	#region internal class
	public class ExtraStat {
		
		
		
		public float	startingSpeed;
		public float	maxSpeed;
		public float	acceleration;
		public float	power;
		public float	endurance;

		public ExtraStat ()
		{
		}


		#region public

		public void AddStartingSpeed(float startingSpeed){
			
			this.startingSpeed += startingSpeed;
		}

		public void AddMaxSpeed(float maxSpeed){
			
			this.maxSpeed += maxSpeed;
		}

		public void AddAcceleration(float acceleration){
			
			this.acceleration += acceleration;
		}

		public void AddPower(float power){
			
			this.power += power;
		}

		public void AddEndurance(float endurance){
			
			this.endurance += endurance;
		}
		


		/// <summary>
		/// '#' keeps the five values one field inside CharacterData's ':'-separated package; any
		/// count other than five leaves all values unchanged.
		/// </summary>
		public void SetPackage(string package){
			
			
			
			string[] _contentArray = package.Split ('#');
			
			if(_contentArray.Length == 5)
			{
				float.TryParse (_contentArray [0], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out startingSpeed);
				float.TryParse (_contentArray [1], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out maxSpeed);
				float.TryParse (_contentArray [2], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out acceleration);
				float.TryParse (_contentArray [3], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out power);
				float.TryParse (_contentArray [4], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out endurance);
				
			}

			
		}

		public string GetPackage(){
			
			string package = 
				startingSpeed.ToString(CultureInfo.InvariantCulture) + '#' +
				maxSpeed.ToString(CultureInfo.InvariantCulture) + '#' +
				acceleration.ToString(CultureInfo.InvariantCulture) + '#' +
				power.ToString(CultureInfo.InvariantCulture) + '#' +
				endurance.ToString(CultureInfo.InvariantCulture);
			return package;
		}

		#endregion
	}


	#endregion

}
