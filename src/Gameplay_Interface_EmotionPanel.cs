/*
 * Lays out one emotion button per production emotion preset in a row centred at the bottom of the
 * canvas. Touches on those buttons are turned into emotion ids for the click callback, with at
 * most one send per 0.35 seconds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class Gameplay_Interface_EmotionPanel : UIComponent
{
    public Transform MainJoint_T;

    public ITime coolDown = new ITime();

    public List<Gameplay_Interface_EmotionIcon> emotionIcons = new List<Gameplay_Interface_EmotionIcon>();

    private Action<int> onEmotionButtonClick;

    public static Gameplay_Interface_EmotionPanel Create(Transform mainJoint_T, Action<int> onEmotionButtonClick)
    {
        Gameplay_Interface_EmotionPanel emotionPanel = UIComponentPool.Load<Gameplay_Interface_EmotionPanel>(PrefabID.Gameplay_Interface_EmotionPanel_Prefab, mainJoint_T);
        emotionPanel.onEmotionButtonClick = onEmotionButtonClick;
        emotionPanel.Setup();
        return emotionPanel;
    }
    private void Setup()
    {
        // Setup resets the cooldown, so touches in the first 0.35 seconds after setup are ignored.
        this.coolDown = new ITime();
        int index = 0;
        this.emotionIcons = new List<Gameplay_Interface_EmotionIcon>();
        foreach (var item in RSProductionData.Get().emotionPresets)
        {
            var emotionIcon = Gameplay_Interface_EmotionIcon.Create(this.MainJoint_T);
            emotionIcon.Setup(item.id);
            emotionIcon.localX = 100 * index;
            this.emotionIcons.Add(emotionIcon);
            index++;
        }
        this.localY = -this.canvasHeight;
        // Centres the row: with 4 presets the icons sit at 0, 100, 200 and 300, and the panel
        // starts 200 left of the canvas centre.
        this.localX = this.canvasWidth / 2 - this.emotionIcons.Count * 100 / 2;
    }

    public void OnTouchDown(Button button)
    {
        // Buttons without an emotion icon component are ignored, so any button can be passed in.
        Gameplay_Interface_EmotionIcon emotionIcon = button.GetComponent<Gameplay_Interface_EmotionIcon>();
        if (emotionIcon != null && this.coolDown.GetSecondFromNow() > 0.35f)
        {
            this.onEmotionButtonClick(emotionIcon.emotionId);
            // The cooldown restarts only after a send; ignored touches do not extend it.
            this.coolDown = new ITime();
        }
    }

    public override void OnWalkInOut(float offset)
    {
        base.OnWalkInOut(offset);
        foreach (var item in this.emotionIcons)
        {
            item.spritesAlpha = offset;
        }
    }

}
