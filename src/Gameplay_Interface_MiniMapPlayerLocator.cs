/*
 * Animates one player's marker on the mini map. Setup picks a border for the local player or for
 * others, along with the character's avatar. UpdatePosition, called each frame by the mini map,
 * acts only on rank changes: it re-sorts the marker and tweens its scale. OnEventUpdate plays a
 * one-second colour-and-spin tween for hit, trap and death events, or a grey squash-and-lift exit
 * for END_GAME.
 */
using UnityEngine;

public class Gameplay_Interface_MiniMapPlayerLocator : UIComponent {
    public GameObject eventHandler;
    public Transform mainJoint_T;

    public tk2dSprite border_Sprite;
    public tk2dSprite avatar_Sprite;

    public Gradient eventGradient;

    /// <summary>
    /// The last rank seen; -1 makes the first UpdatePosition call always apply.
    /// </summary>
    private int currentPosition = -1;

    public void Setup(Data.Player player){
        this.border_Sprite.SetSprite(player.isMe?"MiniMap_PlayerLocator_BorderMe":"MiniMap_PlayerLocator_BorderOther");
        this.avatar_Sprite.SetSprite(player.currentCharacter.characterSettingPreset.miniMapAvatarSpriteName);
    }

    /// <summary>
    /// The border always sorts one above the avatar, so it draws on top.
    /// </summary>
    public int drawOrder {
        set {
            this.avatar_Sprite.SortingOrder = value;
            this.border_Sprite.SortingOrder = value + 1;
        }
    }

    public void UpdatePosition(Data.Player player){
        var newPosition = player.playerControl.physicsControl.rank;
        if(this.currentPosition == newPosition) return;
        this.currentPosition = newPosition;

        //set draw order
        this.drawOrder = (5 - newPosition) * 5 + 10;

        // Better ranks sort higher: rank 1 gives (5-1)*5+10 = 30 and rank 4 gives 15. The local
        // player is forced to 35, above any rank of 1 or more.
        if(player.isMe) this.drawOrder = 35;

        // Stops a running scale tween and starts from the current scale, so a quick rank change
        // blends instead of jumping.
        iTween.Stop(this.mainJoint_T.gameObject);
        float fromScale = this.mainJoint_T.localScale.x;
        // The marker shrinks by 8% per rank: rank 1 gives 0.782 and rank 2 about 0.719.
        float toScale = Mathf.Pow(0.92f, this.currentPosition) * 0.85f;

        Common.iTweenChange(this.mainJoint_T.gameObject, 0.3f, delegate(float offset) {
            var scale = Easing.EaseOutBack(fromScale, toScale, offset);
            this.mainJoint_T.localScale = new Vector3(scale, scale, scale);
        }, null);
    }

    public void OnEventUpdate(MiniMapEvent miniMapEvent){
        float rotationZFrom = 0f;
        float rotationZTo = 0f;
        float rotationYFrom = 0f;
        float rotationYTo = 0f;

        // Events other than these three keep every rotation target at 0, so they only play the
        // colour gradient; END_GAME is handled separately below.
        switch(miniMapEvent){
            case MiniMapEvent.HIT_BY_ITEM:
                rotationZTo = 720;
                break;
            case MiniMapEvent.TRAP:
                rotationZTo = -720;
                break;
            case MiniMapEvent.DEAD:
                rotationYTo = 720;
                break;
        }

        // The event tween runs on eventHandler, apart from the scale tween. Stopping it first lets
        // a new event replace one still in progress.
        iTween.Stop(this.eventHandler);
        if(miniMapEvent == MiniMapEvent.END_GAME){
            this.border_Sprite.color = new Color(0.5f, 0.5f, 0.5f);
            this.avatar_Sprite.color = new Color(0.5f, 0.5f, 0.5f);
            this.avatar_Sprite.transform.localEulerAngles = Vector3.zero;
            this.mainJoint_T.transform.localEulerAngles = Vector3.zero;

            Common.iTweenChange(this.eventHandler, 0.25f, delegate(float offset) {
                // Over 0.25 seconds the marker narrows to 0.3 wide, stretches to 2 tall and rises
                // 100 units.
                this.mainJoint_T.localScale = new Vector3(Easing.EaseInBack(1f, 0.3f, offset), Easing.EaseInBack(1f, 2f, offset), 1);
                this.mainJoint_T.localPosition = new Vector3(0, Easing.EaseInBack(0f, 100, offset), 0);
            }, null);
        }
        else{
            Common.iTweenChange(this.eventHandler, 1f, delegate(float offset) {
                this.border_Sprite.color = this.eventGradient.Evaluate(offset);
                this.avatar_Sprite.color = this.eventGradient.Evaluate(offset);
                this.avatar_Sprite.transform.localEulerAngles = new Vector3(0, 0, Easing.Linear(rotationZFrom, rotationZTo, offset));
                this.mainJoint_T.localEulerAngles = new Vector3(0, Easing.Linear(rotationYFrom, rotationYTo, offset), 0);
            }, null);
        }
    }
}
