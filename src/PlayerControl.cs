/*
 * Carries a racer's state between clients and applies it locally. EventPackage and SyncPackage
 * each serialise to a '|'-joined string (six and seven fields) and parse back, with player lookup
 * by search key and network time from Photon. PlayerControl owns the racer's action state machine
 * through SetActionManage, turns trigger contacts into slow or fast effects, trap hits, deaths and
 * pickups, and applies received events in AddEventPackage. Most outcomes are decided only on the
 * local or AI racer's own machine and broadcast through gamePlayHandler or itemControl RPCs. Every
 * entry point does nothing while the match is disconnected.
 */
using Data;
using UnityEngine;
using System;
using System.Globalization;

/// <summary>
/// One discrete racer event (jump, item, trap hit, emotion, skill and so on) with its sender,
/// network time, position and a type-specific payload.
/// </summary>
public class EventPackage {
    public Player player;
    public double packageTime;
    public Vector3 position;

    public EventPackageType eventType;

    public PlayerItemData playerItemData;
    public UserItemData userItemData;

    public int emotionId;

    public PlayerSkillData playerSkillData;

    public EventPackage(Player player, EventPackageType eventType) {
        this.player = player;
        packageTime = PhotonNetwork.time;
        this.eventType = eventType;
        // Captures x, y and z, but GetPackage sends only x and y, so a received package always has
        // z = 0.
        this.position = new Vector3(player.playerControl.physicsControl.localX, player.playerControl.physicsControl.localY, player.playerControl.physicsControl.localZ);
    }

    /// <summary>
    /// Parses "searchKey|time|x|y|type|payload". Any other field count leaves every field at its
    /// default, so player stays null and isValid is false. Example:
    /// "4|120.5|3.2|1.0|&lt;type&gt;|&lt;payload&gt;" looks up player 4, time 120.5 and position
    /// (3.2, 1.0, 0).
    /// </summary>
    public EventPackage(string package) {
        Match theMatch = Match.GetCurrentMatch();

        // Splitting on '|' means a payload containing '|' changes the field count and the whole
        // package is rejected.
        string[] theEvents = (package).Split('|');
        if (theEvents.Length == 6) {
            int sk = 0;
            if (Int32.TryParse(theEvents[0], out sk)) {
                // Search keys of 0 or less are not looked up, which leaves player null and the
                // package invalid.
                if (sk > 0) {
                    player = theMatch.GetPlayerBySearchKey(sk);
                }
            }

            // Invariant culture matches GetPackage, so a decimal point parses the same on every
            // device locale; an unreadable time falls back to the receiver's current network time.
            if (!Double.TryParse(theEvents[1], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out packageTime)) {
                packageTime = PhotonNetwork.time;
            }

            float px = 0;
            float py = 0;
            // Both coordinates must parse or the position falls back to the origin.
            if (Single.TryParse(theEvents[2], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out px) && Single.TryParse(theEvents[3], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out py)) {
                position = new Vector3(px, py, 0);
            } else {
                position = new Vector3(0, 0, 0);
            }

            int tempET = 0;
            if (Int32.TryParse(theEvents[4], out tempET)) {
                eventType = (EventPackageType)tempET;
            }

            // Only types with a payload read field 5; for any other type it is ignored.
            switch (eventType) {
                case EventPackageType.ONHIT_ITEM:
                case EventPackageType.ITEM_FIRE:
                    playerItemData = new PlayerItemData(theMatch, theEvents[5]);
                    break;
                case EventPackageType.ITEM_GET:
                    userItemData = new UserItemData(theMatch, theEvents[5]);
                    break;
                case EventPackageType.EMOTION:
                    Int32.TryParse(theEvents[5], out emotionId);
                    break;
                case EventPackageType.CHARACTER_SKILL:
                case EventPackageType.ONHIT_SKILL:
                    playerSkillData = new PlayerSkillData(theMatch, theEvents[5]);
                    break;
            }

        }
    }

    /// <summary>
    /// Decides whether AddEventPackage may act on the package: it needs a known player, a non-zero
    /// type and time, and the payload its type requires. A character skill is accepted only if the
    /// skill data names the same player as the sender.
    /// </summary>
    public bool isValid {
        get {
            if (player == null) {
                return false;
            }
            if ((int)eventType == 0) {
                return false;
            }
            if (packageTime == 0) {
                return false;
            }

            switch (eventType) {
                case EventPackageType.NONE:
                    return false;
                case EventPackageType.ITEM_FIRE:
                case EventPackageType.ONHIT_ITEM:
                    if (playerItemData == null) { return false; }
                    break;
                case EventPackageType.ITEM_GET:
                    if (userItemData == null) { return false; }
                    break;
                case EventPackageType.EMOTION:
                    if (this.emotionId <= 0) { return false; }
                    break;
                case EventPackageType.ONHIT_SKILL:
                    if (this.playerSkillData == null) { return false; } 
                    break;
                case EventPackageType.CHARACTER_SKILL:
                    if (this.playerSkillData == null) {
                        return false;
                    }
                    if (this.playerSkillData.player.searchKey != this.player.searchKey) {
                        return false;
                    }
                    break;
            }

            return true;
        }
    }

    /// <summary>
    /// Builds the six-field string that the string constructor parses. For types without a payload,
    /// field 5 stays null and string.Join writes it as empty, so the field count stays six.
    /// </summary>
    public string GetPackage() {
        string[] package = new string[6];
        package[0] = player.searchKey.ToString();
        package[1] = packageTime.ToString(CultureInfo.InvariantCulture);
        package[2] = position.x.ToString(CultureInfo.InvariantCulture);
        package[3] = position.y.ToString(CultureInfo.InvariantCulture);
        package[4] = ((int)eventType).ToString();

        switch (eventType) {
            case EventPackageType.ONHIT_ITEM:
            case EventPackageType.ITEM_FIRE:
                package[5] = playerItemData.GetPackage();
                break;
            case EventPackageType.ITEM_GET:
                package[5] = userItemData.GetPackage();
                break;
            case EventPackageType.EMOTION:
                package[5] = emotionId.ToString();
                break;
            case EventPackageType.CHARACTER_SKILL:
            case EventPackageType.ONHIT_SKILL:
                package[5] = playerSkillData.GetPackage();
                break;
        }

        return string.Join("|", package);
    }
}

/// <summary>
/// A periodic snapshot of a racer: position, serialised character data, current action and
/// collected coins.
/// </summary>
public class SyncPackage {
    public Player player;
    public double packageTime;
    public Vector3 position;

    public string characterDataPackage;

    public ActionManager.Type currentActionManageType;

    public int collectedCoins;

    /// <summary>
    /// collectedCoins is not set here; GetPackage reads the coin count directly from the character
    /// data when it serialises.
    /// </summary>
    public SyncPackage(PlayerControl pc) {
        player = pc.player;
        packageTime = PhotonNetwork.time;
        position = new Vector3(pc.physicsControl.localX, pc.physicsControl.localY, pc.physicsControl.localZ);
        characterDataPackage = pc.player.characterData.GetPackage();
        currentActionManageType = pc.currentActionManagerType;
    }

    /// <summary>
    /// Parses "searchKey|time|x|y|characterData|actionType|coins"; any other count leaves the
    /// defaults and isValid fails on the null player. As with EventPackage, the character-data
    /// field must not contain '|'.
    /// </summary>
    public SyncPackage(string package) {
        string[] theEvents = (package).Split('|');
        if (theEvents.Length == 7) {
            int sk = -1;
            if (Int32.TryParse(theEvents[0], out sk)) {
                player = Match.GetCurrentMatch().GetPlayerBySearchKey(sk);
            }

            if (!Double.TryParse(theEvents[1], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out packageTime)) {
                packageTime = PhotonNetwork.time;
            }

            float px = 0;
            float py = 0;
            if (Single.TryParse(theEvents[2], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out px) && Single.TryParse(theEvents[3], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out py)) {
                position = new Vector3(px, py, 0);
            } else {
                position = new Vector3(0, 0, 0);
            }

            this.characterDataPackage = theEvents[4];

            int tempE = 0;
            if (Int32.TryParse(theEvents[5], out tempE)) {
                this.currentActionManageType = (ActionManager.Type)tempE;
            }

            // An unparsed coin count leaves collectedCoins at 0.
            if (Int32.TryParse(theEvents[6], out collectedCoins)) {

            }
        }
    }

    /// <summary>
    /// A snapshot needs a player, non-empty character data and a non-zero action type.
    /// </summary>
    public bool isValid {
        get {
            if (player == null) {
                return false;
            }

            if (string.IsNullOrEmpty(characterDataPackage)) {
                return false;
            }

            if ((int)this.currentActionManageType == 0) {
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// Coins come from the live character data rather than the collectedCoins field.
    /// </summary>
    public string GetPackage() {
        string[] package = new string[7];
        package[0] = player.searchKey.ToString();
        package[1] = packageTime.ToString(CultureInfo.InvariantCulture);
        package[2] = position.x.ToString(CultureInfo.InvariantCulture);
        package[3] = position.y.ToString(CultureInfo.InvariantCulture);
        package[4] = characterDataPackage;
        package[5] = ((int)currentActionManageType).ToString();
        package[6] = player.characterData.collectedCoins.ToString();
        return string.Join("|", package);
    }
}

/// <summary>
/// Per-racer controller that other components (AI, items, stage triggers, network handlers) go
/// through to change the racer's state.
/// </summary>
public class PlayerControl : iMono {
    #region Physics
    private Rigidbody rigidbody;
    private ConstantForce constantForce;
    public PlayerPhysicsControl physicsControl;
    #endregion

    public PlayerVisableObjectControl visableObjectControl;

    public PlayerFaiyControl fairyControl;

    public GameObject[] characterDataTemplates;
    public Player player;
    public Match match;

    #region currentAction
    /// <summary>
    /// Current and previous action type; the matching ActionManager instance is kept in
    /// currentAction.
    /// </summary>
    public ActionManager.Type currentActionManagerType;
    public ActionManager.Type lastActionManagerType;
    public ActionManager currentAction;
    #endregion

    public PlaygroundControl playgroundControl { get { return Game.GetActivity().playgroundControl; } }
    public GameplayItemController itemControl { get { return Game.GetActivity().playgroundControl.itemController; } }

    public tk2dSprite myArrowSprite;

    #region Action
    private void PlayAudio(AudioClip audioClip) {
        visableObjectControl.speaker.PlayOneShot(audioClip);
    }
    public void PlayAudio(SfxIds sfxIds) {
        PlayAudio(AudioManager.GetAudio(sfxIds));
    }
    #endregion

    /// <summary>
    /// Must run before any other entry point, since match and player are null until it does. The
    /// local player's arrow bobs between y = 1 and y = 1.35 (0.35 times a 0 to 1 ping-pong value,
    /// plus 1) on a one-second cycle.
    /// </summary>
    public void Setup(Match match, Player player) {
        this.player = player;
        this.match = match;
        if (player.isMe) {
            myArrowSprite.gameObject.SetActive(true);
            iTween.ValueTo(myArrowSprite.gameObject, iTween.Hash(
                "looptype", iTween.LoopType.pingPong,
                "from", 0f,
                "to", 1f,
                "time", 1f,
                "onupdate", (System.Action<object>)(newVal => {
                    myArrowSprite.transform.localPosition = new Vector3(0.15f, (float)newVal * 0.35f + 1, 0);
                })
                ));
        } else {
            myArrowSprite.gameObject.SetActive(false);
        }

        // Sub-controllers are set up before the first action is created, so the STANDBY action is
        // built on a racer that has already been set up.
        physicsControl.Setup(this);
        visableObjectControl.Setup(this);
        fairyControl.Setup(this);

        visableObjectControl.speaker.mute = !PPs.baseData.playerSetting_IsAudioOn;

        // Inital Display
        SetActionManage(ActionManager.Type.STANDBY);
    }

    #region SetAction

    public SyncPackage GetSyncPackage() {
        return new SyncPackage(this);
    }
    /// <summary>
    /// Applies only position and character data; the snapshot's action type and coin count are not
    /// used here.
    /// </summary>
    public void ApplySyncPackage(SyncPackage syncPackage) {
        if (match.isDisconnected) {
            return;
        }
        physicsControl.transform.localPosition = syncPackage.position;
        player.characterData.SetPackage(syncPackage.characterDataPackage);
    }

    /// <summary>
    /// Forwards the button press to whatever the current action does with it; with no current
    /// action it does nothing.
    /// </summary>
    public void ActionFire() {
        if (match.isDisconnected) {
            return;
        }
        if (currentAction != null) {
            currentAction.OnActionFire();
        }
    }
    public void ItemFire() {
        if (match.isDisconnected) {
            return;
        }
        // Checks the local player's item state, then asks the item controller to broadcast the
        // fire; the item effect is applied when the event comes back through AddEventPackage.
        if (match.me.characterData.haveItem && match.me.characterData.canFireItem) {
            itemControl.RpcPlayerFireItem(player);
        }
    }
    public void UseSkill() {
        if (match.isDisconnected) {
            return;
        }
        if (match.me.characterData.canUseSkill) {
            itemControl.RpcPlayerUseSkill(player);
        }
    }
    /// <summary>
    /// Switches the action state machine. A type of 0 is ignored. The old action's OnEnd runs
    /// before the new one is created, and each new action receives the previous type. duration is
    /// used only by the knock states, to extend their timers before the action is built. A type not
    /// in the switch leaves currentAction null, so ActionFire does nothing until the next switch.
    /// </summary>
    public void SetActionManage(ActionManager.Type actionManageType, float duration = 0) {
        if (match.isDisconnected) {
            return;
        }
        if ((int)actionManageType == 0) {
            return;
        }
        lastActionManagerType = currentActionManagerType;
        currentActionManagerType = actionManageType;

        if (currentAction != null) {
            currentAction.OnEnd();
        }
        currentAction = null;

        switch (currentActionManagerType) {
            case ActionManager.Type.STANDBY:
                currentAction = new StandBy_AM(this, lastActionManagerType);
                break;
            case ActionManager.Type.RUNNING:
                currentAction = new Run_AM(this, lastActionManagerType);
                break;
            case ActionManager.Type.JUMP:
                currentAction = new Jump_AM(this, lastActionManagerType);
                // Records the height the jump starts from.
                physicsControl.jumpStartY = physicsControl.localY;
                break;
            case ActionManager.Type.JUMP2:
                currentAction = new Jump2_AM(this, lastActionManagerType);
                break;
            case ActionManager.Type.FREEFALL:
                currentAction = new FreeFall_AM(this, lastActionManagerType);
                break;
            case ActionManager.Type.KNOCK_DOWN:
                player.characterData.knockDown.ExtendTime(duration, true);
                currentAction = new KnockDown_AM(this, lastActionManagerType);
                break;
            case ActionManager.Type.KNOCK_BACK:
                player.characterData.knockBack.ExtendTime(duration, true);
                currentAction = new KnockBack_AM(this, lastActionManagerType);
                break;
            case ActionManager.Type.RESPAWN:
                currentAction = new Respawn_AM(this, lastActionManagerType);
                break;
            case ActionManager.Type.DIVE:
                currentAction = new Dive_AM(this, lastActionManagerType);
                break;
        }
    }
    #endregion

    #region Callback
    /// <summary>
    /// Called while the racer stays in that slow trap; each call extends the slow timer unless trap
    /// immunity is active.
    /// </summary>
    public void StayInKapuSlow(KapuSlowTrap kapuSlowTrap) {
        if (match.isDisconnected) {
            return;
        }
        if (player.characterData.trapImmunity.isActivated) {
            return;
        }
        player.characterData.kapuSpeedDown.ExtendTime(player.characterData.slowAndFastDuration, true);
    }
    /// <summary>
    /// Handles continuous contact with stage colliders. Slow and fast zones refresh their timers on
    /// every contact. Traps are judged only by the local or AI racer and reported by RPC, so each
    /// hit is decided on one machine. Pickups are claimed only by the local player.
    /// </summary>
    public void StayInObstruct(StageColliderObject stageColliderObject) {
        if (match.isDisconnected) {
            return;
        }
        switch (stageColliderObject.colliderType) {
            case GameplayColliderType.SLOW:
                if (player.characterData.trapImmunity.isActivated) { return; }
                player.characterData.obstructSlow.ExtendTime(player.characterData.slowAndFastDuration, true);
                break;
            case GameplayColliderType.FAST:
                player.characterData.obstructFast.ExtendTime(player.characterData.slowAndFastDuration, true);
                break;
            case GameplayColliderType.TRAP_HORIZONTAL:
                if (!this.player.isMe && !this.player.isAI) {
                    return;
                }
                if (player.characterData.trapImmunity.isActivated) { return; }
                // A horizontal trap is ignored while the racer is rising; the reverse trap below
                // is ignored while the racer is falling. Both report the same horizontal-trap hit.
                if (this.player.playerControl.physicsControl.rigidbody.velocity.y > 0) { return; }
                match.gamePlayHandler.RpcSimplePlayerEvent(player, EventPackageType.ONHIT_HOR_TRAP);
              
                break;
            case GameplayColliderType.TRAP_REVERSE:
                if (!this.player.isMe && !this.player.isAI) {
                    return;
                }
                if (player.characterData.trapImmunity.isActivated) { return; }
                if (this.player.playerControl.physicsControl.rigidbody.velocity.y < 0) { return; }
                match.gamePlayHandler.RpcSimplePlayerEvent(player, EventPackageType.ONHIT_HOR_TRAP);
                break;
            case GameplayColliderType.TRAP_VERTICAL:
                if (!this.player.isMe && !this.player.isAI) {
                    return;
                }
                if (player.characterData.trapImmunity.isActivated) { return; }
                match.gamePlayHandler.RpcSimplePlayerEvent(player, EventPackageType.ONHIT_VER_TRAP);
                break;
            case GameplayColliderType.DEAD:
                // The DIVE check makes the death fire once per fall, not on every contact frame.
                if (player.playerControl.currentActionManagerType != ActionManager.Type.DIVE) {
                    player.playerControl.SetActionManage(ActionManager.Type.DIVE);
                    if (this.playgroundControl.match.gameplayInterface != null) {
                        playgroundControl.match.gameplayInterface.AddMiniMapEvent(player, MiniMapEvent.DEAD);
                    }
                }
                break;
            // AI racers never reach this path, because PlayerAIControl claims boxes by x position
            // and calls GetItem itself.
            case GameplayColliderType.THE_BOX:
                if (!player.isMe) {
                    return;
                }
                StageColliderObject_TheBox tempTheBox = stageColliderObject.GetComponent<StageColliderObject_TheBox>();
                tempTheBox.Collided();
                player.playerControl.PlayAudio(SfxIds.FX_ITEMBOX_GET);
                GetItem();
                break;
            case GameplayColliderType.GEM_01:
                if (!player.isMe) {
                    return;
                }
                StageColliderObject_Gem tempGem1 = stageColliderObject.GetComponent<StageColliderObject_Gem>();
                tempGem1.Collided();
                player.playerControl.PlayAudio(SfxIds.FX_GEM_GET);
                player.characterData.AddMp(MpResourceType.GEM);
                break;
            case GameplayColliderType.GEM_02:
                if (!player.isMe) {
                    return;
                }
                StageColliderObject_Gem tempGem2 = stageColliderObject.GetComponent<StageColliderObject_Gem>();
                tempGem2.Collided();
                player.playerControl.PlayAudio(SfxIds.FX_GEM_GET);
                player.characterData.AddMp(MpResourceType.DIAMOND);
                break;
            default:
                break;
        }
    }

    #endregion
    #region GameItemActions
    /// <summary>
    /// Only the local or AI racer rolls an item, using its current rank. The result is broadcast as
    /// an ITEM_GET event and applied by AddEventPackage ITEM_GET on each client, not here.
    /// </summary>
    public void GetItem() {
        if (match.isDisconnected) {
            return;
        }

        if (player.isMe || player.isAI) {
            int tempItemId = RaceItem.pickRaceItem(physicsControl.rank, false);
            UserItemData tempUID = new Data.UserItemData(player, tempItemId);

            EventPackage tempItemGetEvent = new EventPackage(player, EventPackageType.ITEM_GET);
            tempItemGetEvent.userItemData = tempUID;
            match.gamePlayHandler.RpcFullPlayerEvent(tempItemGetEvent);
        }
    }


    #endregion



    /// <summary>
    /// Applies a received event on this racer; invalid packages are dropped. Events that change
    /// motion first snap the racer to the sender's reported position, so the result starts where
    /// the sender saw it.
    /// </summary>
    public void AddEventPackage(EventPackage eventPackage) {
        if (match.isDisconnected) {
            return;
        }
        if (eventPackage.isValid) {
            switch (eventPackage.eventType) {
                case EventPackageType.START_RUN:
                    playgroundControl.RaceStart();
                    break;
                case EventPackageType.ITEM_GET:
                    this.player.characterData.GetItem(eventPackage.userItemData.itemId);
                    break;
                case EventPackageType.ITEM_FIRE:
                    itemControl.PlayerFireItem(eventPackage.playerItemData);
                    // The local player's own item removal is not done here; for other racers who
                    // still hold an item, the fire animation plays and the item is removed.
                    if (player.characterData.haveItem && !player.isMe) {
                        this.visableObjectControl.characterObject.PlayFireItemAnimation(eventPackage.playerItemData);
                        player.characterData.RemoveItem(false);
                    }
                    break;
                case EventPackageType.ONHIT_ITEM:
                    physicsControl.transform.localPosition = eventPackage.position;
                    player.OnAfterHitByItem(eventPackage.playerItemData);
                    break;
                case EventPackageType.JUMP:
                    physicsControl.transform.localPosition = eventPackage.position;
                    this.SetActionManage(ActionManager.Type.JUMP);
                    break;
                case EventPackageType.JUMP2:
                    physicsControl.transform.localPosition = eventPackage.position;
                    this.SetActionManage(ActionManager.Type.JUMP2);
                    break;
                case EventPackageType.ONHIT_HOR_TRAP:
                    // If talent entry 12 is learnt, endurance is added by its current level's
                    // value1 before the racer is knocked down for 1.6 s.
                    if (this.player.userTalentManager.talentDataDict[12].isLearnt) {
                        player.characterData.extraStat.AddEndurance(this.player.userTalentManager.talentDataDict[12].currentLevelSetting.value1);
                    }
                    this.SetActionManage(ActionManager.Type.KNOCK_DOWN, 1.6f);
                    if (this.playgroundControl.match.gameplayInterface != null) {
                        playgroundControl.match.gameplayInterface.AddMiniMapEvent(player, MiniMapEvent.TRAP);
                    }
                    break;
                case EventPackageType.ONHIT_VER_TRAP:
                    if (this.player.userTalentManager.talentDataDict[12].isLearnt) {
                        player.characterData.extraStat.AddEndurance(this.player.userTalentManager.talentDataDict[12].currentLevelSetting.value1);
                    }
                    this.SetActionManage(ActionManager.Type.KNOCK_BACK, 1.6f);
                    if (this.playgroundControl.match.gameplayInterface != null) {
                        playgroundControl.match.gameplayInterface.AddMiniMapEvent(player, MiniMapEvent.TRAP);
                    }
                    break;
                case EventPackageType.RESPAWN:
                    // Immunity lasts until 3 s after the event's network time, so every client
                    // ends it at the same moment regardless of when the event arrived.
                    player.characterData.trapImmunity.ExtendTimeTo(eventPackage.packageTime + 3);
                    this.SetActionManage(ActionManager.Type.RESPAWN);
                    break;
                case EventPackageType.EMOTION:
                    // Emotion ids with no preset are ignored.
                    if (RSProductionData.Get().emotionPresetDict.ContainsKey(eventPackage.emotionId)) {
                        EmotionControl_Base tempEmotionControl = (Instantiate(RSProductionData.Get().emotionPresetDict[eventPackage.emotionId].gameplayPrefab) as GameObject).GetComponent<EmotionControl_Base>();
                        tempEmotionControl.Setup(player);
                    }
                    break;
                case EventPackageType.CHARACTER_SKILL:
                    itemControl.PlayerUseSkill(eventPackage.playerSkillData);
                    break;
                case EventPackageType.ONHIT_SKILL:
                    physicsControl.transform.localPosition = eventPackage.position;
                    player.OnAfterHitBySkill(eventPackage.playerSkillData);
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// The octopus effect currently shown for the local player, kept so a new hit can expire the
    /// old one.
    /// </summary>
    public Effect_OctopusHit octopusOnHit;
    /// <summary>
    /// Only the local player sees the octopus screen effect, and only for octopus items. A new hit
    /// replaces any running effect, so at most one is shown. Reforge level 1 also extends
    /// jumpt2Restrict for the same stun duration.
    /// </summary>
    public void AffectedByOctopus(PlayerItemData playerItemData) {

        if (!this.player.isMe) {
            return;
        }

        if (playerItemData.type != ItemType.Octopus) {
            return;
        }

        if (octopusOnHit != null) {
            octopusOnHit.Expire();
        }

        octopusOnHit = GameEffects.LoadEffect<Effect_OctopusHit>(GameEffects.instance.octopus_Hit, Game.GetActivity().playgroundControl.gamePlayerCameraControl.cameraEffectContainer_T, false);
        if (playerItemData.reforge == 1) {
            player.characterData.jumpt2Restrict.ExtendTime(playerItemData.GetStunDuration(player), true);
        }
        octopusOnHit.Fire(player, playerItemData.GetStunDuration(player));
    }
}
