/*
 * Search-key input panel. Tapping the input area slides joint_T up and then opens InputManager
 * with the label's current text. Each text change rebuilds currentSearchKey and shows its name.
 * Submitting slides the panel back and then passes the key to the callback from Setup, while
 * cancelling only slides it back. The confirm button passes the current key straight away. Setup
 * must run before any tap, since it stores the callback and creates the confirm button.
 */
using UnityEngine;

public class Social_Search_InputPanel : UIComponent
{
    public Button inputArea_Button;
    public Transform joint_T;

    public Transform inputLabelContainer_T;
    public Transform confirmButtonContainer_T;

    private GrowButton confirmButton;
    private Label _inputLabel;

    /// <summary>
    /// Starts as the key built from 0. Setup and each text change replace it.
    /// </summary>
    public GameSearchKey currentSearchKey = new GameSearchKey(0);

    private System.Action<GameSearchKey> onComplete;

    /// <summary>
    /// Created on first access, so the first use in Setup creates and styles the label.
    /// </summary>
    private Label inputLabel
    {
        get
        {
            if (_inputLabel == null)
            {
                _inputLabel = Label.Create(inputLabelContainer_T);
                _inputLabel.SetTextAnchor(TextAnchor.MiddleLeft).SetSize(13).SetColor(new Color(0.3f, 0.3f, 0.3f));
            }
            return _inputLabel;
        }
    }


    public void Setup(System.Action<GameSearchKey> onComplete)
    {
        this.onComplete = onComplete;
        confirmButton = GrowButton.Create(confirmButtonContainer_T).SetText("@ui.social.search.button", new Color(0.3f, 0.2f, 0.0f), 10.0f).SetBackgroundSprite("GrowButton_Yellow", "GrowButton_YellowHover").SetSize(240f, 100f).SetAnchor(AnchorIds.MIDDLE_LEFT);
        confirmButton.Commit();

        inputLabel.drawOrder = 10;
        currentSearchKey = new GameSearchKey(0);
        inputLabel.SetText(currentSearchKey.name).Commit();
    }

    public override void OnButtonTap(Button button)
    {
        if (button == inputArea_Button)
        {
            TriggerInput();
            return;
        }

        if (button == confirmButton)
        {
            OnComplete();
            return;
        }
    }

    private void TriggerInput()
    {
        // The panel is raised before the input opens, and InputManager is set up only when the
        // move finishes.
        MoveUp(() =>
        {
            InputManager.Setup(inputLabel.text, (name) =>
            {
                // The label shows the key's name, not the raw typed text.
                currentSearchKey = new GameSearchKey(name);
                inputLabel.SetText(currentSearchKey.name);
                inputLabel.Commit();
            }, (name) =>
            {
                // Submit: the callback runs with the latest key only after the move back ends.
                MoveBack(OnComplete);
            }, () =>
            {
                MoveBack(() => { });
            });
        });
    }

    private void MoveUp(System.Action onComplete)
    {
        // Starts from the current y, so an unfinished move continues smoothly. Up ends at y = 230,
        // and MoveBack ends at 150.
        float startY = joint_T.transform.localPosition.y;
        Common.iTweenChange(
            gameObject,
            0.5f,
            (offset) =>
            {
                joint_T.transform.localPosition = new Vector3(0, Easing.EaseOutCubic(startY, 230f, offset), 0);
            },
            () =>
            {
                onComplete();
            });
    }

    private void MoveBack(System.Action onComplete)
    {
        float startY = joint_T.transform.localPosition.y;
        Common.iTweenChange(
            gameObject,
            0.2f,
            (offset) =>
            {
                joint_T.transform.localPosition = new Vector3(0, Easing.EaseOutCubic(startY, 150f, offset), 0);
            },
            () =>
            {
                onComplete();
            });
    }

    private void OnComplete()
    {
        onComplete(currentSearchKey);
    }
}
