/*
 * Shows one team-match slot with an avatar, character icon, name, level and host marker, and hides
 * the player details while the slot is empty. Setup builds the avatar and labels and starts the
 * slot hidden. Refresh fills the slot from a UserSummary or empties it when given null, and
 * walkInOut slides and fades the whole slot in. PopUpEmotion spawns an emotion effect at the
 * slot's bubble joint.
 */
using UnityEngine;

using Data;
using ApiJson;

public class TeamMatch_UserInfoPanel : UIComponent
{
    public Transform mainJoint_T;
    public Transform joinedJoint_T;

    public tk2dSprite masterSprite;
    public tk2dSprite characterSprite;
    public Transform avatarContainer_T;
    public Transform bubbleJoint_T;
    private UserAvatar userAvatar;

    public Transform nameLabelContainer_T;
    private Label nameLabel;

    public Transform levelLabelContainer_T;
    private Label levelLabel;

    public Transform levelTitleLabelContainer_T;
    private Label levelTitleLabel;

    private Color textColor = new Color(1, 1, 1, 1);

    private string lastName = string.Empty;

    public void Setup()
    {
        // Draws the avatar at 1.2 scale inside its container.
        userAvatar = UserAvatar.Create(avatarContainer_T, 1.2f);

        nameLabel = Label.Create(nameLabelContainer_T)
                          .SetSize(7)
                          .SetTextAnchor(TextAnchor.MiddleCenter)
                          .SetDrawOrder(1, DrawLayerIds.DEFAULT)
                          .SetColor(textColor)
                          .SetBorder(true, new Color(0, 0, 0))
                          .SetBold(true)
                          .SetDrawOrder(20, DrawLayerIds.DEFAULT);

        levelLabel = AddLabel(levelLabelContainer_T)
                            .SetColor(textColor)
                            .SetSize(12)
                            .SetTextAnchor(TextAnchor.MiddleCenter)
                            .SetBorder(true, new Color(0, 0, 0))
                            .SetBold(true)
                            .SetDrawOrder(20, DrawLayerIds.DEFAULT);

        levelTitleLabel = AddLabel(levelTitleLabelContainer_T)
                                .SetColor(textColor)
                                .SetSize(5)
                                .SetTextAnchor(TextAnchor.MiddleCenter)
                                .SetBorder(true, new Color(0, 0, 0))
                                .SetBold(true)
                                .SetDrawOrder(20, DrawLayerIds.DEFAULT);
        // This caption stays fixed, and only the name and level labels change in Refresh.
        levelTitleLabel.SetText("@keyword.player.level").Commit();

        spritesDrawOrder = 1;

        // The slot begins 300 units below its resting position and fully transparent.
        walkInOut = 0;

        // The player details stay hidden until Refresh receives a non-null summary.
        joinedJoint_T.gameObject.SetActive(false);
    }

    public float walkInOut
    {
        set
        {
            // Slides up from y -300 at value 0 to y 0 at value 1, so a value of 0.5 places the
            // slot at -150.
            mainJoint_T.localPosition = new Vector3(0, Mathf.Lerp(-300, 0, value), 0);

            spritesAlpha = value;
            userAvatar.alpha = value;

            // Colour multiplication works per channel, so the white text keeps its RGB and takes
            // value as its alpha.
            var mulAlpha = new Color(1, 1, 1, value);
            nameLabel.SetColor(textColor * mulAlpha).Commit();
            levelLabel.SetColor(textColor * mulAlpha).Commit();
            levelTitleLabel.SetColor(textColor * mulAlpha).Commit();
        }
    }

    /// <summary>
    /// Looks up the emotion id in the production data's preset dictionary, instantiates that
    /// preset's gameplay prefab and attaches it to the bubble joint.
    /// </summary>
    public void PopUpEmotion(int emotionId)
    {
        (GameObject.Instantiate(RSProductionData.Get().emotionPresetDict[emotionId].gameplayPrefab) as GameObject).GetComponent<EmotionControl_Base>().Setup(bubbleJoint_T);
    }

    public void Refresh(UserSummary userSummary, bool isMaster)
    {
        // The host marker is updated even when the slot is empty.
        masterSprite.gameObject.SetActive(isMaster);

        if (userSummary == null)
        {
            joinedJoint_T.gameObject.SetActive(false);
        }
        else
        {
            joinedJoint_T.gameObject.SetActive(true);
            nameLabel.SetText(userSummary.username).Commit();
            levelLabel.SetText(userSummary.currentLevel.ToString()).Commit();


            // The outlook string is parsed once and supplies the character id for both the
            // fallback avatar and the character icon.
            OutlookSet outlook = new OutlookSet(userSummary.outlookString);
            
            // A Facebook avatar is used only when the id is non-empty and not "0"; otherwise the
            // avatar shows the character.
            if(!string.IsNullOrEmpty(userSummary.facebookId) && userSummary.facebookId != "0" )
            {
                userAvatar.SetAvatar(new Data.FacebookUser { facebookUid = userSummary.facebookId });
            }
            else
            {
                userAvatar.SetAvatar(outlook.characterId);
            }

            // Gives the local player's own slot a distinct border when the summary uid matches the
            // user's search key.
            if(userSummary.uid == Game.runtimeData.user.searchKey)
            {
                userAvatar.borderSprite.SetSprite("AvatarBorder_Me");
            }

            characterSprite.SetSprite(new Character(outlook.characterId).characterSettingPreset.homeInterfaceIconSpriteName);
        }
    }
}
