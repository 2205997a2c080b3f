/*
 * Animator.StringToHash turns each state name into the int the Animator matches states by, once
 * per HashIDs made, so playing a state needs no string hashing.
 */
using UnityEngine;

/// <summary>
/// Animator state hashes of a character model, one per state the action states play.
/// </summary>
public class HashIDs
{
    public readonly int animationStandBy = Animator.StringToHash("StandBy");
    public readonly int animationStandBy2Run = Animator.StringToHash("StandBy2Run");
    public readonly int animationRun = Animator.StringToHash("Run");
    /// <summary>
    /// Each string must equal a state name in the controller exactly; the hash of any other text
    /// matches no state.
    /// </summary>
    public readonly int animationJump1_1 = Animator.StringToHash("Jump1_1");
    public readonly int animationJump1_2 = Animator.StringToHash("Jump1_2");
    public readonly int animationJump1_3 = Animator.StringToHash("Jump1_3");
    public readonly int animationJump2 = Animator.StringToHash("Jump2");
    public readonly int animationFreeFall = Animator.StringToHash("FreeFall");
    public readonly int animationLanding = Animator.StringToHash("Landing");
    public readonly int animationKnockBack = Animator.StringToHash("KnockBack");
    public readonly int animationKnockDown = Animator.StringToHash("KnockDown");
    public readonly int animationDrown = Animator.StringToHash("Drown");
}
