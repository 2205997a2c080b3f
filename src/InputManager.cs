/*
 * Wraps the touch-screen keyboard in a short-lived component. Setup creates the instance from a
 * prefab if needed, stores the callbacks and opens the keyboard. Update then polls the keyboard
 * each frame to forward text changes. The instance destroys itself once the keyboard reports done
 * or cancelled, or when Cancel is called.
 */
using System;
using UnityEngine;

public class InputManager : MonoBehaviour
{
    private static InputManager __instance;
    /// <summary>
    /// True while an instance exists. After the self-destroy, Unity's null check reports the field
    /// as null, so this turns false.
    /// </summary>
    public static bool isEnabled
    {
        get
        {
            return __instance != null;
        }
    }
    private static InputManager _instance
    {
        get
        {
            if (__instance == null)
            {
                __instance = PrefabLoader.Load<InputManager>(PrefabID.InputManager_Prefab, null);
            }
            return __instance;
        }
    }
    /// <summary>
    /// Calling again while an instance exists reuses it, replaces all three callbacks and opens a
    /// new keyboard with defaultText.
    /// </summary>
    public static void Setup(string defaultText, Action<string> onUpdate, Action<string> onConfirm, Action onCancel)
    {
        _instance._Setup(defaultText, onUpdate, onConfirm, onCancel);
    }
    /// <summary>
    /// Does nothing when no instance exists, so callers need no check of their own.
    /// </summary>
    public static void Cancel()
    {
        if (__instance != null)
        {
            __instance._Cancel();
        }
    }
    private void _Cancel()
    {
        if (onCancel != null)
        {
            onCancel();
        }
        DestroyObject(this.gameObject);
    }
    private Action<string> onUpdate;
    private Action<string> onConfirm;
    private Action onCancel;
    private TouchScreenKeyboard touchScreenKeyboard;

    private string lastInputText = string.Empty;
    private string inputText = string.Empty;
    private void _Setup(string defaultText, Action<string> onUpdate, Action<string> onConfirm, Action onCancel)
    {
        this.onUpdate = onUpdate;
        this.onConfirm = onConfirm;
        this.onCancel = onCancel;
        this.lastInputText = defaultText;
        this.inputText = defaultText;
        touchScreenKeyboard = TouchScreenKeyboard.Open(defaultText, TouchScreenKeyboardType.Default, false, false);
    }
    void Update()
    {
        if (touchScreenKeyboard != null)
        {
            if (touchScreenKeyboard.active)
            {
                if (this.touchScreenKeyboard.text != this.inputText)
                {
                    this.inputText = this.touchScreenKeyboard.text;
                }
                // Change detection against lastInputText: typing "ab" after a default of "a" calls
                // onUpdate("ab") once, and the next frame finds the two equal. lastInputText
                // advances only when onUpdate is set.
                if (lastInputText != inputText)
                {
                    if (this.onUpdate != null)
                    {
                        onUpdate(this.inputText);
                        this.lastInputText = this.inputText;
                    }
                }

            }
            // done and wasCanceled are checked even when the keyboard is no longer active, which
            // is how the result of a closed keyboard is picked up.
            if (touchScreenKeyboard.done)
            {
                //press done
                if (this.onConfirm != null)
                {
                    onConfirm(this.inputText);
                }
                DestroyObject(this.gameObject);
            }
            if (touchScreenKeyboard.wasCanceled)
            {
                //press cancel
                if (this.onCancel != null)
                {
                    onCancel();
                }
                DestroyObject(this.gameObject);
            }
        }
    }
}
