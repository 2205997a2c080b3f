/*
 * Drives the bottom item-and-skill panel from the local player's character data, and Refresh polls
 * it once per frame. Refresh mirrors the main and spare item slots, the MP bar and the skill icon.
 * Every 0.08 seconds it also calls rolling, which flashes random item sprites in any slot whose
 * item is not ready yet. Both methods share the cached ids currentMainItemId and
 * currentSpareItemId: rolling sets them to -1 or 0 so that the next Refresh shows the real item or
 * clears the slot. Flags on the item data objects make each smoke burst and each roll-finished
 * burst play once. Button presses go to the callbacks passed to Create.
 */
using UnityEngine;
using System;

public class Gameplay_Interface_ItemSkillPanel : UIComponent {
    [HideInInspector]public Gameplay_Interface gameplayInterface;

    /// <summary>
    /// OnTouchDown invokes this without a null check, so Create must be given non-null callbacks.
    /// </summary>
    public Action onSkillButtonClicked;
    public Action onItemButtonClicked;

    //audio
    public AudioSource itemRolling_AS;
    public AudioClip itemRollDone_Clip;

    //particle system
    public ParticleSystem mainItemSmokePS;
    public ParticleSystem spareItemSmokePS;

    public ParticleSystem mainItemRollingCiclePS;
    public ParticleSystem mainItemRollingSparkPS;

    public ParticleSystem spareItemRollingCiclePS;
    public ParticleSystem spareItemRollingSparkPS;

    //panels
    public tk2dSprite panelSprite;
    public tk2dSprite panelBaseSprite;
    public Renderer mpBar_R;

    //buttons
    public Button itemButton;
    public Button skillButton;

    //items/skills
    public tk2dSprite mainItemSprite;
    public tk2dSprite spareItemSprite;
    public tk2dSprite skillItemSprite;


    //for fake items
    private float rollingCounter = 0;
    private bool isSkillOn = false;
    private bool isRollingMainItem = false;
    private bool isRollingSpareItem = false;

    /// <summary>
    /// The previous random pick from GetRandomItem, kept so that two rolled sprites in a row never
    /// match. Its starting value of 0 lies outside the 1..10 pick range, so the first pick always
    /// passes.
    /// </summary>
    private int lastRolling = 0;
    /// <summary>
    /// -1 means the slot shows no real item. While rolling, rolling writes -1 so that any ready
    /// item id differs and Refresh redraws. When the slot empties, rolling writes 0 so that
    /// Refresh's clearing branch runs.
    /// </summary>
    private int currentMainItemId = -1;
    private int currentSpareItemId = -1;

    /// <summary>
    /// 0.08 seconds between random sprite swaps, which is about 12 swaps per second.
    /// </summary>
    private float rollingInterval = 0.08f;

    public PlaygroundControl playgroundControl{
        get{
            return gameplayInterface.playgroundControl;
        }
    }

    public Data.Match match{
        get{
            return gameplayInterface.match;
        }
    }

    public PlayerControl myPlayerControl{
        get{
            return gameplayInterface.myPlayerControl;
        }
    }

    public Data.Player me{
        get{
            return gameplayInterface.me;
        }
    }

    public static Gameplay_Interface_ItemSkillPanel Create(Gameplay_Interface gameplayInterface, Action onItemButtonClicked, Action onSkillButtonClicked){
        // gameplayInterface must be assigned before Setup runs, because Setup reads the canvas
        // height and the local player through it.
        var gameplay_Interface_ItemSkillPanel = UIComponentPool.Load<Gameplay_Interface_ItemSkillPanel>(PrefabID.Gameplay_Interface_ItemSkillPanel_Prefab, gameplayInterface.mainJoint_T);
        gameplay_Interface_ItemSkillPanel.gameplayInterface = gameplayInterface;

        gameplay_Interface_ItemSkillPanel.onSkillButtonClicked = onSkillButtonClicked;
        gameplay_Interface_ItemSkillPanel.onItemButtonClicked = onItemButtonClicked;

        gameplay_Interface_ItemSkillPanel.Setup();

        return gameplay_Interface_ItemSkillPanel;
    }

    private void Setup(){
       this.localX = 0;
       this.localY = -gameplayInterface.canvasHeight;

        // The base sorts at 48, the MP bar at 49 and the panel at 50, so the bar draws between the
        // two panel sprites.
        this.panelBaseSprite.SortingOrder = 48;
        this.panelSprite.SortingOrder = 50;

        this.mpBar_R.sortingLayerName = this.panelSprite.renderer.sortingLayerName;
        this.mpBar_R.sortingOrder = 49;

        // Both item slots start fully transparent until Refresh sees a ready item.
        this.mainItemSprite.color = new Color(1f, 1f, 1f, 0);
        this.spareItemSprite.color = new Color(1f, 1f, 1f, 0);
        this.skillItemSprite.SetSprite(this.me.currentCharacter.skillPreset.iconSpriteName);
        // The skill icon starts dimmed; Refresh switches it on once MP is full.
        this.SkillOff();

        this.SetParticle(this.mainItemSmokePS, this.mainItemSprite.renderer.sortingLayerName, 100, this.mainItemSmokePS.gameObject.transform.lossyScale.x);
        this.SetParticle(this.mainItemRollingCiclePS, this.mainItemSprite.renderer.sortingLayerName, 100, this.mainItemRollingCiclePS.gameObject.transform.lossyScale.x);
        this.SetParticle(this.mainItemRollingSparkPS, this.mainItemSprite.renderer.sortingLayerName, 100, this.mainItemRollingSparkPS.gameObject.transform.lossyScale.x);

        // The spare-slot effects are scaled to half the size and speed of the main-slot effects.
        this.SetParticle(this.spareItemSmokePS, this.spareItemSprite.renderer.sortingLayerName, 100, this.spareItemSmokePS.gameObject.transform.lossyScale.x * 0.5f);
        this.SetParticle(this.spareItemRollingCiclePS, this.spareItemSprite.renderer.sortingLayerName, 100, this.spareItemRollingCiclePS.gameObject.transform.lossyScale.x * 0.5f);
        this.SetParticle(this.spareItemRollingSparkPS, this.spareItemSprite.renderer.sortingLayerName, 100, this.spareItemRollingSparkPS.gameObject.transform.lossyScale.x * 0.5f);

        this.itemRolling_AS.mute = !PPs.baseData.playerSetting_IsAudioOn;
    }

    /// <summary>
    /// Multiplies the system's current start size and speed, so calling it twice on the same system
    /// would compound the scale; Setup calls it once per system.
    /// </summary>
    private void SetParticle(ParticleSystem ps, string sortingLayerName, int sortingOrder, float scale = 1f){
        ps.startSize = ps.startSize * scale;
        ps.startSpeed = ps.startSpeed * scale;
        ps.renderer.sortingLayerName = sortingLayerName;
        ps.renderer.sortingOrder = sortingOrder;
    }

    public void Refresh(){
        //magic button
        this.mpBar_R.material.SetFloat("_Cutoff", Mathf.Clamp((1 - myPlayerControl.player.characterData.currentMpRatio), 0.02f, 0.98f));

        //the item of main slot
        if(!me.characterData.haveItem){
            // The slot is cleared only if something is shown, so the sprite is not rewritten every
            // frame.
            if(currentMainItemId >= 0){
                this.currentMainItemId = -1;
                this.mainItemSprite.color = new Color(1f, 1f, 1f, 0);
            }
        }
        else if(me.characterData.currentItem.isItemReady && me.characterData.currentItem.itemId != currentMainItemId){
            // The id check means the sprite is set once per new ready item. After rolling has set
            // the id to -1, any ready item differs and gets drawn.
            this.currentMainItemId = me.characterData.currentItem.itemId;
            this.mainItemSprite.color = new Color(1f, 1f, 1f, 1f);
            this.mainItemSprite.SetSprite(me.characterData.currentItem.spriteName);
        }

        //the item of spare slot
        if(currentSpareItemId >= 0){
            // A shown spare item is cleared when the spare slot empties or holds a different item.
            // The else branch then picks up the new item on a later frame.
            if(me.characterData.spareItem == null || me.characterData.spareItem.itemId != currentSpareItemId){
                this.currentSpareItemId = -1;
                this.spareItemSprite.color = new Color(1f, 1f, 1f, 0);
            }
        }
        else if(me.characterData.spareItem != null && me.characterData.spareItem.isItemReady){
            // Only a ready spare item is shown here; rolling animates a spare item that is not
            // ready.
            this.currentSpareItemId = me.characterData.spareItem.itemId;
            this.spareItemSprite.color = new Color(1f, 1f, 1f, 1f);
            this.spareItemSprite.SetSprite(me.characterData.spareItem.spriteName);
        }

        //skill on/off
        if(isSkillOn)
        {
            //if skill is on and mp not max -> off
            if(!me.characterData.isMpMax) SkillOff();
        }
        else
        {
            //if skill is off and mp max -> on
            if(me.characterData.isMpMax) SkillOn();
        }

        //roll
        rollingCounter += Time.deltaTime;
        // At 60 frames per second (dt ≈ 0.0167) this fires about every fifth frame. Any time left
        // over past the interval is dropped when the counter resets to 0.
        if(rollingCounter >= rollingInterval){
            this.rolling();
            rollingCounter = 0;
        }

        //main item smoke
        if(me.characterData.currentItem != null && me.characterData.currentItem.isDesmondSkill){
            // The flag is used up here so the smoke fires once. isRollEffect is set so that the
            // roll-finished block below does not also fire for this item.
            this.mainItemSmokePS.Emit(15);
            me.characterData.currentItem.isDesmondSkill = false;
            me.characterData.currentItem.isRollEffect = true;//disable anyother effect
        }

        //spare item smoke
        if(me.characterData.spareItem != null && me.characterData.spareItem.isDesmondSkill){
            this.spareItemSmokePS.Emit(15);
            me.characterData.spareItem.isDesmondSkill = false;
            me.characterData.spareItem.isRollEffect = true;//disable anyother effect
        }

        //main item rolling done
        if(me.characterData.currentItem != null && me.characterData.currentItem.isItemReady && !me.characterData.currentItem.isRollEffect){
            // Setting isRollEffect marks the burst as played, so the ring, sparks, sound and
            // character effect happen once per ready item.
            this.mainItemRollingCiclePS.Emit(1);
            this.mainItemRollingSparkPS.Emit(20);
            me.characterData.currentItem.isRollEffect = true;

            itemRolling_AS.PlayOneShot(this.itemRollDone_Clip);
            me.playerControl.visableObjectControl.PlayEffect_ItemRollCompleted();
        }

        //spare item rolling done
        if(me.characterData.spareItem != null && me.characterData.spareItem.isItemReady && !me.characterData.spareItem.isRollEffect){
            this.spareItemRollingCiclePS.Emit(1);
            this.spareItemRollingSparkPS.Emit(15);
            me.characterData.spareItem.isRollEffect = true;

            itemRolling_AS.PlayOneShot(this.itemRollDone_Clip);
            me.playerControl.visableObjectControl.PlayEffect_ItemRollCompleted();
        }
    }

    public void SkillOn(){
        this.isSkillOn = true;
        this.skillItemSprite.color = new Color(1f, 1f, 1f, 1f);
    }

    public void SkillOff(){
        this.isSkillOn = false;
        // The icon is greyed to 30% brightness while MP is not full.
        this.skillItemSprite.color = new Color(0.3f, 0.3f, 0.3f, 1f);
    }

    /// <summary>
    /// Refresh calls this every rollingInterval. For each slot there are three cases: an unready
    /// item keeps the rolling flag set and swaps in a random sprite; a ready item only ends
    /// rolling; an empty slot ends rolling by setting the id to 0.
    /// </summary>
    public void rolling(){
        if(me.characterData.currentItem != null){
            if(me.characterData.currentItem.isItemReady){
                if(isRollingMainItem) isRollingMainItem = false;
            }
            else{
                isRollingMainItem = true;
                // -1 makes the ready item's id differ from the cached id, so Refresh replaces the
                // random sprite with the real one.
                this.currentMainItemId = -1;
                this.mainItemSprite.color = new Color(1f, 1f, 1f, 1f);
                this.mainItemSprite.SetSprite(this.GetRandomItem().spriteName);
            }
        }
        else{
            if(isRollingMainItem){
                isRollingMainItem = false;
                // 0 passes Refresh's currentMainItemId >= 0 test while haveItem is false, so the
                // next Refresh hides the leftover random sprite and resets the id to -1.
                this.currentMainItemId = 0;
            }
        }

        if(me.characterData.spareItem != null){
            if(me.characterData.spareItem.isItemReady){
                if(isRollingSpareItem) isRollingSpareItem = false;
            }
            else{
                isRollingSpareItem = true;
                this.currentSpareItemId = -1;
                this.spareItemSprite.color = new Color(1f, 1f, 1f, 1f);
                this.spareItemSprite.SetSprite(this.GetRandomItem().spriteName);
            }
        }
        else{
            if(isRollingSpareItem){
                isRollingSpareItem = false;
                // The same applies to the spare slot: 0 meets Refresh's >= 0 test while spareItem
                // is null, so the slot is cleared.
                this.currentSpareItemId = 0;
            }
        }

        if(this.isRollingMainItem || this.isRollingSpareItem){
            // The looping sound starts only if it is not already playing. When rolling ends, only
            // loop is turned off, so the current pass finishes on its own.
            if(!itemRolling_AS.isPlaying){
                itemRolling_AS.Play();
                itemRolling_AS.loop = true;
            }
        }
        else{
            itemRolling_AS.loop = false;
        }
    }

    /// <summary>
    /// Draws from 1 to 10, because the int overload of Range excludes its upper bound. It retries
    /// until the value differs from the previous pick; for example, after a 4, another 4 is
    /// redrawn.
    /// </summary>
    private Data.ItemData GetRandomItem(){
        int pick = this.lastRolling;
        while(pick == this.lastRolling){
            pick = UnityEngine.Random.Range(1, 11);
        }
        this.lastRolling = pick;
        return new Data.ItemData(pick, 1, 0, null);
    }


    public void OnTouchDown(Button button){
        // Only the panel's two button references are matched; any other button is ignored.
        if(button == itemButton){
            onItemButtonClicked();
        }
        else if(button == skillButton){
            onSkillButtonClicked();
        }
    }
}
