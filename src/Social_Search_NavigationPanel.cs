/*
 * Top navigation bar with a title, a subtitle and a back button. A single 0..1 walkInOut value
 * moves the bar into place and fades it in. Setup builds the labels, positions everything and sets
 * walkInOut to 0, the hidden state. The base walk animation feeds its progress into walkInOut
 * through OnWalkInOut. The back button is enabled only after WalkIn completes and is disabled
 * before WalkOut starts. A back tap calls the onBack callback from Setup.
 */
using UnityEngine;

public class Social_Search_NavigationPanel : UIComponent
{
    public Transform mainJoint_T;
    public tk2dSlicedSprite backgroundSprite;
    public Button backButton;
    public tk2dSprite backButtonSprite;

    private Label title_Label;
    private Label subtitle_Label;

    private System.Action onBack;

    private Color textColor = new Color(0.2f, 0.15f, 0.11f, 0.9f);
    private Color backgroundColor = new Color(0.2f, 0.15f, 0.11f, 0.1f);
    /// <summary>
    /// One value drives the background height, the back button centring, the label y and the slide
    /// distance.
    /// </summary>
    private float height = 140.0f;

    public void Setup(System.Action onBack)
    {
        this.onBack = onBack;

        backgroundSprite.dimensions = new Vector2(canvasWidth, height);
        // Starts fully transparent. The walkInOut setter sets the alpha later.
        backgroundSprite.color = new Color(0,0,0,0);
        backgroundSprite.anchor = tk2dBaseSprite.Anchor.UpperLeft;
        backButton.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
        // Centres the back button in a height-by-height square at the upper-left corner: (70, -70)
        // when height is 140.
        backButton.localX = height / 2.0f;
        backButton.localY = -height / 2.0f;

        title_Label =
            AddLabel(mainJoint_T)
            .SetText("@ui.social.search.title")
            .SetColor(textColor)
            .SetSize(12)
            .SetDrawOrder(10 ,DrawLayerIds.DEFAULT)
            .SetTextAnchor(TextAnchor.LowerCenter);

        subtitle_Label =
            AddLabel(mainJoint_T)
            .SetText("@ui.social.search.subTitle")
            .SetColor(textColor)
            .SetSize(8f)
            .SetDrawOrder(10, DrawLayerIds.DEFAULT)
            .SetTextAnchor(TextAnchor.UpperCenter);



        title_Label.Commit();
        subtitle_Label.Commit();

        title_Label.localX = (canvasWidth / 2.0f);
        subtitle_Label.localX = (canvasWidth / 2.0f);
        // Both labels sit at y = -84. The title is anchored lower-centre and the subtitle
        // upper-centre, so they stack just above and below that line.
        title_Label.localY = -height * 0.6f;
        subtitle_Label.localY = -height * 0.6f;
        backButton.isEnable = false;
        // Must come after the labels exist, because the setter recolours them.
        walkInOut = 0.0f;
    }

    public float walkInOut
    {
        set
        {
            // 0 puts the bar 140 units up, and 1 puts it at 0. At value 0.5, y is 70, the
            // background alpha is 0.05 (0.1 × 0.5) and the text and back-button alpha is 0.5.
            mainJoint_T.transform.localPosition = new Vector3(0, Mathf.Lerp(height, 0f, value), 0);
            backgroundSprite.color = new Color(backgroundColor.r, backgroundColor.g, backgroundColor.b, backgroundColor.a * value);
            backButtonSprite.color = new Color(backButtonSprite.color.r, backButtonSprite.color.g, backButtonSprite.color.b, value);
            title_Label.SetColor(new Color(textColor.r, textColor.g, textColor.b, value)).Commit();
            subtitle_Label.SetColor(new Color(textColor.r, textColor.g, textColor.b, value)).Commit();
        }
    }

    public override void OnButtonTap(Button button)
    {
        if (button == backButton)
        {
            onBack();
        }


        // The base handler still runs after onBack.
        base.OnButtonTap(button);
    }

    public override void OnWalkInOut(float offset)
    {
        base.OnWalkInOut(offset);
        walkInOut = offset;
    }

    public override void WalkIn(System.Action onComplete = null, float time = 0.2f)
    {
        base.WalkIn(() =>
            {
                // Enabled only once the walk-in finishes, so the button cannot be tapped while it
                // is still animating.
                backButton.isEnable = true;
                if (onComplete != null) onComplete();
            }, time);
    }

    public override void WalkOut(System.Action onComplete = null, float time = 0.2f)
    {
        // Disabled before the walk-out begins, for the same reason.
        backButton.isEnable = false;
        base.WalkOut(onComplete, time);
    }
}
