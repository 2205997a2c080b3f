/*
 * The loading screen shown before a match: a dark full-screen mask, a row of per-player cards with
 * progress bars, and a random tip. Setup sizes the masks and lays out the cards, all transparent.
 * WalkIn fades the main mask and cards in. WalkOut opens the screen by fading the cards and
 * shrinking a top and a bottom mask half toward the edges. Refresh forwards each frame to every
 * card.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class Gameplay_Loading : UIComponent {
    public Transform mainJoint_T;
    public Transform loadingPlayersContainer;
    public GameObject loadingPlayerPrefab;
    private List<Gameplay_LoadingPlayer> loadingPlayers = new List<Gameplay_LoadingPlayer>();

    public tk2dSlicedSprite mainMask;
    public tk2dSlicedSprite topMask;
    public tk2dSlicedSprite botMask;
    private Color maskColor = Common.HexToColor("#111111ff");

    private Label tips_Label;

    private Data.Match match{ get{
            return Data.Match.GetCurrentMatch();
        }}

    public void Setup(){
        // Each mask is 2 units wider than the canvas, and the main mask is also 2 units taller,
        // leaving a one-unit margin past each edge.
        this.mainMask.dimensions = new Vector2(this.canvasWidth + 2, this.canvasHeight + 2);
        this.topMask.dimensions = new Vector2(this.canvasWidth + 2, this.canvasHeight/2 );
        this.botMask.dimensions = new Vector2(this.canvasWidth + 2, this.canvasHeight/2 );

        this.mainMask.color = this.maskColor * new Color(1f, 1f, 1f, 0f);
        this.topMask.color = this.maskColor * new Color(1f, 1f, 1f, 0f);
        this.botMask.color = this.maskColor * new Color(1f, 1f, 1f, 0f);

        this.mainMask.transform.localPosition = new Vector3(this.canvasWidth/2, -this.canvasHeight/2);
        // The two half masks sit one unit past the top and bottom edges; they stay transparent
        // until WalkIn finishes.
        this.topMask.transform.localPosition = new Vector3(this.canvasWidth/2, 1);
        this.botMask.transform.localPosition = new Vector3(this.canvasWidth/2, -this.canvasHeight - 1);

        //player loading indicators
        this.loadingPlayers = new List<Gameplay_LoadingPlayer>();
        for(var i = 0; i < match.players.Count(); i ++){
            var loadingPlayer = this.InstantiateAt<Gameplay_LoadingPlayer>(loadingPlayerPrefab, this.loadingPlayersContainer);
            loadingPlayer.Setup(i);

            float elementWidth = loadingPlayer.boxCollider.size.x;
            float elementMarginHorizontal = 15;
            // Each card takes its own width plus 15 on both sides. Example: canvas width 1000,
            // card width 100 and four players give a slot of 130 and a total of 520, so card 0
            // sits at 240+0+15 = 255 and card 1 at 385.
            float totalLength = (elementWidth + elementMarginHorizontal + elementMarginHorizontal) * match.players.Count();

            // Centres the card vertically; for example, a canvas height of 640 and a card height
            // of 200 give -220.
            loadingPlayer.localY = (this.canvasHeight - loadingPlayer.boxCollider.size.y)/-2;
            loadingPlayer.localX = (this.canvasWidth - totalLength)/2 + (elementWidth + elementMarginHorizontal + elementMarginHorizontal) * i + elementMarginHorizontal;

            this.loadingPlayers.Add(loadingPlayer);

            // Cards sort at 600 and their avatar and name at 610, below the tip label at 1001.
            loadingPlayer.drawOrder = 600;
        }

        this.tips_Label = Label.Create(this.mainJoint_T).SetSize(6).SetColor(new Color(1, 1, 1, 0)).SetTextAnchor(TextAnchor.LowerCenter).SetText(GameTips.GetRandomTips(GameTipsType.GAME_LOADING)).SetDrawOrder(1001, DrawLayerIds.DEFAULT);
        this.tips_Label.Commit();
        this.tips_Label.localX = this.canvasWidth/2;
        this.tips_Label.localY = -this.canvasHeight + 40;
    }

    public override void WalkIn(Action onComplete, float time)
    {
        // onComplete is invoked without a null check, so callers must pass one.
        Common.iTweenChange(this.gameObject, time, delegate(float offset) {
            this.mainMask.color = this.maskColor * new Color(1f, 1f, 1f, offset);
            this.loadingPlayers.ForEach(delegate (Gameplay_LoadingPlayer obj) {
                obj.walkInOut = offset;
            });
        }, delegate() {
            // Once the main mask is opaque, the half masks are made opaque beneath it. WalkOut can
            // then clear the main mask at once and open the view with the halves.
            this.topMask.color = this.maskColor * new Color(1f, 1f, 1f, 1f);
            this.botMask.color = this.maskColor * new Color(1f, 1f, 1f, 1f);
            onComplete();
        });
    }

    public override void WalkOut(Action onComplete, float time)
    {
        // The two phases run for a fixed 0.6 and 1 seconds, whatever the time argument.
        this.mainMask.color = this.maskColor * new Color(1f, 1f, 1f, 0);

        Common.iTweenChange(this.gameObject, 0.6f, delegate(float offset1) {
            offset1 = Easing.EaseOutCubic(0, 1, offset1);
            this.loadingPlayers.ForEach(delegate (Gameplay_LoadingPlayer obj) {
                obj.walkInOut = 1 - offset1;
            });

            // Phase one: the cards fade out while each half shrinks from half to a quarter of the
            // canvas height, for example 320 to 160 on a 640 canvas, which opens a gap in the
            // middle.
            this.topMask.dimensions = new Vector2(this.canvasWidth + 2, Mathf.Lerp(this.canvasHeight/2, this.canvasHeight/4, offset1));
            this.botMask.dimensions = new Vector2(this.canvasWidth + 2, Mathf.Lerp(this.canvasHeight/2, this.canvasHeight/4, offset1));
        }, delegate() {
            Common.iTweenChange(this.gameObject, 1, delegate(float offset2) {
                offset2 = Easing.EaseOutCubic(0, 1, offset2);
                // Phase two: each half shrinks from a quarter of the height to 2 units and fades
                // out, then onComplete runs.
                this.topMask.dimensions = new Vector2(this.canvasWidth + 2, Mathf.Lerp(this.canvasHeight/4, 2, offset2));
                this.botMask.dimensions = new Vector2(this.canvasWidth + 2, Mathf.Lerp(this.canvasHeight/4, 2, offset2));

                this.topMask.color = this.maskColor * new Color(1f, 1f, 1f, 1 - offset2);
                this.botMask.color = this.maskColor * new Color(1f, 1f, 1f, 1 - offset2);
            }, delegate() {
                onComplete();
            });
        });
    }

    public void Refresh(){
        this.loadingPlayers.ForEach(delegate (Gameplay_LoadingPlayer loadingPlayer) {
            loadingPlayer.Refresh();
        });
    }
}
