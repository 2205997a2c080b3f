/*
 * Runs one dialog at a time, plus an invitation popup, through a lazily loaded singleton reached
 * by static methods. Show only queues a DialogSetting. Update then builds a DialogTemplate for the
 * oldest queued setting, or, if a dialog is open, dismisses it first and holds the queue until the
 * dismissal callback fires. FixedUpdate opens a match popup on the home view when no dialog is
 * open and an invitation is waiting, and closes it once a dialog appears. Button events are
 * forwarded to the open template and popup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DialogController : iMono
{
    private static DialogController __instance;

    // containers
    public Transform dialogContainer_T;
    public Transform popupContainer_T;

    public Canvas canvasDialog;

    public Canvas canvasPopup;

    private DialogTemplate currentDialogTemplate;

    private List<DialogSetting> _unloadedDialogs = new List<DialogSetting>();

    private List<DialogSetting> _preloadDialogs = new List<DialogSetting>();

    private bool onHold = false;

    private TeamMatchPopUp currentMatchPopUp;

    /// <summary>
    /// The first access loads the prefab under the activity's dialog camera container and scales it
    /// uniformly by the camera ratio; later accesses reuse it.
    /// </summary>
    private static DialogController _instance
    {
        get
        {
            if (__instance == null)
            {
                __instance = PrefabLoader.Load<DialogController>(PrefabID.DialogController_Prefab, Game.GetActivity().dialogCameraContainer_T);

                __instance.transform.localScale = new Vector3(Game.GetActivityCamera().ratio, Game.GetActivityCamera().ratio, Game.GetActivityCamera().ratio);
            }

            return __instance;
        }
    }

    public static bool isEnabled
    {
        get {
            return _instance.currentDialogTemplate != null;
        }
    }

    public static void Show(DialogSetting dialogSetting)
    {
        _instance._Show(dialogSetting);
    }

    /// <summary>
    /// With no open dialog the callback runs at once; otherwise it is passed to the template's
    /// Dismiss.
    /// </summary>
    public static void DismissCurrent(Action onAfterDismiss = null)
    {
        if (_instance.currentDialogTemplate != null)
        {
            _instance._Dismiss(_instance.currentDialogTemplate.dialogSetting, onAfterDismiss);
        }
        else
        {
            if (onAfterDismiss != null)
            {
                onAfterDismiss();
            }
        }
    }

    public static void Dismiss(DialogSetting dialogSetting, Action onAfterDismiss)
    {
        _instance._Dismiss(dialogSetting, onAfterDismiss);
    }

    private void _Show(DialogSetting dialogSetting)
    {
        _preloadDialogs.Add(dialogSetting);
    }
    public static void ShowLoading(Action onShown = null)
    {
        DialogSetting dialogSetting = new DialogSetting();
        dialogSetting.SetTitle("@loading.title");
        dialogSetting.SetSubTitle("@loading.message");
        dialogSetting.SetAfterShowAction(delegate() { if (onShown != null) { onShown(); } }, true);
        Show(dialogSetting);
    }
    private void _Dismiss(DialogSetting dialogSetting, Action onAfterDismiss)
    {
        if (currentDialogTemplate != null)
        {
            currentDialogTemplate.Dismiss(onAfterDismiss);
            // Cleared right away, before the dismissal completes, so isEnabled turns false and
            // Update can take the next queued setting once onHold is released.
            currentDialogTemplate = null;
        }
    }

    public static void OnButtonEventListener(ButtonEventId buttonEventId, TouchEvent touchEvent, Button button) 
    {
        _instance._OnButtonEventListener(buttonEventId, touchEvent, button);
    }

    private void _OnButtonEventListener(ButtonEventId buttonEventId, TouchEvent touchEvent, Button button)
    {
        if (currentDialogTemplate != null)
        {
            currentDialogTemplate.OnButtonEvent(button, buttonEventId, touchEvent);
            // Every event reaches OnButtonEvent; taps also reach OnButtonTap.
            switch (buttonEventId)
            {
                case ButtonEventId.ON_TAP:
                    {
                        currentDialogTemplate.OnButtonTap(button);
                        break;
                    }
            }
        }

        if (currentMatchPopUp != null)
        {   
            switch (buttonEventId)
            {
                case ButtonEventId.ON_TAP:
                    {
                        currentMatchPopUp.OnButtonTap(button);
                        break;
                    }
            }
        }
    }

    private void Update()
    {
        // preload dialog
        if ((_preloadDialogs.Count > 0) && (onHold == false))
        {
            if (currentDialogTemplate == null)
            {
                DialogSetting dialogSetting = _preloadDialogs.First();

                currentDialogTemplate = DialogTemplate.Create(dialogSetting);

                currentDialogTemplate.Show(dialogContainer_T);

                _preloadDialogs.Remove(dialogSetting);
            }
            else
            {
                // onHold blocks the queue until the callback runs, so a queued setting replaces
                // the open dialog only after the old one is dismissed.
                onHold = true;
                DismissCurrent(() => { onHold = false; });
            }
        }

        // The dialog camera renders only while a dialog or popup is open.
        Game.GetDialogCamera().camera.enabled = ((currentDialogTemplate != null) || (currentMatchPopUp != null));
    }

    void Awake()
    {
        canvasDialog.worldCamera = Game.GetDialogCamera().camera;
        canvasPopup.worldCamera = Game.GetDialogCamera().camera;
    }

    void FixedUpdate() 
    {
        // A dialog takes precedence, so an open popup is dismissed.
        if ((currentDialogTemplate != null) && (currentMatchPopUp != null))
        {
            currentMatchPopUp.Dismiss(true);
            currentMatchPopUp = null;
        }

        if ((currentMatchPopUp == null) && (currentDialogTemplate == null) && (ViewController.currentViewIndex == ViewIndex.HOME)) {
            if (Game.runtimeData.unignoredInvitations.Count > 0) {
                currentMatchPopUp = TeamMatchPopUp.Create(popupContainer_T);
                // Only the first unignored invitation is shown, and no new popup is created while
                // one exists.
                currentMatchPopUp.Popup(Game.runtimeData.unignoredInvitations[0]);
            }
        }
    }
}
