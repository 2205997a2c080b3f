/*
 * Builds the in-match HUD and routes input and per-step refreshes to its sub-panels: position,
 * item and skill, emotion, announcer and mini-map. Create loads the prefab and runs Setup, which
 * sizes a full-screen mask, creates every panel and places the jump button. FixedUpdate refreshes
 * the position, item-skill and mini-map panels while a local player control exists. Touch-down
 * events become jump or item and skill actions on the playground control. ForceUnloadUI raises
 * isBusy and destroys the panels, after which every update, input and event entry point returns
 * early.
 */
using System;
using UnityEngine;
public class Gameplay_Interface : UIComponent
{
    public Transform mainJoint_T;
    public Button jumpButton;

    [HideInInspector]
    public Gameplay_Interface_ItemSkillPanel itemSkillPanel;
    [HideInInspector]
    public Gameplay_Interface_PositionPanel positionPanel;
    [HideInInspector]
    public Gameplay_Interface_EmotionPanel emotionPanel;
    [HideInInspector]
    public Gameplay_Interface_AnnouncerPanel announcerPanel;
    [HideInInspector]
    public Gameplay_Interface_MiniMapPanel miniMapPanel;
    public GameObject[] counterPrefab;

    public tk2dSlicedSprite maskSprite;

    public static Gameplay_Interface Create(Transform parent)
    {
        Gameplay_Interface gameplayInterface = PrefabLoader.Load<Gameplay_Interface>(PrefabID.Gameplay_Interface_Prefab, parent);
        gameplayInterface.Setup();
        return gameplayInterface;
    }

    /// <summary>
    /// These properties are re-read from global game state on every access, so they reflect
    /// whatever match and activity are current.
    /// </summary>
    public PlaygroundControl playgroundControl
    {
        get
        {
            return Game.GetActivity().playgroundControl;
        }
    }

    public Data.Match match
    {
        get
        {
            return Data.Match.GetCurrentMatch();
        }
    }

    public PlayerControl myPlayerControl
    {
        get
        {
            return this.playgroundControl.mainPlayerControl;
        }
    }

    public Data.Player me
    {
        get
        {
            return this.match.me;
        }
    }

    public void ShowCounter(int index)
    {
        // counterPrefab is indexed directly, so the index has to fall within the array.
        Gameplay_Interface_PositionObject positionObject = this.InstantiateAt<Gameplay_Interface_PositionObject>(this.counterPrefab[index], this.mainJoint_T);
        positionObject.Setup();
        // Places the counter at the canvas centre: x is half the width, and y is negative half the
        // height because y runs downward from the top joint.
        positionObject.localX = canvasWidth / 2;
        positionObject.localY = canvasHeight / -2;
        // The counter walks in over 0.3 seconds, holds for 0.6 seconds, walks out over 0.2 seconds
        // and is then destroyed, about 1.1 seconds in all.
        positionObject.WalkIn(() =>
        {
            Common.RunDelayAction(()=> {
                positionObject.WalkOut(()=> {
                    UnityEngine.Object.DestroyObject(positionObject.gameObject);
                }, 0.2f);
            },0.6f);
        }, 0.3f);
    }

    /// <summary>
    /// Once true, every update and input handler below returns immediately. Only ForceUnloadUI sets
    /// it, and nothing in this class sets it back to false.
    /// </summary>
    private bool isBusy = false;
    private void Setup()
    {
        // The mask is 2 units larger than the canvas and starts fully transparent, so it covers
        // the screen edges once faded in.
        this.maskSprite.dimensions = new Vector2(this.canvasWidth + 2, this.canvasHeight + 2);
        this.maskSprite.color = new Color(0, 0, 0, 0);
        this.maskSprite.transform.localPosition = new Vector3(this.canvasWidth / 2, this.canvasHeight / -2, 0);
        this.positionPanel = Gameplay_Interface_PositionPanel.Create(this);
        this.itemSkillPanel = Gameplay_Interface_ItemSkillPanel.Create(
            gameplayInterface: this,
            onItemButtonClicked: () => { this.itemButtonClicked(); },
            onSkillButtonClicked: () => { this.SkillButtonClicked(); }
        );
        // The emotion panel is created under this component's own transform, while the other
        // panels receive this interface.
        this.emotionPanel = Gameplay_Interface_EmotionPanel.Create(this.transform, (emotionId) => { this.emotionClicked(emotionId); });
        this.announcerPanel = Gameplay_Interface_AnnouncerPanel.Create(this);
        this.miniMapPanel = Gameplay_Interface_MiniMapPanel.Create(this);
        this.jumpButton.localX = this.canvasWidth - 120f;
        // Puts the jump button 120 in from the right edge and 120 up from the bottom.
        this.jumpButton.localY = (-this.canvasHeight) + 120f;
        this.jumpButton.isPenetrable = false;
        this.jumpButton.order = 50;
    }

    public void SetMaskAlpha(float toAlpha, Action onComplete)
    {
        // Stops any running fade so the new one starts from the mask's current alpha instead of
        // competing with the old tween.
        iTween.Stop(this.maskSprite.gameObject);

        float fromAlpha = this.maskSprite.color.a;

        Common.iTweenChange(this.maskSprite.gameObject, 1f, (offset) =>
        {
            // A linear fade over 1 second; for example, from 0 to 0.6 the alpha is 0.3 halfway
            // through.
            this.maskSprite.color = new Color(0, 0, 0, Easing.Linear(fromAlpha, toAlpha, offset));
        }, onComplete);
    }

    public void ForceUnloadUI()
    {
        // isBusy is raised before the panels are destroyed, so FixedUpdate and the input handlers
        // stop touching them.
        isBusy = true;
        UnityEngine.Object.DestroyObject(this.positionPanel.gameObject);
        UnityEngine.Object.DestroyObject(this.itemSkillPanel.gameObject);
        UnityEngine.Object.DestroyObject(this.emotionPanel.gameObject);
        UnityEngine.Object.DestroyObject(this.announcerPanel.gameObject);
        UnityEngine.Object.DestroyObject(this.miniMapPanel.gameObject);
        this.jumpButton.gameObject.SetActive(false);
    }

    void FixedUpdate()
    {
        if (isBusy == true)
            return;

        // No refreshes run until the local player control exists.
        if (this.myPlayerControl == null)
        {
            return;
        }

        this.positionPanel.Refresh();
        this.itemSkillPanel.Refresh();
        this.miniMapPanel.Refresh();
    }

    private void jumpButtonClicked()
    {
        if (isBusy == true)
            return;

        this.playgroundControl.PlayerActionFire();
    }

    private void itemButtonClicked()
    {
        if (isBusy == true)
            return;

        this.playgroundControl.PlayerItemFire();
    }

    private void SkillButtonClicked()
    {
        if (isBusy == true)
            return;

        this.playgroundControl.PlayerUseSkill();
    }

    private void emotionClicked(int emotionId)
    {
        if (isBusy == true)
            return;

        this.playgroundControl.PlayerEmotionSend(emotionId);
    }

    public override void OnButtonEvent(Button button, ButtonEventId buttonEventId, TouchEvent touchEvent)
    {
        if (isBusy == true)
            return;

        if (this.myPlayerControl == null)
        {
            return;
        }

        // Only DOWN events trigger gameplay actions. Every touch-down is passed to the item-skill
        // panel, which decides whether the button belongs to it.
        if (buttonEventId == ButtonEventId.DOWN)
        {
            if (button == this.jumpButton)
            {
                this.jumpButtonClicked();
            }

            //Action Item Skill Panel
            this.itemSkillPanel.OnTouchDown(button);
        }

        // The base handler is skipped entirely while busy or before the local player control
        // exists.
        base.OnButtonEvent(button, buttonEventId, touchEvent);
    }

    public void AddAnnouncerEvent(Data.PlayerItemData itemData, Data.Player defenser)
    {
        if (isBusy == true)
            return;

        if (this.announcerPanel != null)
        {
            this.announcerPanel.AddEvent(itemData, defenser);
        }
    }

    public void AddMiniMapEvent(Data.Player player, MiniMapEvent miniMapEvent)
    {
        if (isBusy == true)
            return;

        if (this.miniMapPanel != null)
        {
            this.miniMapPanel.AddEvent(player, miniMapEvent);
        }
    }
}
