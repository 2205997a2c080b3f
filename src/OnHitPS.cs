/*
 * One-shot hit effect: plays its optional sound on Start, then destroys itself once destroyAfter
 * seconds (default 5) have passed.
 */
using UnityEngine;

public class OnHitPS : MonoBehaviour {

	public SfxIds soundIds = SfxIds.NONE;
	private float spwanTime = 0f;
	public float destroyAfter = 5f;

	void Start() {
		if (soundIds != SfxIds.NONE) {
			AudioManager.sfx.Play(soundIds);
		}
	}

	void FixedUpdate() {
		spwanTime += Time.deltaTime;
		if (spwanTime > destroyAfter) {
			DestroyObject(gameObject);
		}
	}
}
