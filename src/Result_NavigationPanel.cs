/*
 * Bottom bar of the result screen, with home and lobby buttons at the corners and a play-again
 * button in the middle. Setup builds the labels and the play-again button, lays everything out
 * from the canvas width and the bar height, and starts the bar hidden. Taps call the matching
 * owner callback, and walking in slides the bar up while fading its labels and buttons.
 */
using UnityEngine;

public class Result_NavigationPanel : UIComponent
{
    public Transform mainJoint_T;
    public tk2dSlicedSprite backgroundSprite;
    public Button homeButton;
    public Button lobbyButton;

    private System.Action onBackToHome;
    private System.Action onBackToLobby;
    private System.Action onPlayAgain;

    private Label homeLabel;
    private Label lobbyLabel;
    private Label retryLabel;

    private Color mainColor = Common.HexToColor("#645645");
    private Color subColor = Common.HexToColor("#837058");

    private Color backgroundColor = new Color(0.2f, 0.15f, 0.11f, 0.1f);
    private float height = 140;

    private GrowButton playAgainButton;

    public void Setup(System.Action onBackToHome, System.Action onBackToLobby, System.Action onPlayAgain)
    {
        this.onBackToHome = onBackToHome;
        this.onBackToLobby = onBackToLobby;
        this.onPlayAgain = onPlayAgain;

        homeLabel = Label.Create(mainJoint_T)
            .SetSize(7)
            .SetTextAnchor(TextAnchor.MiddleLeft)
            .SetDrawOrder(15, DrawLayerIds.DEFAULT)
            .SetColor(mainColor)
            .SetBold(true);

        lobbyLabel = Label.Create(mainJoint_T)
            .SetSize(7)
            .SetTextAnchor(TextAnchor.MiddleRight)
            .SetDrawOrder(15, DrawLayerIds.DEFAULT)
            .SetColor(mainColor)
            .SetBold(true);

        retryLabel = Label.Create(mainJoint_T)
            .SetSize(5.5f)
            .SetTextAnchor(TextAnchor.MiddleCenter)
            .SetDrawOrder(15, DrawLayerIds.DEFAULT)
            .SetColor(subColor);

        homeLabel.SetText("@ui.result.toHome").Commit();
        lobbyLabel.SetText("@ui.result.toLobby").Commit();
        retryLabel.SetText("@ui.result.again.description").Commit();

        // Labels sit just inside the corner buttons: with height 140 the home button is centred at
        // x = 70 and its label starts at 145; the lobby side mirrors this from the right edge.
        homeLabel.localX = height + 5;
        homeLabel.localY = height / 2;

        lobbyLabel.localX = canvasWidth - (height + 5);
        lobbyLabel.localY = height / 2;

        retryLabel.localX = canvasWidth / 2;
        // The play-again button sits at y = 90, with its description under it at y = 30.
        retryLabel.localY = 30;

        backgroundSprite.dimensions = new Vector2(canvasWidth, height);
        backgroundSprite.color = backgroundColor;
        backgroundSprite.anchor = tk2dBaseSprite.Anchor.LowerLeft;

        homeButton.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
        homeButton.localX = height / 2;
        homeButton.localY = height / 2;

        lobbyButton.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
        lobbyButton.localX = canvasWidth - height / 2;
        lobbyButton.localY = height / 2;

        playAgainButton = GrowButton.Create(mainJoint_T)
            .SetText("@ui.result.again", new Color(0.3f, 0.2f, 0), 8)
            .SetBackgroundSprite("GrowButton_Yellow", "GrowButton_YellowHover")
            .SetSize(450, 70)
            .SetAnchor(AnchorIds.MIDDLE_CENTER)
            .SetDrawOrder(20, DrawLayerIds.DEFAULT);
        playAgainButton.Commit();
        playAgainButton.localX = canvasWidth / 2;
        playAgainButton.localY = 90;

        Refresh();
        // Comes last because the setter writes the play-again button and all three labels, which
        // must already exist.
        walkInOut = 0;
    }

    public override void OnButtonTap(Button button)
    {
        // Each button is checked separately, and the base handler runs after them.
        if (button == homeButton)
        {
            onBackToHome();
        }

        if (button == lobbyButton)
        {
            onBackToLobby();
        }

        if (button == playAgainButton)
        {
            onPlayAgain();
        }

        base.OnButtonTap(button);
    }

    public override void OnWalkInOut(float offset)
    {
        walkInOut = offset;
        base.OnWalkInOut(offset);
    }

    public float walkInOut
    {
        set
        {
            // Value 0 puts the bar 140 units below its joint and 1 at the joint; label colours are
            // multiplied by (1,1,1,value), so only their alpha changes.
            mainJoint_T.transform.localPosition = new Vector3(0, Mathf.Lerp(-height, 0, value), 0);
            spritesAlpha = value;
            playAgainButton.alpha = value;
            homeLabel.SetColor(mainColor * new Color(1, 1, 1, value)).Commit();
            retryLabel.SetColor(subColor * new Color(1, 1, 1, value)).Commit();
            lobbyLabel.SetColor(mainColor * new Color(1, 1, 1, value)).Commit();
        }
    }

    public void Refresh()
    {

    }
}
