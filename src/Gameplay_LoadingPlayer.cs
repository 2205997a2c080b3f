/*
 * One player's card on the loading screen, bound to a seat index in the current match's player
 * list. Setup builds the avatar and name label and starts the card transparent. Refresh shows a
 * progress bar for players who are in the room, AI or disconnected. The walkInOut and drawOrder
 * setters let the loading screen fade and sort all parts of the card together.
 */
using UnityEngine;

public class Gameplay_LoadingPlayer : UIComponent {
    public BoxCollider boxCollider;

    private int playerIndex;
    public tk2dSprite portraitSprite;
    public tk2dSprite borderSprite;

    public Transform userAvatarContainer_T;
    public Transform userNameContainer_T;
    private Label userName_Label;
    private UserAvatar userAvatar;
    private Color userNameColor = Common.HexToColor("#ffffffff");

    public Transform progressJoint_T;
    public tk2dSlicedSprite progressSprite;


    /// <summary>
    /// The player is looked up by index on every access, so the match's player list must keep its
    /// order while loading.
    /// </summary>
    private Data.Player player{
        get{
            return Data.Match.GetCurrentMatch().players[playerIndex];
        }
    }

    public void Setup(int playerIndex){
        this.playerIndex = playerIndex;

        this.userAvatar = UserAvatar.Create(this.userAvatarContainer_T, 1.1f);
        this.userAvatar.SetAvatar(player);

        this.userName_Label = Label.Create(this.userNameContainer_T).SetSize(6.5f).SetTextAnchor(TextAnchor.LowerCenter).SetColor(userNameColor);
        this.userName_Label.SetText(player.name).Commit();

        this.portraitSprite.SetSprite(player.currentCharacter.characterSettingPreset.portraitSpriteName);

        this.progressJoint_T.gameObject.SetActive(false);
        // This must come after the avatar and label are created, because the setter writes to
        // both.
        this.walkInOut = 0f;
    }

    public void Refresh(){
        if(player.isInRoom || player.isAI || player.isDisconnected){
            this.progressJoint_T.gameObject.SetActive(true);
            // Progress from 0 to 100 maps to a bar 64 to 700 wide; for example, 50 gives 382. Lerp
            // clamps values outside that range.
            this.progressSprite.dimensions = new Vector2(Mathf.Lerp(64, 700, player.loadingProgress / 100f), this.progressSprite.dimensions.y);
        }
        else{
            this.progressJoint_T.gameObject.SetActive(false);
        }
    }

    public float walkInOut{
        set{
            this.spritesAlpha = value;
            this.userAvatar.alpha = value;
            this.userName_Label.SetColor(userNameColor * new Color(1f, 1f, 1f, value)).Commit();
        }
    }

    public int drawOrder {
        set {
            this.spritesDrawOrder = value;
            // The avatar and name draw 10 above the card sprites.
            this.userAvatar.drawOrder = value + 10;
            this.userName_Label.SetDrawOrder (value + 10, DrawLayerIds.DEFAULT).Commit();
        }
    }
}
