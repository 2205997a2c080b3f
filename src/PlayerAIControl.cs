/*
 * Drives a computer-controlled racer by reading the race state and issuing the same commands a
 * human would: jumps through PlayerControl.ActionFire, item use through ItemFire and box pickups
 * through GetItem. FixedUpdate runs the checks on a 0.1 s cadence, and the first tick only builds
 * the list of upcoming box positions. Jumps also come from PlayerAIDetection, which calls
 * OnDetectedObstruct when its trigger touches an obstacle ahead. Nothing runs while the match is
 * disconnected or the player is not flagged as AI.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class PlayerAIControl : iMono {
    public PlayerAIDetection playerAIDetection;
    public PlayerControl playerControl;
    public Data.Player player { get { return playerControl.player; } }
    public bool isAIActive { get { return player.isAI; } }
    /// <summary>
    /// Seconds between AI decisions; refreshCounter accumulates elapsed time toward it.
    /// </summary>
    float refreshInterval = 0.1f;
    float refreshCounter;
    public bool isInit;
    private float nextItemWaitTime;
    private float nextItemWaitTimeTotal;
    /// <summary>
    /// X positions of boxes still ahead of this racer, kept in the order the stage lists them;
    /// CheckTheBox consumes them from the front.
    /// </summary>
    public List<float> theBoxPositionXs = new List<float>();
    private void FixedUpdate() {
        if (playerControl.match.isDisconnected) {
            return;
        }
        // Inside FixedUpdate, Unity's Time.deltaTime returns the fixed step, so the counter adds
        // one physics step per call until it reaches 0.1 s.
        refreshCounter += Time.deltaTime;
        if (refreshCounter >= refreshInterval) {

            if (isAIActive) {
                // The first decision tick only initialises; the checks start on the next tick, 0.1
                // s later.
                if (!isInit) {
                    Init();
                } else if(isInit) {
                    CheckTheBox();
                    // The accumulated counter (about 0.1 s) is passed as the elapsed time, because
                    // CheckItem runs once per decision tick rather than once per physics step.
                    CheckItem(refreshCounter);
                    CheckVelocity();
                    CheckCurrentAction();
                }
            }

            // Reset after every tick, even when AI is inactive, so time spent inactive does not
            // trigger an instant decision later.
            refreshCounter = 0;
        }

        if (isInit) {
            // Keeps the detection trigger on the racer's body every physics step, so obstacles are
            // sensed where the racer is now rather than where it was at the last decision.
            playerAIDetection.transform.position = playerControl.physicsControl.transform.position;
        }
    }

    #region Init
    private void Init() {
        isInit = true;
        // First item-use delay is a random 1 to 2 seconds; CheckItem draws a new one after each
        // use.
        nextItemWaitTime = UnityEngine.Random.Range(1f, 2f);
        

        // Only boxes with x greater than the racer's starting localX are kept, so boxes already
        // behind at start are never claimed.
        foreach (Vector3 tempVector3 in Game.GetActivity().playgroundControl.stage.theBoxPoints) {
            if (tempVector3.x > playerControl.physicsControl.localX) {
                theBoxPositionXs.Add(tempVector3.x);
            }
        }
    }
    #endregion

    #region the Box
    /// <summary>
    /// Grants an item when the racer passes a box's x, since the AI does not pick boxes up by
    /// collision. Only the first entry is compared, so this relies on the list being in ascending
    /// x; at most one box is claimed per tick.
    /// </summary>
    private void CheckTheBox() {
        if (theBoxPositionXs.Count > 0) {
            if (playerControl.physicsControl.localX > theBoxPositionXs[0]) {
                playerControl.GetItem();
                theBoxPositionXs.RemoveAt(0);
            }
        }
    }
    #endregion

    #region Item
    /// <summary>
    /// The wait timer only advances while the held item is ready and unused. Example: with a 1.5 s
    /// wait and 0.1 s ticks, the item fires on about the 15th ready tick, if canFireItem also
    /// allows it; then the timer and wait reset.
    /// </summary>
    private void CheckItem(float deltaTime) {
        if (player.characterData.haveItem) {
            if (player.characterData.currentItem.isItemReady && !player.characterData.currentItem.isUsed) {
                nextItemWaitTimeTotal += deltaTime;
                if (nextItemWaitTimeTotal >= nextItemWaitTime && player.characterData.canFireItem) {
                    nextItemWaitTime = UnityEngine.Random.Range(1f, 2f);
                    nextItemWaitTimeTotal = 0;
                    playerControl.ItemFire();
                }
            }
        }
    }
    #endregion

    #region Velocity
    /// <summary>
    /// Treats a running racer moving slower than 3 along x as stuck and jumps, but not before the
    /// race starts or while gameStartTime.GetSecondFromNow() is 3 or less.
    /// </summary>
    private void CheckVelocity() {
        if (!player.playerControl.match.isRaceStarted) {
            return;
        }

        if (player.playerControl.match.gameStartTime.GetSecondFromNow() <= 3) {
            return;
        }

        if (playerControl.physicsControl.rigidbody.velocity.x < 3 && playerControl.currentActionManagerType == ActionManager.Type.RUNNING) {
            Jump();
        }
    }
    #endregion

    /// <summary>
    /// A racer in free fall is made to jump on every decision tick while it stays in that state.
    /// </summary>
    private void CheckCurrentAction() {
        if (playerControl.currentActionManagerType == ActionManager.Type.FREEFALL) {
            Jump();
        }
    }

    #region Callback
    /// <summary>
    /// Jumps for the same five collider types that PlayerAIDetection forwards; any other type is
    /// ignored.
    /// </summary>
    public void OnDetectedObstruct(StageColliderObject stageColliderObject) {
        switch (stageColliderObject.colliderType) {
            case GameplayColliderType.TRAP_VERTICAL:
            case GameplayColliderType.TRAP_HORIZONTAL:
            case GameplayColliderType.TRAP_REVERSE:
            case GameplayColliderType.BLOCK:
            case GameplayColliderType.SLOW:
                Jump();
                break;
            default:
                break;
        }
    }
    #endregion

    #region Commands
    /// <summary>
    /// Presses the action now and again 0.6 s later; each press goes to whichever action is current
    /// at that moment.
    /// </summary>
    public void Jump() {
        playerControl.ActionFire();
        Common.RunDelayAction(() => {
            // The delayed press can run after this object is destroyed, so it bails out in that
            // case.
            if (gameObject == null)
            {
                return;
            }
            playerControl.ActionFire();
        }, 0.6f);
    }
    #endregion
}
