/*
 * A single rank badge driven by the walk-in and walk-out offset. On entry it grows with an
 * overshoot while fading in; on exit it shrinks, fades and spins two full turns.
 */
using UnityEngine;

public class Gameplay_Interface_PositionObject : UIComponent {
    public tk2dSprite mainSprite;

	public void Setup(){
        // An offset of 0 yields the start value, so the badge begins at zero scale and transparent
        // until WalkIn runs.
        float scale = Easing.EaseOutBack(0, 1, 0);
        mainSprite.scale = new Vector3(scale, scale, scale);
        mainSprite.color = new Color(1, 1, 1, 0);
    }

    public override void OnWalkIn(float offset)
    {
        float scale = Easing.EaseOutBack(0, 1, offset);
        mainSprite.scale = new Vector3(scale, scale, scale);
        mainSprite.color = new Color(1, 1, 1, offset);
        base.OnWalkIn(offset);
    }

    public override void OnWalkOut(float offset)
    {
        float scale = Easing.EaseOutQuint(1, 0, offset);
        mainSprite.scale = new Vector3(scale, scale, scale);
        mainSprite.color = new Color(1, 1, 1, 1 - offset);
        mainSprite.transform.localEulerAngles = new Vector3(0, 0, Easing.Linear(0, 720, offset));
        base.OnWalkOut(offset);
    }
}
