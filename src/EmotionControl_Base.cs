/*
 * Speech-bubble emotion that pops up, stays for a while and vanishes. One Setup places it next to
 * a player in the world. The other places it under a UI parent at 70× scale. Both pick a left or
 * right bubble, then set the draw order from a shared static counter so newer bubbles draw above
 * older ones. Both run walk-in (0.3), a 1 s delay and walk-out (0.5), then destroy the bubble.
 */
using UnityEngine;

public class EmotionControl_Base : UIComponent {

	public enum PositionType {
		LEFT, RIGHT
	}

	public Data.Player owner;
	public Transform mainJoint_T;
	/// <summary>
	/// Shared by every bubble and incremented on each Setup. The first Setup gives 51, so drawOrder
	/// is 255.
	/// </summary>
	public static int drawLayer = 50;
	public tk2dSprite bubble_Sprite;
	public tk2dSprite icon_Sprite;
	private PositionType positionType;
	private Vector3 positionOffset = Vector3.zero;

	public void Setup(Data.Player owner) {
		// With no owner there is nothing to attach to, so the bubble is removed at once.
		if (owner == null) {
			DestroyObject(gameObject);
			return;
		}

		Vector2 randomOffset = Random.insideUnitCircle * 0.8f;
		owner.playerControl.PlayAudio(SfxIds.EMOTION_POP);
		// The local player's bubble is always on the left. Another player's bubble is on the left
		// only when the local player's rank value is greater than theirs.
		if (owner.isMe) {
			positionType = PositionType.LEFT;
		} else if (Data.Match.GetCurrentMatch().me.playerControl.physicsControl.rank > owner.playerControl.physicsControl.rank) {
			positionType = PositionType.LEFT;
		} else {
			positionType = PositionType.RIGHT;
		}
		if (positionType == PositionType.LEFT) {
			// Sits about 3 units above the player and 1.2 to the side, jittered by up to 0.8
			// units.
			positionOffset = new Vector3(-1.2f + randomOffset.x, 3f + randomOffset.y, 0f);
			bubble_Sprite.SetSprite("EmotionBubble_Left");
		} else {
			positionOffset = new Vector3(1.2f + randomOffset.x, 3f + randomOffset.y, 0f);
			bubble_Sprite.SetSprite("EmotionBubble_Right");
		}

		drawLayer++;
		drawOrder = drawLayer*5;
		WalkIn(() => {
			Common.RunDelayAction(() => {
				WalkOut(() => {
					DestroyObject(gameObject);
				}, 0.5f);
			}, 1f);
		}, 0.3f);
		transform.parent = owner.playerControl.visableObjectControl.effectContainer;
		transform.localPosition = positionOffset;
	}

	public void Setup(Transform parent) {
		AudioManager.sfx.Play(SfxIds.EMOTION_POP);
		PositionType[] positionArr = new PositionType[]{PositionType.LEFT, PositionType.RIGHT};
		// For UI use, the side is chosen at random.
		int randomPosition = Random.Range(0, positionArr.Length);
		positionType = positionArr[randomPosition];

		Vector2 randomOffset = Random.insideUnitCircle * 20f;
		if (positionType == PositionType.LEFT) {
			// Offset 100 units to the side. The random y jitter is multiplied by 4, so the bubble
			// can land up to 80 units above or below.
			positionOffset = new Vector3(-100f + randomOffset.x, randomOffset.y*4, 0f);
			bubble_Sprite.SetSprite("EmotionBubble_Left");
		} else {
			positionOffset = new Vector3(100f + randomOffset.x, randomOffset.y*4, 0f);
			bubble_Sprite.SetSprite("EmotionBubble_Right");
		}
		WalkIn(() => {
			Common.RunDelayAction(() => {
				WalkOut(() => {
					DestroyObject(gameObject);
				}, 0.5f);
			}, 1f);
		}, 0.3f);

		drawLayer++;
		drawOrder = drawLayer*5;
		transform.parent = parent;
		transform.localScale = new Vector3(70f, 70f, 70f);
		transform.localPosition = positionOffset;
	}

	public int drawOrder {
		set {			
			// The bubble draws one step above the base order and the icon one step above the
			// bubble, so the icon always covers its bubble.
			bubble_Sprite.SortingOrder = value + 1;
			icon_Sprite.SortingOrder = value + 2;
		}
	}

	public float alpha {
		set {
			bubble_Sprite.color = new Color(1f, 1f, 1f, value);
			icon_Sprite.color = new Color(1f, 1f, 1f, value);
		}
	}

	void Awake() {
		// Starting at offset 0 gives zero scale and zero alpha, so the bubble is invisible before
		// Setup starts the walk-in.
		OnWalkIn(0f);
	}

	public override void OnWalkIn(float offset) {
		// EaseOutBack overshoots slightly past full size before settling, which gives the pop.
		float localScale = Easing.EaseOutBack(0f, 1f, offset);
		mainJoint_T.localScale = new Vector3(localScale, localScale, localScale);
		alpha = offset;

		float targetPositionX = 0f;
		if (positionType == PositionType.LEFT) {
			// A left bubble slides from +1 to 0 on x, and a right bubble slides from -1 to 0, so
			// each moves in towards its anchor.
			targetPositionX = Easing.EaseOutQuint(1f, 0f, offset);
		} else {
			targetPositionX = Easing.EaseOutQuint(-1f, 0f, offset);
		}
		mainJoint_T.localPosition = new Vector3(targetPositionX, mainJoint_T.localPosition.y, mainJoint_T.localPosition.z);
		base.OnWalkIn(offset);
	}

	public override void OnWalkOut(float offset) {
		alpha = 1 - offset;
		base.OnWalkOut(offset);
	}
}
