/*
 * Collects what one dialog needs: title, subtitle, icon, buttons, cancel and after-show callbacks,
 * and a per-instance guid. Title, subtitle, icon name and callbacks have private setters and
 * change only through the Set methods. Buttons and numeric options are public fields.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class DialogSetting
{

    public DialogSetting() {
        // Each instance gets a fresh GUID string, so two settings with the same content stay
        // distinct.
        this.guid = System.Guid.NewGuid().ToString();
    }

    public string guid { get; private set; }

    public float dialogWidth = 800;

    public string title { get; private set; }

    public string subTitle { get; private set; }

    public List<ButtonSetting> buttonSettings = new List<ButtonSetting>();

    public bool isOverridingDialog = true;

    public float dialogIconScale = 1;

    public float dialogIconOffsetY = 35;

    public bool isOneTimeAfterShowAction = true;

    public bool haveTitle { get { return string.IsNullOrEmpty(title) == false; } }

    public bool haveSubTitle { get { return string.IsNullOrEmpty(subTitle) == false; } }

    public void AddButton(ButtonSetting buttonSetting)
    {
        this.buttonSettings.Add(buttonSetting);
    }

    /// <summary>
    /// A null action becomes a no-op, so buttons added this way never hold a null action.
    /// </summary>
    public void AddButton(string title, Action action = null)
    {
        if (action == null) {
            action = new Action(() => { });
        }

        var buttonSetting = new ButtonSetting(title, action);

        this.buttonSettings.Add(buttonSetting);
    }

    public class ButtonSetting {
        public string title;
        public Action action;
        /// <summary>
        /// Defaults kept by the two-argument constructor; the five-argument one replaces all three.
        /// </summary>
        public Color titleColor = new Color(0.3f, 0.2f, 0.0f);
        public string buttonSprite = "GrowButton_Yellow";
        public string buttonHoverSprite = "GrowButton_YellowHover";

        public ButtonSetting(string title, Action action) {
            this.title = title;
            this.action = action;
        }

        public ButtonSetting(string title, Action action, 
            string buttonSprite, string buttonHoverSprite, Color titleColor) {
            this.title = title;
            this.action = action;
            this.buttonSprite = buttonSprite;
            this.buttonHoverSprite = buttonHoverSprite;
            this.titleColor = titleColor;
        }
    }

    public bool haveButtons { get { return buttonSettings.Count > 0; } }

    // icon

    public string dialogIconSpriteName { get; private set; }

    public void SetDialogIcon(string spriteName, float scale = 1, float offsetY = 35) {
        dialogIconSpriteName = spriteName;
        dialogIconScale = scale;
        dialogIconOffsetY = offsetY;
    }

    public void SetTitle(string title) {
        this.title = title;
    }

    /// <summary>
    /// Runs string.Format before storing, so literal braces in the template must be doubled.
    /// </summary>
    public void SetTitle(string subTitle, params object[] args) {
        SetTitle(string.Format(subTitle, args));
    }

    public void SetSubTitle(string subTitle) {
        this.subTitle = subTitle;
    }

    public void SetSubTitle(string subTitle, params object[] args) {
        SetSubTitle(string.Format(subTitle, args));
    }

    // cancel action
    public Action cancelAction { get; private set; }

    /// <summary>
    /// Stores a wrapper, so cancelAction is non-null after any call; with a null action the wrapper
    /// does nothing.
    /// </summary>
    public void SetCancelButton(Action action = null) { 
        this.cancelAction = new Action(delegate { 
            if (action != null) {
                action();
            }
            
        });
    }

    // after show action
    public Action onAfterShow { get; private set; }

    /// <summary>
    /// The flag goes to isOneTimeAfterShowAction, beside the action itself.
    /// </summary>
    public void SetAfterShowAction(Action onAfterShow, bool isOneTimeAction = true) {
        this.onAfterShow = onAfterShow;
        this.isOneTimeAfterShowAction = isOneTimeAction;
    }
}
