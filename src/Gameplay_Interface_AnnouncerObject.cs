/*
 * Shows one row of the gameplay announcer: an item event with its owner's avatar and a stack of
 * avatars for the players it hit. The panel matches rows by guid, orders them by eventCounter and
 * removes them once lastUpdateTime is old. Setup must run before AddTarget, because AddTarget
 * re-sorts the avatars and resets draw order, which writes to mainAvatar without a null check.
 * SetToPosition tweens the row into slot 0 to 3, moving it down, shrinking it and fading it.
 */
using System.Collections.Generic;
using UnityEngine;
public class Gameplay_Interface_AnnouncerObject : UIComponent
{
    [HideInInspector]
    public string guid = string.Empty;
    /// <summary>
    /// Holds the panel's running counter at this row's latest event; a higher value sorts the row
    /// nearer the top.
    /// </summary>
    public int eventCounter = 0;

    public tk2dSprite panelSprite;
    public tk2dSprite eventSprite;

    private UserAvatar mainAvatar;

    public Transform mainAvatarContainer_T;
    public Transform subAvatarContainer_T;

    private List<UserAvatar> subAvatars = new List<UserAvatar>();

    public Transform mainJoint_T;
    public Transform subJoint_T;

    /// <summary>
    /// Reset by AddTarget; the panel removes the row when this is more than 5 seconds old.
    /// </summary>
    public ITime lastUpdateTime = new ITime();

    /// <summary>
    /// -1 until the first SetToPosition, so any earlier ResetDrawOrder uses draw order -10.
    /// </summary>
    private int currentPosition = -1;

    private float _alpha = 0f;
    public float alpha
    {
        get
        {
            return this._alpha;
        }
        set
        {
            this._alpha = value;
            this.panelSprite.color = new Color(1f, 1f, 1f, value);
            // The event sprite is tinted mid-grey, while the panel stays white.
            this.eventSprite.color = new Color(0.5f, 0.5f, 0.5f, value);
            if (this.mainAvatar != null)
            {
                this.mainAvatar.alpha = value;
            }

            if (this.subAvatars != null)
            {
                foreach (var item in this.subAvatars)
                {
                    item.alpha = value;
                }
            }
        }
    }

    private float _drawOrder = 0f;
    public int drawOrder
    {
        set
        {
            this.panelSprite.SortingOrder = value;
            // With value 10, the panel draws at 10, the event icon and main avatar at 11, and sub
            // avatars at 11, 16, 21 and so on, 5 apart.
            this.eventSprite.SortingOrder = value + 1;
            this.mainAvatar.drawOrder = value + 1;
            if (this.subAvatars != null)
            {
                int index = 0;
                foreach (var item in this.subAvatars)
                {
                    item.drawOrder = value + 1 + (index * 5);
                    index++;
                }
            }
        }
    }

    public void Setup(Data.PlayerItemData playerItemData, int eventCounter)
    {
        this.guid = playerItemData.guid;
        this.eventSprite.SetSprite(playerItemData.announcerSpriteName);
        this.mainAvatar = UserAvatar.Create(this.mainAvatarContainer_T, 0.75f);
        this.mainAvatar.SetAvatar(playerItemData.owner);
        this.eventCounter = eventCounter;
    }

    public void AddTarget(Data.Player player, int eventCounter)
    {
        var subAvatar = UserAvatar.Create(this.subAvatarContainer_T, 0.75f);
        subAvatar.SetAvatar(player);
        this.subAvatars.Add(subAvatar);
        this.eventCounter = eventCounter;
        this.lastUpdateTime = new ITime();

        this.SortingSubAvater();
    }

    public void SortingSubAvater()
    {
        int count = this.subAvatars.Count;
        int currentCount = 0;
        foreach (var item in this.subAvatars)
        {
            currentCount++;
            // Fans the avatars diagonally with the newest at the origin. With 3 avatars the
            // offsets are (20, -10), (10, -5) and (0, 0).
            item.localX = (count - currentCount) * 10;
            item.localY = (count - currentCount) * -5;
        }
        this.ResetDrawOrder();
    }

    public void SetToPosition(int position)
    {
        // The check runs before clamping, so repeating a position above 3 while already at 3
        // restarts the tween.
        if (this.currentPosition == position)
        {
            return;
        }

        position = Mathf.Clamp(position, 0, 3);

        this.currentPosition = position;

        this.ResetDrawOrder();
        iTween.Stop(this.mainJoint_T.gameObject);
        float fromPosition = this.localY;
        float toPosition = this.currentPosition * -100f;
        float fromScale = this.subJoint_T.localScale.x;
        // Scale and alpha shrink by 0.9 per slot: slot 0 gives 1, slot 1 gives 0.9 and slot 2
        // gives 0.81. Slot 3 is forced to alpha 0 below.
        float toScale = Mathf.Pow(0.9f, currentPosition);
        float fromAlpha = this.alpha;
        float toAlpha = Mathf.Pow(0.9f, currentPosition);

        if (position == 3)
        {
            toAlpha = 0f;
        }

        // The tween is keyed on mainJoint_T, matching the Stop call above, but it moves this
        // component's localY. Each slot is 100 lower than the one before.
        Common.iTweenChange(this.mainJoint_T.gameObject, 0.3f, (offset) =>
        {
            this.localY = Easing.EaseOutCubic(fromPosition, toPosition, offset);
            float scale = Easing.EaseOutCubic(fromScale, toScale, offset);
            this.subJoint_T.localScale = new Vector3(scale, scale, scale);
            this.alpha = Easing.EaseOutCubic(fromAlpha, toAlpha, offset);
        }, null);
    }

    private void ResetDrawOrder()
    {
        this.drawOrder = currentPosition * 10;
    }

    public override void OnWalkIn(float offset)
    {
        this.alpha = offset;
        base.OnWalkIn(offset);
    }

    public override void OnWalkOut(float offset)
    {
        // Multiplies the current alpha, not the starting alpha, so the fade shrinks faster each
        // step and reaches 0 at offset 1.
        this.alpha = this.alpha * (1f - offset);

        base.OnWalkOut(offset);
    }

}
