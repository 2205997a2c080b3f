/*
 * One row of the result list for a player. Setup places the row by index and fills in name and
 * avatar. It shows reward text for the local player or a UID for others, plus a waiting time.
 * Refresh later finds the player's rank in the current match's goal order, slides the row to that
 * slot, and shows the finish time and place badge. Rows are 120 units apart, so index 2 sits at y
 * = -240.
 */
using UnityEngine;

public class Result_Option : Button
{
    public Transform mainJoint_T;
    public Transform nameLabelContainer_T;
    /// <summary>
    /// Each label and the avatar are created on first access under their container, so drawOrder
    /// and alpha may create ones that a row never fills.
    /// </summary>
    private Label _nameLabel;
    public Label nameLabel
    {
        get
        {
            if (_nameLabel == null)
            {
                _nameLabel = Label.Create(nameLabelContainer_T);
                _nameLabel.SetSize(7).SetTextAnchor(TextAnchor.MiddleLeft).SetColor(mainColor);
            }
            return _nameLabel;
        }
    }
    public Transform timeLabelContainer_T;
    private Label _timeLabel;
    public Label timeLabel
    {
        get
        {
            if (_timeLabel == null)
            {
                _timeLabel = Label.Create(timeLabelContainer_T);
                _timeLabel.SetSize(5.5f).SetTextAnchor(TextAnchor.MiddleRight).SetColor(mainColor);
            }
            return _timeLabel;
        }
    }
    public Transform uidLabelContainer_T;
    private Label _uidLabel;
    public Label uidLabel
    {
        get
        {
            if (_uidLabel == null)
            {
                _uidLabel = Label.Create(uidLabelContainer_T);
                _uidLabel.SetSize(5.5f).SetTextAnchor(TextAnchor.MiddleLeft).SetColor(subColor);
            }
            return _uidLabel;
        }
    }
    public Transform coinLabelContainer_T;
    private Label _coinLabel;
    public Label coinLabel
    {
        get
        {
            if (_coinLabel == null)
            {
                _coinLabel = Label.Create(coinLabelContainer_T);
                _coinLabel.SetSize(5.5f).SetTextAnchor(TextAnchor.MiddleLeft).SetColor(subColor);
            }
            return _coinLabel;
        }
    }
    public Transform expLabelContainer_T;
    private Label _expLabel;
    public Label expLabel
    {
        get
        {
            if (_expLabel == null)
            {
                _expLabel = Label.Create(expLabelContainer_T);
                _expLabel.SetSize(5.5f).SetTextAnchor(TextAnchor.MiddleLeft).SetColor(subColor);
            }
            return _expLabel;
        }
    }
    public Transform avatarContainer_T;
    private UserAvatar _avatar;
    private UserAvatar avatar
    {
        get
        {
            if (_avatar == null)
            {
                _avatar = UserAvatar.Create(avatarContainer_T, 0.85f);
            }
            return _avatar;
        }
    }
    public tk2dSprite positionSprite;
    public tk2dSlicedSprite titleSprite;
    public tk2dSlicedSprite subTitleSprite;

    public Transform userJoint;
    public Transform playerJoint;

    public Data.Player player;

    private Color mainColor = Common.HexToColor("#23100b");
    private Color subColor = Common.HexToColor("#ffffff");

    public void Setup(Data.Player player, int index)
    {
        SetPosition(index, true);

        this.player = player;
        nameLabel.SetText(player.name).Commit();

        timeLabel.SetText("@ui.result.wait").Commit();

        avatar.SetAvatar(player);

        // The local player's row shows coin and exp gains from the current match's log handler
        // under userJoint; other rows show the UID under playerJoint.
        if (player.isMe)
        {
            titleSprite.SetSprite("ResultTitlePanel_A");
            subTitleSprite.color = new Color(0.07843138f, 0.1176471f, 0.1568628f);

            var logHandler = Data.Match.GetCurrentMatch().logHandler;

            coinLabel.SetText("+" + logHandler.coinAdd).Commit();
            expLabel.SetText("+" + logHandler.expAdd).Commit();
            userJoint.gameObject.SetActive(true);
            playerJoint.gameObject.SetActive(false);
        }
        else
        {
            titleSprite.SetSprite("ResultTitlePanel_B");
            subTitleSprite.color = new Color(0.4705883f, 0.4313726f, 0.3921569f);

            uidLabel.SetText("UID: " + player.searchKeyObject.name).Commit();
            userJoint.gameObject.SetActive(false);
            playerJoint.gameObject.SetActive(true);
        }

        // The place badge stays hidden until a goal result exists.
        positionSprite.gameObject.SetActive(false);

        drawOrder = 10;
    }

    /// <summary>
    /// Starts at -1 so the first SetPosition always applies, even for index 0.
    /// </summary>
    private int thisIndex = -1;
    private void SetPosition(int index, bool isForce = false)
    {
        if (thisIndex == index) return;

        thisIndex = index;
        // isForce jumps straight to the slot. Otherwise any running tween is stopped and a 0.25 s
        // eased move starts from the current y, so a rank change mid-slide continues from where
        // the row is.
        if (isForce)
        {
            localY = index * -120;
        }
        else
        {
            var fromY = localY;
            var toY = index * -120;

            iTween.Stop(gameObject);
            Common.iTweenChange(gameObject, 0.25f, (float offset) =>
            {
                localY = Easing.EaseOutCubic(fromY, toY, offset);
            });
        }
    }

    public void Refresh()
    {
        if (player == null) return;

        var thisPosition = 0;
        var orederdPlayers = Data.Match.GetCurrentMatch().orederdPlayersByGoalResult;
        // The loop does not stop at a match; if the player is absent, thisPosition stays 0, so a
        // finished player then gets the first-place badge.
        for (var index = 0; index < orederdPlayers.Count; index++)
        {
            var item = orederdPlayers[index];
            if (item.searchKey == player.searchKey)
            {
                thisPosition = index;
                SetPosition(thisPosition);
            }
        }

        if (player.goalResult != null)
        {
            // Minutes and seconds are padded to two digits and milliseconds are cut to hundredths:
            // 987 ms becomes 98, and 5 ms becomes 00.
            timeLabel.SetText(Translate.T("ui.result.timeFormat",
                                          "@mins", string.Format("{0:00}", player.goalResult.timeSpan.Minutes),
                                          "@seconds", string.Format("{0:00}", player.goalResult.timeSpan.Seconds),
                                          "@milliseconds", string.Format("{0:00}", Mathf.FloorToInt(player.goalResult.timeSpan.Milliseconds / 10f))
                                         )).Commit();

            positionSprite.gameObject.SetActive(true);
            // Only places 0 to 3 set a sprite; a later place shows the badge with whatever sprite
            // it already has.
            if (thisPosition == 0)
            {
                positionSprite.SetSprite("hud_Position_01");
            }
            else if (thisPosition == 1)
            {
                positionSprite.SetSprite("hud_Position_02");
            }
            else if (thisPosition == 2)
            {
                positionSprite.SetSprite("hud_Position_03");
            }
            else if (thisPosition == 3)
            {
                positionSprite.SetSprite("hud_Position_04");
            }
        }
        else
        {
            positionSprite.gameObject.SetActive(false);
        }
    }

    public float walkInOut
    {
        set
        {
            base.OnWalkInOut(value);

            // The base walk runs first; the content slides from x = 500 to 0 with EaseOutCirc as
            // value goes from 0 to 1.
            mainJoint_T.localPosition = new Vector3(Easing.EaseOutCirc(500f, 0f, value), 0f, 0);

            this.alpha = value;
        }
    }

    public int drawOrder
    {
        set
        {
            // Offsets stack the layers: sprites at the base, labels 10 above, avatar 20 and the
            // place badge 30, so the badge draws on top.
            spritesDrawOrder = value;
            nameLabel.drawOrder = value + 10;
            timeLabel.drawOrder = value + 10;
            uidLabel.drawOrder = value + 10;
            coinLabel.drawOrder = value + 10;
            expLabel.drawOrder = value + 10;
            avatar.drawOrder = value + 20;
            positionSprite.SortingOrder = value + 30;          
        }
    }

    public float alpha
    {
        set
        {
            spritesAlpha = value;
            nameLabel.SetColor(mainColor * new Color(1, 1, 1, value)).Commit();
            timeLabel.SetColor(mainColor * new Color(1, 1, 1, value)).Commit();
            uidLabel.SetColor(subColor * new Color(1, 1, 1, value)).Commit();
            avatar.alpha = value;
            positionSprite.color = new Color(1, 1, 1, value);
        }
    }
}
